/*
 * Restarts the round by reloading the active scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BubbleManIO.Core.UI
{
    public class RestartButton : MonoBehaviour
    {
        public void Restart()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
