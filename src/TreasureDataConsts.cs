
/*
 * Static string fields naming treasure data kinds, held as static fields rather than const; Revive
 * and Endless start with a capital letter, while the others are lower camel case.
 */
namespace Zalvevex
{
    public static class TreasureDataConsts
    {
        public static string consumable = "consumable";
        public static string appearance = "appearance";
        public static string ball = "ball";
        public static string currencyExchange = "currencyExchange";
        public static string addQuest = "addQuest";
        public static string location = "location";
		public static string revive = "Revive";
		public static string inApp = "inaApp";
		public static string endless = "Endless";
	}
}
