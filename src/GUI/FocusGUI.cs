/*
 * Drives the focus meter and frenzy HUD from FocusManager state. Start subscribes to round and
 * frenzy events, looks up DOTween tweens by the ids frenzy.in, frenzy.out and frenzy.up, and
 * resets the visuals. After that, Update polls the focus and frenzy values every frame to size the
 * fill bars and timer images. Reaching frenzy level 1 also replays the intro tweens. Every frenzy
 * increase replays the level-up tweens. A drop pauses both groups and plays the outro. OnDestroy
 * removes the handlers added in Start.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using DG.Tweening;
using Zalvevex;
using UnityEngine.UI;
using Zalvevex.Common.GUI;
using Zalvevex.Common;

namespace Zalvevex.GUI {
    public class FocusGUI : MonoBehaviour {
        public CanvasGroup frenzyGroup;
        public TextMeshProUGUI frenzyLevelLabel;
        public Image[] frenzyTimers;
        public RectTransform[] focusFill;
        public ParticleSystem burstParticles;

        protected int _frenzyTricksMade = 0;
        protected Tween _countTween;
        protected Tween _timerTween;
        protected SoundPlayer _soundPlayer;
        protected List<Tween> _inTweens;
        protected List<Tween> _outTweens;
        protected List<Tween> _upTweens;
        protected ConsumableItem _frenzyConsumable;
        /// <summary>
        /// Timer fill cap per level of the focus consumable, indexed by its Level, so that Level is
        /// expected to be 0 to 3.
        /// </summary>
        static readonly float[] fillLevels = new[] { 0.5f, 0.68f, 0.88f, 1f };

        public float fovAnimationAmount = 2f;
        
        void Start() {
            RoundManager.Started.Add(HandleRoundStarted);
            FocusManager.FrenzyLevelIncreased.Add(HandleFrenzyIncreased);
            FocusManager.FrenzyLevelDropped.Add(HandleFrenzyDropped);

             
            _soundPlayer = GetComponent<SoundPlayer>();
            frenzyGroup.alpha = 0;

            var cam = Camera.main;


            _frenzyConsumable = ConsumableManager.GetItemById("focus");
            _inTweens = DOTween.TweensById("frenzy.in");
            _outTweens = DOTween.TweensById("frenzy.out");
            _upTweens = DOTween.TweensById("frenzy.up");

            // Moves each level-up tween to its 1-second position, so those elements start in that
            // pose rather than at the tween's beginning.
            foreach (var tween in _upTweens) {
                tween.Goto(1f);
            }
            // Collapses the focus bars to anchorMax.x 0.58, the empty width, until the first
            // Update.
            SetMaskWidth(0);

            
        }

        void HandleFrenzyDropped() {
            
            for (int i = 0; i < _inTweens.Count; i++) {
                _inTweens[i].Pause();
            }
            for (int i = 0; i < _upTweens.Count; i++) {
                _upTweens[i].Pause();
            }
            for (int i = 0; i < _outTweens.Count; i++) {
                // Restart(true) replays the outro from its start, including any delay.
                _outTweens[i].Restart(true);
            }
        }

        void HandleFrenzyIncreased() {
            // The intro plays only on entering frenzy; higher levels just replay the level-up
            // tweens below.
            if (FocusManager.FrenzyLevel == 1) {
                for (int i = 0; i < _inTweens.Count; i++) {
                    _inTweens[i].Restart(true);
                }
            }
            for (int i = 0; i < _upTweens.Count; i++) {
                _upTweens[i].Restart(true);
            }
            // Formats the multiplier into the label, e.g. multiplier 3 shows x3.
            frenzyLevelLabel.SetText("x{0}", FocusManager.FrenzyMultiplier);
            _timerTween.Restart(true);
            burstParticles.Play();
        }

        void OnDestroy() {
            FocusManager.FrenzyLevelDropped.Remove(HandleFrenzyDropped);
            FocusManager.FrenzyLevelIncreased.Remove(HandleFrenzyIncreased);
            RoundManager.Started.Remove(HandleRoundStarted);
        }

        void HandleRoundStarted() {
        }

        void Update() {
            float fill = FocusManager.FocusProgress;
            SetMaskWidth(fill);
            SetFrenzyFill();
        }

        void SetFrenzyFill() {
            var fill = fillLevels[_frenzyConsumable.Level];
            // While a frenzy is active and not past its end time, the timer drains with
            // FrenzyProgress. For example, level cap 0.68 at progress 0.5 gives 0.34. Otherwise
            // the timer shows the full cap.
            if(FocusManager.FrenzyLevel > 0 && FocusManager.FrenzyEndTime >= Time.time) fill = Mathf.Lerp(0f, fill, FocusManager.FrenzyProgress);
            for (int i = 0; i < frenzyTimers.Length; i++) {
                frenzyTimers[i].fillAmount = fill;
            }
        }

        void SetMaskWidth(float fill) {
            for (int i = 0; i < focusFill.Length; i++) {
                // Maps fill 0..1 to a right anchor of 0.58..1, e.g. fill 0.5 gives 0.79;
                // Mathf.Lerp clamps values outside that range.
                focusFill[i].anchorMax = new Vector2(Mathf.Lerp(0.58f, 1f, fill), 1f);
            }
        }
    }
}
