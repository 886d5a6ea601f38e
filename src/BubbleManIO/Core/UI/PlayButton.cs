/*
 * Starts a round on press. It enables every scalable creature, destroys the menu UI and shows the
 * gameplay UI. It enables the seeker, leaderboard and end timer, then destroys the button itself.
 */
using BubbleManIO.Core.GamePlay;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BubbleManIO.Core.UI
{
    public class PlayButton : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField] private GameObject[] m_uiLayer;
        [SerializeField] private GameObject[] m_gameplayUIlayer;

        public void OnPointerDown(PointerEventData eventData)
        {
            foreach (var scalableCreature in FindObjectsOfType<ScalableCreature>())
            {
                scalableCreature.enabled = true;
            }

            foreach (var uiElement in m_uiLayer)
            {
                Destroy(uiElement);
            }

            foreach (var gameplayUIElement in m_gameplayUIlayer)
            {
                gameplayUIElement.SetActive(true);
            }


            // Each of these three components must exist in an active object, or FindObjectOfType
            // returns null and this line throws.
            FindObjectOfType<ObjectSeeker>().enabled = true;
            FindObjectOfType<LeaderBoard>().enabled = true;
            FindObjectOfType<GameEndTimer>().enabled = true;

            Destroy(gameObject);
        }
    }
}
