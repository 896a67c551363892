/*
 * Renders one row of a friends high-score list from a UserResult: name, score, place, avatar,
 * frame and a highlight for the current user. Refresh runs from SetData and from OnEnable once
 * data is set. InfoClickFriend opens the details panel for that user.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using Zalvevex.Common;

namespace Zalvevex.GUI
{
	public class FriendHighscoreElement : ScrolledListElement<UserResult>
	{
		protected const string ME_CODE = "me";
		[SerializeField] protected Text _userName;
		[SerializeField] protected TextMeshProUGUI _score;
		[SerializeField] protected TextMeshProUGUI _placeNo;
		[SerializeField] protected Image _avatar;
		[SerializeField] protected Image _greenRow;
		[SerializeField] protected UserDetailsPanel _userDetails;
		[SerializeField] protected Image _frame;
		[SerializeField] protected Sprite _activeFrame;
		[SerializeField] protected Sprite _inactiveFrame;

		private void OnEnable()
		{
			// OnEnable can come before any SetData, and then there is nothing to render.
			if (DataCache == null)
				return;
			Refresh();
		}

		public override void SetData(UserResult user, Transform parentTransform)
		{
			base.SetData(user, parentTransform);
			Refresh();
		}

		private void Refresh()
		{
			// An empty name falls back to the localized text for ME_CODE.
			_userName.text = string.IsNullOrEmpty(DataCache.Name) ? LocalizationManager.GetLocalizedText(ME_CODE) : DataCache.Name;
			_score.text = DataCache.HighScore.ToString();
			// The place gets a trailing dot, so 3 shows "3.".
			_placeNo.text = Manager<FriendsManager>.Instance.GetPlaceInHighscores(DataCache) + ".";
			_avatar.sprite = Manager<FriendsManager>.Instance.GetAvatarByFbId(DataCache.FacebookId);
			var me = Manager<UserManager>.Instance.IsMe(DataCache.UserId);
			// The current user always gets the active frame; others get it only if recently
			// active.
			_frame.sprite = DataCache.RecentlyActive || me ? _activeFrame : _inactiveFrame;
			SetGreenRow();
			this.Show();
		}

		private void SetGreenRow()
		{
			if (Manager<UserManager>.Instance.IsMe(DataCache.UserId))
				_greenRow.Show();
			else
				_greenRow.Hide();
		}

		public void InfoClickFriend()
		{
			_userDetails.ShowUser(DataCache.UserId, false, true);
		}
	}
}
