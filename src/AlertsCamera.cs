/*
 * Keeps a camera that is off by default and lets any code turn it on or off through the static
 * SetEnabled, which raises a static event that every awake instance handles. Each instance counts
 * enables, so overlapping users keep the camera on until each has disabled it: two
 * SetEnabled(true) calls and one SetEnabled(false) leave the count at 1 with the camera still on.
 */
using UnityEngine;
using System;

namespace Zalvevex
{
    public class AlertsCamera : MonoBehaviour
    {
        private Camera _camera;
        private static event Action<bool> SetState;
        private int _enableCount;

        void Awake()
        {
            _camera = GetComponent<Camera>();
            _camera.enabled = false;
            _enableCount = 0;
            SetState += AlertsCamera_SetState;
        }

        private void AlertsCamera_SetState(bool isEnabled)
        {
            if(isEnabled)
                ++_enableCount;
            
            // A disable only lowers the count while it stays above zero; the camera turns off once
            // the count reaches zero or below.
            if(!isEnabled)
            {
                --_enableCount;
                if(_enableCount > 0)
                    return;
            }

            _camera.enabled = isEnabled;
        }
        
        public static void SetEnabled(bool enabled)
        {
            SetState(enabled);
        }
    }
}
