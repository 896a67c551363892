/*
 * Keeps the logged-in user's team and several team caches in step with the server, and shows the
 * modal windows that go with each team request. User updates and cloud syncs clear UserTeam. If
 * the user is logged in with a team id above zero, RefreshUserTeam fetches the team and
 * getTeamCallback stores it, refreshes the top teams and raises TeamUpdated. While the server
 * answers CREATING_MATCHES, the busy flag is raised and the team fetch is retried after a delay.
 * Requests that change the team (privacy, promote, demote, kick, create) replace UserTeam with the
 * team the server returns when they succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using TimeSpan = System.TimeSpan;
using LongtimeTimer = Zalvevex.Common.Timer;

namespace Zalvevex
{
	public class TeamManager : Manager<TeamManager>
	{
		public const string TEAM_CREATING_OK_CODE = "team_creating_ok";
		public const string TEAM_CREATING_ERROR_CODE = "team_creating_error";
		public const string OK_CODE = "Ok";
		public const string SERVER_ERROR_PREFIX_CODE = "server_error.";
		public const string GENERAL_SERVER_ERROR_CODE = "server_error.SERVER_ERROR";
		public const string TEAM_CREATING_IN_PROGRESS_CODE = "team_creating_in_progress";
		public const string TEAM_LEAVING_OK_CODE = "team_leaving_ok";
		public const string TEAM_LEAVING_IN_PROGRESS_CODE = "team_leaving_in_progress";
		public const string TEAM_LEAVING_ERROR_CODE = "team_leaving_error";
		public const string SETTINGS_SAVED = "settings_saved";
		public const string PLEASE_WAIT = "please_wait";
		public const string CREATING_MATCHES = "CREATING_MATCHES";

		/// <summary>
		/// Passed as the count argument to every GetTopTeams request.
		/// </summary>
		public const int TopTeamsCount = 10;

		public event Action TeamUpdated = () => { };
		public event Action TeamsCacheUpdated = () => { };
		public event Action<List<Team>> TopTeamsCacheUpdated = a => { };
		public event Action<bool> ServerBusyCreatingMatchesChanged = a => { };

		public List<Team> TeamsDataCache
		{
			get;
			private set;
		}

		public long CurrentMatchId
		{
			// -1 is the "no team" value for this property and the two below; LeaveTeam also uses
			// -1 to reset MatchManager's match id.
			get { return UserInTeam ? UserTeam.CurrentMatchId : -1; }
		}
		
		public long LastMatchId
		{
			get { return UserInTeam ? UserTeam.LastMatchId : -1; }
		}
		
		public long CurrentTeamId
		{
			get { return UserInTeam ? UserTeam.TeamId : -1; }
		}

		public bool UserInTeam
		{
			get { return UserTeam != null; }
		}
		
		public bool TeamInfoInitialized
		{
			get;
			private set;
		}

		public bool CacheInitialized
		{
			get { return _cacheInitialized; }
		}

		bool _cacheInitialized;

		Team[] _teamProposalsCache;
		DateTime _lastProposalsDownloadTime;
		/// <summary>
		/// Cached proposals are reused for ten minutes after the last successful download.
		/// </summary>
		static TimeSpan _teamProposalsCacheInterval = TimeSpan.FromMinutes(10);

		public TopTeamsResult TopTeamsCache
		{
			get;
			private set;
		}

		public bool ServerBusyCreatingMatches
		{
			get;
			private set;
		}

		public bool IsTeamAdmin
		{
			get
			{
				if (UserTeam == null)
					return false;

				// Admin holds a user id; only that user counts as admin.
				return Manager<UserManager>.Instance.LoggedUser.UserId == UserTeam.Admin;
			}
		}
		
		public UserPersonalScore MyScore
		{
			get
			{
				// The score is looked up lazily and cached. It stays null while the user is absent
				// from UserTeam.Scores, so each read repeats the search.
				if (_myScore == null)
				{
					_myScore = GetTeamMember(Manager<UserManager>.Instance.UserId);
				}
				return _myScore;
			}
		}
		
		UserPersonalScore _myScore;

		public Team UserTeam
		{
			get
			{
				return _userTeam;
			}

			private set
			{
				_userTeam = value;
				// Dropping the cached score makes MyScore search the new team on its next read.
				_myScore = null;
			}
		}

		Team _userTeam;

		protected override void Initialize()
		{
			base.Initialize();
			Init();
		}
		
		public void Init()
		{ 
			// Calling Init a second time would subscribe these handlers twice, and each event
			// would then run its handler twice.
			Manager<UserManager>.Instance.UserUpdated += Instance_UserUpdated;
			CloudSaveManager.Synced += Instance_UserUpdated;
			Manager<FriendsManager>.Instance.FriendsUpdated += Instance_FriendsUpdated;
		}
		
		public UserPersonalScore GetTeamMember(long userId)
		{
			return UserTeam == null ? null : UserTeam.Scores.FirstOrDefault(x => x.UserId == userId);
		}

		public void ChangeIsPrivate(bool value)
		{
			// The callback closes this "please wait" window through CloseCurrentModal, so it must
			// still be the top modal when the reply arrives.
			ModalManager.PushWindow().Show(ModalWindowParams.Default.SetContent(LocalizationManager.GetLocalizedText(PLEASE_WAIT)), "default");
			Manager<TeamService>.Instance.SetIsPrivate(CurrentTeamId, value, (error, result) =>
			{
				ModalManager.CloseCurrentModal();
				if (String.IsNullOrEmpty(error))
				{
					UserTeam = result;
                    TeamUpdated();
                    ModalManager.PushWindow().Show(ModalWindowParams.Default.SetContent(LocalizationManager.GetLocalizedText(SETTINGS_SAVED)), "default");
				}
				else
				{
					ModalManager.PushWindow().Show(ModalWindowParams.Default.SetContent(LocalizationManager.GetLocalizedText(GENERAL_SERVER_ERROR_CODE)), "default");
				}
			});
		}

		private void Instance_UserUpdated()
		{
			// Cleared first so that no listener sees the previous account's team. In the branch
			// with a team id, TeamUpdated fires only once getTeamCallback runs.
			UserTeam = null;

			if (Manager<UserManager>.Instance.IsLoggedIn && Manager<UserManager>.Instance.LoggedUser.TeamId > 0)
			{
				RefreshUserTeam();
			}
			else
			{
				TeamUpdated();
				// UserTeam is null here, so top teams are requested with team id -1.
				RefreshTopTeams();

				TeamInfoInitialized = true;
			}
		}
		
		void Instance_FriendsUpdated()
		{
			// A user in a team gets no friends' teams list. LeaveTeam rebuilds that list itself.
			if (!UserInTeam)
				RefreshFriendsTeams();
		}

		public void RefreshUserTeam(bool onlyRefreshScores = false)
		{
			// Stays false until getTeamCallback runs. If the user is not logged in, no request is
			// sent and the flag stays false.
			TeamInfoInitialized = false;
			Manager<MatchManager>.Instance.WaitForTeamUpdate();

			if (Manager<UserManager>.Instance.IsLoggedIn)
			{
				Manager<TeamService>.Instance.GetTeam(Manager<UserManager>.Instance.LoggedUser.TeamId, (err, res) => getTeamCallback(err, res, onlyRefreshScores));
			}
		}

		private void getTeamCallback(string error, Team result, bool onlyRefreshScores)
		{
			if (string.IsNullOrEmpty(error))
			{
				// The server is still building matches, so UserTeam is left as it was. The retry
				// passes false, so it refreshes top teams and raises TeamUpdated even when the
				// first call only wanted scores.
				if (result.Message == CREATING_MATCHES)
				{
					SetServerBusyCreatingMatches(true);
					LongtimeTimer.InvokeDelayed(5, () => RefreshUserTeam(false), true);
				}
				else
				{
					SetServerBusyCreatingMatches(false);
					UserTeam = result;
                    if (!onlyRefreshScores)
					    RefreshTopTeams();
				}
			}
			else if (error == ErrorCodes.ENTITY_NOT_EXISTS.ToString())
			{
				Manager<UserManager>.Instance.TeamUserUpdate(null);
			}

			// TeamUpdated is skipped while the server is busy and on score-only refreshes.
			// TeamInfoInitialized becomes true on every path, errors included.
			if (!ServerBusyCreatingMatches && !onlyRefreshScores)
				TeamUpdated();
			TeamInfoInitialized = true;
		}

		private void getTopTeamsCallback(string error, TopTeamsResult result)
		{
			// Errors and null results are dropped without a retry. A busy reply here sets the flag
			// but never clears it; only a later team fetch does that.
			if (string.IsNullOrEmpty(error) && result != null)
			{
				if (result.Message == CREATING_MATCHES)
				{
					SetServerBusyCreatingMatches(true);
				}
				else
				{
					TopTeamsCache = result;
					TopTeamsCacheUpdated(result.TopTeams);
				}
			}
		}

		public void LeaveTeam(params ButtonSetUp[] buttons)
		{
			// The team name is read from the logged user before the request, so the progress text
			// names the team being left.
			string info = String.Format(LocalizationManager.GetLocalizedText(TEAM_LEAVING_IN_PROGRESS_CODE), Manager<UserManager>.Instance.LoggedUser.TeamName);
			ModalWindow modal = ModalManager.PushWindow();
			// This window is kept in a variable so the callback closes exactly this one with
			// ClosePanel.
			modal.Show(ModalWindowParams.Default.SetContent(info), "default");

			Manager<TeamService>.Instance.LeaveTeam(Manager<UserManager>.Instance.LoggedUser.TeamId, (error, user) =>
			{
				if (String.IsNullOrEmpty(error))
				{
					info = LocalizationManager.GetLocalizedText(TEAM_LEAVING_OK_CODE);
                    // Chat, team and score buffer are cleared before TeamUpdated, so listeners see
                    // the user as teamless.
                    Manager<ChatManager>.Instance.Clear();
					UserTeam = null;
					Manager<Zalvevex.Common.ScoreBuffer>.Instance.Clear();				
					TeamUpdated();

					Manager<UserManager>.Instance.TeamUserUpdate(null);
					RefreshFriendsTeams();
					
					Manager<MatchManager>.Instance.MatchId = -1;
				}
				else
				{
					info = LocalizationManager.GetLocalizedText(TEAM_LEAVING_ERROR_CODE);					
				}
				
				modal.ClosePanel();
				// The result window uses the buttons passed in by the caller.
				ModalManager.PushWindow().Show(ModalWindowParams.Default.SetContent(info), buttons);
			});
		}

		internal void PromotePlayer(long userId, Action<string, Team> callback)
		{
			Manager<TeamService>.Instance.PromoteUser(userId, UserSettingsChangedCallback(callback));
		}

		internal void DemotePlayer(long userId, Action<string, Team> callback)
		{
			Manager<TeamService>.Instance.DemoteUser(userId, UserSettingsChangedCallback(callback));
		}

		public void KickPlayer(long userId, Action<string, Team> callback)
		{
			// UserTeam is dereferenced, so this needs UserInTeam to be true; otherwise it throws
			// NullReferenceException.
			Manager<TeamService>.Instance.KickPlayer(UserTeam.TeamId, userId, UserSettingsChangedCallback(callback));
		}
		
		private RequestRunner.RequestFinishedHandler<Team> UserSettingsChangedCallback(Action<string, Team> callback)
		{
			// The caller's callback runs before UserTeam is replaced, so inside it UserTeam is
			// still the previous team. A failed request keeps the team.
			return (error, result) =>
			{
				callback(error, result);
				if (String.IsNullOrEmpty(error))
				{
					UserTeam = result;
					TeamUpdated();
				}
			};
		}

        public void RefreshFriendsTeams(Action callback = null)
        {
            // The list is rebuilt from scratch each time. teamIds removes duplicates: three
            // friends in team 7 add team 7 once.
            TeamsDataCache = new List<Team>();
            List<long> teamIds = new List<long>();

            for (int i = 0; i < Manager<FriendsManager>.Instance.FriendsCache.Count; i++)
            {
                Team team = Manager<FriendsManager>.Instance.FriendsCache[i].Team;
                if (team != null && !teamIds.Contains(team.TeamId))
                {
                    TeamsDataCache.Add(team);
                    teamIds.Add(team.TeamId);
                }
            }

            TeamsCacheUpdated();
        }

		public void RefreshTopTeams()
		{
			if (UserTeam != null)
			{
				Manager<TeamService>.Instance.GetTopTeams(UserTeam.TeamId, TopTeamsCount, getTopTeamsCallback);
			}
			else
			{
				// -1 asks for top teams without a team of the user's own.
				Manager<TeamService>.Instance.GetTopTeams(-1, TopTeamsCount, getTopTeamsCallback);
			}
		}

		public void CreateTeam(string name, string country, bool isPrivate, Action successCallback)
		{
			// A null country is replaced by a fixed default. The progress window is pushed after
			// the request starts, and CreateTeamCallback closes whatever modal is on top.
			Manager<TeamService>.Instance.CreateTeam(name, country ?? "Poland", isPrivate, (err, result) => CreateTeamCallback(err, result, successCallback));
			string info = LocalizationManager.GetLocalizedText(TEAM_CREATING_IN_PROGRESS_CODE);
			ModalManager.PushWindow().Show(ModalWindowParams.Default.SetContent(info), "default");
		}

		public void GetTeamProposals(int count, Http.RequestRunner.RequestFinishedHandler<Team[]> callback)
		{
			// A cache hit ignores count, so the array may come from a request with a different
			// count. For example, proposals downloaded nine minutes ago are returned from the
			// cache, while at eleven minutes a new request is sent.
			if (_teamProposalsCache != null && DateTime.Now - _lastProposalsDownloadTime < _teamProposalsCacheInterval)
			{
				callback(null, _teamProposalsCache);
			}
			else
			{
				Manager<TeamService>.Instance.GetTeamProposals(count, delegate(string error, Team[] result)
				{
					// A failed download keeps the old cache and its timestamp, and the error is
					// still passed on to the callback.
					if (String.IsNullOrEmpty(error))
					{
						_teamProposalsCache = result;
						_lastProposalsDownloadTime = DateTime.Now;
					}

					callback(error, result);
				});
			}
		}

		public void SetServerBusyCreatingMatches(bool value)
		{
			// The event fires only when the value actually changes, so repeated busy replies raise
			// it once.
			if (value != ServerBusyCreatingMatches)
			{
				ServerBusyCreatingMatches = value;
				ServerBusyCreatingMatchesChanged(ServerBusyCreatingMatches);
			}
		}

		private void CreateTeamCallback(string error, Team result, Action successCallback)
		{
			string info = String.Empty;
			if (String.IsNullOrEmpty(error))
			{
				info = String.Format(LocalizationManager.GetLocalizedText(TEAM_CREATING_OK_CODE), result.Name);
				UserTeam = result;
				Manager<UserManager>.Instance.TeamUserUpdate(result);
				TeamUpdated();
				// successCallback runs after UserTeam and TeamUpdated are set, and before top
				// teams are requested.
				successCallback();
				RefreshTopTeams();
			}
			else
			{
				string template = LocalizationManager.GetLocalizedText(TEAM_CREATING_ERROR_CODE);
				// The server error becomes a localization key with the prefix. For example, error
				// "X" looks up "server_error.X" and falls back to "X".
				string errorMsg = LocalizationManager.GetLocalizedText(SERVER_ERROR_PREFIX_CODE + error, error);
				info = String.Format(template, errorMsg);
			}

			// This closes the creation progress window pushed by CreateTeam.
			ModalManager.CloseCurrentModal();
			ModalManager.PushWindow().Show(
				ModalWindowParams.Default.SetContent(info),
				new ButtonSetUp(LocalizationManager.GetLocalizedText(OK_CODE), null, null, true, true));
		}
	}
}
