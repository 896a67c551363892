namespace Zalvevex.Http
{
    /// <summary>
    /// The teams whose name holds the searched text.
    /// </summary>
    public class FindTeamsResult
    {
        public Team[] Teams { get; set; }
        public string Message { get; set; }
    }
}
