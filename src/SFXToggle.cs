/*
 * Binds an optional Toggle on the same object to SFX.IsEnabled: on Start it shows the stored
 * value, then writes each change back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex
{
    public class SFXToggle : MonoBehaviour
    {
        private Toggle _toggle;

        void Start()
        {
            _toggle = GetComponent<Toggle>();
            if (_toggle != null)
            {
                _toggle.isOn = SFX.IsEnabled;
                _toggle.onValueChanged.AddListener(ValueChanged);
            }
        }

        private void ValueChanged(bool isEnabled)
        {
            SFX.IsEnabled = isEnabled;
        }
    }
}
