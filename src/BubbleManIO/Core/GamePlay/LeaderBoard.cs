/*
 * Ranks every ScalableCreature found at start and gives each NPC a random, increasing ID once. In
 * each LateUpdate it drops destroyed creatures, sorts the rest by Size, moves a crown onto the
 * leader and writes the top three into three Text children. AliveScalableCreatures exposes this
 * same list, which is replaced by a new sorted list every frame.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using System.Collections.Generic;
namespace BubbleManIO.Core.GamePlay
{
    public class LeaderBoard : MonoBehaviour
    {
        [SerializeField] private GameObject m_crownPrefab;
        private Transform m_crownTransform;
        private Text[] m_table = new Text[3];
        private List<ScalableCreature> m_scalableCreatures;
        public List<ScalableCreature> AliveScalableCreatures
        {
            get
            {
                return m_scalableCreatures;
            }
        }
        private Transform m_bestScalableCreatureTransform;
        void Start()
        {
            // The crown starts 50 units below the origin until the first LateUpdate finds a
            // leader.
            m_crownTransform = Instantiate(m_crownPrefab, -Vector3.up * 50, Quaternion.identity).transform;
            for (int i = 0; i < 3; i++)
            {
                m_table[i] = transform.GetChild(i).GetComponent<Text>();

            }
            m_scalableCreatures = FindObjectsOfType<ScalableCreature>().ToList();
            // Random.Range with ints excludes the upper bound, so each step adds 1 to 29 and IDs
            // strictly increase in list order, e.g. 12, then 12 + 5 = 17.
            int offset = Random.Range(1, 30);
            m_scalableCreatures.ForEach((ScalableCreature creature) =>
            {
                if (creature as NPC != null)
                {
                    (creature as NPC).ID = offset;
                    offset += Random.Range(1, 30);
                }
            });
        }

        /// <summary>
        /// A destroyed Unity object compares equal to null. Stepping i back after a removal keeps
        /// the element that shifted into slot i from being skipped.
        /// </summary>
        private void RemoveDeadCreatures()
        {
            for (int i = 0; i < m_scalableCreatures.Count; i++)
            {
                if (m_scalableCreatures[i] == null)
                {
                    m_scalableCreatures.Remove(m_scalableCreatures[i]);
                    --i;
                    continue;
                }
            }

        }

        void LateUpdate()
        {
            RemoveDeadCreatures();
            m_scalableCreatures = m_scalableCreatures.OrderByDescending((ScalableCreature creature) => creature.Size).ToList();
            // The crown moves only when the leading transform changes; after that it stays
            // parented and follows the leader. It sits 2 × lossyScale.x above the leader, e.g. 3
            // units for x = 1.5.
            if (m_scalableCreatures.Count > 0 && m_bestScalableCreatureTransform != 
                m_scalableCreatures[0].transform)
            {
                m_bestScalableCreatureTransform = m_scalableCreatures[0].transform;
                if (m_crownTransform == null)
                {
                    // The crown went with a destroyed leader; the next one gets a new crown.
                    m_crownTransform = Instantiate(m_crownPrefab).transform;
                }
                m_crownTransform.parent = null;
                m_crownTransform.position = m_bestScalableCreatureTransform.position +
                    Vector3.up * 2 * m_bestScalableCreatureTransform.lossyScale.x;
                m_crownTransform.parent = m_bestScalableCreatureTransform;
            }
            // Rows are cleared first, so with fewer than three creatures the extra rows stay
            // empty.
            for (int i = 0; i < 3; i++)
            {
                m_table[i].text = "";
            }
            for (int i = 0; i < (m_scalableCreatures.Count >= 3 ? 3 : m_scalableCreatures.Count); i++)
            {
                // The Player row gets its own label, and NPC rows show their ID; both show Size
                // truncated to an int.
                if (m_scalableCreatures[i] as Player != null)
                {
                    m_table[i].text = "您 " + (int)m_scalableCreatures[i].Size;
                }
                else
                {
                    m_table[i].text = "玩家 #" + (m_scalableCreatures[i] as NPC).ID + " " + (int)m_scalableCreatures[i].Size;
                }
            }
        }
    }
}
