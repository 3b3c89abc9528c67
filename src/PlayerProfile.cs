/*
 * Holds one profile at a time in static fields, so each new response overwrites what every reader
 * sees; only Accuracy is computed.
 */
using System.Collections.Generic;

// The profile being viewed, as the last profile response filled it.
public static class PlayerProfile
{
	public static int user_id;
	public static int rankpoints;
	public static int squad_id;
	public static bool is_merc_active;
	public static int merc_league;

	public static int battles;
	public static int wins;
	public static int kills;
	public static int headkills;
	public static int shots;
	public static int hits;
	public static int rating_pos;
	public static int best_rating_pos;
	public static int cup_1;
	public static int cup_2;
	public static int cup_3;
	public static int cup_3_counter;
	public static int cup_4;
	public static int merc_cup;
	public static int profile_views;
	public static int achievements;
	public static int goose { get; set; }

	public static List<SquadMember> invited_members = new List<SquadMember>();
	public static List<SquadHistory> squad_history = new List<SquadHistory>();

	// Hits per shot in percent.
	public static float Accuracy
	{
		// E.g. 30 hits out of 120 shots gives 25; with no shots it returns 0 instead of dividing
		// by zero.
		get { return shots > 0 ? hits * 100f / shots : 0f; }
	}
}
