/*
 * Turns drags on a UI image into player steering. The press point is remembered, and each drag's
 * offset from it is added to the player's screen position. That screen point is cast onto a
 * horizontal plane at the movement height. The hit becomes the world position the player turns
 * toward.
 */
using BubbleManIO.Core.GamePlay;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace BubbleManIO.Core.UserInput
{
    [RequireComponent(typeof(Image))]
    public class PlayerDirectionSetter : MonoBehaviour, IDragHandler, IEventSystemHandler, IPointerDownHandler
    {
        [SerializeField] private Player m_playerToControl;
        [SerializeField] private float m_planeOfPlayerMovingHeight;
        private Camera m_mainCamera;
        private Vector2 m_directionSettingPoint;
        private Plane m_planeOfPlayerMoving;


        private void Awake()
        {
            m_mainCamera = Camera.main;
            // The plane faces up and passes through y = m_planeOfPlayerMovingHeight; x and z do
            // not matter for a horizontal plane.
            m_planeOfPlayerMoving = new Plane(Vector3.up, new Vector3(0, m_planeOfPlayerMovingHeight));
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_playerToControl == null)
            {
                Destroy(this);
                return;
            }

            var playerPositionOnScreen = m_mainCamera.WorldToScreenPoint(m_playerToControl.Position);
            float rayEnter;
            // E.g. press at (500,300), drag to (560,300), with the player at screen (400,200). The
            // ray goes through (460,200), 60 px right of the player.
            var destination = RayCastUIPointOnPlaneOfPlayerMoving((Vector2)playerPositionOnScreen + eventData.position - m_directionSettingPoint, out rayEnter);
            // Only hits in front of the camera turn the player. A parallel or backward ray leaves
            // rayEnter at zero or below.
            if (rayEnter > 0)
            {
                m_playerToControl.RotateToPosition(destination);
            }

        }

        private Vector3 RayCastUIPointOnPlaneOfPlayerMoving(Vector3 uiPoint, out float rayEnter)
        {
            var ray = m_mainCamera.ScreenPointToRay(uiPoint);
            m_planeOfPlayerMoving.Raycast(ray, out rayEnter);
            return ray.origin + ray.direction * rayEnter;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            m_directionSettingPoint = eventData.position;
        }
    }
}
