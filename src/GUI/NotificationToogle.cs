/*
 * Keeps the Toggle on this object in step with NotificationManager.IsEnabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common;
namespace Zalvevex.GUI
{
    public class NotificationToogle : MonoBehaviour
    {
        Toggle _toggle;

        private void Awake()
        {
            _toggle = GetComponent<Toggle>();
            _toggle.isOn = NotificationManager.IsEnabled;
            // The listener is added after isOn is set, so the initial value is not written back.
            _toggle.onValueChanged.AddListener(ValueChanged);
        }

        private void ValueChanged(bool isEnabled)
        {
            NotificationManager.IsEnabled = isEnabled;
        }
    }
}
