/*
 * A single tab header. The owning TabbedPanel hands it colors, sprites and itself through
 * Initialize, and a pointer click asks that panel to open this tab. Focus is shown either by
 * swapping the button's normal tint or by swapping its image sprite, depending on the color-mode
 * flag. The panel shows and hides the tab's content object.
 */
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class TabButton : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// The content object this header reveals; Initialize hides it.
        /// </summary>
        public GameObject tab;

        public Image overridingUnfocused;
        public Image overridingFocused;

        protected TabbedPanel _tabbedPanel;

        private Button _button;
        private Color _focusColor;
        private Color _unfocusColor;

        private Sprite _focusSprite;
        private Sprite _unfocusSprite;

        private bool _isColorMode;
        private Image _buttonImage;

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The panel decides whether the switch actually happens.
            _tabbedPanel.Open(this);
        }

        public void Initialize(ColorBlock colors, SpriteState sprites, bool isColorMode, Color focusColor, Color unfocusColor, Sprite focusSprite, Sprite unfocusSprite, TabbedPanel panel)
        {
            _tabbedPanel = panel;
            _button = GetComponent<Button>();
            _isColorMode = isColorMode;
            _buttonImage = gameObject.GetComponent<Image>();

            InitializeTabButton(colors, sprites, isColorMode);
            SetFocusColors(focusColor, unfocusColor);
            SetFocusSprites(focusSprite, unfocusSprite);

            // Starts with the unfocused normal color in either mode.
            ColorFocus(false);

            tab.SetActive(false);
        }

        private void InitializeTabButton(ColorBlock colors, SpriteState sprites, bool isColorMode)
        {
            if (isColorMode)
            {
                _button.transition = Selectable.Transition.ColorTint;
                // ColorBlock is a struct, so a copy is edited and written back. Fields other than
                // the four colors keep the button's own values.
                var temp = _button.colors;
                temp.normalColor = colors.normalColor;
                temp.pressedColor = colors.pressedColor;
                temp.disabledColor = colors.disabledColor;
                temp.highlightedColor = colors.highlightedColor;
                _button.colors = temp;
            }
            else
            {
                _button.transition = Selectable.Transition.SpriteSwap;
                // Sprite mode replaces the whole SpriteState.
                _button.spriteState = sprites;
            }
        }

        private void SetFocusColors(Color focus, Color unfocused)
        {
            _focusColor = focus;
            _unfocusColor = unfocused;
        }

        private void SetFocusSprites(Sprite focus, Sprite unfocused)
        {
            // An assigned override Image wins over the sprite passed in from the panel.
            _focusSprite = overridingFocused != null ? overridingFocused.sprite : focus;
            _unfocusSprite = overridingUnfocused != null ? overridingUnfocused.sprite : unfocused;
        }

        public void SetFocus(bool isFocus)
        {
            if(_isColorMode)
                ColorFocus(isFocus);
            else
                SpriteFocus(isFocus);
        }

        private void ColorFocus(bool isFocus)
        {
            // Only the normal color changes; the pressed, highlighted and disabled tints stay as
            // configured.
            var temp = _button.colors;
            if (isFocus)
            {
                temp.normalColor = _focusColor;
            }
            else
            {
                temp.normalColor = _unfocusColor;
            }

            _button.colors = temp;
        }

        private void SpriteFocus(bool isFocus)
        {
            // A null sprite for the requested state leaves the image's current sprite in place.
            if (isFocus)
            {
                if (_focusSprite != null)
                    _buttonImage.sprite = _focusSprite;
            }
            else if (_unfocusSprite != null)
            {
                _buttonImage.sprite = _unfocusSprite;
            }
        }
    }
}
