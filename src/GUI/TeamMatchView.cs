using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Http;

namespace Zalvevex.GUI
{
	public class TeamMatchView : MonoBehaviour
	{

		[SerializeField] protected Text[] _teamsName;
		[SerializeField] protected Text[] _teamsScore;
		[SerializeField] protected Slider _slider;

		public void LoadView(TeamScore[] scores)
		{
			// An empty array leaves the view hidden and unchanged.
			if (scores.Length > 0)
			{
				for (int i = 0; i < scores.Length; i++)
				{
					_teamsName[i].text = scores[i].TeamName;
					_teamsScore[i].text = scores[i].Score.ToString();
				}
				// Reads back the first two score labels, so there must be at least two scores.
				var team1Score = System.Convert.ToInt32(_teamsScore[0].text);
				var team2Score = System.Convert.ToInt32(_teamsScore[1].text);
				// The slider shows team one's share of the total as a percentage, for example 30
				// and 10 give 75; with no points yet it sits in the middle.
				_slider.value = team1Score + team2Score == 0 ? 50 : (float)team1Score / (team1Score + team2Score) * 100;
				this.Show();
			}
		}
    }
}
