/*
 * Follows the current match of the user's team. It listens for TeamManager.TeamUpdated, fetches
 * the current match results, publishes them, and schedules a team refresh for when the match ends.
 * MatchId and LeagueId live in PersistentStorage, so a change of match is noticed across sessions.
 * When the stored match ID differs from TeamManager.CurrentMatchId, it fetches the previous match
 * from the archive, pushes a result alert and raises MatchEnded. It also runs the end-of-round
 * score flow: an internet check, login and score upload in series, then the results panel is
 * shown.
 */
using System;
using System.Collections;
using Opencoding.CommandHandlerSystem;
using System.Collections.Generic;
using Zalvevex.Common;
using Zalvevex.GUI;
using Zalvevex.Http;
using UnityEngine;

namespace Zalvevex
{
    //match management
    public class MatchManager: Manager<MatchManager>
    {
        public event Action<CurrentMatchResult> MatchResultsUpdated = delegate { };
        public event Action MatchEnded = delegate { };

        /// <summary>
        /// Null means waiting for results; getMatchResultsCallback only publishes a server reply
        /// while this is null. The not-in-team path and AddScoreCallback always overwrite it.
        /// </summary>
        public CurrentMatchResult LastMatchResultsUpdate { get; private set; }

        public long MatchId
        {
            // -1 means no match has been stored; getMatchResultsCallback treats any value of 0 or
            // below as no previous match.
            get { return PersistentStorage.GetLong(MATCH_ID, -1); }
            set { PersistentStorage.SetLong(MATCH_ID, value); }
        }

        public int LeagueId
        {
            // 0 means unset; InitLeagueId fills it once from the user's team.
            get { return PersistentStorage.GetInt(LEAGUE_ID, 0); }
            set { PersistentStorage.SetInt(LEAGUE_ID, value); }
        }

        public const string MATCH_ID = "elmevex.match.matchId";
        public const string LEAGUE_ID = "elmevex.match.leagueId";

        protected override void Initialize() 
        {
            base.Initialize();
            Init();
            
        }

        public void Init()
        {
            // Subscribing before the check means an already loaded team is handled now, and later
            // updates arrive through the event.
            TeamManager.Instance.TeamUpdated += Instance_TeamUpdated;
            GameLogger.Log("Match Manager init:  ", MatchManager.Instance);
            if (TeamManager.Instance.TeamInfoInitialized)
            {
                Instance_TeamUpdated();
            }
            CommandHandlers.RegisterCommandHandlers(this);
        }

        /// <summary>
        /// Clearing the value lets the next match-results reply be stored and published.
        /// </summary>
        public void WaitForTeamUpdate()
        {
			if (LastMatchResultsUpdate == null)
			{
				GameLogger.Log("WAIT FOR TEAM UPDATE - LASTMATCH NULL");
			}

            LastMatchResultsUpdate = null;
        }

        private void Instance_TeamUpdated()
        {
            GameLogger.Log("Instance_TeamUpdated in Match manager:  ", MatchManager.Instance);
            // Listeners get an empty CurrentMatchResult instead of a server reply, and no match
            // request is made.
            if (!TeamManager.Instance.UserInTeam)
            {
				GameLogger.Log("Team Updated, send user to join team:  ", MatchManager.Instance);
                var tmp = new CurrentMatchResult();
                MatchResultsUpdated(tmp);
                LastMatchResultsUpdate = tmp;
                return;
            }

            GetMatchResults();
            InitLeagueId();
        }

        private void InitLeagueId()
        {
            // Set only while unset, so later changes to the team's league do not replace the
            // stored value.
            if (LeagueId == 0)
            {
                LeagueId = TeamManager.Instance.UserTeam.LeagueId;
            }
        }

        private void GetMatchResults()
        {
            GameLogger.Log("Get matches:  ", MatchManager.Instance);
            Manager<TeamService>.Instance.GetCurrentMatchResults(TeamManager.Instance.CurrentMatchId, getMatchResultsCallback);
        }

		private void getMatchResultsCallback(string error, CurrentMatchResult result)
        {
            if (String.IsNullOrEmpty(error))
            {
                GameLogger.Log("SET MATCH RESULTS IN MATCHMANAGER");
				GameLogger.Log("SET MATCH RESULTS CALLBACK constarting matches:  " + result.Message, MatchManager.Instance);
               	// While the server is still creating matches, nothing is stored, MatchId is left
               	// as it is and no refresh is scheduled.
               	if(result.Message == "CREATING_MATCHES") {
					TeamManager.Instance.SetServerBusyCreatingMatches(true);
					return;
				}

                if (LastMatchResultsUpdate == null)
                {
                    LastMatchResultsUpdate = result;
                    MatchResultsUpdated(result);
                }

				// Stored 0 or -1 with a live current match goes to FirstMatch, which does nothing.
				// Any other mismatch goes to NewMatch; for example stored 41 and current 42 fetch
				// the archived match. Equal IDs only refresh the timer.
				if (MatchId <= 0 && TeamManager.Instance.CurrentMatchId > 0)
				{
					GameLogger.Log("FIRST MATCH", MatchManager.Instance);
					FirstMatch();
				}
				else if(TeamManager.Instance.CurrentMatchId != MatchId)
				{
					GameLogger.Log("NEW MATCH", MatchManager.Instance); 
					NewMatch();
				}
				else GameLogger.Log("JUST REFRESH " + TeamManager.Instance.CurrentMatchId + "-" + MatchId, MatchManager.Instance);

                ResetCounter(result.SecondsToMatchEnd);
                
                MatchId = TeamManager.Instance.CurrentMatchId;
				if(MatchId > 0)
				{
					// The end-of-match notification is only registered for a positive match ID.
					NotificationManager.Instance.RegisterNotification(result.MatchEndParsed, "Match");
				}

            }
			else
            {
				GameLogger.Log("Error loading current match: " + error, MatchManager.Instance);
            }
        }

        private void ResetCounter(float seconds)
        {
            // Cancelling first keeps at most one pending refresh. A value of 0 or below leaves
            // none scheduled.
            CancelInvoke("RefreshTeam");
            if (seconds > 0)
            {
                Invoke("RefreshTeam", seconds);
            }
        }

        /// <summary>
        /// Called only by name through Invoke, so renaming it breaks ResetCounter.
        /// </summary>
        private void RefreshTeam()
        {
            TeamManager.Instance.RefreshUserTeam(false);
        }

        private void NewMatch()
        {
            GameLogger.Log("NEW MATCH STARTED ", MatchManager.Instance);
			// The archive request uses LastMatchId, the match that just finished. MatchId is
			// updated right away without waiting for the reply.
			Manager<TeamService>.Instance.GetArchivedMatch(TeamManager.Instance.LastMatchId , getArchivedMatchCallback);
			MatchId = TeamManager.Instance.CurrentMatchId;
		}
		private void getArchivedMatchCallback(string error, Match result)
        {
            if (String.IsNullOrEmpty(error))
            {
                // An error or a null result pushes no alert and does not raise MatchEnded.
                if (result == null)
                {
                    return;
                }
				GameLogger.Log("GET ARCHIVED MATCHES CALLBACK constarting matches:  " + result.Message, MatchManager.Instance);

                if(result.Message == "CREATING_MATCHES") {
					TeamManager.Instance.SetServerBusyCreatingMatches(true);
					return;
				}
                GameLogger.Log("NEW MATCH OCCURED - all winners: " + result.WinnerName);
                TeamManager.Instance.RefreshTopTeams();

                //Alert creation

                ShrekinhioAlertManager.Instance.PushAlert(new MatchAlert(UserManager.Instance.LoggedUser.UserId, TeamManager.Instance.UserTeam.Name, result));

                MatchEnded();
            }
        }

        private void FirstMatch(){}

        //-----------------ADD SCORE LOGIC----------------------

        public void AddTeamScore(int score)
        {
            // Queues the score with no completion callback, unlike SendScore.
            Manager<ScoreBuffer>.Instance.Push(new SecureInt(score));
        }

		public void AddScoreCallback(CurrentMatchResult result)
		{
			// Ignored when the user has no team, so LastMatchResultsUpdate is left unchanged.
			if (TeamManager.Instance.UserInTeam)
			{
				TeamManager.Instance.RefreshUserTeam(true);
				LastMatchResultsUpdate = result;
				MatchResultsUpdated(result);
			}
        }


        [CommandHandler()]
        public void MatchAlert(bool isWin, int newStars, int oldStars, int oldRank, int newRank, int winningStreak = 1)
        {
            var test = new Match()
            {
                WinnerName = isWin ? TeamManager.Instance.UserTeam.Name : "RandomTeam",
                Teams = new[] { new TeamRecord(){ NewRank = newRank, NewStars = newStars, OldStars = oldStars, OldRank = oldRank, Score = 345873, NewMaxStars = 3, OldMaxStars = 3, TeamName = TeamManager.Instance.UserTeam.Name, WinningStrike = winningStreak},
                new TeamRecord(){NewRank = newRank, NewStars = newStars, OldStars = oldStars, OldRank = oldRank, Score = 5466, NewMaxStars = 4, OldMaxStars = 4, TeamName = "RandomTeam", WinningStrike = 0} }
            };
            ShrekinhioAlertManager.Instance.PushAlert(new MatchAlert(UserManager.Instance.LoggedUser.UserId, TeamManager.Instance.UserTeam.Name, test));
        }

        public void MatchResultsCoroutine(SecureInt score, MatchTeamScores resultPanel, Action callback)
        {
            StartCoroutine(LoadViewResultsScreen(score, resultPanel, callback));
        }

        public IEnumerator LoadViewResultsScreen(SecureInt score, MatchTeamScores resultPanel, Action callback)
        {
            // The panel is hidden before yielding a frame, so old results are not shown while work
            // is pending.
            resultPanel.HideAll();

            yield return null;

            // A zero score skips the network steps and shows the panel at once.
            if (score != 0)
            {
                // Clears the cached results so the reply after the score is sent can be published.
                WaitForTeamUpdate();
                AsyncHelper.Series(new[]
                {
                    new AsyncHelper.AsyncFunction((clb) => CheckInternet(clb)),
                    new AsyncHelper.AsyncFunction((clb) => LoginIfNeeded(clb)),
                    new AsyncHelper.AsyncFunction((clb) => SendScore(score, clb)),
                }, operationSuccess =>
                {
                    // operationSuccess is not checked, so the callback and panel load run whatever
                    // the outcome of the series.
                    callback();
                    resultPanel.LoadView(null);
                });
            }
            else
            {
                
                callback();
                resultPanel.LoadView(null);
            }
        }

        IEnumerator LoginIfNeeded(Action<bool> callback)
        {
            yield return null;
            if (UserManager.Instance.IsLoggedIn)
            {
                callback(true);
            }
            else
            {
                UserManager.Instance.Login(callback);
            }
        }

        IEnumerator SendScore(SecureInt score, Action<bool> callback)
        {
            yield return null;
            if (score == 0)
            {
                callback(true);
            }
            else
            {
                Manager<ScoreBuffer>.Instance.Push(score, () =>
                {
                    // Reports success only if the buffer is no longer busy when the push
                    // completes.
                    callback(!Manager<ScoreBuffer>.Instance.IsBusy);
                });
            }
        }

        IEnumerator CheckInternet(Action<bool> callback)
        {
            yield return null;
            callback(NetworkManager.Instance.HasNetworkConnection);
        }
    }
}
