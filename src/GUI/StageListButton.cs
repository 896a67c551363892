/*
 * Draws one stage tile in the pooled stage list. SetData binds a StageScript and sets the label.
 * Refresh then redraws the tile from campaign progress: its locked, perfect, completed or current
 * state, the unlocked trick's card and badge, and a friend's avatar. Clicks arrive through
 * IPointerClickHandler and start the stage only while the button is interactable.
 */
using Zalvevex.Common.GUI;
using UnityEngine;
using UnityEngine.UI;
using Zalvevex.Common;
using TMPro;
using UnityEngine.EventSystems;

namespace Zalvevex.GUI {
  public class StageListButton : ScrolledListElement<StageScript>, IPointerClickHandler {
    [SerializeField] protected TextMeshProUGUI _label;

    [SerializeField] protected Button _button;

    [SerializeField] protected Image _rayCastImage;

    [SerializeField] protected RawImage _trickIndicator;

    [SerializeField] protected Image _friendAvatar;

    [SerializeField] protected Image _normalTile;

    [SerializeField] protected CanvasGroup _perfectTile;

    [SerializeField] protected Image _currentTile;

    [SerializeField] protected Texture2D _inactiveCard;

    [SerializeField] protected Material _inactiveMaterial;

    [SerializeField] protected Image _badgeImage;

    [SerializeField] protected Sprite _silverBadge;

    [SerializeField] protected Sprite _goldBadge;
    #region Unity

    private void OnEnable() {
      // A pooled element can be enabled before SetData has bound a stage, and in that case there
      // is nothing to draw yet.
      if(DataCache == null) {
        return;
      }
      Refresh();
    }

    #endregion

    #region Public methods

    [SerializeField] private CanvasGroup _friendAvatarGroup;

    public override void SetData(StageScript data, Transform parentTransform) {
      base.SetData(data, parentTransform);
      _label.text = data.stageNumber.ToString();
      Refresh();
    }

    #endregion

    #region Protected methods

    private Image _normalTileImage;

    protected void Refresh() {
      if(_normalTileImage == null) {
        _normalTileImage = _normalTile.GetComponent<Image>();
      }
      _button.interactable = CampaignMode.Stages.IsUnlocked(DataCache.stageNumber);
      // Raycasts are turned off for locked stages, so they also never receive OnPointerClick.
      _rayCastImage.raycastTarget = _button.interactable;
      var isCompleted = false;
      var isPerfect = false;
      var isActive = false;
      var showBadge = false;
      _normalTileImage.material = null;
      // The branches are checked in this order and only one applies. A locked stage reuses the
      // completed tile with the inactive material. A perfect stage shows only the perfect tile,
      // and a completed stage shows the plain tile. Any other unlocked stage is marked as current.
      if(!_button.interactable) {
        isCompleted = true;
        _normalTileImage.material = _inactiveMaterial;
      } else if(CampaignMode.Stages.IsPerfect(DataCache.stageNumber)) {
        isPerfect = true;
      } else if(CampaignMode.Stages.IsCompleted(DataCache.stageNumber)) {
        isCompleted = true;
        _normalTileImage.material = null;
      } else {
        isActive = true;
      }

      var trick = DataCache.UnlocksTrick;
      _trickIndicator.enabled = trick != null;
      _normalTile.enabled = isCompleted;
      _perfectTile.alpha = isPerfect ? 1 : 0;
      _currentTile.enabled = isActive;
      SetFriendsAvatar();
      if(trick != null) {
        // The inactive card stays visible until the asynchronous load replaces it. The real card
        // is loaded only for unlocked stages or tricks the player owns.
        _trickIndicator.texture = _inactiveCard;
        if(_button.interactable || trick.IsOwned) {
          ResourcesManager.LoadAsync(trick.CardTextureResource, tex => {
            _trickIndicator.texture = (Texture2D)tex;
          });
          // Only gold and silver trick levels get a badge, and any other level leaves the badge
          // hidden.
          if(trick.Level == TrickLevel.Gold && _goldBadge != null) {
            _badgeImage.sprite = _goldBadge;
            showBadge = true;
          } else if(trick.Level == TrickLevel.Silver && _silverBadge) {
            _badgeImage.sprite = _silverBadge;
            showBadge = true;
          }
        }
      }
      // SetActive is called only when the badge's visibility actually changes.
      if(_badgeImage.gameObject.activeSelf != showBadge) {
        _badgeImage.gameObject.SetActive(showBadge);
      }
    }

    private void SetFriendsAvatar() {
      var avatar = Manager<FriendsManager>.Instance.GetAvatarForStage(DataCache.stageNumber);
      bool hasAvatar = false;
      if(avatar != null) {
        _friendAvatar.sprite = avatar;
        hasAvatar = true;
      } else {
        hasAvatar = false;
      }
      // The avatar is shown or hidden through the group's alpha. When no avatar exists, the
      // previously assigned sprite stays in place but is invisible.
      _friendAvatarGroup.alpha = hasAvatar ? 1 : 0;
    }

    public override void Click() {
      CampaignMode.StartStage(DataCache);
    }
    #endregion

    public void OnPointerClick(PointerEventData eventData) {
      if(_button.interactable) {
        Click();
      }
    }
  }
}
