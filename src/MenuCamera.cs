using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex {
	/// <summary>
	/// Camera state for the menus: the camera glides to the anchor of the current game mode.
	/// Anchors register themselves as they are enabled.
	/// </summary>
	public class MenuCamera : CameraState {
		[SerializeField]
		protected float _moveSpeed = 3f;

		private List<MenuCameraAnchor> _anchors = new List<MenuCameraAnchor>();

		protected virtual void Awake() {
			CameraTransform = transform;
		}

		public Transform CameraTransform { get; private set; }

		public void Register(MenuCameraAnchor anchor) {
			_anchors.Add(anchor);
		}

		public void Unregister(MenuCameraAnchor anchor) {
			_anchors.Remove(anchor);
		}

		/// <summary>
		/// With no anchor for the current mode the camera stays where it is. The lerp factor is
		/// speed times frame time, so a speed of 3 closes about a tenth of the gap per frame at 30
		/// frames a second.
		/// </summary>
		public override void OnUpdate() {
			var anchor = _anchors.Find(a => a.gameMode.ToInstance() == GameModeManager.CurrentMode);
			if (anchor == null)
				return;

			float t = _moveSpeed * Time.deltaTime;
			CameraTransform.position = Vector3.Lerp(CameraTransform.position, anchor.transformCached.position, t);
			CameraTransform.rotation = Quaternion.Lerp(CameraTransform.rotation, anchor.transformCached.rotation, t);
		}
	}
}
