using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common.GUI
{
    /// <summary>
    /// Hands out modal windows made from one window prefab, on the current panel manager, and
    /// closes the one shown last.
    /// </summary>
    public class ModalManager : Manager<ModalManager>
    {
        [SerializeField]
        protected ModalWindow _windowPrefab;

        private readonly List<ModalWindow> _free = new List<ModalWindow>();
        private readonly List<ModalWindow> _shown = new List<ModalWindow>();

        public static ModalWindow PushWindow()
        {
            var manager = Instance;
            ModalWindow window;
            if (manager._free.Count > 0)
            {
                window = manager._free[manager._free.Count - 1];
                manager._free.Remove(window);
            }
            else
                window = manager.CreateWindow();
            window.Panel.SwitchParent(PanelManager.Current);
            return window;
        }

        /// <summary>
        /// One window is made at start, while the main camera still renders: a blurred window
        /// takes its camera when it is made, and an open one turns the camera off.
        /// </summary>
        protected override void Initialize()
        {
            _free.Add(CreateWindow());
        }

        private ModalWindow CreateWindow()
        {
            var window = Instantiate(_windowPrefab);
            window.Initialize();
            return window;
        }

        public static void CloseCurrentModal()
        {
            var shown = Instance._shown;
            if (shown.Count > 0)
                shown[shown.Count - 1].ClosePanel();
        }

        internal void Shown(ModalWindow window)
        {
            _shown.Remove(window);
            _shown.Add(window);
        }

        internal void Closed(ModalWindow window)
        {
            _shown.Remove(window);
            if (!_free.Contains(window))
                _free.Add(window);
        }
    }
}
