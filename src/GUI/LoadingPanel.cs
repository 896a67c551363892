/*
 * A full-screen loading panel. Load opens it and runs a coroutine that fades it in, loads the
 * location, and waits for loading to finish and for a minimum display time. It then opens the
 * current manager's first panel. Closing fades the panel out before the base close and the
 * indicator shutdown run.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using DG.Tweening;
using System.Collections;
using UnityEngine;

namespace Zalvevex.GUI
{
    public class LoadingPanel : Panel
    {
        [SerializeField] protected float _minDisplayTime = 2f;

        private LoadingIndicator _inidcator;

        private CanvasGroup _canvasGroup;

        private bool _isTimeout = false;

        public override void Initialize(PanelManager manager)
        {
            base.Initialize(manager);
            _inidcator = GetComponentInChildren<LoadingIndicator>();
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0;
        }

        public override void OnOpen()
        {
            base.OnOpen();
            _inidcator.On();
        }

        public override void OnClose()
        {
            // The base close waits for the fade, so the panel stays up until it is transparent.
            _canvasGroup.DOFade(0, 0.25f).OnComplete(() =>
            {
                base.OnClose();
                _inidcator.Off();
            });
        }

        public void Load(Location location)
        {
            Manager<AnalyticsManager>.Instance.LogEvent(SpecificEvents.ITEM_EQUIPED, "LOCATION EQUIPED", location.id);

            Open();
            StartCoroutine(LoadRoutine(location));
        }

        protected IEnumerator LoadRoutine(Location location)
        {
            float _startTime = Time.time;

            yield return _canvasGroup.DOFade(1, 0.25f).WaitForCompletion();

            LocationManager.LoadLocation(location);

            yield return new WaitWhile(() => _isTimeout);

            yield return new WaitWhile(() => LocationManager.IsLoading);

            var elapsed = Time.time - _startTime;

            // This pads the wait up to the minimum time, with the fade counted in. With a 2 second
            // minimum and 1.4 seconds elapsed, it waits 0.6 more.
            if (elapsed < _minDisplayTime)
                yield return new WaitForSeconds(_minDisplayTime - elapsed);

            PanelManager.Current.FirstOpen.Open();
        }
    }
}
