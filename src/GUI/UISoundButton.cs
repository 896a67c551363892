/*
 * Plays the configured clip through the shared UISound player when this object is clicked. It
 * plays only if a Button or Toggle on the same object is interactable and no parent CanvasGroup
 * blocks interaction.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zalvevex;
using UnityEngine.UI;

namespace Zalvevex.GUI {
	public class UISoundButton : MonoBehaviour, IPointerClickHandler {
		[SerializeField]
		protected AudioClip _clip;

		private UnityEngine.UI.Button _button;
		private Toggle _toggle;
		private CanvasGroup _canvasGroup;


		private void Awake() {
			_button = GetComponent<Button>();
			_toggle = GetComponent<Toggle>();
			_canvasGroup = GetComponentInParent<CanvasGroup>();
		}

		#region Public Interface

		public void PlaySound() {
			if (UISound.Player != null)
				UISound.Player.PlayClip(_clip, true);
		}

		#endregion

		#region EventSystem Handlers

		public void OnPointerClick(PointerEventData eventData) {
			// A non-interactable parent CanvasGroup silences the click even when the control
			// itself is interactable.
			if (_canvasGroup != null && !_canvasGroup.interactable)
				return;

			if ((_button != null && _button.interactable) || (_toggle != null && _toggle.interactable))
				PlaySound();
		}

		#endregion
	}
}
