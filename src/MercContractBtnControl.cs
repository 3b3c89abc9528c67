using System.Collections.Generic;

// The employer's hired mercenaries and the contracts prolonged this session.
public class MercContractBtnControl
{
	public static List<int> my_active_mercs = new List<int>();
	public static List<int> prolonged_contracts = new List<int>();
}
