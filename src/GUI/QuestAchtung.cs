/*
 * Shows an alert image when a quest is added and hides it when the quests panel closes. On each
 * enable it subscribes to both events only once, then asks ShrekinhoQuestManager.Instance to
 * update its quests.
 */
using UnityEngine;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	public class QuestAchtung : MonoBehaviour 
	{
        public Image _achtungImage;
        public QuestsPanel _questsPanel;

        private bool _initialized;

        /// <summary>
        /// Subscribes only once, however many times the object is enabled; unsubscribes when
        /// destroyed.
        /// </summary>
        protected void Init()
        {
            if (_initialized)
                return;

            // The image starts hidden, and only a later QuestAdded event shows it.
            _achtungImage.enabled = false;

            QuestManager.QuestAdded += HandleQuestAdded;
            _questsPanel.Closed += PanelClosed;

            _initialized = true;
        }

        void OnEnable()
        {
            Init();

            ShrekinhoQuestManager.Instance.UpdateQuests();
        }

        void OnDestroy()
        {
            QuestManager.QuestAdded -= HandleQuestAdded;
            _questsPanel.Closed -= PanelClosed;
        }

        void PanelClosed()
        {
            _achtungImage.enabled = false;
        }

        void HandleQuestAdded(QuestImplementation obj)
        {
            _achtungImage.enabled = true;
        }
    }
}
