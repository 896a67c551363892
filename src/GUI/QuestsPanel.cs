/*
 * Keeps the quests panel in step with the quest manager. Each enable looks up the child counter
 * and list, refreshes them, subscribes to quest added and removed events, and raises Opened.
 * Disabling unsubscribes and raises Closed. UpdateQuests is the shared refresh: it runs on enable
 * and on each quest change, and it is also passed to the counter as its callback.
 */
using UnityEngine;
using Zalvevex.Common;
using System;
using Zalvevex.Common.GUI;

namespace Zalvevex.GUI
{
    public class QuestsPanel : MonoBehaviour
    {
        /// <summary>
        /// Empty default handlers let Opened and Closed be invoked without a null check.
        /// </summary>
        public event Action Opened = () => { };
        public event Action Closed = () => { };

        protected Counter _counter;
        protected QuestList _questList;

        private bool _isInitialized;

        void OnEnable()
        {
            Initialize();

            UpdateQuests();

            if (_questList != null)
            {
                _questList.LoadView(Manager<QuestManager>.Instance.ActiveQuests);
                // Subscribing here and unsubscribing in OnDisable keeps one pair of handlers per
                // enabled period.
                QuestManager.QuestAdded += HandleQuestsChanged;
                QuestManager.QuestRemoved += HandleQuestsChanged;
            }

            Opened();
        }

        void OnDisable()
        {
            QuestManager.QuestAdded -= HandleQuestsChanged;
            QuestManager.QuestRemoved -= HandleQuestsChanged;

            Closed();
        }

        private void HandleQuestsChanged(QuestImplementation q)
        {
            UpdateQuests();
        }

        private void Initialize()
        {
            if (_isInitialized)
                return;

            _counter = GetComponentInChildren<Counter>(true);
            // The list is searched among active children only, while the counter is also found
            // when inactive.
            _questList = GetComponentInChildren<QuestList>();
        }

        protected void UpdateQuests()
        {
            ShrekinhoQuestManager questManager = ShrekinhoQuestManager.Instance;
            questManager.UpdateQuests();

            // Without a quest list found (inactive or missing) there is no view to load.
            if (_questList != null)
                _questList.LoadView(questManager.ActiveQuests);

            if (_counter != null)
            {
                // At the quest cap, the countdown is stopped and the counter hidden, so no
                // next-quest time is shown.
                if (questManager.IsMaxQuestNumber())
                {
                    _counter.Off();
                    _counter.gameObjectCached.SetActive(false);
                    return;
                }

                DateTime newRandomQuestTime = questManager.NextRandomQuestTime();
                // A future time shows and starts the countdown. A time already past only stops the
                // counter and leaves it active.
                if (newRandomQuestTime >= UnbiasedTime.Instance.Now())
                {
                    _counter.gameObjectCached.SetActive(true);
                    _counter.Set(newRandomQuestTime, false);
                    _counter.On(UpdateQuests);
                }
                else
                {
                    _counter.Off();
                }
            }
        }
    }
}
