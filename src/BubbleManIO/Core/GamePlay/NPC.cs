/*
 * Drives a computer-controlled creature whose behaviour is one Action delegate that Update invokes
 * each frame. GoToClosestPointAndTryHuntCreature collects size spheres and looks for prey,
 * HuntBestCreature chases it, and null pauses steering during a battle or after death. Spheres are
 * gathered by tag into a linked list that is pruned as they are destroyed and refilled when no
 * reachable one remains. Targets are the Player plus every other NPC present when Start runs, and
 * an ID label follows the creature on screen.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.AI;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace BubbleManIO.Core.GamePlay
{
    [RequireComponent(typeof(CharacterAnimator))]
    [RequireComponent(typeof(NavMeshAgent))]
    public class NPC : ScalableCreature
    {
        private CharacterAnimator m_animator;
        private NavMeshAgent m_navigationMeshAgent;
        private System.Action m_state;
        private Transform m_closestSizeSphereTransform;
        private Vector3 m_closestSizeSpherePreviousPosition;
        private Camera m_mainCamera;
        private readonly List<KeyValuePair<ScalableCreature, Transform>>
            m_creaturesToMurder = new List<KeyValuePair<ScalableCreature, Transform>>();
        private LinkedList<Transform> m_sizeSpheresTransforms = new LinkedList<Transform>();

        private KeyValuePair<ScalableCreature, Transform> m_currentCreatureToMurder;
        [SerializeField] private LayerMask m_buildingsLayers;
        [SerializeField] private float m_heightOfEyes;
        [SerializeField] private GameObject m_playerInfoIndicator;
        [SerializeField] private Vector3 m_playerInfoIndicatorSpawnBias;
        private Transform m_playerInfoIndicatorTransform;

        private bool m_isAlive = true;

        [SerializeField] private Color[] m_colors;
        [HideInInspector]
        public int ID
        {
            get
            {
                return m_id;
            }
            // The setter writes into the label's Text, so it needs the label that Start creates.
            set
            {
                m_id = value;
                m_playerInfoIndicatorTransform.GetComponent<Text>().text = "玩家 #" + ID;
            }
        }

        int m_id;
        protected override void Start()
        {
            base.Start();
            m_mainCamera = Camera.main;
            m_animator = GetComponent<CharacterAnimator>();
            m_playerInfoIndicatorTransform = Instantiate(
                m_playerInfoIndicator,
                new Vector3(0, 0, 1),
                Quaternion.identity,
                FindObjectOfType<Canvas>().transform).transform;
            m_navigationMeshAgent = GetComponent<NavMeshAgent>();
            // The Player is always the first target, so FindCreatureToHunt checks it before any
            // NPC.
            m_creaturesToMurder.Add(
                new KeyValuePair<ScalableCreature, Transform>(FindObjectOfType<Player>(), FindObjectOfType<Player>().transform));
            foreach (NPC character in FindObjectsOfType<NPC>())
            {
                if (character.gameObject != gameObject)
                {
                    m_creaturesToMurder.Add(new KeyValuePair<ScalableCreature, Transform>(character, character.transform));
                }
            }
            UpdateSizeSpheresTransforms();
            m_transform = GetComponent<Transform>();
            // Random.Range with ints excludes the top, so any entry of m_colors can be picked. The
            // same color later tints the spheres dropped on death.
            m_color = m_colors[Random.Range(0, m_colors.Length)];
            foreach (SkinnedMeshRenderer body in gameObject.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
                body.material.color = m_color;
            }
            m_state = GoToClosestPointAndTryHuntCreature;
            m_animator.StartRunning();
        }

        private void UpdateSizeSpheresTransforms()
        {
            m_sizeSpheresTransforms.Clear();
            foreach (Transform sphere in GameObject.FindGameObjectsWithTag("SizeSphere").Select(
                (GameObject sphere) => { return sphere.transform; }))
            {
                m_sizeSpheresTransforms.AddFirst(sphere);
            }
        }

        /// <summary>
        /// Returns the sphere at the smallest straight-line distance among those the agent can
        /// compute a path to. It returns null when none qualifies or the agent is off the NavMesh.
        /// Path length is not compared, so a near sphere behind a wall wins over a farther open
        /// one. Destroyed entries are unlinked during the walk, taking Next before Remove.
        /// </summary>
        private Transform FindClosestSizeSphere()
        {
            if (m_sizeSpheresTransforms.Count == 0)
            {
                return null;
            }
            LinkedListNode<Transform> leftSpheresToCheckNode = m_sizeSpheresTransforms.First;
            float minimalDirectDistance = Mathf.Infinity;
            Transform closestTransform = null;
            while (leftSpheresToCheckNode != null)
            {
                if (leftSpheresToCheckNode.Value == null)
                {
                    var nextNodeTemp = leftSpheresToCheckNode.Next;
                    m_sizeSpheresTransforms.Remove(leftSpheresToCheckNode);
                    leftSpheresToCheckNode = nextNodeTemp;
                    continue;
                }
                float directDistance = Vector3.Distance(leftSpheresToCheckNode.Value.position, m_transform.position);
                var path = new NavMeshPath();
                if (m_navigationMeshAgent.isOnNavMesh &&
                    m_navigationMeshAgent.CalculatePath(leftSpheresToCheckNode.Value.position, path) &&
                    directDistance < minimalDirectDistance)
                {
                    minimalDirectDistance = directDistance;
                    closestTransform = leftSpheresToCheckNode.Value;
                }
                leftSpheresToCheckNode = leftSpheresToCheckNode.Next;
            }
            return closestTransform;
        }

        private void HuntBestCreature()
        {
            // Drops the chase when the target is gone or has grown more than 8 above this size,
            // e.g. a target of 29 against 20, and goes back to collecting spheres.
            if (m_currentCreatureToMurder.Key == null || m_currentCreatureToMurder.Key.Size > Size + 8)
            {
                m_state = GoToClosestPointAndTryHuntCreature;
                PickNewSizeSphereToFind();
                if (m_closestSizeSphereTransform != null)
                {
                    m_navigationMeshAgent.SetDestination(m_closestSizeSphereTransform.position);
                }
            }
            else
            {
                // Aims short of the target by half its lossyScale magnitude along the line between
                // them; at unit scale (magnitude about 1.73) it stops about 0.87 units early.
                m_navigationMeshAgent.SetDestination(m_currentCreatureToMurder.Value.position - 
                    (m_currentCreatureToMurder.Value.position - m_transform.position).normalized * 0.5f * 
                    m_currentCreatureToMurder.Value.lossyScale.magnitude);
            }
        }

        /// <summary>
        /// Walks the targets in list order and takes the first visible one that is smaller by more
        /// than 4, or the Player whatever its size. For example, at Size 20 it hunts a 15 (19 &lt;
        /// 20) but not a 16.
        /// </summary>
        private void FindCreatureToHunt()
        {
            for (int i = 0; i < m_creaturesToMurder.Count; i++)
            {
                KeyValuePair<ScalableCreature, Transform> creatureToMurder = m_creaturesToMurder[i];
                if (creatureToMurder.Key == null)
                {
                    m_creaturesToMurder.RemoveAt(i);
                    i--;
                    continue;
                }
                RaycastHit hit;
                // The ray ends at the target, so only a building between the two blocks sight.
                if (Physics.Raycast(
                    m_transform.position + Vector3.up * m_heightOfEyes,
                    (creatureToMurder.Value.position - m_transform.position).normalized,
                    out hit,
                    Vector3.Distance(m_transform.position, creatureToMurder.Value.position),
                    m_buildingsLayers))
                {
                    continue;
                }
                else
                {
                    if (creatureToMurder.Key.Size + 4 < Size || creatureToMurder.Key is Player)
                    {
                        m_animator.StartRunning();
                        m_currentCreatureToMurder = creatureToMurder;
                        m_state = HuntBestCreature;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// A hunt chosen by FindCreatureToHunt switches m_state for the next frame; the sphere
        /// handling below still runs in this one.
        /// </summary>
        private void GoToClosestPointAndTryHuntCreature()
        {
            if (m_creaturesToMurder.Count > 0)
            {
                FindCreatureToHunt();
            }

            if (m_closestSizeSphereTransform == null)
            {
                PickNewSizeSphereToFind();
            }
            else
            {
                // The destination is refreshed only while the sphere has moved less than one unit
                // since the previous frame. After a switch, the comparison is against the old
                // sphere's position, so a far new target usually gets its destination one frame
                // later.
                if (Vector3.Distance(m_closestSizeSpherePreviousPosition, m_closestSizeSphereTransform.position) < 1)
                {
                    m_navigationMeshAgent.SetDestination(m_closestSizeSphereTransform.position);

                }

                m_closestSizeSpherePreviousPosition = m_closestSizeSphereTransform.position;

                // Eating range scales with size: 1.6 × lossyScale magnitude, about 2.77 units at
                // unit scale.
                if (Vector3.Distance(m_closestSizeSphereTransform.position, m_transform.position) <
                    m_transform.lossyScale.magnitude * 1.6f)
                {
                    // Destroy is deferred to the end of the frame, so the retarget may pick this
                    // sphere again; it reads null next frame and is replaced then.
                    Destroy(m_closestSizeSphereTransform.gameObject);
                    PickNewSizeSphereToFind();
                    m_navigationMeshAgent.speed += 0.02f;
                    m_transform.localScale += new Vector3(m_scalingValue, m_scalingValue, m_scalingValue);
                    m_navigationMeshAgent.acceleration = m_navigationMeshAgent.speed;
                }
            }
        }

        /// <summary>
        /// Tries the cached list first and rescans the tag only when that yields nothing. With no
        /// reachable sphere the creature stops running, but its old target field is left unchanged.
        /// </summary>
        private void PickNewSizeSphereToFind()
        {
            Transform closestSizeSphereTransform = FindClosestSizeSphere();
            if (closestSizeSphereTransform != null)
            {
                m_closestSizeSphereTransform = closestSizeSphereTransform;
                m_animator.StartRunning();
                return;
            }
            else
            {
                UpdateSizeSpheresTransforms();
                closestSizeSphereTransform = FindClosestSizeSphere();
                if (closestSizeSphereTransform == null)
                {
                    m_animator.StopRunning();
                    return;
                }
                else
                {
                    m_closestSizeSphereTransform = closestSizeSphereTransform;
                    m_animator.StartRunning();
                }
            }
        }

        protected override void MakeBattle(ScalableCreature scalableCreature, bool isBattlingWithAdvantage)
        {
            base.MakeBattle(scalableCreature, isBattlingWithAdvantage);
            // Clearing the state stops steering and hunting while the battle coroutine runs.
            m_state = null;
        }

        protected override void StopBattle()
        {
            base.StopBattle();
            if (m_isAlive)
            {
                // The coroutine starts after base.StopBattle because that call stops all
                // coroutines on this component.
                StartCoroutine(RelaxFromBattle());
            }
            else
            {
                Destroy(m_playerInfoIndicatorTransform.gameObject);
            }
        }

        /// <summary>
        /// Waits half a second, then resumes collecting with a freshly scanned sphere list.
        /// </summary>
        private IEnumerator RelaxFromBattle()
        {
            yield return new WaitForSeconds(0.5f);
            UpdateSizeSpheresTransforms();
            m_closestSizeSphereTransform = FindClosestSizeSphere();
            m_state = GoToClosestPointAndTryHuntCreature;
        }

        protected override void OnCollisionEnter(Collision collision)
        {
            base.OnCollisionEnter(collision);
            if (collision.gameObject.CompareTag("SizeSphere"))
            {
                // The base call has already grown the creature and destroyed the sphere; here only
                // a new sphere is chosen and speed rises by 0.02.
                PickNewSizeSphereToFind();
                m_navigationMeshAgent.speed += 0.02f;
                m_navigationMeshAgent.acceleration = m_navigationMeshAgent.speed;
            }
        }

        protected void Update()
        {
            m_state?.Invoke();
            // A positive z from WorldToScreenPoint means the eye point is in front of the camera;
            // otherwise the label is hidden rather than mirrored onto the screen.
            if (m_mainCamera.WorldToScreenPoint(m_transform.position + Vector3.up * m_heightOfEyes).z > 0)
            {
                m_playerInfoIndicatorTransform.gameObject.SetActive(true);
                m_playerInfoIndicatorTransform.position = m_mainCamera.WorldToScreenPoint(m_transform.position +
                    Vector3.up * m_heightOfEyes) + m_playerInfoIndicatorSpawnBias;
            }
            else
            {
                m_playerInfoIndicatorTransform.gameObject.SetActive(false);
            }

        }

        public override void Die()
        {
            base.Die();
            Destroy(m_playerInfoIndicatorTransform.gameObject);
            m_isAlive = false;
            // Destroy in base.Die is deferred to frame end, so clearing the state keeps Update
            // from steering until then.
            m_state = null;
        }
    }
}
