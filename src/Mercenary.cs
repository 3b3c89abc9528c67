// The player's mercenary record (ServerData.mercenary).
public class Mercenary
{
	// True while the player is signed up as a mercenary.
	public bool active;
	public bool black_mark;
	public int league;
	public int week_contracts_completed;
	// Seconds in total.
	public int week_contracts_time;
}
