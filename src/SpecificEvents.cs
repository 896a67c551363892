/*
 * Holds the event name strings passed to AnalyticsManager.LogEvent, such as CHARACTER_GENDER,
 * which is used when an appearance set is equipped. The fields are static but not const or
 * readonly, so any code can reassign a name. Callers read the current value each time they log,
 * rather than having it compiled in.
 */
namespace Zalvevex
{
	public class SpecificEvents
	{
		public static string NONE = "none";
		public static string TRICK_FAIL = "trick_fail";
		public static string SCORE = "score";
		public static string LEVEL_UP = "level_up";
		public static string ITEM_BOUGHT = "item_bought";
		public static string ITEM_EQUIPED = "item_equiped";
		public static string CONSUMABLE_USED = "consumable_used";
		public static string CONSUMABLE_BOUGHT = "consumable_bought";
		public static string CURRENCY_SPENT = "currency_spent";
		public static string CURRENCY_GAIN = "currency_gain";
		public static string IN_APP_CURRENCY_GAIN = "in_app_currency_gain";
		public static string IN_APP_GEMS_GAIN = "gems_currency_gain";
		public static string GAME_PLAYED = "game_played";
		public static string STAGE_COMPLETED = "stage_completed";
		public static string STAGE_FAILED = "stage_failed";
		public static string CHARACTER_GENDER = "character_gender";
		public static string LOCATION_LOADED = "location_loaded";
		public static string TRICK_EFFECTIVENESS = "trick_effectiveness";
	}
}
