namespace Zalvevex.Http
{
    /// <summary>
    /// A player's chat message, a message of the server (its Body a localization code), or a match
    /// result.
    /// </summary>
    public enum MessageType
    {
        UserMessage,
        SystemMessage,
        MatchResultMessage
    }
}
