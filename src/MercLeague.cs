// A mercenary league's terms; the times are hours.
public class MercLeague
{
	public int max_contracts;
	public int max_time;
	public int min_time;
	public int points;
	public int cost;
}
