/*
 * Renders one team row: the name, members as "count / max", the league number and a join button.
 * The button is enabled, and coloured to match, only while the team has room. Joining needs a
 * username. With one, UserManager.JoinTeam is called at once with the cached team id. Without one,
 * the username panel opens and joins after a name is saved or Facebook login succeeds.
 */
using TMPro;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	public class TeamElement : ScrolledListElement<Team>
	{
		private const string LOCALIZED_MEMBERS_CODE = "Members";

		[SerializeField] protected Panel _panel;
		[SerializeField] protected TextMeshProUGUI _teamNameText;
		[SerializeField] protected TextMeshProUGUI _membersText;
		[SerializeField] protected TextMeshProUGUI _membersLabel;
		[SerializeField] protected TextMeshProUGUI _leagueNoText;
		[SerializeField] protected Button _joinButton;
		[SerializeField] protected SetUsernamePanel _setUsernamePanel;
		[SerializeField] protected Color _interactableColor;
		[SerializeField] protected Color _notInteractableColor;
		private ButtonSetUp _modalButton;

		protected override void Awake()
		{
			// Subscribed in Awake (until OnDestroy), so the label follows language changes even while
			// the element is inactive.
			LocalizationManager.OnLanguageChange += SetLocalizedText;
			base.Awake();
		}

		protected void OnDestroy()
		{
			LocalizationManager.OnLanguageChange -= SetLocalizedText;
		}

		protected void OnEnable()
		{
			SetLocalizedText();
		}

		public void SetLocalizedText()
		{
			if (_membersLabel != null)
			{
				_membersLabel.text = LocalizationManager.GetLocalizedText(LOCALIZED_MEMBERS_CODE);
			}
		}

		public override void SetData(Team team, Transform parentTransform)
		{
			base.SetData(team, parentTransform);
			_teamNameText.text = team.Name;
			_membersText.text = team.MemCount + " / " + team.MaxMemCount;
			_leagueNoText.text = team.LeagueId.ToString();
			// For example, a team with 20 of 20 members gets a disabled button in the
			// non-interactable colour; 19 of 20 leaves it enabled.
			_joinButton.interactable = team.MemCount < team.MaxMemCount;
			_joinButton.image.color = _joinButton.interactable ? _interactableColor : _notInteractableColor;
			// Clearing before adding leaves the join button with one handler however many times
			// SetData runs on this element.
			_joinButton.onClick.RemoveAllListeners();
			_joinButton.onClick.AddListener(ClickJoin);
		}

		private void ClickJoin()
		{
		    if (!string.IsNullOrEmpty(Manager<UserManager>.Instance.UserName))
		    {
		        Manager<UserManager>.Instance.JoinTeam(DataCache.TeamId);
		    }
		    else
		    {
		        _setUsernamePanel.Open();
		        _setUsernamePanel.LoadView(() => Manager<UserManager>.Instance.JoinTeam(DataCache.TeamId));
		    }
		}
	}
}
