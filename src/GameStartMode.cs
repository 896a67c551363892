using Zalvevex.Common;

namespace Zalvevex
{
    /// <summary>
    /// The mode a first session starts in, in place of the main menu. The session stops being the
    /// first one once this mode has been left.
    /// </summary>
    public class GameStartMode : GameMode<GameStartMode>
    {
        private const string saveKey = "elmevex.gameStarted";

        public GameStartMode()
        {
        }

        public static bool IsFirstSession
        {
            get { return !PersistentStorage.GetBool(saveKey); }
        }

        protected override void InitSubScene(SubScene subScene)
        {
            base.InitSubScene(subScene);

            if (IsFirstSession)
            {
                GameModeManager.SetMode(this);
            }
        }

        public override void OnExit()
        {
            PersistentStorage.SetBool(saveKey, true);
            base.OnExit();
        }
    }
}
