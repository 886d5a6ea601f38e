namespace BubbleManIO.Core.GamePlay
{
    /// <summary>
    /// Anything that can be killed in a battle.
    /// </summary>
    public interface IDieable
    {
        void Die();
    }
}
