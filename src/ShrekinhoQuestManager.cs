/*
 * Quest manager that refreshes random quests whenever the game mode changes. UpdateQuests
 * schedules a notification while below the quest limit. When no random quest time is recorded it
 * adds maxQuestNumber quests; otherwise it adds one per questsTimeSpan minutes that have passed
 * since that time.
 */
using System;
using UnityEngine;
using Zalvevex;
using Zalvevex.Common;

namespace Zalvevex
{
    class ShrekinhoQuestManager : QuestManager
    {
        public static new ShrekinhoQuestManager Instance { get { return Manager<QuestManager>.Instance as ShrekinhoQuestManager; } }
        private bool _initialized;

        protected override void Initialize()
        {
            // The flag stops a repeated Initialize from subscribing to ModeChanged a second time.
            if(_initialized)
                return;
            
            base.Initialize();
                    
            GameModeManager.ModeChanged += (prev, next) => UpdateQuests();

            _initialized = true;
        }
        
        public void UpdateQuests()
        {
            if(_initialized == false)
                return;

            if (!IsMaxQuestNumber())
            {
                NotificationManager.Instance.RegisterNotification(NextRandomQuestTime(), "Quests");
            }

            if (_questsData.LastRandomQuestTime == 0)
            {
                for (int i = 0; i < maxQuestNumber; ++i)
                {
                    AddRandomQuest();
                }
            }
            else
            {
                if (TimeForNewQuest())
                {
                    DateTime tmpTime = new DateTime(_questsData.LastRandomQuestTime);
                    TimeSpan span = new TimeSpan(0, questsTimeSpan, 0);
                    // Example: with questsTimeSpan 60 and the last random quest 150 minutes ago,
                    // the checks at 60 and 120 minutes pass and the one at 180 fails, adding two
                    // quests.
                    for (DateTime now = UnbiasedTime.Instance.Now(); tmpTime + span < now; tmpTime += span)
                    {
                        AddRandomQuest();
                    }
                }
            }        
        }
    }
}
