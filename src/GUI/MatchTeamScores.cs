/*
 * Shows the current team match: both teams' summaries, an animated slider for the score share and
 * a countdown to the match end. When the team is not in battle, it shows a countdown with a
 * no-match text instead. LoadView always starts from HideAll and then turns back on only what
 * applies. With StandAlone set, it also checks the connection indicator and switches between the
 * team content and a not-in-team text. Any connection status change reloads it using the last
 * stored match result.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zalvevex.Common;
using Zalvevex.Http;
using DG.Tweening;

namespace Zalvevex.GUI
{
    public class MatchTeamScores : MonoBehaviour
    {
        /// <summary>
        /// This constant is not read anywhere; the countdown uses the match end
        /// time that includes the safety seconds.
        /// </summary>
        private const float CounterOffsetSeconds = 10f;

        /// <summary>
        /// When false, LoadView skips the connection check and the in-team/not-in-team switching.
        /// </summary>
        public bool StandAlone = false;

        #region Serialized Fields

        [SerializeField]
        protected Common.GUI.Counter _matchEndCounter;
        [SerializeField]
        protected TeamSummaryPanel _myTeam;
        [SerializeField]
        protected TeamSummaryPanel _opponentTeam;
        [SerializeField]
        protected Slider _resultsSlider;
        [SerializeField]
        protected GameObject _vs;
        [SerializeField]
        protected GameObject _counterLabel;
        [SerializeField]
        protected GameObject _notInTeamText;
        [SerializeField]
        protected GameObject _teams;
        [SerializeField]
        protected GameObject _matchResult;
        [SerializeField]
        protected ConnectionErrorIndicator _noInternet;
        [SerializeField]
        protected GameObject _toHide;

        [SerializeField]
        protected GameObject _noMatchText;
        [SerializeField]
        protected Common.GUI.Counter _noMatchCounter;

        #endregion

        private void Awake()
        {
            NetworkManager.OnConnectionStatusChanged.Add(NetworkManager_OnConnectionStatusChanged);
        }

        private void OnDestroy()
        {
            NetworkManager.OnConnectionStatusChanged.Remove(NetworkManager_OnConnectionStatusChanged);
        }

        /// <summary>
        /// Reloads on every connection change, with no game-mode check, using the last stored
        /// result.
        /// </summary>
        private void NetworkManager_OnConnectionStatusChanged(bool obj)
        {
            LoadView();
        }

        public void LoadView(CurrentMatchResult matchResult = null)
        {
            HideAll();

            if (StandAlone && _noInternet != null)
            {
                // Offline or server error: the indicator stays visible and nothing else is loaded.
                if (!_noInternet.SetConnectionMessage())
                {
                    if (_noInternet != null)
                        _noInternet.Show();
                    return;
                }
            }

            if (StandAlone)
            {
                _notInTeamText.SetActive(!Manager<TeamManager>.Instance.UserInTeam);

                if (_teams != null)
                    _teams.SetActive(Manager<TeamManager>.Instance.UserInTeam);
                if (_matchResult != null)
                    _matchResult.SetActive(Manager<TeamManager>.Instance.UserInTeam);
            }

            // A null argument, such as the one from the connection handler, falls back to
            // MatchManager's last result.
            if (matchResult == null)
            {
                matchResult = Manager<MatchManager>.Instance.LastMatchResultsUpdate;
            }

            if (matchResult != null)
            {
                if (_toHide != null)
                    _toHide.SetActive(true);
                // Users outside a team get no scores or counter here, only what the StandAlone
                // block turned on.
                if (matchResult.IsInBattle && Manager<TeamManager>.Instance.UserInTeam)
                {
                    LoadTeamScores(matchResult);
                }
                else if (Manager<TeamManager>.Instance.UserInTeam && !matchResult.IsInBattle)
                {
                    LoadNotInBattle(matchResult);
                }
            }
        }

        private void LoadNotInBattle(CurrentMatchResult match)
        {
            // Counts down to MatchEndParsed, without the safety seconds used during a battle.
            _noMatchCounter.Set(match.MatchEndParsed, true);
            _noMatchText.SetActive(true);
        }

        #region Private Methods

        public void HideAll()
        {
            _counterLabel.SetActive(false);
            _notInTeamText.SetActive(false);
            _noMatchText.SetActive(false);

            if (_noInternet != null)
                _noInternet.Hide();
            if (_toHide != null)
                _toHide.SetActive(false);

            _teams.SetActive(false);
            _matchResult.SetActive(false);

            _opponentTeam.gameObjectCached.SetActive(false);
            _myTeam.gameObjectCached.SetActive(false);
            _resultsSlider.Hide();
            _vs.SetActive(false);
        }

        private void LoadTeamScores(CurrentMatchResult result)
        {
            // The same team id with the flag flipped fetches the two sides. If either is missing,
            // the method returns and everything stays hidden from HideAll.
            TeamScore myScore = result.GetTeamScore(Manager<TeamManager>.Instance.CurrentTeamId, false);
            TeamScore opponentScore = result.GetTeamScore(Manager<TeamManager>.Instance.CurrentTeamId, true);
            if (myScore == null || opponentScore == null)
            {
                return;
            }

            _myTeam.LoadView(myScore);
            _opponentTeam.LoadView(opponentScore);

            _vs.SetActive(true);
            _counterLabel.SetActive(true);

            SetSlider(myScore, opponentScore);
            SetCounter(result.MatchEndParsedWithSafetySec, null);
        }

        private void SetSlider(TeamScore myScore, TeamScore oppScore)
        {
            int myVal = myScore != null ? myScore.Score : 0;
            int oppVal = oppScore != null ? oppScore.Score : 0;
            // When both scores are zero, max is 2 and the target is 1, which leaves the bar in the
            // middle.
            bool equals = myVal == 0 && oppVal == 0;
            _resultsSlider.maxValue = equals ? 2 : myVal + oppVal;
            float targetVal = 1f;

            if (!equals)
            {
                // Example: 30 against 70 gives max 100 and target 30. 40 against 0 gives max 40
                // and target 38, so the bar stops just short of full.
                targetVal = ((oppVal == 0) ? 0.95f : 1f) * myVal;
            }
            // Reset to 0 so the DOTween animation always runs from empty to the target over 2
            // seconds with a bouncing ease.
            _resultsSlider.value = 0f;
            _resultsSlider.Show();
            _resultsSlider.DOValue(targetVal, 2f, false).SetEase(Ease.OutBounce);
        }

        private void SetCounter(DateTime matchEndTime, string prefix)
        {
            _matchEndCounter.OverrideAffixes(prefix, null);
            _matchEndCounter.Set(matchEndTime, true);
            _matchEndCounter.Show();
        }

        #endregion
    }
}
