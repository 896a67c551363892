namespace Zalvevex
{
    /// <summary>
    /// The team contest (league and match) screens; its content is the sub-scene named on the base.
    /// </summary>
    public class ContestMode : GameMode<ContestMode>
    {
        public ContestMode()
        {
        }
    }
}
