/*
 * Integer identifiers for three in-app purchase items, numbered from zero.
 */
namespace Zalvevex
{
    public class InAppId
    {
        public const int REMOVE_ADS = 0;
        public const int COIN_SACK_1 = 1;
        public const int DOUBLE_COINS = 2;
    }
}
