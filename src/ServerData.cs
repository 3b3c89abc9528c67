using System.Collections.Generic;
using UnityEngine;

// Game settings and the player's server-side state, as the server sends them.
public static class ServerData
{
	// The contract the player works on as a mercenary (null = none).
	public static Contract contract;
	// True when the current contract was prolonged from the previous one.
	public static bool contract_prolonged;
	// The player's mercenary record (null = never a mercenary).
	public static Mercenary mercenary;

	public static MercLeague[] merc_leagues = new MercLeague[0];
	public static FlagInfo[] flagInfo = new FlagInfo[0];
	// By league 0-3; squad rewards [0] week, [1] royal; tournament rewards [0] without cup, [1] with.
	public static List<RatingReward>[] rating_rewards = { new List<RatingReward>(), new List<RatingReward>(), new List<RatingReward>(), new List<RatingReward>() };
	public static List<RatingReward>[] squad_rewards = { new List<RatingReward>(), new List<RatingReward>() };
	public static List<RatingReward>[] tournament_rewards = { new List<RatingReward>(), new List<RatingReward>() };

	public static int LEAGUE_1_RANKPOINTS;
	public static int LEAGUE_2_RANKPOINTS;
	public static int LEAGUE_3_RANKPOINTS;
	// Weekly reset: day (from the Unix epoch's weekday) and hour UTC.
	public static int RATING_RECALC_DAY;
	public static int RESTART_TIME_UTC;
	// Tournament season end in ms (0 = unknown).
	public static long t_season_end;
	public static int MERC_BLACK_MARK_REMOVE;
	public static int CUP_1_COUNT;
	public static int CUP_1_ELITE_COUNT;
	public static int CUP_2_COUNT;
	public static int CUP_2_ELITE_COUNT;
	public static int CUP_3_COUNT;
	public static int CUP_3_ELITE_COUNT;
	public static int CUP_4_COUNT;
	public static int CUP_4_ELITE_COUNT;
	public static int CUP_5_COUNT;
	public static int MAX_CONTRACTS_PER_EMPLOYER;
	// Minutes at the end of each hour when mercenaries can be hired.
	public static int MERC_FISHING_TIME;
	// Percent surcharges.
	public static int MERC_SQUAD_CUP;
	public static int MERC_RANK_DIFF;
	public static int MERC_AUTO_PROLONG;
	public static int GOOSE_REMOVE_COST;
	public static int TEAM_MIN_USER_LEVEL;
	public static int TERRITORY_BID_MIN_STATUS;
	public static int TOURNAMENT_BLOCK_REMOVE;

	// HHMM UTC.
	public static List<int> tournament_schedule = new List<int>();
	public static List<DailyReward> daily_rewards = new List<DailyReward>();
	public static Dictionary<string, Texture2D> map_icons = new Dictionary<string, Texture2D>();
	// By map name ("Map01"...).
	public static Dictionary<string, int> stamina_costs = new Dictionary<string, int>();
	public static Dictionary<string, int> min_levels = new Dictionary<string, int>();
	public static Dictionary<string, int> bundle_versions = new Dictionary<string, int>();
	public static Dictionary<string, DailyQuest> daily_quests = new Dictionary<string, DailyQuest>();
	// Gifted tuning uses, by TuningRewardKey(group, type): one entry per gift, oldest first.
	public static Dictionary<string, List<int>> tuning_rewards = new Dictionary<string, List<int>>();

	public static bool IsMercenary()
	{
		return mercenary != null && mercenary.active;
	}

	public static bool HasActiveContract()
	{
		return contract != null && contract.result == 0;
	}

	public static bool HasBlackMark()
	{
		return mercenary != null && mercenary.black_mark;
	}

	public static bool ProlongedContract()
	{
		return HasActiveContract() && contract_prolonged;
	}

	public static string TuningRewardKey(Tunings.TuningGroups group, int tuningType)
	{
		return group + "_" + tuningType;
	}

	// Uses of the next gift (0 = no gift).
	public static int GetTuningReward(Tunings.TuningGroups group, int tuningType)
	{
		List<int> gifts;
		if (tuning_rewards.TryGetValue(TuningRewardKey(group, tuningType), out gifts) && gifts.Count > 0)
		{
			return gifts[0];
		}
		return 0;
	}

	public static int GetTotalTuningReward(Tunings.TuningGroups group, int tuningType)
	{
		int total = 0;
		List<int> gifts;
		if (tuning_rewards.TryGetValue(TuningRewardKey(group, tuningType), out gifts))
		{
			foreach (int uses in gifts)
			{
				total += uses;
			}
		}
		return total;
	}

	// Takes the next gift once it is installed.
	public static void RemoveTuningReward(Tunings.TuningGroups group, int tuningType)
	{
		List<int> gifts;
		if (tuning_rewards.TryGetValue(TuningRewardKey(group, tuningType), out gifts) && gifts.Count > 0)
		{
			gifts.RemoveAt(0);
		}
	}

	public static int GetStaminaCost(string map)
	{
		int value;
		return stamina_costs.TryGetValue(map, out value) ? value : 0;
	}

	public static int GetMinLevel(string map)
	{
		int value;
		return min_levels.TryGetValue(map, out value) ? value : 0;
	}

	public static int GetBundleVersion(string mapName)
	{
		int value;
		return bundle_versions.TryGetValue(mapName, out value) ? value : 0;
	}

	// The map's quest while it is not yet done (null = none).
	public static DailyQuest GetActiveQuestForMap(string map)
	{
		DailyQuest quest;
		if (daily_quests.TryGetValue(map, out quest) && quest != null && quest.progress < quest.amount)
		{
			return quest;
		}
		return null;
	}
}
