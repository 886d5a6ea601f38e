/*
 * Makes the camera follow a target's X and Z plus an offset on each FixedUpdate. When the target's
 * Size grows, the offset goal moves out along its own direction by a tenth of the growth, and the
 * actual offset eases toward it by m_speedOfSeeking each step, so the view pulls back as the
 * creature grows.
 */
using UnityEngine;

namespace BubbleManIO.Core.GamePlay
{
    [RequireComponent(typeof(Camera))]
    public class ObjectSeeker : MonoBehaviour
    {
        [SerializeField][Range(0, 1)] private float m_speedOfSeeking;
        [SerializeField] private Transform m_transformOfObjectToSeek;
        [SerializeField] private Vector3 m_bias;

        private Transform m_transform;
        private Vector3 m_nonBiasedPosition;
        private ScalableCreature m_scalableCreatureToSeek;
        private Vector3 m_futureBias;
        private float m_previousCharacterSize;

        void Start()
        {
            m_transform = GetComponent<Transform>();
            m_scalableCreatureToSeek = m_transformOfObjectToSeek.GetComponent<ScalableCreature>();
            m_futureBias = m_bias;
        }

        void FixedUpdate()
        {
            if (m_transformOfObjectToSeek == null)
            {
                return;
            }
            Vector3 newNonBiasedPosition = m_transformOfObjectToSeek.position;
            // The kept Y starts at zero and never changes, so the camera's height comes only from
            // the bias.
            newNonBiasedPosition.y = m_nonBiasedPosition.y;
            m_nonBiasedPosition = newNonBiasedPosition;
            // m_previousCharacterSize starts at 0, so the first step counts the whole starting
            // Size as growth: a Size of 7.3 pushes the offset out 0.73 units. Shrinking is
            // ignored.
            if (m_scalableCreatureToSeek.Size - m_previousCharacterSize > 0)
            {
                m_futureBias = m_futureBias + (m_bias.normalized *
                    (m_scalableCreatureToSeek.Size - m_previousCharacterSize) / 10);
            }
            m_bias = Vector3.Lerp(m_bias, m_futureBias, m_speedOfSeeking);
            m_transform.position = m_nonBiasedPosition + m_bias;
            m_previousCharacterSize = m_scalableCreatureToSeek.Size;
        }
    }
}
