/*
 * Waits one frame, then puts this object's canvas in screen-space-camera mode, using the first
 * camera that renders the canvas layer and is not tagged PrewarmCamera.
 */
namespace Zalvevex
{
    using System.Collections;
    using UnityEngine;

    public class CanvasFindUICamera : MonoBehaviour
    {
        private void Awake()
        {
            StartCoroutine(Coroutine());
        }

        IEnumerator Coroutine()
        {
            yield return null;

            var canvas = GetComponent<Canvas>();
            foreach (var cam in FindObjectsOfType<Camera>())
            {
                // For layer 5 the mask must have bit 32 set; if no camera matches, the canvas is
                // left unchanged.
                if ((cam.cullingMask & (1 << canvas.gameObject.layer)) == (1 << canvas.gameObject.layer) 
                    && !cam.CompareTag("PrewarmCamera"))
                {
                    canvas.renderMode = RenderMode.ScreenSpaceCamera;
                    canvas.worldCamera = cam;
                    yield break;
                }
            }
        }
    }
}
