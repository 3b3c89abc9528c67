using System.Collections.Generic;

// The squad war map: territories keyed from 1.
public static class War
{
	public static Dictionary<int, WarTerritory> territories = new Dictionary<int, WarTerritory>();
	// Milliseconds the local clock is ahead of the server.
	public static long server_time_delta;
}
