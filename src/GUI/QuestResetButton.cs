/*
 * Lets the player pay gems for an extra random quest. The button is hidden with alpha whenever the
 * quest count is at its maximum. Label and visibility are refreshed on enable and whenever a quest
 * is added or removed. A click opens a confirmation modal whose button runs the purchase, then
 * adds a quest, refreshes and closes the modal.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using TMPro;
using UnityEngine;

namespace Zalvevex.GUI
{
    public class QuestResetButton : MonoBehaviour
    {
        [SerializeField]
        protected int _maxGemValue;
        [SerializeField]
        protected TextMeshProUGUI _label;
        [SerializeField]
        protected CanvasGroup _canvasGroup;

        #region MonoBehaviour
        /// <summary>
        /// The handlers are subscribed in Awake and removed in OnDestroy, so they stay wired while
        /// the button is disabled and are released with the object.
        /// </summary>
        void Awake()
        {
            QuestManager.QuestRemoved += HandleQuestRemoved;
            QuestManager.QuestAdded += HandleQuestAdded;
        }

        void OnDestroy()
        {
            QuestManager.QuestRemoved -= HandleQuestRemoved;
            QuestManager.QuestAdded -= HandleQuestAdded;
        }

        private void HandleQuestAdded(QuestImplementation obj)
        {
            Refresh();
        }

        private void HandleQuestRemoved(QuestImplementation obj)
        {
            Refresh();
        }

        void OnEnable()
        {
            Refresh();
        }
        #endregion

        public void Click()
        {
            // At the maximum a click does nothing. Alpha 0 alone does not stop the button from
            // receiving clicks.
            if (!ShrekinhoQuestManager.Instance.IsMaxQuestNumber())
            {
                ModalManager.PushWindow()
                .Show(new ModalWindowParams()
                {
                    Content = LocalizationManager.GetLocalizedText("Quest_reset_content"),
                    Header = LocalizationManager.GetLocalizedText("Quest_reset_header"),
                    Position = TextAnchor.MiddleCenter,
                    CloseEnable = true
                },
                    new ButtonSetUp(ButtonText, () =>
                    {
                        // The price is computed when the confirm button is pressed. The label text
                        // is fixed when the modal opens.
                        InAppPanel.PurchaseOrShow(new Price() { gems = CurrentGemValue, coins = 0 }, () =>
                            {
                                ShrekinhoQuestManager.Instance.AddRandomQuest();
                                Refresh();
                                ModalManager.CloseCurrentModal();
                            });
                    }, null, false, true)
                );
            }
        }

        protected void Refresh()
        {
            _label.text = ButtonText;
            _canvasGroup.alpha = ShrekinhoQuestManager.Instance.IsMaxQuestNumber() ? 0 : 1;
        }

        protected string ButtonText
        {
            // Building the text also writes it to _label as a side effect.
            get
            {
                var result = CurrentGemValue + "<sprite name=Diamond>";
                _label.text = result;
                return result;
            }
        }

        /// <summary>
        /// Mathf.Lerp clamps progress to 0..1 and the cast truncates. For example, with
        /// _maxGemValue 10 and progress 0.5, Lerp gives 5.5 and the price is 5. Progress 0 gives 1.
        /// </summary>
        protected int CurrentGemValue { get { return (int)Mathf.Lerp(1, _maxGemValue, ShrekinhoQuestManager.Instance.NextQuestTimeProgress()); } }
    }
}
