/*
 * Shows the player's kill count as "击败 " plus the number, updated each time the player raises
 * OnKill.
 */
using BubbleManIO.Core.GamePlay;
using UnityEngine;
using UnityEngine.UI;


namespace BubbleManIO.Core.UI
{
    [RequireComponent(typeof(Text))]
    public class KillsCounter : MonoBehaviour
    {
        private void Start()
        {
            var killsCounterText = GetComponent<Text>();
            FindObjectOfType<Player>()
                .OnKill += (uint killsCount) => { killsCounterText.text = "击败 " + killsCount; };
        }
    }
}
