/*
 * Drives a scrolling ball picker in which selecting a ball equips it at once as a preview. It also
 * sets up coin and gem buy buttons, a buff window and a level-requirement label. Refresh sorts the
 * configured balls and selects the equipped one. OnSelectionChanged handles each new selection,
 * and purchases go through the BuyButton callbacks. The ball equipped when the list opened is kept
 * in _equipped. DoClose uses it to put back that ball if the player leaves while previewing one
 * they do not own.
 */
using System.Linq;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Zalvevex.Common.LocalizationManager;
using Button = UnityEngine.UI.Button;

namespace Zalvevex.GUI
{
    public class BallCycleList : CustomizationListBase<BallAsset>
    {
        protected const string LEVEL_CODE = "level";
        [SerializeField] protected BuyButton _gemButton;
        [SerializeField] protected BuyButton _coinButton;
        [SerializeField] protected TextMeshProUGUI _levelReqLabel;
        [SerializeField] protected BuffDetailWindow _buffWindow;
        [SerializeField] protected BuffDetailWindow _buffDetailed;
        [SerializeField] protected Transform _coinButtonPosition;
        [SerializeField] protected Transform _centerButtonPosition;

        /// <summary>
        /// The ball that was equipped when Refresh last ran, restored on close if the preview is
        /// not owned.
        /// </summary>
        private BallAsset _equipped;

        public void Open()
        {
            Refresh();
        }

        public override bool IsOwned(BallAsset element)
        {
            return element.IsOwned;
        }

        private void Refresh()
        {
            _equipped = BallController.Instance.EquippedBall;
            var config = BallController.Instance.Config;
            // OrderBy on a bool puts false first, so unowned balls come before owned ones, then by
            // unlock level, then by name.
            var list = config
                .OrderBy(item => item.IsOwned).ThenBy(ball => ball.UnlocksAtLevel)
                .ThenBy(ball => ball.LocalizedName);
            LoadView(list);
            SetSelected(Elements.FindIndex(e => e == _equipped), true);
        }

        private void OnDisable()
        {
            DoClose();
        }

        public void DoClose()
        {
            // Clearing _equipped afterwards means a second DoClose, e.g. from OnDisable after an
            // explicit close, does not equip it again.
            if (_equipped != null && !BallController.Instance.EquippedBall.IsOwned)
            {
                BallController.Instance.EquipBall(_equipped);
            }

            _equipped = null;
            _coinButton.Hide();
            _gemButton.Hide();
            _buffWindow.Hide();
        }

        public void ShowDetails()
        {
            _buffDetailed.Show(Selected);
        }

        protected override string GetLabel(BallAsset element)
        {
            return element.LocalizedName;
        }

        protected override void OnSelectionChanged(BallAsset prev, BallAsset current)
        {
            // Unowned balls with a hidden price are skipped by moving on in the current scroll
            // direction, which calls this method again for the next ball.
            if (!current.IsOwned && PriceConfig.IsHidden(current.Id))
            {
                if (_isScrollingRight) Next();
                else Prev();
                return;
            }

            base.OnSelectionChanged(prev, current);

            // Equipping here is the preview; DoClose reverts it if the ball is never bought.
            BallController.Instance.EquipBall(current);

            _buffWindow.Show(current);

            if (!current.IsOwned)
            {
                // The label shows only when the player's level is below the ball's unlock level.
                _levelReqLabel.enabled = ExperienceManager.Level < current.UnlocksAtLevel;
                if (_levelReqLabel.enabled)
                {
                    _levelReqLabel.text =
                        $"{GetLocalizedText(LEVEL_CODE)} {current.UnlocksAtLevel}";
                    // The levels skipped: the player's level is below the unlock level.
                    _gemButton.Show(new Price
                        {
                            gems = PriceConfig.CoinsToGems(current.Price.coins,
                                current.UnlocksAtLevel - ExperienceManager.Level),
                            coins = 0
                        }, () =>
                            {
                                SetOwned(current);
                                Manager<AnalyticsManager>.Instance.LogEvent(SpecificEvents.ITEM_BOUGHT, "id",
                                    current.Id);
                                // After a gem purchase the list is rebuilt, so the newly owned
                                // ball moves into the owned part of the order.
                                Refresh();
                            }
                        );
                    // The coin button stays visible but inactive, and its click only explains the
                    // level requirement in a modal.
                    _coinButton.ShowInactive(current.Price, () =>
                    {
                        ModalManager.PushWindow().Show(new ModalWindowParams
                        {
                            Header = GetLocalizedText("higher_level_required_header"),
                            Content = string.Format(GetLocalizedText("higher_level_required_content"),
                                current.UnlocksAtLevel),
                            Position = TextAnchor.MiddleCenter,
                            CloseEnable = true
                        }, "default");
                    });
                    if (_coinButtonPosition != null) _coinButton.transform.position = _coinButtonPosition.position;
                }
                else
                {
                    _coinButton.Show(current.Price,
                        () =>
                        {
                            Manager<AnalyticsManager>.Instance.LogEvent(SpecificEvents.ITEM_BOUGHT,
                                "id", current.Id);
                            SetOwned(current);
                        });
                    _gemButton.Hide();
                    if (_centerButtonPosition != null) _coinButton.transform.position = _centerButtonPosition.position;
                }
            }
            else
            {
                _coinButton.Hide();
                _gemButton.Hide();
            }
        }

        /// <summary>
        /// Marks the ball owned, hides both buy buttons and switches the element background to the
        /// active colour.
        /// </summary>
        protected void SetOwned(BallAsset ball)
        {
            ball.SetOwned();
            _gemButton.Hide();
            _coinButton.Hide();
            background.color = activeColor;
        }
    }
}
