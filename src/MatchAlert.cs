/*
 * Alert for a finished match, holding the match, the player's team name and user ID in serialized
 * fields. Show plays the match splash animation, then ClaimAward asks MatchAwardManager for awards
 * on a win and queues them on AlertManager before running the completion callback. IsWin decides
 * victory from the winner name, with a score check when no winner is named.
 */
using Zalvevex.Common;
using Zalvevex.Http;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

namespace Zalvevex
{
    /// <summary>
    /// Match alert.
    /// </summary>
    [Serializable]
    public class MatchAlert : Alert
    {
		[SerializeField]
        protected Zalvevex.Http.Match _match;
		
		[SerializeField]
        protected string _myTeamName;
		
        [SerializeField]
        protected long _userId;

        public MatchAlert(long userId, string teamName, Zalvevex.Http.Match match)
        {
            _match = match;
            _myTeamName = teamName;
            _userId = userId;
        }
        
        #region implemented abstract members of Alert

        /// <summary>
        /// Show match alert.
        /// </summary>
        /// <param name="completed">Completed.</param>
        public override void Show(Action completed = null)
        {
            // With no match nothing is shown and completed is not invoked.
            if (_match != null)
            {
                SplashAnimation<MatchAlert>.CreateAndStart(ShrekinhioAlertManager.Instance.matchAlertAnimation, this, delegate()
                    {
                        ClaimAward(completed);
                    }
                );
            }
        }

        private void ClaimAward(Action completed = null)
        {
            // Losses queue no awards; only the completion callback runs.
            if(IsWin)
            {
                List<Award> awards = MatchAwardManager.DetermineMatchAward(IsWin, _userId, _match.MyTeamRecord);
                AlertManager.Instance.PushAlerts<Award>(awards);
            }

            if(completed != null)
                completed();
        }
        #endregion
		
		public string TeamName
		{
			get
			{
				return _myTeamName;
			}
		}
		
		public Zalvevex.Http.Match Match
		{
			get
			{
				return _match;
			}
		}
		
		/// <summary>
		/// A match with winner "Red" counts as won by team "Red"; with an empty winner name a team
		/// scoring 2 wins and one scoring 0 does not. First throws if the team name is absent from
		/// Teams.
		/// </summary>
		public bool IsWin
		{
			get
			{
				// in draw using winner status is not safe
				// because this field contains random one of the winners instead of something like "draw"
				return _match.WinnerName == _myTeamName || (_match.WinnerName == string.Empty && _match.Teams.First(t => t.TeamName == _myTeamName).Score != 0);
			}
		}
    }
}
