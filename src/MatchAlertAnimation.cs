/*
 * Fills a match result splash from a MatchAlert: team summary panels for both sides, a
 * winning-streak line, localized result and continue labels, and a win or loss sound. Each team's
 * panel is loaded only when that team's record is present. The streak line is written only inside
 * my team's branch.
 */
using System;
using UnityEngine;
using TMPro;
using Zalvevex.Common;
using Zalvevex.GUI;
using Zalvevex.Http;

namespace Zalvevex
{
	public class MatchAlertAnimation : SplashAnimation<MatchAlert>
	{
		const string _matchWonCode = "Match_MatchWon";
		const string _matchLostCode = "Match_MatchLost";
		const string _matchNewCode = "Match_NewMatchStarted";
		const string _leaguePromoCode = "League_Promotion";
		const string _leagueFallCode = "League_Fall";
		const string _leagueHeaderCode = "League_ModalHeader";

		[SerializeField]
		protected TeamSummaryPanel _myTeamPanel;

		[SerializeField]
		protected TeamSummaryPanel _otherTeamPanel;
		
		[SerializeField]
		protected TextMeshProUGUI _resultLabel;

		[SerializeField]
		protected TextMeshProUGUI _continueLabel;

		[SerializeField]
		protected MatchSounds _sounds;
        [SerializeField]
        protected TMPro.TextMeshProUGUI _streakText;

        public override void Init(MatchAlert data)
		{
			base.Init(data);

			// my team
			if (data.Match.MyTeamRecord != null) {
                // My team's panel gets two TeamScore objects built from the same record, one with
                // true and one with false; the opponent's panel gets only the false form.
                _myTeamPanel.LoadView(new TeamScore (data.Match.MyTeamRecord, true), new TeamScore (data.Match.MyTeamRecord, false));
                // A streak of three or more shows the bonus text. A streak of 1 or 2 shows
                // progress out of 3; for example, 2 fills the progress text with "2/3". Zero or
                // less clears the line.
                if (data.Match.MyTeamRecord.WinningStrike >= 3)
                {
                    _streakText.text = LocalizationManager.GetLocalizedText("WINNING_STREAK_BONUS_STAR");
                }
                else if (data.Match.MyTeamRecord.WinningStrike > 0)
                {
                    _streakText.text = string.Format(LocalizationManager.GetLocalizedText("WINNING_STREAK_PROGRESS"), Convert.ToString(data.Match.MyTeamRecord.WinningStrike) + "/3");
                }
                else
                    _streakText.text = string.Empty;
            }
            
			// other team
			if (data.Match.OpponentRecord != null) {
				_otherTeamPanel.LoadView (new TeamScore (data.Match.OpponentRecord, false));
			}

			// label
			_resultLabel.text = LocalizationManager.GetLocalizedText(data.IsWin ? _matchWonCode : _matchLostCode);
			// A win shows the claim prompt and a loss the continue prompt; the same flag picks the
			// result text and the sound.
			_continueLabel.text = LocalizationManager.GetLocalizedText(data.IsWin ? "tap_to_claim" : "tap_to_continue");
			_sounds.Play(data.IsWin);
		}
	}
}
