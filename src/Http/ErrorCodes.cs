namespace Zalvevex.Http
{
    /// <summary>
    /// Error codes of the server that the game acts on; the server sends the name as the error text.
    /// </summary>
    public enum ErrorCodes
    {
        ENTITY_NOT_EXISTS
    }
}
