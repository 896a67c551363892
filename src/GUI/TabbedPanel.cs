/*
 * Manages a set of TabButton headers. On the first enable it builds shared color and sprite
 * settings from its inspector fields and initializes every TabButton under TabButtonsParent,
 * inactive ones included. Only one tab is current at a time. Switching unfocuses and hides the
 * previous tab's content before showing and focusing the new one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class TabbedPanel : MonoBehaviour
    {
        public TabButton firstTabOpen;
        public Transform TabButtonsParent;

        public bool tabColorMode = true; //Use colors if true, otherwise use sprites

        //Colors
        public Color normalColor;
        public Color pressedColor;
        public Color highlightedColor;
        public Color disabledColor;

        public Sprite normalSprite;
        public Sprite pressedSprite;
        public Sprite highlightedSprite;
        public Sprite disabledSprite;

        public Color unfocusedColor;

        public Sprite buttonSprite;
        public Sprite unfocusedSprite;

        private TabButton _currentTab;
        private ColorBlock _defaultColors;
        private ColorBlock _focusColors;
        private SpriteState _defaultSprites;
        private SpriteState _focusSprites;
        private bool _initialized;

        void InitColors()
        {
            _defaultColors.normalColor = normalColor;
            _defaultColors.pressedColor = pressedColor;
            _defaultColors.disabledColor = disabledColor;
            _defaultColors.highlightedColor = highlightedColor;

            _defaultSprites.disabledSprite = disabledSprite;
            _defaultSprites.pressedSprite = pressedSprite;
            _defaultSprites.highlightedSprite = highlightedSprite;
        }

        protected void Initialize()
        {
            // This guard prevents repeated setup, since OnEnable runs on every activation.
            if (_initialized) return;
            InitColors();

            if (TabButtonsParent == null)
            {
                TabButtonsParent = transform;
            }

            foreach (var tab in TabButtonsParent.GetComponentsInChildren<TabButton>(true))
            {
                // normalColor and buttonSprite serve as the focused look, and unfocusedColor and
                // unfocusedSprite as the unfocused one.
                tab.Initialize(_defaultColors, _defaultSprites, tabColorMode, normalColor, unfocusedColor, buttonSprite, unfocusedSprite, this);
            }

            _initialized = true;
        }

        protected virtual void OnEnable()
        {
            Initialize();
            // Each enable returns focus to firstTabOpen.
            if(firstTabOpen != null)
            {
                SetTabActive(firstTabOpen);
                firstTabOpen.tab.SetActive(true);
            }
        }

        public void Open(TabButton tab)
        {
            // Clicks switch nothing until some tab is current. Only OnEnable with a firstTabOpen
            // makes the first tab current.
            if (_currentTab != null)
            {
                SetTabActive(tab);
            }
        }

        protected void SetTabActive(TabButton button)
        {
            if (_currentTab != null)
            {
                _currentTab.SetFocus(false);
                _currentTab.tab.SetActive(false);
            }

            // Reopening the current tab unfocuses and then refocuses it, so it stays shown.
            button.tab.SetActive(true);
            button.SetFocus(true);

            _currentTab = button;
        }
    }
}
