// A reward for a place in a rating.
public class RatingReward
{
	public int place;
	public int reward;
}
