namespace Zalvevex
{
    /// <summary>
    /// The buffs BuffFactory builds: CoinBuff, ExpBuff, PointBuff and FrenzyBuff.
    /// </summary>
    public enum BuffType
    {
        Coin,
        Exp,
        Point,
        Frenzy
    }
}
