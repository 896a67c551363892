/*
 * Shows the team discovery panels (random teams, friends' teams, search and creation) to a user
 * without a team. It does so only when there is a network connection and the user is logged in;
 * otherwise it shows a no-internet object instead.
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
    public class LeagueUserNotInTeam : MonoBehaviour
    {
        [SerializeField]
        protected TeamJoinScrollList _randomTeams;
        [SerializeField]
        protected TeamJoinScrollList _friendsTeams;
        [SerializeField]
        protected FindTeamPanel _findTeam;
        [SerializeField]
        protected CreateTeamPanel _createTeam;
        [SerializeField]
        protected GameObject _noInternet;

        public void LoadView()
        {
            if (Manager<NetworkManager>.Instance.HasNetworkConnection && Manager<UserManager>.Instance.IsLoggedIn)
            {
                // Each panel is shown before its LoadView runs.
                _randomTeams.Show();
                _friendsTeams.Show();
                _findTeam.Show();
                _createTeam.Show();
                _randomTeams.LoadView();
                _friendsTeams.LoadView();
                _findTeam.LoadView();
                _createTeam.LoadView();
                _noInternet.SetActive(false);
                GetComponent<ScrollRect>().enabled = true;
            }
            else
            {
                _randomTeams.Hide();
                _friendsTeams.Hide();
                _findTeam.Hide();
                _createTeam.Hide();
                _noInternet.SetActive(true);
                // Scrolling is turned off while only the no-internet object is visible.
                GetComponent<ScrollRect>().enabled = false;
            }
        }
    }
}
