using System.Collections.Generic;

// The player's helmets and which one is worn.
public static class Helmets
{
	public static List<Helmet> helmets = new List<Helmet>();
	public static int active_type;

	public static Helmet GetActiveHelmet()
	{
		foreach (Helmet helmet in helmets)
		{
			if (helmet.type == active_type)
			{
				return helmet;
			}
		}
		return null;
	}
}
