using System.Collections.Generic;
using UnityEngine;

// Models downloaded from a weapon's or helmet's bundles.
public class BundleOptions
{
	public GameObject model { get; set; }
	public List<GameObject> gameModel { get; set; }
	public GameObject caseModel { get; set; }

	public BundleOptions()
	{
		gameModel = new List<GameObject>();
	}
}
