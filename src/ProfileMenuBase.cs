/// <summary>
/// The sections of the profile page.
/// </summary>
public class ProfileMenuBase
{
	public enum Sections
	{
		statistic,
		socials,
		squads
	}
}
