using System.Collections.Generic;

// The player's weapons and which one is in use.
public static class Weapons
{
	public static List<Weapon> weapons = new List<Weapon>();
	public static int active_type;

	public static Weapon GetActiveWeapon()
	{
		foreach (Weapon weapon in weapons)
		{
			if (weapon.type == active_type)
			{
				return weapon;
			}
		}
		return null;
	}
}
