/*
 * Holds string constants used as tags for log messages.
 */
namespace Zalvevex
{
    public class LogTags
    {
        public const string TRICKS = "Tricks";
    }
}
