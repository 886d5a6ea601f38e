/*
 * Base for creatures that can die; each subclass supplies its own Die.
 */
using UnityEngine;

namespace BubbleManIO.Core.GamePlay
{
    public abstract class Creature : MonoBehaviour, IDieable
    {
        public abstract void Die();
    }
}
