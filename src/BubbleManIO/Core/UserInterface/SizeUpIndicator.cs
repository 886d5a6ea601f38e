/*
 * Floating indicator that starts offset by m_spawnBias and rises at m_flightSpeed units per
 * second. It destroys itself once it has lived longer than m_maxTimeOfIndication seconds.
 */
using UnityEngine;


namespace BubbleManIO.Core.UserInterface
{
    public class SizeUpIndicator : MonoBehaviour
    {
        [SerializeField] private float m_maxTimeOfIndication;
        [SerializeField] private float m_flightSpeed;
        [SerializeField] private Vector3 m_spawnBias;
        private float m_timeOfIndication;
        private Transform m_transform;


        private void OnValidate()
        {
            // Keeps the speed non-negative in the editor, so the indicator never sinks.
            if (m_flightSpeed < 0)
            {
                m_flightSpeed = 0;
            }
        }


        private void Start()
        {
            m_transform = GetComponent<Transform>();
            m_transform.position += m_spawnBias;
        }

        private void Update()
        {
            m_timeOfIndication += Time.deltaTime;
            m_transform.position += Vector3.up * m_flightSpeed * Time.deltaTime;
            if (m_timeOfIndication > m_maxTimeOfIndication)
            {
                Destroy(gameObject);
            }
        }

    }
}
