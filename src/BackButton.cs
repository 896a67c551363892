/*
 * Turns a release of the Escape key into a back action for the panel this object sits in. Awake
 * caches the Button, parent Panel and parent CanvasGroup. OnEnable records the time so Update
 * ignores the key for 0.3 seconds. After that, a release while this panel is current either opens
 * an exit-confirmation window or clicks the Button, whose listener hides the talking head.
 */
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common.GUI;
using Zalvevex.Common;

namespace Zalvevex {
    public class BackButton : MonoBehaviour {
        [SerializeField]
        protected bool _exitFromApp = false;

        Button _button;
        CanvasGroup _buttonGroup;
        private Panel _panel;

        /// <summary>
        /// Time.time of the last enable; Update ignores Escape until 0.3 s later, e.g. enabled at
        /// 10.0 s means input counts from 10.3 s.
        /// </summary>
        private float _enalbeTime;

        void Awake() {
            _button  = GetComponent<Button>();
            _panel = GetComponentInParent<Panel>();
            if (_button) {
                _button.onClick.AddListener(OnClick);
                _buttonGroup = GetComponentInParent<CanvasGroup>();
            }
        }

        private void OnEnable() {
            _enalbeTime = Time.time;
        }

        void Update()
        {
            if(_enalbeTime + 0.3f > Time.time) return;
            
            if (Input.GetKeyUp(KeyCode.Escape)) {
                // Only the current panel reacts, so several stacked panels with this component
                // respond to one key release just once.
                if(_panel != PanelManager.Current.CurrentPanel) return;
                
                if (_exitFromApp) {
                    var popup = ModalManager.PushWindow();
                    var args = new ModalWindowParams { Header = LocalizationManager.GetLocalizedText("Confirm_Exit_header"), Content = LocalizationManager.GetLocalizedText("Confirm_Exit_content"), Position = TextAnchor.MiddleCenter, CloseEnable = false };
                    popup.Show(args, new[] {
                        new ButtonSetUp(LocalizationManager.GetLocalizedText("YES"), () => {
                            // Storage is saved before quitting so progress is written before the
                            // application closes.
                            PersistentStorage.Save();
                            Application.Quit();
                        }, null, false, true),
                        new ButtonSetUp(LocalizationManager.GetLocalizedText("NO"), null, SpriteDictionary.GetById("ButtonFlatBlue"), true, true)
                    });
                }
                else if (_button != null && _button.interactable) {
                    // Invoking onClick runs every listener, including OnClick, as a tap would, but
                    // only when the parent group also allows interaction.
                    if(_buttonGroup == null || _buttonGroup.interactable) _button.onClick.Invoke();
                }
            }
        }

        private void OnClick() {
            TalkingHeadManager.Hide();
        }
    }

}
