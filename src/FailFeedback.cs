/*
 * Shows a hint through TalkingHeadManager when the round reports a missed trick, once misses pile
 * up on one stage or the last miss came at the same completed-trick count. While enabled it
 * listens to RoundManager.TrickMissed and counts misses per stage in _failCount. It keeps the
 * stage and trick count of the last miss so the next miss can be compared with them. When a hint
 * is due, every skipMessageCount-th miss gets a skip reminder; otherwise GetFeedback turns the
 * FailReason into a message key.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Zalvevex
{
    public class FailFeedback : MonoBehaviour
    {
        public float displayDelay;
        public int minFailCount;
        public int skipMessageCount;

        private int _lastStage;
        private int _lastTrick;
        private int _failCount = 0;

        private void OnEnable()
        {
            RoundManager.TrickMissed.Add(HandleTrickMissed);
            // Clearing the remembered stage and trick means a miss after re-enabling is not
            // compared with misses from before.
            _lastStage = -1;
            _lastTrick = -1;
        }

        private void OnDisable()
        {
            RoundManager.TrickMissed.Remove(HandleTrickMissed);
        }

        private void HandleTrickMissed(FailReason reason)
        {
            // Game reset to earlier stage
            if (_lastStage != CampaignMode.CurrentStage)
            {
                _failCount = 0;
            }

            // Example with minFailCount 3 and skipMessageCount 4: misses 1 and 2 on a stage stay
            // silent unless they come at the same completed-trick count as the previous miss, miss
            // 3 shows a specific hint and miss 4 shows the skip reminder.
            _failCount++;

            if (_failCount >=  minFailCount ||
                _lastTrick == RoundManager.TrickStatesDone.Value)
            {
                if (_failCount % skipMessageCount == 0)
                {
                    TalkingHeadManager.Show("FailFeedback_skipRemind", null, displayDelay, true);
                }
                else
                {
                    TalkingHeadManager.Show(GetFeedback(reason), null, displayDelay, true);
                }
            }

            // Recorded only after the decision, so the next miss is compared with this one and not
            // with itself.
            _lastTrick = (int)RoundManager.TrickStatesDone;
            _lastStage = CampaignMode.CurrentStage;
        }

        /// <summary>
        /// Timing reasons point the opposite way from the error (early gives "later"), and
        /// WrongInput names the side the current trick expects. Any other reason, or another side,
        /// returns string.Empty, which the caller still shows.
        /// </summary>
        private string GetFeedback(FailReason reason)
        {
            switch (reason)
            {
                case FailReason.EarlyTap:
                    return "FailFeedback_tap_later";

                case FailReason.LateTap:
                    return "FailFeedback_tap_earlier";

                case FailReason.EarlyHold:
                    return "FailFeedback_hold_later";

                case FailReason.LateHold:
                    return "FailFeedback_hold_earlier";

                case FailReason.EarlyRelease:
                    return "FailFeedback_release_later";

                case FailReason.LateRelease:
                    return "FailFeedback_release_earlier";

                case FailReason.WrongInput:
                    switch (TrickManager.CurrentState.Parameters.side)
                    {
                        case TrickSide.Left:
                            return "FailFeedback_tap_left";

                        case TrickSide.Right:
                            return "FailFeedback_tap_right";

                        case TrickSide.Center:
                            return "FailFeedback_tap_center";
                    }
                    break;

                default:
                    break;
            }

            return string.Empty;
        }
    }
}
