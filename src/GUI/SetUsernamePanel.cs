/*
 * Lets the user choose a username, or offers Facebook login when no Facebook id is known. LoadView
 * resets the name field, rewires the confirm and cancel buttons, sizes the frame for whether the
 * Facebook option shows, and stores an optional callback. A successful save or Facebook login
 * closes the panel by opening _openOnExit and then runs that callback; a failed save shows a
 * localized error.
 */
using System;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Http;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
	public class SetUsernamePanel : BlurredPanel
	{
		public const string SET_USERNAME_ERROR_CODE = "set_username_error";
		public const string OK_CODE = "Ok";
		public const string SERVER_ERROR_PREFIX_CODE = "server_error.";

		[SerializeField] protected InputFieldValidator _validator;
		[SerializeField] protected Button _confirmButton;
		[SerializeField] protected Button _cancelButton;
		[SerializeField] protected ConnectFacebookButton _fbButton;
		[SerializeField] protected GameObject _orLabel;
		[SerializeField] protected InputField _name;
		[SerializeField] protected Panel _openOnExit;
		[SerializeField] protected RectTransform _frame;
		private Action _callback;

		public override void OnOpen()
		{
			base.OnOpen();
			// Called with no callback, so opening the panel clears any callback left by an earlier
			// LoadView.
			LoadView();
		}

		public void LoadView(Action callback = null)
		{
			_callback = callback;
			_name.keyboardType = TouchScreenKeyboardType.NamePhonePad;
			_confirmButton.onClick.RemoveAllListeners();
			_confirmButton.onClick.AddListener(SetName);

			_cancelButton.onClick.RemoveAllListeners();
			_cancelButton.onClick.AddListener(Close);

		    // With a Facebook id, the Facebook button and the "or" label are hidden, and the
		    // frame's bottom offset becomes 356 instead of 263.5.
		    if (!string.IsNullOrEmpty(Manager<UserManager>.Instance.UserFbID))
		    {
				_fbButton.gameObject.SetActive(false);
				_orLabel.SetActive(false);
				_frame.offsetMin = new Vector2(_frame.offsetMin.x, 356f);
			}
			else
			{
				_fbButton.gameObject.SetActive(true);
				_orLabel.SetActive(true);
				_frame.offsetMin = new Vector2(_frame.offsetMin.x, 263.5f);
				// The success handler reads _callback when it runs, so the callback from the
				// latest LoadView is used; it is removed before being added, so it runs once per login.
				_fbButton.FacebookCallback -= FacebookLoggedIn;
				_fbButton.FacebookCallback += FacebookLoggedIn;
			}
			_name.text = string.Empty;
		}

		private void FacebookLoggedIn(bool success)
		{
			if (success)
			{
				Close();
				if (_callback != null)
				{
					_callback();
				}
			}
		}

		private void Close()
		{
			_openOnExit.Open();
		}

		private void SetName()
		{
			// Nothing is sent while the validator reports the input as invalid.
			if (!_validator.IsValid)
			{
				return;
			}

			Manager<UserManager>.Instance.SetUsername(_name.text, (err, user) =>
			{
				// Success needs an empty error and a returned user with a non-empty name; anything
				// else takes the error branch.
				if (string.IsNullOrEmpty(err) && user != null && !string.IsNullOrEmpty(user.Name))
				{
					Close();
					ModalManager.PushWindow().Show(ModalWindowParams.Default.SetContent(LocalizationManager.GetLocalizedText("settings_saved")), new ButtonSetUp(LocalizationManager.GetLocalizedText(OK_CODE)));
				    if (_callback != null)
				    {
				        _callback();
				    }
				}
				else
				{
					var template = LocalizationManager.GetLocalizedText(SET_USERNAME_ERROR_CODE);
					// The server error code is appended to the prefix to select a localized
					// message, with the raw code passed as the second argument. The result is
					// inserted into the set_username_error template.
					var serverError = LocalizationManager.GetLocalizedText(SERVER_ERROR_PREFIX_CODE + err, err);
					var result = string.Format(template, serverError);
					ModalManager.CloseCurrentModal();
					ModalManager.PushWindow().Show(ModalWindowParams.Default.SetContent(result), new ButtonSetUp(LocalizationManager.GetLocalizedText(OK_CODE)));
				}
			});
		}


	}
}
