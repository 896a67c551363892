using UnityEngine;

namespace Zalvevex.Common.GUI
{
    /// <summary>
    /// Spinner that turns while its object is active; On and Off show and hide it, and IsOn also
    /// follows a plain Show or Hide of the object.
    /// </summary>
    public class LoadingIndicator : MonoBehaviour
    {
        private const float DEGREES_PER_SECOND = 360f;

        public bool IsOn
        {
            get { return gameObject.activeSelf; }
        }

        public void On()
        {
            gameObject.SetActive(true);
        }

        public void Off()
        {
            gameObject.SetActive(false);
        }

        private void Update()
        {
            // Unscaled, so it keeps turning while the game is paused behind a wait screen.
            transform.Rotate(0f, 0f, -DEGREES_PER_SECOND * Time.unscaledDeltaTime);
        }
    }
}
