/*
 * Shows frame rate and game time in the Text on the same object, averaging per-frame rates over
 * each updateInterval seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class FPSLabel : MonoBehaviour
    {
        private Text _label;
        public float updateInterval = 0.5f;

        private float _elapsedTime;
        private float _accum;
        private int _frames;

        void Start()
        {
            _label = GetComponent<Text>();
        }

        void Update()
        {
            _elapsedTime += Time.deltaTime;
            // Adds this frame's rate scaled by timeScale; for example, a deltaTime of 0.02 at
            // timeScale 1 adds 50.
            _accum += Time.timeScale / Time.deltaTime;
            ++_frames;

            if (_elapsedTime >= updateInterval)
            {
                _label.text = "FPS: " + _accum / _frames;
                _label.text += "\nTime: " + Time.time;
                
                // Reset the counters so each readout averages only its own interval.
                _elapsedTime = 0f;
                _accum = 0f;
                _frames = 0;
            }
        }

    }
}
