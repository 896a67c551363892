namespace Zalvevex
{
    /// <summary>
    /// Total points before and after a gain; forPerfectChallenge marks points from a perfect stage.
    /// </summary>
    public struct ExpPointGainData
    {
        public int prevPoints;
        public int currentPoints;
        public bool forPerfectChallenge;
    }
}
