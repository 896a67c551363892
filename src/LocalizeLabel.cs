/*
 * Shows the localized string for a key in either a UGUI Text or a TextMeshProUGUI on the same
 * object, chosen by textMeshPro. The text is refreshed in Awake, in Init, on SetLocalizedText and
 * on every LocalizationManager.OnLanguageChange. OnDestroy removes that subscription. If no key
 * was set, the first refresh takes the label's current text as the key and keeps it. Later
 * language changes therefore look up the original key rather than the translated text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zalvevex.Common;

public class LocalizeLabel : BaseInitializable
{
    public bool textMeshPro;

    private UnityEngine.UI.Text _text;
    private TMPro.TextMeshProUGUI _tmText;
    /// <summary>
    /// Empty means the key is read from the component's own text on the next refresh.
    /// </summary>
    private string _localizeCode = string.Empty;

    /// <summary>
    /// When true, the localized text is stored upper-cased, e.g. "Play" becomes "PLAY".
    /// </summary>
    public bool uppercaseMode = true;

    protected override void Awake()
    {
        base.Awake();
        ChangeText();

        LocalizationManager.OnLanguageChange += ChangeText;
    }

    public override void Init()
    {
        ChangeText();
    }

    private void OnDestroy()
    {
        LocalizationManager.OnLanguageChange -= ChangeText;
    }

    public void SetLocalizedText(string code)
    {
        _localizeCode = code;
        ChangeText();
    }

    public void ChangeText()
    {
        // Unity's overloaded bool is false for a destroyed object, so a language-change event on a
        // destroyed label does nothing.
        if (!this.gameObject)
        {
            return;
        }

        if (textMeshPro)
        {
            ChangeTextMesh();
        }
        else
        {
            ChangeUGUIText();
        }
    }

    private void ChangeUGUIText()
    {
        if (_text == null)
        {
            _text = GetComponent<UnityEngine.UI.Text>();
        }
        if (string.IsNullOrEmpty(_localizeCode))
        {
            _localizeCode = _text.text;
        }

        string locText = LocalizationManager.GetLocalizedText(_localizeCode);
        // An empty or missing translation leaves the current text unchanged.
        if (!string.IsNullOrEmpty(locText))
        {
            _text.text = uppercaseMode ? locText.ToUpper() : locText;
        }
    }

    private void ChangeTextMesh()
    {
        if (_tmText == null)
        {
            _tmText = GetComponent<TMPro.TextMeshProUGUI>();
        }

        if (string.IsNullOrEmpty(_localizeCode))
        {
            // Unlike the UGUI path, the TextMeshPro text is trimmed before it is used as the key.
            _localizeCode = _tmText.text.Trim();
        }

        string locText = LocalizationManager.GetLocalizedText(_localizeCode);
        if (!string.IsNullOrEmpty(locText))
        {
            _tmText.text = uppercaseMode ? locText.ToUpper() : locText;
        }
    }
}
