using System;
using Zalvevex.Common;

namespace Zalvevex
{
    /// <summary>
    /// Holds the game modes (its child objects) and the one that is current. Each mode loads its
    /// sub-scene as the manager wakes; switching runs the old mode's exit steps before the new
    /// mode enters.
    /// </summary>
    public class GameModeManager : Manager<GameModeManager>
    {
        private static GameMode _currentMode;

        private static bool _isSwitching;

        private static GameMode _nextMode;

        /// <summary>
        /// Raised with the previous and the new mode once the new mode has entered.
        /// </summary>
        public static event Action<GameMode, GameMode> ModeChanged = delegate { };

        public static GameMode CurrentMode
        {
            get { return _currentMode; }
        }

        /// <summary>
        /// True once every mode has loaded its sub-scene.
        /// </summary>
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// True in the modes where rounds are played.
        /// </summary>
        public static bool IsInGameplayMode
        {
            get { return _currentMode is CampaignMode || _currentMode is EndlessMode; }
        }

        /// <summary>
        /// Runs from Awake, so each mode's Instance is set before any Start reads it.
        /// </summary>
        protected override void Initialize()
        {
            var modes = GetComponentsInChildren<GameMode>(true);
            int pending = modes.Length;
            foreach (var mode in modes)
            {
                mode.InitializeMode(() =>
                {
                    pending--;
                    if (pending == 0)
                        IsInitialized = true;
                });
            }
        }

        /// <summary>
        /// The new mode is current at once; it enters after the exit steps queued on the old mode
        /// so far have completed (a fade, for example), and after the old mode has hidden its
        /// sub-scene. Setting the current mode again does nothing. A mode set while a switch is
        /// under way is set once that switch has entered its mode, so the mode set last is the one
        /// entered. A round in play ends in the old mode, before the new one is current.
        /// </summary>
        public static void SetMode(GameMode mode)
        {
            if (_isSwitching)
            {
                _nextMode = mode;
                return;
            }
            if (mode == _currentMode)
                return;

            if (RoundManager.IsRunning)
                TrickManager.SetState(Manager<TrickManager>.Instance.startState.CreateState());

            var prev = _currentMode;
            _currentMode = mode;

            if (prev == null)
            {
                EnterMode(prev, mode);
                return;
            }

            // Queued before OnExit adds its own hiding step, so completing here first lets that
            // step run before the new mode enters.
            _isSwitching = true;
            prev.Exiting.Enqueue((completed) =>
            {
                completed();
                EnterMode(prev, mode);
            });
            prev.OnExit();
        }

        private static void EnterMode(GameMode prev, GameMode next)
        {
            next.OnEnter();
            _isSwitching = false;
            ModeChanged(prev, next);
            if (_nextMode != null)
            {
                var mode = _nextMode;
                _nextMode = null;
                SetMode(mode);
            }
        }

        /// <summary>
        /// A new play session starts with no mode and without the listeners of the last one.
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void ResetState()
        {
            _currentMode = null;
            _isSwitching = false;
            _nextMode = null;
            IsInitialized = false;
            ModeChanged = delegate { };
        }
    }
}
