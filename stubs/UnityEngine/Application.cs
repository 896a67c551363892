// Stand-in for the Unity engine: Application and SystemInfo for a phone-like player, with the
// engine's default project settings (the host sets the game's). The host and each test choose
// persistentDataPath (EngineLoop.Reset), so runs and tests don't share saves.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        public static string persistentDataPath { get; internal set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-player");
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.Company.ProductName";
        public static string bundleIdentifier { get { return identifier; } }
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "DefaultCompany";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = LanguageOf(System.Globalization.CultureInfo.CurrentUICulture);
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static string lastOpenedURL { get; private set; }

        /// <summary>Set once Quit has run; the host ends its loop on it.</summary>
        public static bool hasQuit { get; internal set; }

        /// <summary>The device language, from the machine's culture (LANG); English when it has none.</summary>
        static SystemLanguage LanguageOf(System.Globalization.CultureInfo culture)
        {
            if (culture.Name == "zh-TW" || culture.Name == "zh-HK") return SystemLanguage.ChineseTraditional;
            if (culture.Name.StartsWith("zh")) return SystemLanguage.ChineseSimplified;
            string english = culture.EnglishName.Split(' ')[0];
            SystemLanguage language;
            // A culture whose English name matches no member, such as one for a language the enum
            // lacks, gives English here, where Unity's player reports SystemLanguage.Unknown.
            return string.IsNullOrEmpty(culture.Name) || !Enum.TryParse(english, out language) ? SystemLanguage.English : language;
        }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit() { EngineLoop.Quit(); }

        internal static void RaiseQuitting() { quitting?.Invoke(); }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        internal static void ResetEvents()
        {
            logMessageReceived = null;
            hasQuit = false;
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "Stand-in Phone";
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int processorFrequency { get { return 2000; } }
    }
}
