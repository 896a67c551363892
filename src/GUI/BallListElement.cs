/*
 * Shows one ball in a scrolled list, with its mesh, texture, name and an equipped highlight. Every
 * element subscribes to a static event, so a click on any one makes all live elements refresh
 * their equipped state. Clicking equips the ball at once. For an unowned ball it then opens a buy
 * dialog, and if the ball is still unowned when the dialog closes, the previous ball is equipped
 * again.
 */
using System;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Zalvevex.Common.LocalizationManager;
using static Zalvevex.Common.ResourcesManager;

namespace Zalvevex.GUI
{
    public class BallListElement : ScrolledListElement<BallAsset>
    {
        [SerializeField] protected TextMeshProUGUI _label;
        [SerializeField] protected Button _button;

        /// <summary>
        /// Static, so one Invoke reaches every element that has run Awake and not yet been
        /// destroyed.
        /// </summary>
        private static event Action RefreshRequest;
        private Material _material;
        private MeshFilter _meshFilter;
        private BallRotator _rotator;

        protected override void Awake()
        {
            base.Awake();
            // Renderer.material gives this renderer its own material instance, so setting the
            // texture changes only this element.
            _material = GetComponentInChildren<MeshRenderer>(true).material;
            _meshFilter = GetComponentInChildren<MeshFilter>(true);
            _rotator = GetComponentInChildren<BallRotator>(true);
            RefreshRequest += Refresh;
        }

        private void OnDestroy()
        {
            RefreshRequest -= Refresh;
        }

        public override void SetData(BallAsset data, Transform parentTransform)
        {
            base.SetData(data, parentTransform);
            Refresh();
        }

        private void Refresh()
        {
            // Elements with no data or that are inactive skip the update and are left as they were
            // until refreshed again.
            if (DataCache == null || !gameObject.activeInHierarchy) return;
            _rotator.IsSelected = BallController.Instance.EquippedBall == DataCache;
            _label.text = DataCache.LocalizedName;
            // The equipped ball's button is disabled, so it cannot be clicked again.
            _button.interactable = BallController.Instance.EquippedBall != DataCache;
            _material.mainTexture = (Texture2D) Load(DataCache.MainTexturePath);
            _meshFilter.sharedMesh = LoadMesh(DataCache.MeshPath);
        }

        public override void Click()
        {
            // The current ball is saved before the preview equip so the dialog's close handler can
            // restore it.
            var equipped = BallController.Instance.EquippedBall;
            BallController.Instance.EquipBall(DataCache);
            RefreshRequest.Invoke();
            if (!DataCache.IsOwned)
                ModalManager.PushWindow().Show(
                    new BlurredModalParams
                    {
                        Header = GetLocalizedText("Confirm_Buy"),
                        Content = string.Format(GetLocalizedText("Buy_Message"), DataCache.LocalizedName,
                            DataCache.Price.coins, DataCache.Price.gems),
                        Position = TextAnchor.LowerCenter,
                        IsBlurred = false,
                        Pause = false,
                        CloseEnable = true,
                        OnClosed = () =>
                        {
                            // Runs on any close, including after a purchase, so the preview is
                            // reverted only when the ball is still unowned.
                            if (!DataCache.IsOwned) BallController.Instance.EquipBall(equipped);
                            RefreshRequest.Invoke();
                        }
                    },
                    new ButtonSetUp(GetLocalizedText("OK"),
                        () =>
                        {
                            // Buy returning false leads to the in-app purchase panel, and the
                            // dialog stays open.
                            if (DataCache.Buy()) ModalManager.CloseCurrentModal();
                            else InAppPanel.Show();
                        }, null, false, true),
                    new ButtonSetUp(GetLocalizedText("Cancel"), null, null, true, true)
                );
        }
    }
}
