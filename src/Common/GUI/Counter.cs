using System;
using TMPro;
using UnityEngine;
using Zalvevex.Http;

namespace Zalvevex.Common.GUI
{
    /// <summary>
    /// Label counting down to a set time, redrawn every frame while on, between a prefix and a
    /// suffix. On(action) calls the action once when the count reaches zero.
    /// </summary>
    public class Counter : Base
    {
        [SerializeField] protected TextMeshProUGUI _label;
        [SerializeField] protected string _prefix;
        [SerializeField] protected string _suffix;

        private DateTime _endTime;
        private bool _isOn;
        private Action _onFinished;
        private string _prefixOverride;
        private string _suffixOverride;

        /// <summary>
        /// Sets the time to count down to and draws it; isOn starts or stops the counting.
        /// </summary>
        public void Set(DateTime endTime, bool isOn)
        {
            _endTime = endTime;
            _isOn = isOn;
            Refresh();
        }

        public void On(Action onFinished)
        {
            _onFinished = onFinished;
            _isOn = true;
        }

        public void Off()
        {
            _isOn = false;
            _onFinished = null;
        }

        /// <summary>
        /// Replaces the serialized prefix and suffix; null keeps the serialized one.
        /// </summary>
        public void OverrideAffixes(string prefix, string suffix)
        {
            _prefixOverride = prefix;
            _suffixOverride = suffix;
        }

        private void Update()
        {
            if (!_isOn || Refresh() > TimeSpan.Zero)
                return;
            _isOn = false;
            // Cleared before the call, which may set the counter again.
            var onFinished = _onFinished;
            _onFinished = null;
            if (onFinished != null)
                onFinished();
        }

        private TimeSpan Refresh()
        {
            var left = _endTime - UnbiasedTime.Instance.Now();
            if (left < TimeSpan.Zero)
                left = TimeSpan.Zero;
            _label.text = (_prefixOverride ?? _prefix) + left.ToFormattedString(3) + (_suffixOverride ?? _suffix);
            return left;
        }
    }
}
