/*
 * Shows one team's name, place, league id and star count in a scrolled list row. It highlights the
 * row when the team is the current user's team. Refresh runs on SetData and again on each
 * re-enable once data exists, so a reactivated row repaints its stored team.
 */
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using TMPro;

namespace Zalvevex.GUI
{
    public class TopTeamsElement : ScrolledListElement<Team>
    {
        [SerializeField]
        protected Text _teamName;

        [SerializeField]
        protected TextMeshProUGUI _place;

        [SerializeField]
        protected TextMeshProUGUI _leagueId;

        [SerializeField]
        protected TextMeshProUGUI _stars;

        [SerializeField]
        protected Image _greenRow;

       private void OnEnable()
        {
            // DataCache is unset until SetData runs, and Refresh reads it directly.
            if(DataCache==null)return;
            Refresh();
        }

        public override void SetData(Team team, Transform parentTransform)
        {
            base.SetData(team, parentTransform);
            Refresh();
        }

        private void Refresh()
        {
            _teamName.text = DataCache.Name;
            // Position 3 is shown as "3.".
            _place.text = DataCache.Position + ".";
            _leagueId.text = DataCache.LeagueId.ToString();
            _stars.text = DataCache.Stars.ToString();
            SetGreenRow();
            this.Show();
        }

        private void SetGreenRow(){
            // UserTeam is only read when UserInTeam is true, because && short-circuits.
            if(Manager<TeamManager>.Instance.UserInTeam &&
                DataCache.TeamId == Manager<TeamManager>.Instance.UserTeam.TeamId)
            {
                _greenRow.Show();
                  
            }
            else{
                _greenRow.Hide();
            }
        }
    }
}
