/*
 * Shows the supported languages as a cycle list and keeps both the selection and the label in step
 * with the current language. Each time the component is enabled, the list is rebuilt and the
 * current language's entry is selected. Picking another entry sets the current language and
 * rewrites the label.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using System.Linq;

/// <summary>
/// Cycle list fro localization in options panel
/// </summary>
namespace Zalvevex.GUI
{
    public class LanguagesCycleList : CycleList<LocalizationManager.Language>
    {
        private LocalizationManager.Language _current;

        public override void Init()
        {
            if (!IsInitialized)
            {
                _current = LocalizationManager.CurrentLanguage;
                SetText();
            }

            base.Init();
        }

        private bool IsSet(LocalizationManager.Language language)
        {
            return (LocalizationManager.CurrentLanguage == language);
        }

        public void OnEnable()
        {
            Refresh();
        }

        private void Refresh()
        {
            _current = LocalizationManager.CurrentLanguage;
            // ToString on the enum gives member names, so entries are ordered by those names
            // rather than by any localized text.
            var languages = LocalizationManager.SupportedLanguages.OrderBy(l => l.ToString());
            LoadView(languages);
            SetSelected(Elements.FindIndex((e) => e == _current), true);
            SetText();
        }

        protected override void OnSelectionChanged(LocalizationManager.Language prev, LocalizationManager.Language current)
        {
            // None is never made the current language, but the label is still rewritten.
            if (current != LocalizationManager.Language.None)
                LocalizationManager.CurrentLanguage = current;

            SetText();
        }

        private void SetText()
        {
            _elementLabel.text = LocalizationManager.GetLanguageText(LocalizationManager.CurrentLanguage);
        }
    }
}
