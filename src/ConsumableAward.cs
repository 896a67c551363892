/*
 * An award that adds a number of consumable items to the inventory when shown, then starts the
 * single-award splash animation. The two-argument constructor picks a random item from
 * ConsumableManager.Items, while the three-argument one takes the item id directly. Paying players
 * get their bonus through Double or Tripple before the base amount is added. The flags set by
 * those calls add an " x2" or " x3" suffix to the description, and the item id is appended to the
 * award Id.
 */
using UnityEngine;
using System;

namespace Zalvevex
{
    [Serializable]
    class ConsumableAward : Award
    {
        [SerializeField]
        protected string _itemId;
        [SerializeField]
        protected int _amount;
        private bool _isDoubled = false;
        private bool _isTrippled = false;

        public ConsumableAward(int amount, string reason) : base( reason )
        {
            // With no items registered, _itemId stays unset and the amount is 0, so ToString shows
            // an empty item name.
            if (ConsumableManager.Items.Count > 0)
            {
                // The int overload of Random.Range excludes its upper bound, so the index always
                // falls inside the list.
                ConsumableItem randomItem = ConsumableManager.Items[UnityEngine.Random.Range( 0, ConsumableManager.Items.Count )];

                _itemId = randomItem.Id;
                _amount = amount;
            }
            else
                _amount = 0;
        }

        public ConsumableAward(int amount, string type, string reason) : base( reason )
        {
            _itemId = type;
            _amount = amount;
        }

        public override void Show(Action callback = null)
        {
            // Paying players get one or two extra amounts here, before the base amount below, so
            // they receive 2 or 3 times the amount in total.
            if (Common.Manager<Common.RemoveAdsManager>.Instance.MicropaymentPurchased)
            {
                if (Common.Manager<RemoteConfigManager>.Instance.ApplyRewardMultiplier)
                    Tripple();
                else
                    Double();
            }   

            ConsumableManager.AddItems(_itemId, _amount);

            SplashAnimation<Award>.CreateAndStart<OneAwardAnimation>(ShrekinhioAlertManager.Instance.oneAwardAnimationPrefab, this, callback);
        }

        public override void Double()
        {
            _isDoubled = true;
            ConsumableManager.AddItems(_itemId, _amount);
        }

        public override void Tripple()
        {
            _isTrippled = true;
            // Adds two extra amounts, so after the base in Show the player holds three times the
            // amount.
            ConsumableManager.AddItems(_itemId, 2 * _amount);
        }

        public override string ToString() 
        {
            string itemName = string.Empty;
            ConsumableItem itemById = ConsumableManager.GetItemById(_itemId);
            // The name is left empty when the item is unknown or the amount is zero or negative.
            if (itemById != null && _amount > 0)
            {
                itemName = itemById.LocalizedName;
                // Amounts above 1 get a count prefix, so 3 becomes "3x " followed by the item
                // name.
                if (_amount > 1)
                    itemName = String.Format("{0}x {1}", _amount, itemName);
            }

            return String.Format(Common.LocalizationManager.GetLocalizedText(_id), itemName);
        }

        public override string LocalizedDescription 
        {
            get
            {
                return base.LocalizedDescription + (_isDoubled ? " x2" : _isTrippled ? " x3" : string.Empty);
            }
        }

        public override string Id
        {
            get
            {
                // Awards of different items get distinct ids, for example the base id followed by
                // ".life".
                return base.Id + "." + _itemId;
            }
        }
    }
}
