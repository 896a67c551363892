using System;
using System.Collections.Generic;

namespace Zalvevex.Common
{
    /// <summary>
    /// One localization code with its text in each language, in the order of
    /// LocalizationManager.Language. A language without text falls back to the first (English).
    /// </summary>
    [Serializable]
    public class LocalizationElement
    {
        public string code;
        public List<string> texts;

        public string Localize(LocalizationManager.Language language)
        {
            int index = (int)language;
            if (texts == null || texts.Count == 0)
                return string.Empty;
            if (index < texts.Count && !string.IsNullOrEmpty(texts[index]))
                return texts[index];
            return texts[0];
        }
    }
}
