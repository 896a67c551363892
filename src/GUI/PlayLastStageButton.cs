/*
 * Starts the highest unlocked campaign stage on click. It switches the game mode to campaign,
 * clears the main camera's blur render request if a blur component was found, then starts that
 * stage's script.
 */
using DG.Tweening;
using ExtraeLib;
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common;

namespace Zalvevex.GUI {
  [RequireComponent(typeof(Button))]
  public class PlayLastStageButton : MonoBehaviour {

    private void Start() {
      var button = GetComponent<Button>();
      var camera = Camera.main;
      var blurScript = default(RenderBlurTexture);
      if(camera != null) {
        // The blur component is looked up once, here in Start.
        blurScript = camera.GetComponent<RenderBlurTexture>();  
      }
      if(button != null) {
        button.onClick.AddListener(() => {
          GameModeManager.SetMode(GameMode<CampaignMode>.Instance);
          if(blurScript != null) {
            blurScript.ClearRenderRequest();
          }
          CampaignMode.StartStage(CampaignMode.GetScript(CampaignMode.Stages.MaxUnlocked));
        });
      }
    }
  }
}
