/*
 * Base class for creatures that grow by touching spheres and fight on contact. Size is derived
 * from the transform scale. OnCollisionEnter either grows the creature from a sphere or starts a
 * battle, which runs as a coroutine timed by the animator and ends in StopBattle, with the larger
 * side calling Die on the other. Die scatters spheres in the creature's color, plays an explosion
 * and destroys the object. Subclasses call this Start, which caches the Rigidbody, transform and
 * animator that the rest relies on.
 */
using UnityEngine;
using System.Collections;

namespace BubbleManIO.Core.GamePlay
{
    [RequireComponent(typeof(Rigidbody))]
    public abstract class ScalableCreature : Creature
    {
        public float Size
        {
            get
            {
                // With uniform scale s the magnitude is s√3. At s = 1 and m_scalingValue 0.1, Size
                // is (1.732 − 1) / 0.1 ≈ 7.3, and each sphere adds 0.1 per axis, raising Size by
                // √3 ≈ 1.73.
                return (m_transform.localScale.magnitude - 1) / m_scalingValue;
            }
        }

        [SerializeField][Range(0, 1)] protected float m_scalingValue;
        [SerializeField] private GameObject m_sphereToSpawn;
        [SerializeField] private ParticleSystem m_explosionParticles;
        [SerializeField] private uint m_startSpheresToSpawn;
        [SerializeField] private float m_sphereSpawnRandomizeRadius;
        [SerializeField] private float m_endBattleDistance;
        [SerializeField] protected float m_sizeUpIndicatorSpawnHeight;
        protected Transform m_transform;
        protected Rigidbody m_rigidbody;
        private IScalableCreatureAnimator m_scalableCreatureAnimator;
        protected bool m_isAttacking;
        protected Color m_color;

        protected virtual void OnValidate()
        {
            if (m_scalingValue < 0)
            {
                m_scalingValue = 0;
            }

            if (m_sphereSpawnRandomizeRadius < 0)
            {
                m_sphereSpawnRandomizeRadius = 0;
            }

            if (m_endBattleDistance < 0)
            {
                m_endBattleDistance = 0;
            }
        }

        protected virtual void Start()
        {
            m_rigidbody = GetComponent<Rigidbody>();
            m_transform = GetComponent<Transform>();
            m_scalableCreatureAnimator = GetComponent<IScalableCreatureAnimator>();
        }

        protected virtual void OnCollisionEnter(Collision collision)
        {
            if (collision.collider.GetComponent<ScalableCreature>() != null && !m_isAttacking)
            {
                // Advantage needs a lead of more than 40: 100 beats 59 but not 60. It only chooses
                // which animation plays.
                if (collision.collider.GetComponent<ScalableCreature>().Size + 40 < Size)
                {
                    MakeBattle(collision.collider.GetComponent<ScalableCreature>(), true);
                }
                else
                {
                    MakeBattle(collision.collider.GetComponent<ScalableCreature>(), false);
                }
                // While attacking, contact with a creature falls through to the sphere check below
                // instead.
                return;
            }
            else if (collision.gameObject.CompareTag("SizeSphere"))
            {
                m_transform.localScale += new Vector3(m_scalingValue, m_scalingValue, m_scalingValue);
                Destroy(collision.gameObject);
                m_rigidbody.velocity = Vector3.zero;
            }
        }

        protected virtual void MakeBattle(ScalableCreature scalableCreature, bool isBattlingWithAdvantage)
        {
            // Kinematic with zero velocity holds the body still during the fight; StopBattle
            // reverses both.
            m_rigidbody.isKinematic = true;
            m_rigidbody.velocity = Vector3.zero;
            m_isAttacking = true;
            Vector3 vectorToAlien = (m_transform.position - scalableCreature.transform.position).normalized;
            vectorToAlien.y = 0;
            m_transform.forward = -vectorToAlien;
            StartCoroutine(Battle(scalableCreature, isBattlingWithAdvantage));
        }

        protected virtual void StopBattle()
        {
            m_scalableCreatureAnimator.EndbattleAnimation();
            // This also ends the Battle coroutine when StopBattle is called from inside it, along
            // with any coroutine a subclass started.
            StopAllCoroutines();
            m_rigidbody.velocity = Vector3.zero;
            m_isAttacking = false;
            m_rigidbody.isKinematic = false;

        }

        protected virtual IEnumerator Battle(ScalableCreature scalableCreature, bool isBattlingWithAdvantage)
        {
            float battleAnimationTime;
            if (!isBattlingWithAdvantage)
            {
                m_scalableCreatureAnimator.StartBattleAnimation(out battleAnimationTime);
            }
            else
            {
                m_scalableCreatureAnimator.StartBattleWithAdvantageAnimation(out battleAnimationTime);
            }

            float timeOfAttacking = 0;
            // Checked each frame: the fight ends early if the opponent is destroyed or drifts
            // beyond m_endBattleDistance times this creature's lossyScale magnitude.
            while (timeOfAttacking < battleAnimationTime)
            {
                timeOfAttacking += Time.deltaTime;
                if (scalableCreature == null || Vector3.Distance(
                    m_transform.position, scalableCreature.transform.position) > m_endBattleDistance *
                    m_transform.lossyScale.magnitude)
                {
                    StopBattle();
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }
            // Equal sizes produce no winner, nor does an opponent destroyed meanwhile; both just stop.
            if (scalableCreature != null && Size > scalableCreature.Size)
            {
                Win(scalableCreature);
            }
            StopBattle();
        }
        
        protected virtual void Win(ScalableCreature scalableCreature)
        {
            scalableCreature.Die();
        }

        private void SpawnSpheres()
        {
            // i is compared as a float, so the count is m_startSpheresToSpawn plus Size rounded
            // up: 5 + 7.3 gives 13 spheres.
            for (int i = 0; i < m_startSpheresToSpawn + Size; i++)
            {
                // X and Z are random offsets and Y is the spawn height, all added to the creature's
                // position.
                Vector3 randomPosition = new Vector3(
                    Random.Range(-m_sphereSpawnRandomizeRadius, m_sphereSpawnRandomizeRadius),
                    m_sizeUpIndicatorSpawnHeight, Random.Range(
                        -m_sphereSpawnRandomizeRadius, m_sphereSpawnRandomizeRadius));
                MeshRenderer sphere = Instantiate(m_sphereToSpawn,
                    m_transform.position + randomPosition, Quaternion.identity).GetComponent<MeshRenderer>();
                sphere.material.color = m_color;
            }
        }

        public override void Die()
        {
            // Stopping coroutines first keeps a running Battle from acting on this object in the
            // frame before the deferred Destroy.
            StopAllCoroutines();
            SpawnSpheres();
            if (m_explosionParticles != null)
            {
                // The particle prefab's start color is set before instantiation, so the copy
                // carries this creature's color.
                m_explosionParticles.startColor = m_color;
                Instantiate(m_explosionParticles, m_transform.position, Quaternion.identity).Play();
            }
            Destroy(gameObject);
        }
    }
}
