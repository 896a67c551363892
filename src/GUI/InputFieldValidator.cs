/*
 * Checks a child InputField's text against a regular expression on every edit and records whether
 * it matched. It then shows a localized status message, with a pass or fail color, in an optional
 * Text and raises onValidation. The regex is built once in Start from regexKey, so changing
 * regexKey afterwards has no effect.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using Zalvevex.Common;
using System;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class InputFieldValidator : MonoBehaviour
    {
        public Action onValidation;

        /// <summary>
        /// The default pattern requires the whole string to be 3 to 20 word or whitespace
        /// characters.
        /// </summary>
        public string regexKey = "^[\\w\\s]{3,20}$";
        /// <summary>
        /// These three strings are used as keys for LocalizationManager, not shown directly.
        /// </summary>
        public string noMatchInfo = "bad username!";
        public string matchInfo = "username correct!";
        public string tooShortInfo = "username too short!";
     
        public UnityEngine.UI.Text error;
        public Color badColor;
        public Color correctColor;
        
        private InputField _input;
        private Button _button;
        private Regex _regex;
        private bool _isValid;
       
        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }
        
        private void Start()
        {
            _regex = new Regex(regexKey);
            _input = GetComponentInChildren<InputField>();
            _input.onValueChanged.AddListener((string a) => ValidateName(_input.text));
        }

        public void ValidateName(string input)
        {
            string infoKey = string.Empty;

            if (_regex.IsMatch(input))
            {
                _isValid = true;
                infoKey = matchInfo;
            }
            else
            {
                _isValid = false;

                // A failed input shorter than 3 characters gets the too-short message; for
                // example, "ab" takes tooShortInfo, while a 25-character name takes noMatchInfo.
                if(input.Length < 3)
                    infoKey = tooShortInfo;
                else
                    infoKey = noMatchInfo;
            }

            ChangeErrorText(infoKey, _isValid);

            // Listeners run only after IsValid and the message are updated.
            if (onValidation != null)
                onValidation();
        }

        private void ChangeErrorText(string text, bool match)
        {
            if (error != null)
            {
                error.text = LocalizationManager.GetLocalizedText(text);

                if (match)
                    error.color = correctColor;
                else
                    error.color = badColor;
            }
        }
    }
}
