/*
 * Writes the user's team name, stars as "stars/max", league number and won and lost counts into
 * text fields; with no team the fields keep their previous text.
 */
using Zalvevex.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	public class TeamStatsPanel : MonoBehaviour
	{
		[SerializeField] protected Text _teamName;
		[SerializeField] protected Text _starsStatus;
		[SerializeField] protected Text _rank;
		[SerializeField] protected Text _won;
		[SerializeField] protected Text _lost;

		public void LoadView()
		{
			var team = Manager<TeamManager>.Instance.UserTeam;
			if (team != null)
			{
				_teamName.text = team.Name;
				_starsStatus.text = string.Format("{0}/{1}", team.Stars, team.MaxStars);
				_rank.text = team.LeagueId.ToString();
				_won.text = string.Format("Won: {0}", team.Won);
				_lost.text = string.Format("Lost: {0}", team.Lost);
			}
		}
	}
}
