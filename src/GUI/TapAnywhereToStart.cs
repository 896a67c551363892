/*
 * Shows a text that fades in a set delay after the gameplay panel opens or a round ends, and fades
 * out when a round starts. Init builds one reusable paused sequence that enables the text at
 * startDelay and then raises its alpha to 1 over 0.5s. The round and panel handlers restart or
 * pause that sequence. _fadingOut records that a round has started, so a queued panel-open
 * callback does not bring the text back.
 */
using DG.Tweening;
using TMPro;
using Zalvevex.Common;
using UnityEngine;

namespace Zalvevex.GUI
{
    public class TapAnywhereToStart : BaseInitializable
    {
        public float startDelay = 3f;

        private TextMeshProUGUI _text;
        private Sequence        _fadeIn;

        private bool _fadingOut = false;

        public override void Init()
        {
            _text = GetComponent<TextMeshProUGUI>();
            _text.enabled = false;
            // Starts white and fully transparent, so the fade-in tween begins from alpha 0.
            _text.color = new Color(1,1,1,0);

            _fadeIn = DOTween.Sequence();

            _fadeIn.Insert(startDelay,
                        DOTween.To(() => { return _text.alpha; } ,
                                    (x) =>
                                    {
                                        _text.alpha = x;
                                    },
                                    1f,
                                    0.5f
                        )
            );

            _fadeIn.InsertCallback(startDelay, 
                                    () =>
                                    {
                                        _text.enabled = true;
                                    });

            // Kept alive after completing so Restart can replay it each time; Pause keeps it from
            // running straight after Init.
            _fadeIn.   SetAutoKill( false).
                        Pause();
                    
            RoundManager.Started.Add(HandleRoundStarted);
            RoundManager.Finished.Add(HandleRoundFinish);
            GamePlayPanel.GameplayOpened += HandlePanelOpen;
        }

        private void HandleRoundFinish()
        {
            _text.enabled = false;
            _text.color = new Color(1,1,1,0);

            _fadingOut = false;

            _fadeIn.Restart();
        }

        private void HandlePanelOpen(GamePlayPanel panel)
        {
            _fadingOut = false;

            _fadeIn.Pause();
            _text.enabled = false;
            _text.color = new Color(1,1,1,0);

            // The restart waits in the panel's opened queue. Calling completed lets the chain go
            // on, and the _fadingOut check skips the restart if a round began in the meantime.
            panel.OpenedQueue.Enqueue(new EventChainQueue.ChainedEvent((completed) =>
            {
                    if (!_fadingOut)
                    {
                        _fadeIn.Restart();
                    }

                    completed();
            }));
        }

        private void HandleRoundStarted()
        {
            _fadingOut = true;

            _fadeIn.Pause();

            // A text that is not yet enabled is already hidden, so only a visible one needs the
            // 0.1s fade-out.
            if (_text.enabled)
            {
                DOTween.To( () => { return _text.alpha; } ,
                                    (x) =>
                                    {
                                        _text.alpha = x;
                                    },
                                    0f,                                    
                                    0.1f
                        ).OnComplete( () =>
                        {
                            _text.enabled = false;
                        });
            }
        }
    }
}
