// Rank titles by rankpoints.
public static class Title
{
	// Rankpoints needed for each title step, ascending; the host or the server sets them.
	public static int[] thresholds = new int[0];

	// The number of thresholds reached.
	public static int GetImageIndex(long rankpoints)
	{
		int index = 0;
		for (int i = 0; i < thresholds.Length; i++)
		{
			if (rankpoints >= thresholds[i])
			{
				index++;
			}
		}
		return index;
	}

	public static string GetImageName(long rankpoints)
	{
		return "rank_" + GetImageIndex(rankpoints);
	}

	// Localization key of the title.
	public static string GetName(long rankpoints)
	{
		return "RANK_" + GetImageIndex(rankpoints) + "_RANKLIST";
	}
}
