/*
 * Event names kept as constants, in lowercase with underscores. A const is copied into each caller
 * at compile time, so a changed value reaches other assemblies only after they are rebuilt.
 */
namespace Zalvevex.Common
{
    /// <summary>
    /// Analytics event names shared by the common code.
    /// </summary>
    public static class CommonEvents
    {
        public const string REWARDED_VIDEOS_TIMEOUT = "rewarded_videos_timeout";
        public const string REWARDED_VIDEOS_COMPLETED = "rewarded_videos_completed";
        public const string AD_PROVIDER_ERROR = "ad_provider_error";
        public const string DEVICE_SPECS = "device_specs";
        public const string FPS = "fps";
        public const string OS_VERSION = "os_version";
        public const string USER_DEVICE = "user_device";
        public const string ON_QUIT = "on_quit";
    }
}
