// Stand-in for the Unity engine: coroutines and their yield instructions. A coroutine runs to its
// first yield when started; the player loop resumes it as its wait ends.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float _until;
        public WaitForSecondsRealtime(float time) { waitTime = time; _until = Time.unscaledTime + time; }
        public float waitTime { get; set; }
        public override bool keepWaiting { get { return Time.unscaledTime < _until; } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return _predicate(); } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }
        public float progress { get; internal set; }
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else _completed += value; }
            remove { _completed -= value; }
        }

        /// <summary>Frames left before the operation completes.</summary>
        internal int framesLeft = 1;

        /// <summary>
        /// The loop calls this once the operation's framesLeft has counted down (one frame by
        /// default), so progress jumps to 1 then, whereas Unity finishes an operation when its work
        /// is done.
        /// </summary>
        internal void Finish()
        {
            if (isDone) return;
            progress = 1f;
            isDone = true;
            _completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        object _wait;
        float _waitUntil;
        int _resumeFrame;

        internal readonly MonoBehaviour owner;
        internal IEnumerator Routine { get; }
        internal string MethodName { get; }
        internal bool IsDone { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Routine = routine;
            MethodName = EngineLoop.RoutineName(routine);
            _stack.Push(routine);
            EngineLoop.coroutines.Add(this);
        }

        internal void Stop()
        {
            IsDone = true;
            _stack.Clear();
            owner.coroutines.Remove(this);
            EngineLoop.coroutines.Remove(this);
        }

        /// <summary>Whether the wait is over in this phase of the frame.</summary>
        internal bool Ready(bool endOfFrame)
        {
            if (IsDone) return false;
            if (_wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (_wait)
            {
                case null: return Time.frameCount >= _resumeFrame;
                case WaitForSeconds _: return Time.time >= _waitUntil;
                case Coroutine c: return c.IsDone;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return Time.frameCount >= _resumeFrame;
            }
        }

        internal void Advance()
        {
            while (!IsDone)
            {
                var top = _stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    _stack.Push(nested);
                    continue;
                }
                _wait = current;
                _resumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds w) _waitUntil = Time.time + w.seconds;
                return;
            }
        }
    }
}
