/*
 * A pooled scroll list of campaign stage scripts that reloads and scrolls to the highest unlocked
 * stage whenever campaign mode becomes active.
 */
using DG.Tweening;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.GUI {
  public class StageList : ScrollListPooled<StageScript> {

    public float visibleElements;

    public float selectedPosition;

    protected ScrollRect _scrollRect;

    public override void Init() {
      // The guard makes repeated Init calls subscribe to ModeChanged only once.
      if(!IsInitialized) {
        base.Init();
        GameModeManager.ModeChanged += OnModeChange;
        _scrollRect = GetComponent<ScrollRect>();
        if(GameModeManager.CurrentMode == GameMode<CampaignMode>.Instance) {
          Refresh();
        }
      }
    }

    private void OnModeChange(GameMode prevMode, GameMode nextMode) {
      // Entering campaign from the game-start mode skips the reload, while every other switch into
      // campaign rebuilds the list.
      if(nextMode == GameMode<CampaignMode>.Instance && prevMode != GameMode<GameStartMode>.Instance) {
        Refresh();
      }
    }

    public void Refresh() {
      LoadView(CampaignMode.StageScripts);
      // The 0.5 second duration animates the scroll to the highest unlocked stage.
      ScrollTo(CampaignMode.Stages.MaxUnlocked, 0.5f);
    }
  }
}
