/*
 * Displays one quest in the scrolled list: its text, a progress label and a fill image. It also
 * lets the player remove the quest after confirming in a modal window.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zalvevex.Common.GUI;
using Zalvevex.Common;

namespace Zalvevex.GUI
{
    public class QuestUIElement : ScrolledListElement<QuestImplementation>
    {
        public TextMeshProUGUI Description;
        public TextMeshProUGUI ProgressLabel;
        public Image ProgressSlider;

        public override void SetData(QuestImplementation questImpl, Transform parentTransform)
        {
            base.SetData(questImpl, parentTransform);
            Description.text = questImpl.ToString();

            int goal = questImpl.GoalProgress;
            int progress = questImpl.CurrentProgress;
            SetSlider(goal, progress);
        }

        private void SetSlider(int maxQuestItems, int currentQuestProgress)
        {
            // The label reads as current over goal, for example "3/4".
            ProgressLabel.text = string.Format("{0}/{1}", currentQuestProgress, maxQuestItems);
            // The cast to float avoids integer division: 3 of 4 gives a fill of 0.75, where
            // integer division would give 0.
            ProgressSlider.fillAmount = (float)currentQuestProgress / maxQuestItems;
        }

        public void RemoveQuest()
        {
            // Both buttons close the window. Only YES does anything, and NO shows the
            // ButtonFlatBlue sprite.
            ModalManager.PushWindow().Show(
            new ModalWindowParams()
            {
                Header = LocalizationManager.GetLocalizedText("Remove_quest_header"),
                Content = LocalizationManager.GetLocalizedText("Remove_quest_content"),
                Position = TextAnchor.MiddleCenter,
                CloseEnable = false
            },
            new ButtonSetUp(LocalizationManager.GetLocalizedText("YES"),
                () =>
                {
                    // Skips the quest cached in this element, which is the one the confirmation
                    // was asked for.
                    Manager<QuestManager>.Instance.SkipQuest(DataCache);
                },
                null,
                closeOnClick: true
            ),
            new ButtonSetUp(LocalizationManager.GetLocalizedText("NO"), null, SpriteDictionary.GetById("ButtonFlatBlue"), closeOnClick: true)
            );
        }
    }
}
