namespace Zalvevex.Common
{
    /// <summary>
    /// A day on the daily reward track: taken, ready to claim, the current one still waiting, or
    /// in the future.
    /// </summary>
    public enum RewardState
    {
        Taken,
        Ready,
        Current,
        Future
    }
}
