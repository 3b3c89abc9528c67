// The logged-in player's rankpoints.
public static class Rankpoints
{
	public static int Value;
}
