/*
 * Shows one contributor's score as text and as a slider filled to the score out of MaxScore. The
 * avatar is a matching Facebook friend's picture, or the placeholder when the user id has no
 * match.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	public class TopContributorsElement : ScrolledListElement<TopContributorsData>
	{
		[SerializeField] protected Image _avatar;
		[SerializeField] protected Text _score;
		[SerializeField] protected Sprite _placeholder;
		[SerializeField] protected Slider _slider;

		public override void SetData(TopContributorsData data, Transform parent)
		{
			base.SetData(data, parent);
			// The placeholder is set first, so setting the element again for a non-friend does not
			// keep an earlier avatar.
			_avatar.sprite = _placeholder;
			var result = Manager<FriendsManager>.Instance.GetFriendFbData(data.UserId);
			if (result != null)
			{
				_avatar.sprite = Manager<FriendsManager>.Instance.GetAvatarByFbId(result.FacebookId);
			}
			_score.text = data.Score.ToString();
			_slider.maxValue = data.MaxScore;
			_slider.value = data.Score;
		}
	}
}
