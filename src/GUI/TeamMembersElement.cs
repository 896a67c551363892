/*
 * Fills one team member row with the name, the score, the place followed by a dot, the avatar, and
 * a rank badge for leaders and elders. The current user's row shows the green row. That row, like
 * the row of any recently active member, gets the active frame. A null user leaves the row as it
 * was.
 */
using TMPro;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	public class TeamMembersElement : ScrolledListElement<UserPersonalScore>
	{
		[SerializeField] protected Text _userName;
		[SerializeField] protected TextMeshProUGUI _score;
		[SerializeField] protected TextMeshProUGUI _place;
		[SerializeField] protected UserAvatar _avatar;
		[SerializeField] protected Image _frame;
		[SerializeField] protected Image _rankImage;
		[SerializeField] protected Transform _greenRow;
		[SerializeField] protected UserDetailsPanel _userDetails;
		[SerializeField]
		protected Sprite _leaderSprite;
		[SerializeField]
		protected Sprite _elderSprite;
		[SerializeField]
		protected Sprite _activeFrameSprite;
		[SerializeField]
		protected Sprite _inactiveFrameSprite;


		public override void SetData(UserPersonalScore user, Transform parentTransform)
		{
			base.SetData(user, parentTransform);
			if (user != null)
			{
				_userName.text = user.DisplayName;
				_score.text = user.Score.ToString();
				_place.text = user.Place + ".";

				_avatar.SetData(user, transform);

				var isMe = Manager<UserManager>.Instance.IsMe(user.UserId);

				// The current user's frame is always the active one, whatever RecentlyActive says.
				_frame.sprite = user.RecentlyActive || isMe? _activeFrameSprite : _inactiveFrameSprite;
				_greenRow.gameObject.SetActive(isMe);

				if (user.Role != UserRank.Member && user.Role != UserRank.None)
				{
					_rankImage.enabled = true;
					// Any rank other than Member, None or Leader gets the elder sprite.
					_rankImage.sprite = user.Role == UserRank.Leader ? _leaderSprite : _elderSprite;
				}
				else
				{
					_rankImage.enabled = false;
				}
				this.Show();
			}
		}

		public void InfoClick()
		{
			_userDetails.ShowUser(DataCache.UserId, false, false);
		}
	}
}
