/*
 * Top of the league screen: chooses between the in-team view and the not-in-team view, and reloads
 * when the team, match results, match end or connection change. LoadView first hides both views
 * and returns early while ConnectionErrorIndicator reports a problem. Network and match-end events
 * are ignored during gameplay, while team and result events apply only in contest mode. When a
 * match ends, pending alerts are shown and the view reloads again once they finish.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;

namespace Zalvevex.GUI
{
    public class LeagueView : MonoBehaviour
    {
        [SerializeField]
        protected LeagueUserInTeam _userInTeamView;
        [SerializeField]
        protected LeagueUserNotInTeam _userNotInTeamView;
        [SerializeField]
        protected LoadingIndicator _loadingIndicator;
        [SerializeField]
        protected BlurredPanel _alertsPanel;
        [SerializeField]
        protected BlurredPanel _tabPanel;
        [SerializeField]
        protected ConnectionErrorIndicator _noInternet;

        private bool changed;

        #region Mono Behaviour

        /// <summary>
        /// Subscriptions are made in Awake and removed in OnDestroy, so they stay active while the
        /// object is disabled.
        /// </summary>
        protected virtual void Awake()
        {
            Manager<TeamManager>.Instance.TeamUpdated += Instance_TeamUpdated;
            Manager<MatchManager>.Instance.MatchResultsUpdated += Instance_MatchResultsUpdated;
            Manager<MatchManager>.Instance.MatchEnded += Instance_MatchEnded;
            NetworkManager.OnConnectionStatusChanged.Add(NetworkManager_OnConnectionStatusChanged);
        }

        protected virtual void OnDestroy()
        {
            // The HasInstance checks keep teardown from touching managers that no longer exist.
            if (Manager<TeamManager>.HasInstance)
                Manager<TeamManager>.Instance.TeamUpdated -= Instance_TeamUpdated;
            if (Manager<MatchManager>.HasInstance)
            {
                Manager<MatchManager>.Instance.MatchResultsUpdated -= Instance_MatchResultsUpdated;
                Manager<MatchManager>.Instance.MatchEnded -= Instance_MatchEnded;
            }
            NetworkManager.OnConnectionStatusChanged.Remove(NetworkManager_OnConnectionStatusChanged);
        }

        private void NetworkManager_OnConnectionStatusChanged(bool obj)
        {
            if (GameModeManager.IsInGameplayMode)
            {
                return;
            }
            LoadView();
        }

        private void Instance_MatchEnded()
        {
            if (GameModeManager.IsInGameplayMode)
            {
                return;
            }
            ShowAlerts();
            LoadView();
        }

        private void Instance_MatchResultsUpdated(CurrentMatchResult matchResult)
        {
            if (GameModeManager.CurrentMode != GameMode<ContestMode>.Instance)
            {
                return;
            }
            // The fresh result is passed through, so LeagueUserInTeam does not fall back to the
            // last stored one.
            LoadView(matchResult);
        }

        private void Instance_TeamUpdated()
        {
            if (GameModeManager.CurrentMode != GameMode<ContestMode>.Instance)
            {
                return;
            }
            LoadView();
        }

        protected virtual void OnEnable()
        {
            LoadView();
        }

        #endregion

        public void ShowLoading()
        {
            _userInTeamView.Hide();
            _userNotInTeamView.Hide();
            _loadingIndicator.On();
        }

        public void LoadView(CurrentMatchResult matchResult = null)
        {
            // Everything is reset before deciding, so only the branch taken below leaves a view
            // visible.
            _loadingIndicator.Off();
            _userInTeamView.Hide();
            _userNotInTeamView.Hide();
            // False means one of the error labels is showing; in that case neither view is loaded.
            if (!_noInternet.SetConnectionMessage())
            {
                return;
            }

            if (Manager<UserManager>.Instance.IsLoggedIn)
            {
                if (Manager<TeamManager>.Instance.UserInTeam)
                {
                    // matchResult may be null here; LeagueUserInTeam then uses the last stored
                    // result.
                    LoadMatchResults(matchResult);
                }
                else
                {
                    LoadUserNotInTeam();
                }
            }
            else
            if (Manager<NetworkManager>.Instance.HasNetworkConnection)
            {
                // A logged-out user gets only the loading spinner here.
                ShowLoading();
            }
        }

        private void LoadUserNotInTeam()
        {
            _userNotInTeamView.LoadView();
            _userNotInTeamView.Show();
            _userInTeamView.Hide();
            
        }

        private void LoadMatchResults(CurrentMatchResult result)
        {
            _userInTeamView.LoadView(result);
            _userInTeamView.Show();
            _userNotInTeamView.Hide();
        }

        private void ShowAlerts()
        {
            // Nothing happens outside contest mode or when the alert manager holds no alerts.
            if (GameModeManager.CurrentMode != GameMode<ContestMode>.Instance || ShrekinhioAlertManager.Instance.IsEmpty)
            {
                return;
            }

            _alertsPanel.Open();
            // After 0.3 seconds all alerts are shown; when they finish, the tab panel reopens and
            // LoadView runs again. This is a second reload after the one Instance_MatchEnded
            // already did.
            Timer.InvokeDelayed(0.3f, () =>
                ShrekinhioAlertManager.Instance.ShowAll(() =>
                    {
                        _tabPanel.Open();
                        LoadView();
                    }
                ),
                false
            );
        }
    }
}
