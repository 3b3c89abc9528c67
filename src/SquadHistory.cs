// One squad a player was in; join and leave are Unix seconds (leave <= 0 while still a member).
public class SquadHistory
{
	public string squad_name = string.Empty;
	public int join;
	public int leave;
}
