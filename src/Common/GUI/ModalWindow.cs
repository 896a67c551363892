/*
 * Drives one reusable dialog, and Initialize must run before anything else: it finds the Panel,
 * wires the close button, and hides both the window and the button template. Show fills the texts
 * and icon from a ModalWindowParams, rebuilds the button row from clones of _buttonPrefab, moves
 * the window above its siblings, pushes the panel and reports to ModalManager. ClosePanel undoes
 * this only once per Show, because _settings doubles as the "open" flag and is cleared before
 * OnClosed runs.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.Common.GUI
{
    /// <summary>
    /// A modal window: header, text, optional icon, a close button and a row of buttons made from
    /// ButtonSetUps. Shown by pushing the panel on its object; closing pops it and runs the
    /// params' OnClosed.
    /// </summary>
    public class ModalWindow : Base
    {
        [SerializeField]
        protected TextMeshProUGUI _header;

        [SerializeField]
        protected TextMeshProUGUI _content;

        [SerializeField]
        protected Image _icon;

        [SerializeField]
        protected Button _closeButton;

        [SerializeField]
        protected Transform _buttonsParent;

        [SerializeField]
        protected Button _buttonPrefab;

        private readonly List<Button> _buttons = new List<Button>();
        private ModalWindowParams _settings;
        private Panel _panel;

        public Panel Panel
        {
            get { return _panel; }
        }

        public virtual void Initialize()
        {
            _panel = GetComponent<Panel>();
            _panel.Initialize(PanelManager.Current);
            _closeButton.onClick.AddListener(ClosePanel);
            // The template is kept inactive so it never shows as a button itself; CreateButton
            // activates each clone.
            _buttonPrefab.gameObject.SetActive(false);
            gameObjectCached.SetActive(false);
        }

        public void Show(ModalWindowParams settings, params ButtonSetUp[] buttons)
        {
            Show(settings, "default", buttons);
        }

        public virtual void Show(ModalWindowParams settings, string layout = "default", params ButtonSetUp[] buttons)
        {
            _settings = settings;
            _header.text = settings.Header;
            _content.text = settings.Content;
            _content.alignment = settings.TextAlign;
            // With no sprite the icon object is hidden, so an icon from an earlier Show never
            // lingers.
            _icon.gameObject.SetActive(settings.IconImage != null);
            _icon.sprite = settings.IconImage;
            _icon.transform.localScale = Vector3.one * settings.ImageScale;
            _closeButton.gameObject.SetActive(settings.CloseEnable);

            // The previous Show's buttons are destroyed first, so calling Show on an open window
            // replaces the row instead of adding to it.
            foreach (var old in _buttons)
                Destroy(old.gameObject);
            _buttons.Clear();
            foreach (var setUp in buttons)
                _buttons.Add(CreateButton(setUp));

            // Last sibling is drawn over the earlier ones under the same parent, so the newest
            // dialog covers any older one.
            transformCached.SetAsLastSibling();
            _panel.Push();
            ModalManager.Instance.Shown(this);
        }

        public void ShowInfo(string content, System.Action onClosed)
        {
            var settings = ModalWindowParams.Default.SetContent(content);
            settings.OnClosed = onClosed;
            Show(settings, ButtonSetUp.Default);
        }

        public void ClosePanel()
        {
            // Null means the window was never shown or was already closed, which makes a second
            // click or a repeated call do nothing.
            if (_settings == null)
                return;
            var settings = _settings;
            // Cleared before OnClosed runs, so a handler that calls Show again installs fresh
            // settings that this close does not overwrite.
            _settings = null;
            _panel.Pop();
            ModalManager.Instance.Closed(this);
            if (settings.OnClosed != null)
                settings.OnClosed();
        }

        private Button CreateButton(ButtonSetUp setUp)
        {
            var button = Instantiate(_buttonPrefab, _buttonsParent, false);
            button.gameObject.name = setUp.label;
            button.gameObject.SetActive(true);
            button.GetComponentInChildren<TextMeshProUGUI>(true).text = setUp.label;
            if (setUp.sprite != null)
                button.GetComponent<Image>().sprite = setUp.sprite;
            button.interactable = setUp.interactable;
            // The lambda captures its own setUp, so each button keeps its own action. onClick runs
            // before the close, so it still sees the window open, and closeOnClick false leaves
            // the window up after the click.
            button.onClick.AddListener(() =>
            {
                if (setUp.onClick != null)
                    setUp.onClick();
                if (setUp.closeOnClick)
                    ClosePanel();
            });
            return button;
        }
    }
}
