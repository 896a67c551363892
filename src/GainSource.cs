namespace Zalvevex
{
    /// <summary>
    /// Where gained currency came from.
    /// </summary>
    public enum GainSource
    {
        Default
    }
}
