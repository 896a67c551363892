/*
 * Two callback lists, one without and one with an argument, that run every stored callback in the
 * order it was added when Invoke is called. The constructor argument only sets the list's starting
 * capacity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common
{
    public class BetterEvent
    {
        private List<Action> _list;

        public BetterEvent(int prealocate = 10)
        {
            _list = new List<Action>(prealocate);
        }

        public void Add(Action callback)
        {
            _list.Add(callback);
        }

        public void Remove(Action callback)
        {
            _list.Remove(callback);
        }

        public void Invoke()
        {
            int i = 0;
            // Count is read on each pass, so a callback added during Invoke also runs in that
            // pass, and removing one during Invoke shifts later entries down by one.
            for (i = 0; i < _list.Count; i++)
                _list[i].Invoke();
        }
    }

    public class BetterEvent<T>
    {
        private List<Action<T>> _list;

        public BetterEvent(int prealocate = 10)
        {
            _list = new List<Action<T>>(prealocate);
        }

        public void Add(Action<T> callback)
        {
            _list.Add(callback);
        }

        public void Remove(Action<T> callback)
        {
            _list.Remove(callback);
        }

        public void Invoke(T args)
        {
            int i = 0;
            for (i = 0; i < _list.Count; i++)
                _list[i].Invoke(args);
        }
    }
}
