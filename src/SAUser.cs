using System.Collections.Generic;

// The logged-in player, as the login and profile responses fill it.
public static class SAUser
{
	public static long USER_DB_ID;
	public static string PLAYER_NAME = "PLAYER";
	public static int squad_id;
	public static Squad squad;
	// [0] week cup (0 = week list, otherwise the royal list), [1] squad cup, [2] champions cup, [3] tournament cup.
	public static int[] cups = new int[4];
	public static int league;
	public static int flag_id;
	public static int flag_region_id;
	public static bool is_employer { get; set; }
	public static long friends_updated;
	public static int goose { get; set; }
	public static Achievements achievements = new Achievements();
	public static int gift_dollars;
	public static int gift_crystals;
	public static int vip_status;
	public static int ret_day;
	public static bool user_loaded { get; set; }
	public static int my_team;
	public static List<SniperArena.BoosterTypes> active_boosters = new List<SniperArena.BoosterTypes>();

	// The player's name with the given tag in front, e.g. "[TAG] NAME".
	public static string GetFullName(string tag)
	{
		if (string.IsNullOrEmpty(tag))
		{
			return PLAYER_NAME;
		}
		return "[" + tag + "] " + PLAYER_NAME;
	}

	public static bool GetBoosterState(SniperArena.BoosterTypes type)
	{
		return active_boosters.Contains(type);
	}
}
