/*
 * Asks the user to confirm leaving the team named in the message. On yes it disables the button,
 * switches to the main menu mode and calls TeamManager.LeaveTeam with an "Ok" button setup. The
 * button is interactable only if the user was in a team when it was enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zalvevex.Common;
using Zalvevex.Common.GUI;

namespace Zalvevex.GUI
{
	public class LeaveTeamButton : MonoBehaviour, IPointerClickHandler
	{
		protected Button _button;
		private ButtonSetUp _leaveButton;

		private void OnEnable()
		{
			_button = GetComponent<Button>();
			_button.interactable = Manager<TeamManager>.Instance.UserInTeam;
			_leaveButton = new ButtonSetUp(LocalizationManager.GetLocalizedText("Ok"));
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// The click reaches this handler even while the button is not interactable.
			if (!_button.interactable)
				return;
			ModalManager.PushWindow().Show(new ModalWindowParams
			{
				Header = LocalizationManager.GetLocalizedText("confirm_header"),
				Content =
					string.Format(LocalizationManager.GetLocalizedText("confirm_leave_team"),
					Manager<TeamManager>.Instance.UserTeam.Name),
				Position = TextAnchor.MiddleCenter
			}, new ButtonSetUp(LocalizationManager.GetLocalizedText("YES"), () =>
			{
				ModalManager.CloseCurrentModal();
				// The button is disabled before the request, so the interactable check stops any
				// later click from starting a second leave.
				_button.interactable = false;
				GameModeManager.SetMode(GameMode<MainMenuMode>.Instance);
				Manager<TeamManager>.Instance.LeaveTeam(_leaveButton);
			}, null, false), new ButtonSetUp(LocalizationManager.GetLocalizedText("NO"), null, SpriteDictionary.GetById("ButtonFlatBlue")));
		}
	}
}
