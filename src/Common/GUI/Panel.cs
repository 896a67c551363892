using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common.GUI
{
    /// <summary>
    /// A screen of a PanelManager. Open shows it alone, Push shows it over the current panel and
    /// Pop closes it again. OnOpen activates the object and reports the opening to the manager;
    /// OnClose deactivates it. Shown as its manager's current panel, it makes that manager current; hidden, it hands
    /// that on.
    /// </summary>
    public class Panel : Base
    {
        [SerializeField]
        protected bool _pauseOnOpen;

        [SerializeField]
        protected List<string> _tags;

        protected PanelManager _manager;

        public PanelManager Manager
        {
            get { return _manager; }
        }

        public GameObject GameObjectCached
        {
            get { return gameObjectCached; }
        }

        public virtual void Initialize(PanelManager manager)
        {
            _manager = manager;
        }

        protected virtual void OnEnable()
        {
            if (_manager != null)
                _manager.NotifyShown(this);
        }

        protected virtual void OnDisable()
        {
            if (_manager != null)
                _manager.NotifyHidden(this);
        }

        public virtual void OnOpen()
        {
            GameObjectCached.SetActive(true);
            InvokeOpened();
        }

        public virtual void OnClose()
        {
            GameObjectCached.SetActive(false);
        }

        public void Open()
        {
            _manager.Open(this);
        }

        public void Push()
        {
            _manager.Push(this);
        }

        public void Pop()
        {
            _manager.Pop(this);
        }

        /// <summary>
        /// Moves the panel under another manager, closed.
        /// </summary>
        public void SwitchParent(PanelManager manager)
        {
            if (_manager != null)
                _manager.Remove(this);
            transformCached.SetParent(manager.transformCached, false);
            _manager = manager;
        }

        public bool HasTag(string tag)
        {
            return _tags.Contains(tag);
        }

        protected void InvokeOpened()
        {
            _manager.NotifyOpened(this);
        }
    }
}
