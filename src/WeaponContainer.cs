using UnityEngine;

/// <summary>
/// Marker whose object name, minus "_Container", names the part that LoadRifle parents under it.
/// </summary>
public class WeaponContainer : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
