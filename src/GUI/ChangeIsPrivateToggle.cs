/*
 * Binds a toggle to the user's team privacy flag and asks for confirmation before changing it.
 * Init runs on Start and again each time TeamManager raises TeamUpdated, resetting the toggle from
 * UserTeam.IsPrivate. Only a leader gets the change listener and a visible control; for anyone
 * else the parent object is deactivated. A confirmed choice goes to TeamManager.ChangeIsPrivate,
 * and a declined one flips the toggle back.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	[RequireComponent(typeof(Toggle))]
	public class ChangeIsPrivateToggle : MonoBehaviour
	{
		public const string CONFIRM_SET_PRIVATE = "confirm_set_private";
		public const string CONFIRM_SET_NOT_PRIVATE = "confirm_set_not_private";

		[SerializeField] protected Transform _checkmark;
		[SerializeField] protected Transform _text;

		private Toggle _toggle;

		private void Start()
		{
			Init();
			Manager<TeamManager>.Instance.TeamUpdated += Init;
		}

		private void OnDestroy()
		{
			if (Manager<TeamManager>.HasInstance)
				Manager<TeamManager>.Instance.TeamUpdated -= Init;
		}

		private void Init()
		{
			if (!Manager<TeamManager>.HasInstance)
			{
				return;
			}

			if (!Manager<TeamManager>.Instance.UserInTeam)
			{
				return;
			}

			_toggle = GetComponent<Toggle>();
			// Listeners are cleared before isOn is set, so this update does not open the
			// confirmation dialog and repeated Init calls never stack handlers.
			_toggle.onValueChanged.RemoveAllListeners();
			_toggle.isOn = Manager<TeamManager>.Instance.UserTeam.IsPrivate;
			if (Manager<TeamManager>.Instance.MyScore == null || !Manager<TeamManager>.Instance.MyScore.IsLeader)
			{
				transform.parent.gameObject.SetActive(false);
				_checkmark.Hide();
				if (!Manager<TeamManager>.Instance.UserTeam.IsPrivate)
				{
					_text.Hide();
				}
			}
			else
			{
				transform.parent.gameObject.SetActive(true);
				_checkmark.Show();
				_text.Show();
				_toggle.onValueChanged.AddListener(ChangeIsPrivate);
			}

		}

		private void ChangeIsPrivate(bool value)
		{
			ModalManager.PushWindow().Show(new ModalWindowParams
			{
				Header = LocalizationManager.GetLocalizedText("confirm_header"),
				Content = LocalizationManager.GetLocalizedText(value ? CONFIRM_SET_PRIVATE : CONFIRM_SET_NOT_PRIVATE),
				Position = TextAnchor.MiddleCenter
			}, new ButtonSetUp(LocalizationManager.GetLocalizedText("YES"), () =>
			{
				ModalManager.CloseCurrentModal();
				Manager<TeamManager>.Instance.ChangeIsPrivate(value);
			}, null, false), new ButtonSetUp(LocalizationManager.GetLocalizedText("NO"), () =>
			{
				ModalManager.CloseCurrentModal();
				_toggle.onValueChanged.RemoveAllListeners();
				// Reverts the toggle while the listener is detached, so undoing the change does
				// not ask again.
				_toggle.isOn = !_toggle.isOn;
				_toggle.onValueChanged.AddListener(ChangeIsPrivate);
			}, SpriteDictionary.GetById("ButtonFlatBlue"), false
			));

		}
    }
}
