using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common.GUI
{
    /// <summary>
    /// Holds the panels below it and the stack of open ones; the top of the stack is the current
    /// panel. The last manager enabled is the current one. At start every panel is initialized and
    /// closed, then the first panel opens. A manager whose current panel is shown again becomes the
    /// current one too; when the current manager's panel is hidden, a manager whose panel shows takes over.
    /// </summary>
    public class PanelManager : Base
    {
        public static PanelManager Current { get; private set; }

        public static event Action CurrentManagerChanged = delegate { };

        public static event Action<PanelOpenData> PanelOpened = delegate { };

        [SerializeField]
        protected Panel _firstOpen;

        private readonly List<Panel> _open = new List<Panel>();
        private Panel _previous;

        public Panel FirstOpen
        {
            get { return _firstOpen; }
        }

        public Panel CurrentPanel
        {
            get { return _open.Count > 0 ? _open[_open.Count - 1] : null; }
        }

        protected override void Awake()
        {
            base.Awake();
            foreach (var panel in GetComponentsInChildren<Panel>(true))
            {
                panel.Initialize(this);
                panel.GameObjectCached.SetActive(false);
            }
        }

        private void OnEnable()
        {
            Current = this;
            CurrentManagerChanged();
        }

        protected override void Start()
        {
            base.Start();
            if (_firstOpen != null && CurrentPanel == null)
                Open(_firstOpen);
        }

        /// <summary>
        /// Closes every open panel and opens this one.
        /// </summary>
        public void Open(Panel panel)
        {
            _previous = CurrentPanel;
            var closing = _open.ToArray();
            _open.Clear();
            _open.Add(panel);
            for (int i = closing.Length - 1; i >= 0; i--)
                if (closing[i] != panel)
                    closing[i].OnClose();
            panel.OnOpen();
        }

        /// <summary>
        /// Opens the panel over the current one, which stays open below it.
        /// </summary>
        public void Push(Panel panel)
        {
            _previous = CurrentPanel;
            _open.Remove(panel);
            _open.Add(panel);
            panel.OnOpen();
        }

        /// <summary>
        /// Closes a pushed panel; the one below it is current again.
        /// </summary>
        public void Pop(Panel panel)
        {
            if (!_open.Remove(panel))
                return;
            panel.OnClose();
        }

        internal void Remove(Panel panel)
        {
            _open.Remove(panel);
        }

        internal void NotifyShown(Panel panel)
        {
            if (panel == CurrentPanel && Current != this)
            {
                Current = this;
                CurrentManagerChanged();
            }
        }

        internal void NotifyHidden(Panel panel)
        {
            if (panel != CurrentPanel || Current != this)
                return;
            foreach (var manager in FindObjectsOfType<PanelManager>())
                if (manager.CurrentPanel != null && manager.CurrentPanel.GameObjectCached.activeInHierarchy)
                {
                    manager.NotifyShown(manager.CurrentPanel);
                    return;
                }
        }

        internal void NotifyOpened(Panel panel)
        {
            PanelOpened(new PanelOpenData(panel, _previous));
        }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetListeners()
        {
            CurrentManagerChanged = delegate { };
            PanelOpened = delegate { };
        }
    }
}
