/*
 * Keeps one of three serialized camera states active, updating it each LateUpdate and swapping it
 * when the game mode changes. Initialize links every state back to this machine and starts in the
 * menu state. After that, mode-change events pick the next state, and each swap runs the old
 * state's OnExit before the new one's OnEnter.
 */
namespace Zalvevex
{
    using Zalvevex.Common;
    using UnityEngine;

    public class CameraStateMachine : Manager<CameraStateMachine>
    {
        [SerializeField]
        protected CameraState _inGameState;

        [SerializeField]
        protected CameraState _menuState;

        [SerializeField]
        protected CameraState _customizationState;

        public CameraState CurrentState { get; private set; }

        protected override void Initialize()
        {
            _inGameState.Init(this);
            _menuState.Init(this);
            _customizationState.Init(this);

            SwitchState(_menuState);
        }

        private void Start()
        {
            GameModeManager.ModeChanged += HandleModeChange;
        }

        void LateUpdate()
        {
            CurrentState.OnUpdate();
        }

        private void OnDestroy()
        {
            GameModeManager.ModeChanged -= HandleModeChange;
        }

        private void HandleModeChange(GameMode prev, GameMode next)
        {
            if (next is MainMenuMode)
            {
                SwitchState(_menuState);
            }
            else if (next is CustomizationMode)
            {
                SwitchState(_customizationState);
            }
            else if (prev is MainMenuMode || prev is GameStartMode)
            {
                SwitchState(_inGameState);
            }
        }

        private void SwitchState(CameraState newState)
        {
            if (CurrentState != null)
            {
                CurrentState.OnExit();
            }

            CurrentState = newState;
            newState.OnEnter();
        }
    }
}
