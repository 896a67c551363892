using System;
using TMPro;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	/// <summary>
	/// A player's card, opened over the current screen: name, avatar, high score, total points, last
	/// stage, kick stats and last login, downloaded from the server. For a member of the user's team it
	/// also shows the title and the points in the match (not when opened from the friends list); unless
	/// the card is read-only, a leader may promote, demote or remove the member from here.
	/// </summary>
	public class UserDetailsPanel : BlurredPanel
	{
		protected const string SENT_AT_CODE = "ago";

		[SerializeField] protected Text _userName;
		[SerializeField] protected UserAvatar _avatar;
		[SerializeField] protected TextMeshProUGUI _highScore;
		[SerializeField] protected TextMeshProUGUI _totalScore;
		[SerializeField] protected TextMeshProUGUI _lastStage;
		[SerializeField] protected TextMeshProUGUI _accuracy;
		[SerializeField] protected TextMeshProUGUI _perfectRatio;
		[SerializeField] protected TextMeshProUGUI _online;
		[SerializeField] protected GameObject _teamInfo;
		[SerializeField] protected MemberTitleIcon _title;
		[SerializeField] protected TextMeshProUGUI _currentScore;
		[SerializeField] protected LoadingIndicator _loadingIndicator;
		[SerializeField] protected Button _closeButton;
		[SerializeField] protected Button _promoteButton;
		[SerializeField] protected Button _demoteButton;
		[SerializeField] protected Button _kickButton;

		private long _userId;

		public void ShowUser(long userId, bool readOnly, bool isFriend)
		{
			_userId = userId;
			_closeButton.onClick.RemoveAllListeners();
			_closeButton.onClick.AddListener(Pop);
			_userName.text = string.Empty;
			_teamInfo.SetActive(false);
			SetTeamActions(null);
			_avatar.SetData(new UserPersonalScore { UserId = userId }, _avatar.transform.parent);
			_loadingIndicator.On();
			Push();

			Manager<UserService>.Instance.GetUserStats(userId, (error, stats) =>
			{
				// A later ShowUser replaced this request.
				if (this == null || _userId != userId)
				{
					return;
				}
				_loadingIndicator.Off();
				if (!string.IsNullOrEmpty(error) || stats == null)
				{
					Pop();
					ModalManager.PushWindow().Show(ModalWindowParams.Default.SetContent(LocalizationManager.GetLocalizedText(TeamManager.GENERAL_SERVER_ERROR_CODE)),
						new ButtonSetUp(LocalizationManager.GetLocalizedText(TeamManager.OK_CODE)));
					return;
				}
				var member = Manager<TeamManager>.Instance.GetTeamMember(userId);
				stats.SetInfoFromTeamModel(member);
				_userName.text = stats.Name;
				_highScore.text = stats.HighScore.ToString();
				_totalScore.text = stats.TotalScore.ToString();
				_lastStage.text = stats.LastStage.ToString();
				_accuracy.text = stats.Accuracy + "%";
				_perfectRatio.text = stats.PerfectRatio + "%";
				_online.text = string.Format(LocalizationManager.GetLocalizedText(SENT_AT_CODE), stats.Online);
				if (member != null && !isFriend)
				{
					_title.SetIcon(stats.Rank);
					_currentScore.text = stats.CurrentScore.ToString();
					_teamInfo.SetActive(true);
				}
				SetTeamActions(readOnly || isFriend ? null : member);
			});
		}

		/// <summary>
		/// The actions show only for another member of the team when the user leads it.
		/// </summary>
		private void SetTeamActions(UserPersonalScore member)
		{
			var me = Manager<TeamManager>.Instance.MyScore;
			bool show = member != null && me != null && me.IsLeader && !Manager<UserManager>.Instance.IsMe(member.UserId);
			_promoteButton.gameObject.SetActive(show && !member.IsLeader);
			_demoteButton.gameObject.SetActive(show && member.IsElder);
			_kickButton.gameObject.SetActive(show);
			if (!show)
			{
				return;
			}
			Bind(_promoteButton, done => Manager<TeamManager>.Instance.PromotePlayer(member.UserId, done));
			Bind(_demoteButton, done => Manager<TeamManager>.Instance.DemotePlayer(member.UserId, done));
			Bind(_kickButton, done => Manager<TeamManager>.Instance.KickPlayer(member.UserId, done));
		}

		private void Bind(Button button, Action<Action<string, Team>> action)
		{
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() => action((error, team) =>
			{
				Pop();
				var code = string.IsNullOrEmpty(error) ? TeamManager.SETTINGS_SAVED : TeamManager.SERVER_ERROR_PREFIX_CODE + error;
				ModalManager.PushWindow().Show(ModalWindowParams.Default.SetContent(LocalizationManager.GetLocalizedText(code, error)),
					new ButtonSetUp(LocalizationManager.GetLocalizedText(TeamManager.OK_CODE)));
			}));
		}
	}
}
