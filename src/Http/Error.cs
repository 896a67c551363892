namespace Zalvevex.Http
{
    /// <summary>
    /// The body of a failed request: the server's error code.
    /// </summary>
    public class Error
    {
        public string error;
    }
}
