namespace Zalvevex
{
    /// <summary>
    /// The level just reached.
    /// </summary>
    public struct LevelUpData
    {
        public int newLevel;
    }
}
