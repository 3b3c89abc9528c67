using System.Collections.Generic;
using System.Collections.ObjectModel;

// Local cache of the player's contracts, filled by the server link.
public static class Contracts
{
	private static List<Contract> m_Contracts = new List<Contract>();

	public static ReadOnlyCollection<Contract> GetContracts()
	{
		return m_Contracts.AsReadOnly();
	}

	public static void Set(List<Contract> contracts)
	{
		m_Contracts = contracts != null ? new List<Contract>(contracts) : new List<Contract>();
	}
}
