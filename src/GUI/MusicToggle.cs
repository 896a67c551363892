/*
 * Binds a Toggle on the same object to Music.IsEnabled, both ways.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class MusicToggle : MonoBehaviour
    {
        private Toggle _toggle;

        void Awake()
        {
            _toggle = GetComponent<Toggle>();
            // isOn is set before the listener is added, so the stored value is not written back on
            // Awake.
            _toggle.isOn = Music.IsEnabled;
            _toggle.onValueChanged.AddListener(ValueChanged);
        }

        private void ValueChanged(bool isEnabled)
        {
            Music.IsEnabled = isEnabled;
        }
    }
}
