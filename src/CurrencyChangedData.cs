namespace Zalvevex
{
    /// <summary>
    /// The balances before and after one change.
    /// </summary>
    public struct CurrencyChangedData
    {
        public int prevCoins;
        public int coins;
        public int prevGems;
        public int gems;
    }
}
