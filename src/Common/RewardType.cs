namespace Zalvevex.Common
{
    /// <summary>
    /// What a daily reward gives; its value is the amount, or the item name for Item.
    /// </summary>
    public enum RewardType
    {
        Gem,
        Coin,
        PowerUp,
        PowerUps,
        Item,
        XP
    }
}
