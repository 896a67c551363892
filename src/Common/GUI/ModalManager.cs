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
        private Camera _mainCamera;

        public static ModalWindow PushWindow()
        {
            var manager = Instance;
            // A closed window still fading out is left to finish; its fade-out would close it again.
            var window = manager._free.FindLast(w => !w.gameObjectCached.activeSelf);
            if (window != null)
                manager._free.Remove(window);
            else
                window = manager.CreateWindow();
            window.Panel.SwitchParent(PanelManager.Current);
            return window;
        }

        /// <summary>
        /// One window is made at start, while the main camera still renders: a blurred window
        /// takes its camera when it is made, and an open one turns the camera off, so a window
        /// made later has the camera on while it is made.
        /// </summary>
        protected override void Initialize()
        {
            _mainCamera = Camera.main;
            _free.Add(CreateWindow());
        }

        private ModalWindow CreateWindow()
        {
            bool rendering = _mainCamera.enabled;
            _mainCamera.enabled = true;
            var window = Instantiate(_windowPrefab);
            window.Initialize();
            _mainCamera.enabled = rendering;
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
