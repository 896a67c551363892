/*
 * Alert for a completed quest: shows the quest text as a splash animation, then grants its award.
 * The award has no SerializeField, so it is stored separately in PersistentStorage under a fresh
 * GUID, written again on every Saving and reloaded on every Loaded through the registered hooks.
 * Claiming deletes that key and unregisters both hooks before showing the award, so it is granted
 * once.
 */
using Zalvevex.Common;
using UnityEngine;
using System;

namespace Zalvevex
{
	/// <summary>
	/// Quest done alert.
	/// </summary>
	[Serializable]
    public class QuestDone : Alert
    {
		[SerializeField]
        protected string _questDescription;

        [SerializeField]
        protected string _guid;

        protected Award _award;

        /// <summary>
        /// Registers only the storage hooks; both do nothing until _guid is set.
        /// </summary>
        protected QuestDone()
        {
            PersistentStorage.Loaded.Add(Load);
            PersistentStorage.Saving.Add(Save);
        }

        public QuestDone(QuestImplementation quest,Award award)
        {
            _questDescription = quest.ToString();
            _award = award;
            _guid = Guid.NewGuid().ToString();
            // Stores the award immediately, before any later save runs.
            Save();

            PersistentStorage.Loaded.Add(Load);
            PersistentStorage.Saving.Add(Save);
        }

        /// <summary>
        /// No GUID or award and no hooks: showing it only plays the text and then runs completed.
        /// </summary>
        public QuestDone(string questDescription = null)
        {
            _questDescription = questDescription;
        }

        private void Save()
        {
            // Needs both a key and an award; Load needs only the key.
            if(_guid != null && _award != null)
            {
                PersistentStorage.SetObject<Award>(_guid, _award);
            }
        }

        private void Load()
        {
            if(_guid != null)
            {
                _award = PersistentStorage.GetObject<Award>(_guid);
            }
        }

		#region implemented abstract members of Alert

        /// <summary>
        /// Show questDone alert.
        /// </summary>
        /// <param name="completed">Completed.</param>
        public override void Show(Action completed = null)
        {
            // Without a description nothing is shown and completed is not invoked.
            if(_questDescription != null)
            {
                SplashAnimation<string>.CreateAndStart(ShrekinhioAlertManager.Instance.questDoneAnimation, _questDescription, delegate()
                    {
                        ClaimAward(completed);
                    }
                );
            }
        }

        private void ClaimAward(Action completed = null)
        {
            if(_award != null)
            {
                // The stored copy is removed before showing so the award is granted once, and no
                // later save or load brings it back.
                PersistentStorage.DeleteKey(_guid);
                PersistentStorage.Loaded.Remove(Load);
                PersistentStorage.Saving.Remove(Save);
                _award.Show(completed);
            }
            else if(completed != null)
                completed();
        }
		#endregion
    }
}
