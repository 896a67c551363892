/*
 * Displays the highest unlocked campaign stage, refreshing it at start and whenever the game
 * returns to the main menu; the play handler switches to campaign mode and starts that stage.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI
{
    public class CampaignSummary : MonoBehaviour
    {
        public Text currentStageLabel;

        // Use this for initialization
        void Start()
        {
            GameModeManager.ModeChanged += HandleModeChanged;
            Refresh();
        }

        void OnDestroy()
        {
            // Unsubscribing keeps the static event from calling into a destroyed label.
            GameModeManager.ModeChanged -= HandleModeChanged;
        }

        void HandleModeChanged(GameMode prev, GameMode next)
        {
            if (next is MainMenuMode)
            {
                Refresh();
            }
        }

        void Refresh()
        {
            currentStageLabel.text = CampaignMode.Stages.MaxUnlocked.ToString();
        }

        public void PlayButtonClick()
        {
            GameModeManager.SetMode(GameMode<CampaignMode>.Instance);
            CampaignMode.StartStage(CampaignMode.GetScript(CampaignMode.Stages.MaxUnlocked));
        }
    }
}
