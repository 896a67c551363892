/*
 * UI element that forwards pointer down and up to the scene's CustomizationCamera as drag begin
 * and end; the camera is found once in Awake, so it must already exist then.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Zalvevex
{
	public class CameraRotateButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler {
		private CustomizationCamera _cameraScript;
	 
		void Awake () {
			_cameraScript = (CustomizationCamera)FindObjectOfType(typeof(CustomizationCamera));
		}
	 
		public void OnPointerDown(PointerEventData eventData) {
			_cameraScript.BeginDrag();
		}
		public void OnPointerUp(PointerEventData eventData) {
			_cameraScript.EndDrag();
		}
	}
}
