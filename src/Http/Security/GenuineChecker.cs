namespace Zalvevex.Http.Security
{
    /// <summary>
    /// The tamper check of the build: whether this is the genuine, untampered game. Nothing here can
    /// prove that, so it always answers not genuine, and the pinned hosts are refused.
    /// </summary>
    public static class GenuineChecker
    {
        public static bool IsGenuine
        {
            get { return false; }
        }
    }
}
