namespace BubbleManIO.Core.GamePlay
{
    /// <summary>
    /// The battle animations a ScalableCreature plays; the out value is the length of the clip,
    /// which is how long the battle lasts.
    /// </summary>
    public interface IScalableCreatureAnimator
    {
        void EndbattleAnimation();
        void StartBattleAnimation(out float animationTime);
        void StartBattleWithAdvantageAnimation(out float animationTime);
    }
}
