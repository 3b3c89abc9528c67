using System.Collections.Generic;
using UnityEngine;

// Analytics: screens are logged and kept in order.
public static class GA
{
	public static List<string> screens = new List<string>();

	public static void LogScreen(string screen)
	{
		screens.Add(screen);
		Debug.Log("GA screen: " + screen);
	}
}
