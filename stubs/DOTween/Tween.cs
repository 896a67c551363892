// Replacement for DOTween: Tween, Tweener and Sequence. A tween keeps its place on a timeline of
// loops, renders its target (or its nested tweens and callbacks) at that place, and is advanced
// once a frame by DOTween's manager from the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal const float Eps = 0.0001f;

        public object id;

        internal UnityEngine.Object target;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool autoKill = true, isIndependentUpdate;
        internal bool active = true, isPlaying = true, isBackwards, isComplete, startupDone, playedOnce;
        internal Sequence parent;
        internal TweenCallback onStart, onComplete, onKill;

        /// <summary>Changes whenever the tween is rewound, moved by Goto or killed, so a render interrupted by its own callbacks stops.</summary>
        internal int epoch;

        internal Tween() { DOTween.Add(this); }

        internal float Span { get { return duration > 0f ? duration : 1e-6f; } }
        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : Span * loops; } }
        internal bool Controllable { get { return active && parent == null; } }

        internal abstract void Startup();

        /// <summary>Shows the target as it is at full position <paramref name="to"/>, coming from <paramref name="from"/>.</summary>
        internal abstract void Render(float from, float to, bool callbacks);

        /// <summary>The loop that full position p falls in and the time inside it.</summary>
        internal void LoopAt(float p, out int loop, out float local)
        {
            float d = Span;
            if (loops >= 0 && p >= FullDuration) { loop = loops - 1; local = d; return; }
            loop = (int)Math.Floor(p / d);
            local = Math.Min(Math.Max(p - loop * d, 0f), d);
        }

        /// <summary>Time inside a loop, mirrored on the backward legs of a yoyo.</summary>
        internal float Mapped(int loop, float local)
        {
            return loopType == LoopType.Yoyo && (loop & 1) == 1 ? Span - local : local;
        }

        void DoStartup()
        {
            if (startupDone) return;
            startupDone = true;
            try { Startup(); }
            catch (Exception e) { Debug.LogException(e); DoKill(false); }
        }

        /// <summary>Moves to full position p and reports completion; false when the tween was killed or moved meanwhile.</summary>
        internal bool MoveTo(float p, bool callbacks)
        {
            DoStartup();
            if (!active) return false;
            int e = epoch;
            float from = position;
            position = Math.Min(Math.Max(p, 0f), FullDuration);
            Render(from, position, callbacks);
            if (e != epoch || !active) return false;
            bool wasComplete = isComplete;
            isComplete = loops >= 0 && position >= FullDuration;
            if (isComplete && !wasComplete)
            {
                if (parent == null) isPlaying = false;
                if (callbacks || parent == null) Call(onComplete);
                if (e != epoch || !active) return false;
                if (parent == null && autoKill && isComplete) { DoKill(false); return false; }
            }
            return true;
        }

        /// <summary>One frame of play: the delay first, then the timeline.</summary>
        internal void Advance(float dt)
        {
            if (!ReferenceEquals(target, null) && !target) { DoKill(false); return; }
            if (!isBackwards && elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay - Eps) return;
                dt = Math.Max(0f, elapsedDelay - delay);
                elapsedDelay = delay;
            }
            if (!playedOnce)
            {
                playedOnce = true;
                DoStartup();
                int e = epoch;
                Call(onStart);
                if (e != epoch || !active || !isPlaying) return;
            }
            float full = FullDuration;
            float p = position + (isBackwards ? -dt : dt);
            if (p > full - Eps) p = full;
            if (isBackwards && p < Eps) p = 0f;
            if (!MoveTo(p, true)) return;
            if (isBackwards && position <= 0f) isPlaying = false;
        }

        /// <summary>Rendered by the parent sequence at position p of this tween.</summary>
        internal void RenderNested(float p, bool callbacks)
        {
            if (!active) return;
            if (callbacks && !playedOnce)
            {
                playedOnce = true;
                DoStartup();
                Call(onStart);
                if (!active) return;
            }
            MoveTo(p, callbacks);
        }

        internal void TryPlay()
        {
            if (!isPlaying && (isBackwards ? position > 0f : !isComplete)) isPlaying = true;
        }

        internal void DoRewind(bool includeDelay)
        {
            isPlaying = false;
            epoch++;
            if (includeDelay) elapsedDelay = 0f;
            MoveTo(0f, false);
            isComplete = false;
            (this as Sequence)?.ResetCycle();
        }

        internal void DoGoto(float to, bool andPlay)
        {
            isPlaying = false;
            epoch++;
            elapsedDelay = delay;
            if (MoveTo(to, false) && andPlay) TryPlay();
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete && loops >= 0 && !isComplete) MoveTo(FullDuration, false);
            if (!active) return;
            active = isPlaying = false;
            epoch++;
            DOTween.Remove(this);
            (this as Sequence)?.KillChildren();
            Call(onKill);
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>A tween of one value from its start to an end value, through an ease.</summary>
    public abstract class Tweener : Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;

        internal Tweener() { }

        /// <summary>Makes the tween go from its end value to the current one, and shows the start at once.</summary>
        internal abstract void SetFrom();

        internal abstract void Apply(float fraction);

        internal override void Render(float from, float to, bool callbacks)
        {
            if (!ReferenceEquals(target, null) && !target) return;
            LoopAt(to, out int loop, out float local);
            float t = Mapped(loop, local) / Span;
            float f = curve != null ? curve.Evaluate(t) : EaseCurves.Evaluate(ease, t);
            if (loopType == LoopType.Incremental) f += loop;
            try { Apply(f); }
            catch (Exception e) { Debug.LogException(e); DoKill(false); }
        }
    }

    sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> _get;
        readonly Action<T> _set;
        readonly Func<T, T, float, T> _lerp;
        readonly Func<T, T, T> _endFrom;
        readonly T _endValue;
        T _start, _end;

        /// <param name="endFrom">Turns the given end value into the real end for a start value (the shortest turn of a rotation).</param>
        internal ValueTweener(UnityEngine.Object target, Func<T> get, Action<T> set, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> endFrom = null)
        {
            this.target = target;
            this.duration = duration;
            _get = get;
            _set = set;
            _endValue = endValue;
            _lerp = lerp;
            _endFrom = endFrom;
        }

        T EndFrom(T start, T end) { return _endFrom != null ? _endFrom(start, end) : end; }

        internal override void Startup()
        {
            _start = _get();
            _end = EndFrom(_start, _endValue);
        }

        internal override void SetFrom()
        {
            if (startupDone) return;
            startupDone = true;
            T current = _get();
            _start = _endValue;
            _end = EndFrom(_start, current);
            _set(_start);
        }

        internal override void Apply(float fraction) { _set(_lerp(_start, _end, fraction)); }
    }

    /// <summary>A timeline of nested tweens and callbacks, played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> _items = new List<Item>();

        /// <summary>The time inside the loop last rendered; NaN before the start, so callbacks at the start still fire.</summary>
        float _lastLocal = float.NaN;

        internal Sequence() { loopType = LoopType.Restart; }

        bool Editable { get { return active && !startupDone; } }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence AppendInterval(float interval)
        {
            if (Editable) duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(duration, callback); }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (!Editable || t == null || !t.active || t.parent != null || t == this) return this;
            DOTween.Remove(t);
            t.parent = this;
            t.autoKill = false;
            t.isPlaying = false;
            t.delay = t.elapsedDelay = 0f;
            if (t.loops < 0) t.loops = 1;
            Add(new Item { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            if (!Editable || callback == null) return this;
            Add(new Item { at = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        void Add(Item item)
        {
            int i = _items.Count;
            while (i > 0 && _items[i - 1].at > item.at) i--;
            _items.Insert(i, item);
        }

        internal override void Startup() { }

        internal void ResetCycle() { _lastLocal = float.NaN; }

        internal void KillChildren()
        {
            foreach (var item in _items)
                if (item.tween != null) { item.tween.active = item.tween.isPlaying = false; item.tween.epoch++; }
        }

        internal override void Render(float from, float to, bool callbacks)
        {
            if (!callbacks)
            {
                LoopAt(to, out int loop, out float local);
                RenderCycle(Mapped(loop, local), false);
                return;
            }
            // Walk loop by loop, so the callbacks of every loop passed fire; a restart loop first
            // jumps back to its start without callbacks.
            float d = Span;
            bool forward = to >= from;
            int k = forward ? (int)Math.Floor(from / d + 1e-5f) : (int)Math.Ceiling(from / d - 1e-5f) - 1;
            if (loops >= 0) k = Math.Min(k, loops - 1);
            k = Math.Max(k, 0);
            for (float p = from; ; k += forward ? 1 : -1)
            {
                float start = k * d;
                float segEnd = forward ? Math.Min(to, start + d) : Math.Max(to, start);
                float a = Mapped(k, Math.Min(Math.Max(p - start, 0f), d));
                float b = Mapped(k, Math.Min(Math.Max(segEnd - start, 0f), d));
                if (!float.IsNaN(_lastLocal) && Math.Abs(_lastLocal - a) > Eps)
                {
                    if (!RenderCycle(a, false)) return;
                    if (forward && a <= 0f) _lastLocal = float.NaN;
                }
                if (!RenderCycle(b, true)) return;
                p = segEnd;
                if (p == to || (forward ? loops >= 0 && k >= loops - 1 : k == 0)) return;
            }
        }

        /// <summary>Renders the nested tweens and fires the callbacks between the last time inside the loop and <paramref name="to"/>.</summary>
        bool RenderCycle(float to, bool callbacks)
        {
            float from = _lastLocal;
            bool fresh = float.IsNaN(from);
            if (!fresh && to == from) return true;
            bool forward = fresh || to > from;
            float lo = fresh ? float.NegativeInfinity : Math.Min(from, to);
            float hi = fresh ? to : Math.Max(from, to);
            _lastLocal = to;
            int e = epoch;
            int n = _items.Count;
            for (int j = 0; j < n; j++)
            {
                var item = _items[forward ? j : n - 1 - j];
                if (item.tween != null)
                {
                    float full = item.tween.FullDuration;
                    if (item.at + full < lo || item.at > hi) continue;
                    item.tween.RenderNested(Math.Min(Math.Max(to - item.at, 0f), full), callbacks);
                }
                // The window is shifted by Eps so a callback at a frame's time fires in that frame
                // despite float drift, and still only once.
                else if (callbacks && (forward ? (fresh || item.at > from + Eps) && item.at <= to + Eps
                                               : item.at < from - Eps && item.at >= to - Eps))
                    Call(item.callback);
                if (e != epoch || !active) return false;
            }
            return true;
        }
    }
}
