using System.Collections;
using UnityEngine;

/// <summary>
/// Assets of the first-person weapon: the hands controller of each rifle, the rifles' animation
/// setups (Rifle entries) and the ejected case prefab.
/// </summary>
public class Storage : MonoBehaviour
{
	public RuntimeAnimatorController AS50HandsController;
	public RuntimeAnimatorController AWMHandsController;
	public RuntimeAnimatorController BarretHandsController;
	public RuntimeAnimatorController CheytacHandsController;
	public RuntimeAnimatorController L42EnfieldHandsController;
	public RuntimeAnimatorController M21HandsController;
	public RuntimeAnimatorController PGMHandsController;
	public RuntimeAnimatorController PSG1HandsController;
	public RuntimeAnimatorController SR25HandsController;
	public RuntimeAnimatorController SVDHandsController;
	public RuntimeAnimatorController VyhlopHandsController;
	public RuntimeAnimatorController OrsisHandsController;
	public RuntimeAnimatorController DSR50HandsController;
	public RuntimeAnimatorController TRAC300HandsController;
	public RuntimeAnimatorController Vyhlop2HandsController;
	public RuntimeAnimatorController Barret2HandsController;
	public RuntimeAnimatorController PGM2HandsController;

	// Rifle entries, looked up by name.
	public ArrayList RiflesArray = new ArrayList();

	public GameObject CasePrefab;
}
