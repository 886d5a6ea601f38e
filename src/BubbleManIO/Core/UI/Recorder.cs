/*
 * Appends the saved Best size, cut to an integer, to the label's existing text on start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BubbleManIO.Core.UI
{
    [RequireComponent(typeof(Text))]
    public class Recorder : MonoBehaviour
    {
        private void Start()
        {
            var recorderText = GetComponent<Text>();
            recorderText.text += ((int) PlayerPrefs.GetFloat("Best")).ToString();
        }
    }
}
