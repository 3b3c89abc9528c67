// The squad tournament state of the player's squad.
public static class Tournament
{
	// HHMM UTC, 0 = not registered.
	public static int registration;
	public static int instance_id;
	public static int winner;
	public static int last_enemy_result;
	public static int t_battles;
	public static int season_end;
	public static string reg_user_name = string.Empty;
}
