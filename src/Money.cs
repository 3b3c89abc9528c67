// The player's balances.
public static class Money
{
	public enum MoneyTypes
	{
		Dollars,
		Crystals,
		Boosters
	}

	public static int Cry;
	public static int Dollars;

	// Takes the amount from the balance of that type; false (and nothing taken) when it is short.
	public static bool Pay(int amount, MoneyTypes type)
	{
		if (amount < 0)
		{
			return false;
		}
		if (type == MoneyTypes.Dollars && Dollars >= amount)
		{
			Dollars -= amount;
			return true;
		}
		if (type == MoneyTypes.Crystals && Cry >= amount)
		{
			Cry -= amount;
			return true;
		}
		return false;
	}
}
