using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Zalvevex.Common;

namespace Zalvevex.GUI
{
    /// <summary>
    /// The talking head's speech bubble: shows a localized message after a delay, over a blocker
    /// that keeps the screen below from being used when modal. A tap closes it and runs
    /// CloseCallback.
    /// </summary>
    public class TalkingHeadDisplay : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        protected TextMeshProUGUI _message;

        [SerializeField]
        protected GameObject _modalBlocker;

        private Transform _transform;
        private Timer.Task _showTask;
        private bool _shown;

        public Action CloseCallback { get; set; }

        public Transform TransformCached
        {
            get { return _transform ?? (_transform = transform); }
        }

        private void Awake()
        {
            if (!_shown)
                gameObject.SetActive(false);
        }

        public void Show(string code, float delay, bool modal)
        {
            if (_showTask != null)
                _showTask.Abort();
            _shown = true;
            _message.text = LocalizationManager.GetLocalizedText(code);
            _modalBlocker.SetActive(modal);
            _showTask = Timer.InvokeDelayed(delay, () => gameObject.SetActive(true));
        }

        public void Close()
        {
            if (!_shown)
                return;
            _shown = false;
            _showTask.Abort();
            gameObject.SetActive(false);
            if (CloseCallback != null)
                CloseCallback();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Close();
        }
    }
}
