/*
 * Shows the members of the user's team, and shows a Facebook button only while the user is not
 * logged in to Facebook. LoadView does nothing when the user is in no team. It runs whenever
 * FriendsManager raises FriendsUpdated, while FacebookDataChanged only updates the button.
 */
using System.Linq;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;

namespace Zalvevex.GUI
{
	public class TeamInfoPanel : MonoBehaviour
	{
		[SerializeField] protected TeamMembersList _members;
		[SerializeField] protected Transform _facebookButton;

		private void Start()
		{
			// Both handlers are subscribed once in Start (until OnDestroy), so the view reloads
			// whenever the friends data changes.
			Manager<UserManager>.Instance.FacebookDataChanged += SetFacebookButton;
			Manager<FriendsManager>.Instance.FriendsUpdated += LoadView;
		}

		private void OnDestroy()
		{
			if (Manager<UserManager>.HasInstance)
				Manager<UserManager>.Instance.FacebookDataChanged -= SetFacebookButton;
			if (Manager<FriendsManager>.HasInstance)
				Manager<FriendsManager>.Instance.FriendsUpdated -= LoadView;
		}

		public void LoadView()
		{
			if (!Manager<TeamManager>.Instance.UserInTeam)
			{
				return;
			}
			// TeamMembersList orders these scores by score and assigns each member's place.
			_members.LoadView(Manager<TeamManager>.Instance.UserTeam.Scores.ToList());
			SetFacebookButton();
		}

		private void SetFacebookButton()
		{
			if (!Manager<UserManager>.Instance.IsLoggedInToFb)
			{
				_facebookButton.Show();
			}
			else
			{
				_facebookButton.Hide();
			}
		}

		public void LeaveTeamClick()
		{
			Manager<TeamManager>.Instance.LeaveTeam();
		}

	}
}
