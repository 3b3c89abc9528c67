// A member of a squad.
public class SquadMember
{
	public int user_id;
	public string name = string.Empty;
	public int status;
}
