// The daily challenge of one map.
public class DailyQuest
{
	public string name = string.Empty;
	public int progress;
	public int amount;
	public string reward_type = string.Empty;
	public int reward_amount;
}
