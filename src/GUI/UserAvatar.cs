/*
 * Sets a list element's image to the user's avatar: the current user's profile photo when one
 * exists, otherwise a matching Facebook friend's picture, otherwise the shared placeholder.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	public class UserAvatar : ScrolledListElement<UserPersonalScore>
	{
		[SerializeField] protected Image _avatar;

		public override void SetData(UserPersonalScore user, Transform parent)
		{
			base.SetData(user, parent);
			SetAvatar(user);
		}

		private void SetAvatar(UserPersonalScore user)
		{
			_avatar.sprite = Manager<FriendsManager>.Instance.AvatarPlaceholder;
			// The current user without a profile photo falls through to the friend lookup like
			// anyone else.
			if (Manager<UserManager>.Instance.IsMe(user.UserId) && Manager<UserManager>.Instance.ProfilePhoto != null)
			{
				_avatar.sprite = Manager<UserManager>.Instance.ProfilePhoto;
			}
			else
			{
				var result = Manager<FriendsManager>.Instance.GetFriendFbData(user.UserId);
				if (result != null)
				{
					_avatar.sprite = Manager<FriendsManager>.Instance.GetAvatarByFbId(result.FacebookId);
				}
			}
		}

	}
}
