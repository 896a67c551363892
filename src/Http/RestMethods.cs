namespace Zalvevex.Http
{
    /// <summary>
    /// HTTP methods; the member name is sent as the method.
    /// </summary>
    public enum RestMethods
    {
        GET,
        POST
    }
}
