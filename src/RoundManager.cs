/*
 * Scores one round of tricks. It watches TrickManager state changes: leaving the idle state starts
 * a round and resets the counters, and returning to idle ends it, logs analytics and raises
 * Finished. ReportTrick scores a hit by starting from the state's base points, adding every
 * registered addition, then applying every registered multiplier. ReportMissedTrick lets an
 * optional handler decide whether a miss ends the round. Score and status are static, so other
 * code reads them without an instance.
 */
using Opencoding.CommandHandlerSystem;
using System.Collections.Generic;
using Zalvevex.Common;
using Zalvevex.GUI;
using Zalvevex.Http;
using UnityEngine;

namespace Zalvevex
{
    public class RoundManager : Manager<RoundManager>
    {
        public struct TrickMadeData
        {
            public TrickScore score;
            public int points;
        }

        public delegate bool MissedTrickHandler(FailReason reason);
        public delegate int AddToScoreCallback();
        public delegate int MultiplyScoreCallback(TrickScore trickScore);

        /// <summary>
        /// Static and replaced with new objects in Awake, so any reference taken before Awake goes
        /// stale.
        /// </summary>
        public static SecureInt Score { get; protected set; }
        public static SecureInt PerfectCount { get; protected set; }
        public static SecureInt TrickStatesDone { get; protected set; }
        public static bool IsRunning { get; protected set; }
        public static bool IsLastTrickMissed { get; protected set; }
        public static FailReason LastFailReason { get; protected set; }

        /// <summary>
        /// A hit counts as Perfect when the absolute timing is strictly below this value: -0.03 is
        /// Perfect, while 0.05 is Okay.
        /// </summary>
        public const float perfectTiming = 0.05f;
        public static BetterEvent Started;
        public static BetterEvent Finished;
        public static BetterEvent<TrickMadeData> TrickMade;
        public static BetterEvent<FailReason> TrickMissed;

        protected MissedTrickHandler _missHandler;
        protected List<AddToScoreCallback> _additions;
        protected List<MultiplyScoreCallback> _multiplications;

        protected override void Awake()
        {
            base.Awake();

            TrickStatesDone = new SecureInt();
            Score = new SecureInt();
            PerfectCount = new SecureInt();
            _additions = new List<AddToScoreCallback>();
            _multiplications = new List<MultiplyScoreCallback>();

            TrickStatesDone.Value = 0;

            Started = new BetterEvent(10);
            Finished = new BetterEvent(10);
            TrickMade = new BetterEvent<TrickMadeData>(10);
            TrickMissed = new BetterEvent<FailReason>(10);
        }

        private void Start()
        {
            TrickManager.StateChanged.Add(HandleTrickStateChange);
        }

        private void HandleTrickStateChange(TrickManager.StateChangeData data)
        {
            // Counts every state change unless the last trick was missed. This runs before the
            // start check, so a round start still resets it to 0.
            TrickStatesDone.Value += IsLastTrickMissed ? 0 : 1;

            if (data.prev is IdleTrickState && !(data.next is IdleTrickState))
            {
                IsRunning = true;
                Score.Value = 0;
                PerfectCount.Value = 0;
                TrickStatesDone.Value = 0;
                Started.Invoke();
            }
            else if (data.next is IdleTrickState && !(data.prev is IdleTrickState) && data.prev != null)
            {
                IsRunning = false;
                if (GameModeManager.CurrentMode is EndlessMode)
                {
                    Manager<AnalyticsManager>.Instance.LogEvent(SpecificEvents.GAME_PLAYED, "Endless", true);
                }
                else if(GameModeManager.CurrentMode is CampaignMode)
                {
                    Manager<AnalyticsManager>.Instance.LogEvent(SpecificEvents.GAME_PLAYED, "Campaign", CampaignMode.CurrentStage);
                }
                Finished.Invoke();
            }
        }

        public void ReportTrick(float timing)
        {
            IsLastTrickMissed = false;
            TrickScore trickScore = Mathf.Abs(timing) < perfectTiming ? TrickScore.Perfect : TrickScore.Okay;

            int points = TrickManager.CurrentState.Definition.Points;
            // Additions run before multipliers, so order matters. Example: base 10 with additions
            // of 2 and 3 gives 15, and a multiplier of 2 then gives 30, not 20 + 5.
            for (int i = 0; i < _additions.Count; i++)
            {
                points += _additions[i]();
            }

            for (int i = 0; i < _multiplications.Count; i++)
            {
                points *= _multiplications[i](trickScore);
            }

            Score.Value += points;

            TrickMade.Invoke(new TrickMadeData() { score = trickScore, points = points });
            KickerinhoInput.BlockForSeconds(0.2f);

            if (trickScore == TrickScore.Perfect)
            {
                PerfectCount.Value++;
            }
        }

        public void SetMissedTrickHandler(MissedTrickHandler handler)
        {
            _missHandler = handler;
        }

        public void AddScoreAddCallback(AddToScoreCallback handler)
        {
            _additions.Add(handler);
        }

        public void RemoveAddScoreCallback(AddToScoreCallback handler)
        {
            _additions.Remove(handler);
        }

        public void AddScoreMultiplyCallback(MultiplyScoreCallback handler)
        {
            _multiplications.Add(handler);
        }

        public void RemoveScoreMultiplyCallback(MultiplyScoreCallback handler)
        {
            _multiplications.Remove(handler);
        }

        public bool ReportMissedTrick(FailReason reason)
        {
            if (_missHandler != null)
            {
                // A handler returning false keeps the round running, but TrickMissed is still
                // raised below.
                if (_missHandler(reason))
                {
                    FailRound(reason);
                }
            }
            else
            {
                FailRound(reason);
            }

            TrickMissed.Invoke(reason);

            // True when the round is not running after this miss, including when it had already
            // stopped.
            return !IsRunning;
        }

        protected void FailRound(FailReason reason)
        {
            IsRunning = false;
            // Stays true until the next ReportTrick, so state changes before then do not add to
            // TrickStatesDone.
            IsLastTrickMissed = true;
            LastFailReason = reason;
        }
    }
}
