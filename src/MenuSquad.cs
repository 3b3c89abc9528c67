/// <summary>
/// What the squad page opens on: the squad to show and its section.
/// </summary>
public static class MenuSquad
{
	public enum Sections
	{
		squad,
		members,
		history
	}

	public static int squadID;
	public static Sections currentSection = Sections.squad;
}
