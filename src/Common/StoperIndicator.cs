using System;
using TMPro;
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Stopwatch label showing the time left until a set moment as hh:mm:ss, redrawn every frame;
    /// it stays at 00:00:00 once the moment has passed.
    /// </summary>
    public class StoperIndicator : MonoBehaviour
    {
        [SerializeField] protected TextMeshProUGUI _label;

        private DateTime _time;

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        public void SetTime(DateTime time)
        {
            _time = time;
            Refresh();
        }

        private void Update()
        {
            Refresh();
        }

        private void Refresh()
        {
            var left = _time - UnbiasedTime.Instance.Now();
            if (left < TimeSpan.Zero)
                left = TimeSpan.Zero;
            _label.text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
        }
    }
}
