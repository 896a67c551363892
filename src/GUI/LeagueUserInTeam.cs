/*
 * Fills the league screen for a team member with match scores, team chart, stats, top contributors
 * and, during a battle, the team match view. LoadView starts in a loading state, and only
 * LoadMatchResults or the offline branch clears it, so a missing match result leaves the spinner
 * running.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;

namespace Zalvevex.GUI
{
    public class LeagueUserInTeam : MonoBehaviour
    {
        [SerializeField]
        protected LoadingIndicator _loadingIndicator;
        [SerializeField]
        protected Text _noContributorsText;
        [SerializeField]
        protected Transform _bodyWithMatch;
        [SerializeField]
        protected Transform _bodyPlaceholder;
        [SerializeField]
        protected TeamInfoPanel _teamChart;
        [SerializeField]
        protected MatchTeamScores _teamScoresPanel;
        [SerializeField]
        protected Transform _noMatchText;
        [SerializeField]
        protected Counter _noMatchCounter;
        [SerializeField]
        protected TextMeshProUGUI _matchEndedText;
        [SerializeField]
        protected TeamMatchView _teamMatch;
        [SerializeField]
        protected TeamStatsPanel _teamStats;
        [SerializeField]
        protected TopContributorsList _topContributors;

        public void ShowLoading()
        {
                     _bodyWithMatch.Hide();
         _bodyPlaceholder.Show();
            _loadingIndicator.On();
        }

        public void LoadView(CurrentMatchResult matchResult = null)
        {
            if (matchResult == null)
            {
                // A null argument falls back to the latest result MatchManager holds, which may
                // itself be null.
                matchResult = Manager<MatchManager>.Instance.LastMatchResultsUpdate;
           
            }
            ShowLoading();
            // Both checks must fail: only with no network and no server does the body replace the
            // spinner without any data.
            if (!Manager<NetworkManager>.Instance.HasNetworkConnection && !Manager<RequestRunner>.Instance.ServerRunning)
            {
                _loadingIndicator.Off();
                _noMatchText.Hide();
                _bodyWithMatch.Show();
                _bodyPlaceholder.Hide();
            }
            else
            if (matchResult != null)
            {
                LoadMatchResults(matchResult);
            }
        }


        private void LoadMatchResults(CurrentMatchResult result)
        {
            _matchEndedText.Hide();
            _bodyWithMatch.Show();
            _teamScoresPanel.LoadView(result);
            _teamChart.LoadView();
            _teamStats.LoadView();
            if (Manager<TeamManager>.Instance.UserInTeam)
            {
                // Each member's score against the best one's.
                var scores = Manager<TeamManager>.Instance.UserTeam.Scores;
                // Scores must hold at least one entry, because Max throws on an empty sequence.
                // With scores 120, 80 and 40, rows come out in that order, each with MaxScore 120.
                var best = scores.Max(s => s.Score);
                _topContributors.LoadView(scores.OrderByDescending(s => s.Score).Select(s => new TopContributorsData { UserId = s.UserId, Score = s.Score, MaxScore = best }));
            }
            // The view reads two teams' scores.
            if (result.IsInBattle)
                _teamMatch.LoadView(result.Results);
            // The placeholder and spinner go away only after every panel has been loaded.
            _bodyPlaceholder.Hide();
            _loadingIndicator.Off();
        }
    }
}
