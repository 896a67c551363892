// Replacement for the "Unbiased Time" clock plugin: Now() is the system's local time plus an
// offset that tests and the host set to move the clock. No scene object is needed.
using System;

public class UnbiasedTime
{
    private static readonly UnbiasedTime _instance = new UnbiasedTime();

    public static UnbiasedTime Instance { get { return _instance; } }

    /// <summary>Added to the system clock; set by tests and the host to move the clock.</summary>
    public TimeSpan Offset { get; set; }

    public DateTime Now()
    {
        return DateTime.Now + Offset;
    }
}
