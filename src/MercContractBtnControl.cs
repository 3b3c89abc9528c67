using System.Collections.Generic;
using UnityEngine;

// The contract button: on a running contract's row it prolongs that contract, on a mercenary's
// profile page (no row) it hires the mercenary shown. It also keeps the employer's hired
// mercenaries and the contracts prolonged this session.
public class MercContractBtnControl : MonoBehaviour
{
	public static List<int> my_active_mercs = new List<int>();
	public static List<int> prolonged_contracts = new List<int>();

	// The contract's row; empty on a profile page.
	public RatingPlayerRow row;

	void Start()
	{
		GetComponent<tk2dUIItem>().OnClick += OnClick;
		// A contract is prolonged once.
		if (row != null && prolonged_contracts.Contains(row.contract_id))
		{
			gameObject.SetActive(false);
		}
	}

	void OnClick()
	{
		MercHireDialog dialog = DialogCamera.Instance.CreateDailog<MercHireDialog>();
		if (row != null)
		{
			dialog.SetProlongContract(row.contract_id, row.contract_merc_id, row.cup_option, OnProlongOk);
		}
		dialog.Show();
	}

	void OnProlongOk()
	{
		gameObject.SetActive(false);
	}
}
