using System.Collections.Generic;

// A squad: the player's own (SAUser.squad) or a row of the squad ratings.
public class Squad
{
	public int id;
	public string name = string.Empty;
	public int emblem_id;
	public int wins;
	public int rankpoints;
	public int max_members;
	public int cup_2;
	public int cup_4;
	public int status;
	public List<SquadMember> members = new List<SquadMember>();
	public List<int> alliances = new List<int>();

	// Localization key of the squad's recruiting status.
	public string GetStatusText()
	{
		return "SQUAD_STATUS_" + status;
	}

	public SquadMember FindMember(int userId)
	{
		foreach (SquadMember member in members)
		{
			if (member.user_id == userId)
			{
				return member;
			}
		}
		return null;
	}

	public bool IsInAllianceWith(int squadId)
	{
		return alliances.Contains(squadId);
	}
}
