using System.Collections.Generic;

// The achievement table: how many stages each achievement has.
public class Achievements
{
	public List<int> stages = new List<int>();

	// Sum of the stage counts from the given achievement index on (0 = all achievements).
	public int GetTotalNumberOfStages(int first)
	{
		int total = 0;
		for (int i = first < 0 ? 0 : first; i < stages.Count; i++)
		{
			total += stages[i];
		}
		return total;
	}
}
