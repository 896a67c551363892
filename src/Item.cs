/*
 * Base for game items. Subclasses supply ItemId, from which the localization code (id plus
 * "_name") is derived. Buy spends the configured price through CurrencyManager.
 */
using Zalvevex.Common;

namespace Zalvevex
{
    /// Game item
    public abstract class Item
    {
        public abstract string ItemId { get; }

        protected Item() : base()
        {
        }

        public virtual string LocalizedName { get { return LocalizationManager.GetLocalizedText(LocalizationCode); } }

        public virtual string LocalizationCode { get { return ItemId + "_name"; } }

        public virtual bool Buy()
        {
            return CurrencyManager.MakePurchase(GetPrice());
        }

        public Price GetPrice()
        {
            return PriceConfig.GetPrice(this);
        }
    }
}
