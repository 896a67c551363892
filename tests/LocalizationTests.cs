/*
 * Checks LocalizationManager: labels that follow CurrentLanguage, lookups for a given language,
 * reading tags before the boot scene runs, and the fallbacks for missing codes, empty keys and an
 * unsupported language.
 */
using UnityEngine;
using Xunit;
using Zalvevex.Common;

namespace Game.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void LabelFollowsTheCurrentLanguage()
        {
            Play.Start();
            var tip = GameObject.Find("Boot/Initializer/Loading/Tip").GetComponent<UnityEngine.UI.Text>();
            // The tip changes as soon as the language is set, and a lookup for another language
            // ignores the current one.
            LocalizationManager.CurrentLanguage = LocalizationManager.Language.PL;
            Assert.Equal("STUKAJ W RYTM, BY UTRZYMAĆ PIŁKĘ!", tip.text);
            Assert.Equal("NEIN", LocalizationManager.Instance.GetLocalizedText("NO", LocalizationManager.Language.DE));
        }

        [Fact]
        public void TheTagsCanBeReadBeforeTheManagerStarts()
        {
            // A scene without the boot scene's labels: the first caller makes the manager.
            EngineLoop.Reset(Play.NewDataFolder());
            Assert.Contains("loading_tip", LocalizationManager.Instance.Tags);
        }

        [Fact]
        public void MissingCodeAndUnsupportedLanguageFallBack()
        {
            Play.Start();
            // A missing code with no fallback comes back prefixed with "[no code]"; with a
            // fallback, the fallback is returned; an empty key gives an empty string.
            Assert.Equal("[no code]menu.none", LocalizationManager.GetLocalizedText("menu.none"));
            Assert.Equal("fallback", LocalizationManager.GetLocalizedText("menu.none", "fallback"));
            Assert.Equal(string.Empty, LocalizationManager.GetLocalizedText(""));
            // Korean is not supported by the scene's manager: the default language is used.
            LocalizationManager.CurrentLanguage = LocalizationManager.Language.KO;
            Assert.Equal(LocalizationManager.Language.en_US, LocalizationManager.CurrentLanguage);
            Assert.Equal("Cancel", LocalizationManager.GetLocalizedText("Cancel"));
        }
    }
}
