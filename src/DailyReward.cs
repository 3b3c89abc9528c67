// One reward of the daily login calendar.
public class DailyReward
{
	public int day;
	public int event_type;
}
