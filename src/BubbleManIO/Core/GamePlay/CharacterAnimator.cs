/*
 * Drives the character's Animator through bool parameters for running, a normal attack and two
 * advantage attacks. Each battle starter turns running off, sets one attack flag and reports a
 * state length to the caller. EndbattleAnimation clears all three attack flags and resumes
 * running.
 */
using UnityEngine;

namespace BubbleManIO.Core.GamePlay
{
    [RequireComponent(typeof(Animator))]
    public class CharacterAnimator : MonoBehaviour, IScalableCreatureAnimator
    {
        private Animator m_animator;


        private void OnEnable()
        {
            m_animator = GetComponent<Animator>();
        }


        public void StartRunning()
        {
            m_animator.SetBool("IsRunning", true);
        }

        public void StopRunning()
        {
            m_animator.SetBool("IsRunning", false);
        }

        public void EndbattleAnimation()
        {
            StartRunning();

            m_animator.SetBool("IsAttacking", false);
            m_animator.SetBool("IsAttackingWithAdvantage1", false);
            m_animator.SetBool("IsAttackingWithAdvantage2", false);
        }

        public void StartBattleAnimation(out float animationTime)
        {
            StopRunning();
            m_animator.SetBool("IsAttacking", true);
            // The length is read from the layer-0 state current at the call, which may still be
            // the one before the attack starts.
            animationTime = m_animator.GetCurrentAnimatorStateInfo(0).length;
        }


        public void StartBattleWithAdvantageAnimation(out float animationTime)
        {
            StopRunning();

            // Integer Random.Range excludes 3, so this sets IsAttackingWithAdvantage1 or
            // IsAttackingWithAdvantage2.
            m_animator.SetBool("IsAttackingWithAdvantage" + Random.Range(1, 3).ToString(), true);
            animationTime = m_animator.GetCurrentAnimatorStateInfo(0).length;
        }

    }
}
