/*
 * Anchor marking a camera spot for a game mode. On enable it registers itself with every
 * MenuCamera in the scene, and on disable it unregisters itself.
 */
using UnityEngine;

namespace Zalvevex {
	public class MenuCameraAnchor : MonoBehaviour {
		public Mode gameMode;

		private Transform _transform;

		private void Awake() {
			_transform = transform;
		}

		/// <summary>
		/// This is set in Awake, so it is null before Awake runs.
		/// </summary>
		public Transform transformCached {
			get { return _transform; }
		}

		private void OnEnable() {
			foreach (var camera in FindObjectsOfType<MenuCamera>()) {
				camera.Register(this);
			}
		}

		private void OnDisable() {
			foreach (var camera in FindObjectsOfType<MenuCamera>()) {
				if (camera != null) {
					camera.Unregister(this);
				}
			}
		}
	}
}
