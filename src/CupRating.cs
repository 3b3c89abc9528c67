// One flag's row of the cup rating.
public class CupRating
{
	public int flag_id;
	public int[] cups = new int[0];
	public long rankpoints;
}
