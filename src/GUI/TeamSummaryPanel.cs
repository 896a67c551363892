using TMPro;
using Zalvevex.Common;
using Zalvevex.Http;
using UnityEngine;
using Timer = Zalvevex.Common.Timer;

namespace Zalvevex.GUI
{
	/// <summary>
	/// One team of a match: its name, points, league and stars. Given a second score (the standing
	/// after an ended match), the panel shows the first and turns to the second after a moment.
	/// </summary>
	public class TeamSummaryPanel : Base
	{
		[SerializeField] protected TextMeshProUGUI _teamName;
		[SerializeField] protected TextMeshProUGUI _score;
		[SerializeField] protected TextMeshProUGUI _league;
		[SerializeField] protected TextMeshProUGUI _stars;
		[SerializeField] protected float _changeDelay = 1f;

		private Timer.Task _change;

		public void LoadView(TeamScore score, TeamScore next = null)
		{
			if (_change != null)
			{
				_change.Abort();
				_change = null;
			}
			Fill(score);
			gameObjectCached.SetActive(true);
			if (next != null)
			{
				_change = Timer.InvokeDelayed(_changeDelay, () =>
				{
					if (this != null)
					{
						Fill(next);
					}
				});
			}
		}

		private void Fill(TeamScore score)
		{
			_teamName.text = score.TeamName;
			_score.text = score.Score.ToString();
			_league.text = score.LeagueId.ToString();
			_stars.text = string.Format("{0}/{1}", score.Stars, score.MaxStars);
		}
	}
}
