/*
 * Main menu game mode. Once its sub-scene is set up, it makes itself the current mode unless
 * GameStartMode reports a first session.
 */
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common;

namespace Zalvevex
{
    public class MainMenuMode : GameMode<MainMenuMode>
    {
        public MainMenuMode()
        {
        }
        protected override void InitSubScene(SubScene subScene)
        {
            base.InitSubScene(subScene);

            if (!GameStartMode.IsFirstSession)
            {
                GameModeManager.SetMode(this);
            }
        }
    }
}
