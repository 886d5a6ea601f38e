/*
 * A player-controlled creature that a Rigidbody moves along its forward direction each
 * FixedUpdate. Its behaviour is a multicast Action: StartMoving replaces it with Move, StopMoving
 * removes Move, and RotateToPosition adds RotateSmoothly, which removes itself once aligned, so
 * turning and moving can run together. Battles pause movement, kills are counted and reported
 * through OnKill, and on death the best Size is stored in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

namespace BubbleManIO.Core.GamePlay
{
    [RequireComponent(typeof(CharacterAnimator))]
    [RequireComponent(typeof(Rigidbody))]
    public class Player : ScalableCreature
    {
        [SerializeField] private float m_speed;
        [SerializeField][Range(0, 1)] private float m_rotationSmoothness;
        [SerializeField] private GameObject m_sizeUpIndicator;

        public event Action<uint> OnKill;
        public Vector3 Position
        {
            get
            {
                return m_transform.position;
            }
        }

        private Action m_state;
        private Vector3 m_vectorOfRotation;
        private CharacterAnimator m_animator;
        private Camera m_mainCamera;
        private Transform m_canvasTransform;
        private uint m_killsCount;

        protected override void OnValidate()
        {
            base.OnValidate();
            if (m_speed < 0)
            {
                 m_speed = 0;
            }
        }
        protected override void Start()
        {
            base.Start(); 
            m_mainCamera = Camera.main;
            m_transform = GetComponent<Transform>();
            m_animator = GetComponent<CharacterAnimator>();
            m_rigidbody = GetComponent<Rigidbody>();
            m_canvasTransform = FindObjectOfType<Canvas>().transform;
            m_color = GetComponentInChildren<SkinnedMeshRenderer>().material.color;
            StartMoving();
        }

        void FixedUpdate()
        {
            m_state?.Invoke();
        }

        protected override void MakeBattle(ScalableCreature scalableCreature, bool isBattlingWithAdvantage)
        {
            StopMoving();
            // Backs off one physics step's distance before the base call makes the body kinematic.
            m_rigidbody.MovePosition(m_transform.position - m_transform.forward * m_speed * Time.fixedDeltaTime);
            base.MakeBattle(scalableCreature, isBattlingWithAdvantage);
        }

        protected override void StopBattle()
        {
            base.StopBattle();
            StartMoving();
        }

        protected override void Win(ScalableCreature deadScalableCreature)
        {
            base.Win(deadScalableCreature);
            ++m_killsCount;
            // The value passed is the running total, starting at 1 for the first kill.
            OnKill?.Invoke(m_killsCount);
        }

        private void Move()
        {
            m_rigidbody.MovePosition(m_transform.position + m_transform.forward * m_speed * Time.fixedDeltaTime);
        }

        /// <summary>
        /// Each call turns by the m_rotationSmoothness fraction of the remaining angle and stops
        /// within 3 degrees; at 0.5, a 90° gap becomes 45°, then 22.5°.
        /// </summary>
        private void RotateSmoothly()
        {
            if (Vector3.Angle(m_transform.forward, m_vectorOfRotation) < 3)
            {
                m_state -= RotateSmoothly;
                return;
            }
            m_transform.forward = Vector3.Slerp(m_transform.forward, m_vectorOfRotation, m_rotationSmoothness);
            if (m_isAttacking)
            {
                // Turning ends a battle. StopBattle then calls StartMoving, which replaces the
                // whole delegate with Move, so the rest of the rotation is dropped.
                StopBattle();
            }
        }

        public void StartMoving()
        {
            m_animator.StartRunning();
            m_state = Move;
        }
        
        public void StopMoving()
        {
            m_animator.StopRunning();
            m_state -= Move;
        }
        
        public void RotateToPosition(Vector3 position)
        {
            m_vectorOfRotation = (position - m_transform.position).normalized;
            m_vectorOfRotation.y = 0;
            m_state += RotateSmoothly;
        }

        protected override void OnCollisionEnter(Collision collision)
        {
            base.OnCollisionEnter(collision);
            if (collision.gameObject.CompareTag("SizeSphere"))
            {
                // The indicator is placed under the canvas at the screen point of a spot above the
                // creature.
                Vector3 point = m_mainCamera.WorldToScreenPoint(m_transform.position + Vector3.up * m_sizeUpIndicatorSpawnHeight);
                Instantiate(m_sizeUpIndicator, point, Quaternion.identity, m_canvasTransform);
                m_speed += 0.02f;
            }
        }

        public override void Die()
        {
            base.Die();
            // Destroy in base.Die is deferred, so Size still reads the live scale here. GetFloat
            // returns 0 when no best has been stored yet.
            if (Size > PlayerPrefs.GetFloat("Best"))
            {
                PlayerPrefs.SetFloat("Best", Size);
            }
        }
    }
}
