// Replacement for DOTween: the DOTween entry point and the tween manager. Every tween that is
// playing and not nested in a sequence is advanced once a frame from EngineLoop.Updated, by the
// scaled frame time (or the unscaled one after SetUpdate(true)); a new play session drops them all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static bool _hooked;

        internal static void Add(Tween t)
        {
            if (!_hooked)
            {
                _hooked = true;
                EngineLoop.Updated += Update;
                EngineLoop.Resetting += Clear;
            }
            _tweens.Add(t);
        }

        internal static void Remove(Tween t) { _tweens.Remove(t); }

        static void Update()
        {
            if (_tweens.Count == 0) return;
            foreach (var t in _tweens.ToArray())
            {
                if (!t.active || !t.isPlaying || t.parent != null) continue;
                float dt = t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                if (dt <= 0f) continue;
                try { t.Advance(dt); }
                catch (Exception e) { Debug.LogException(e); t.DoKill(false); }
            }
        }

        static void Clear()
        {
            foreach (var t in _tweens) { t.active = t.isPlaying = false; t.epoch++; }
            _tweens.Clear();
        }

        static float Lerp(float a, float b, float f) { return a + (b - a) * f; }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(null, getter, setter, endValue, duration, Lerp);
        }

        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
        {
            return new ValueTweener<int>(null, getter, setter, endValue, duration, (a, b, f) => (int)Math.Round(a + (b - a) * (double)f));
        }

        public static Sequence Sequence() { return new Sequence(); }

        /// <summary>The live tweens with this id, or null when there are none.</summary>
        public static List<Tween> TweensById(object id, bool playingOnly = false)
        {
            if (id == null) return null;
            var found = new List<Tween>();
            foreach (var t in _tweens)
                if (t.active && Equals(t.id, id) && (!playingOnly || t.isPlaying)) found.Add(t);
            return found.Count > 0 ? found : null;
        }
    }
}
