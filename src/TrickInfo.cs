namespace Zalvevex
{
    /// <summary>
    /// How often a trick was drawn and how many of those times it was made, since the last report.
    /// </summary>
    public struct TrickInfo
    {
        public int count;
        public int successes;
    }
}
