using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Hands out quests drawn at random from its specifications, up to maxQuestNumber at once, and
    /// saves the running ones. A new random quest is due questsTimeSpan minutes after the last one.
    /// </summary>
    public class QuestManager : Manager<QuestManager>
    {
        [Serializable]
        protected class QuestsData
        {
            /// <summary>
            /// Ticks of the time the last random quest was handed out; 0 before the first.
            /// </summary>
            public long LastRandomQuestTime;
        }

        /// <summary>
        /// Storage keys; changing them loses the running quests.
        /// </summary>
        protected const string questsDataKey = "elmevex.quests.data";
        protected const string activeQuestsKey = "elmevex.quests.active";

        public static event Action<QuestImplementation> QuestAdded = delegate { };
        public static event Action<QuestImplementation> QuestRemoved = delegate { };

        public int maxQuestNumber = 3;

        /// <summary>
        /// Minutes between two random quests.
        /// </summary>
        public int questsTimeSpan = 240;

        [SerializeField]
        protected List<QuestSpecification> _quests;

        protected QuestsData _questsData = new QuestsData();

        private PersistentList<QuestImplementation> _activeQuests;

        /// <summary>
        /// A new play session starts without the listeners of the objects of the last one.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetListeners()
        {
            QuestAdded = delegate { };
            QuestRemoved = delegate { };
        }

        public List<QuestImplementation> ActiveQuests
        {
            get { return _activeQuests.List; }
        }

        protected override void Initialize()
        {
            base.Initialize();
            PersistentStorage.RegisterObject(questsDataKey, ref _questsData, (loaded) => _questsData = loaded);
            // On a load the saved list replaces the running quests: they are unhooked before it is
            // read and the loaded ones hooked after.
            PersistentStorage.Loaded.Add(RemoveHandlers);
            _activeQuests = new PersistentList<QuestImplementation>();
            _activeQuests.Init(activeQuestsKey);
            PersistentStorage.Loaded.Add(InitQuests);
            InitQuests();
        }

        /// <summary>
        /// Hands out a random quest, unless maxQuestNumber are running; either way the next random
        /// quest is due questsTimeSpan minutes from now.
        /// </summary>
        public void AddRandomQuest()
        {
            _questsData.LastRandomQuestTime = UnbiasedTime.Instance.Now().Ticks;
            if (IsMaxQuestNumber() || _quests.Count == 0)
            {
                return;
            }
            var specification = _quests[UnityEngine.Random.Range(0, _quests.Count)];
            var quest = (QuestImplementation)Activator.CreateInstance(Type.GetType(specification.type));
            quest.Init(specification);
            ActiveQuests.Add(quest);
            QuestAdded(quest);
        }

        /// <summary>
        /// Drops the quest without its award.
        /// </summary>
        public void SkipQuest(QuestImplementation quest)
        {
            RemoveQuest(quest);
        }

        /// <summary>
        /// Unhooks the quest and drops it; false when it was not running.
        /// </summary>
        public bool RemoveQuest(QuestImplementation quest)
        {
            if (!ActiveQuests.Remove(quest))
            {
                return false;
            }
            quest.RemoveHandlers();
            QuestRemoved(quest);
            return true;
        }

        public bool IsMaxQuestNumber()
        {
            return ActiveQuests.Count >= maxQuestNumber;
        }

        public DateTime NextRandomQuestTime()
        {
            return new DateTime(_questsData.LastRandomQuestTime).AddMinutes(questsTimeSpan);
        }

        public bool TimeForNewQuest()
        {
            return NextRandomQuestTime() < UnbiasedTime.Instance.Now();
        }

        /// <summary>
        /// The share of the wait for the next random quest still left: 1 just after one was handed
        /// out, 0 once the next is due.
        /// </summary>
        public float NextQuestTimeProgress()
        {
            var left = NextRandomQuestTime() - UnbiasedTime.Instance.Now();
            return Mathf.Clamp01((float)(left.TotalMinutes / questsTimeSpan));
        }

        private void RemoveHandlers()
        {
            foreach (var quest in ActiveQuests)
            {
                if (quest != null)
                {
                    quest.RemoveHandlers();
                }
            }
        }

        private void InitQuests()
        {
            ActiveQuests.RemoveAll((quest) => quest == null);
            foreach (var quest in ActiveQuests)
            {
                quest.Init(quest.Specification);
            }
        }
    }
}
