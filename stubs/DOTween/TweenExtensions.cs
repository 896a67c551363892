// Replacement for DOTween: the chained settings (ease, loops, delay, auto-kill, unscaled update,
// id, From, callbacks) and the controls (play, pause, restart, rewind, play backwards, goto,
// kill, wait for completion). A null or killed tween is ignored, as DOTween's safe mode does.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener
        {
            if (t != null && t.active) { t.ease = ease; t.curve = null; }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tweener
        {
            if (t != null && t.active) t.curve = animCurve;
            return t;
        }

        /// <summary>-1 loops for ever; has no effect once the tween has started or sits in a sequence.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t == null || !t.active || t.startupDone || t.parent != null) return t;
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && t.active && !t.startupDone && t.parent == null) t.delay = delay;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null && t.active && t.parent == null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>true: the tween runs on unscaled time, so it plays while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            if (t != null && t.active) t.id = id;
            return t;
        }

        /// <summary>Plays from the given end value to the current value; the target jumps to the end value now.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t != null && t.active)
            {
                try { t.SetFrom(); }
                catch (System.Exception e) { Debug.LogException(e); t.DoKill(false); }
            }
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onKill = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.Controllable) t.TryPlay();
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.Controllable) t.isPlaying = false;
            return t;
        }

        /// <summary>Back to the start (and the start values first captured) and plays again.</summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null || !t.Controllable) return;
            t.isBackwards = false;
            if (changeDelayTo >= 0f) t.delay = changeDelayTo;
            t.DoRewind(includeDelay);
            if (t.active) t.isPlaying = true;
        }

        /// <summary>Back to the start, paused.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t != null && t.Controllable) t.DoRewind(includeDelay);
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t == null || !t.Controllable) return;
            t.isBackwards = true;
            t.TryPlay();
        }

        /// <summary>Jumps to a time (seconds, loops included; the delay is skipped), paused unless andPlay.</summary>
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t != null && t.Controllable) t.DoGoto(to, andPlay);
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null && t.Controllable) t.DoKill(complete);
        }

        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.isPlaying; }

        /// <summary>Seconds of one loop, or of all loops (Infinity for endless loops); the delay is not counted.</summary>
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active) return 0f;
            if (!includeLoops) return t.duration;
            return t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops;
        }

        /// <summary>For a coroutine: waits until the tween is complete or killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return t == null ? null : new WaitForTween(t);
        }

        sealed class WaitForTween : CustomYieldInstruction
        {
            readonly Tween _tween;
            public WaitForTween(Tween tween) { _tween = tween; }
            public override bool keepWaiting { get { return _tween.active && !_tween.isComplete; } }
        }
    }
}
