using UnityEngine;

/// <summary>
/// One map card of the map carousel, filled by MenuMapsScroll.
/// </summary>
public class MenuMapElement : MonoBehaviour
{
	// War mode: the territory shown (0 outside war mode) and its terms.
	public int territory_id;
	public int t_image_id;
	public int min_bid;
	public int attacker_squad_id;
	public int prime_time;

	public int index;
	public int requiredStamina;
	public int requiredLevel;

	// The map icon is created next to image once it is downloaded.
	public string map_name;
	public bool image_ok;
	public GameObject image;

	public tk2dSprite darkerFull;

	public tk2dTextMesh nameMesh;
	public tk2dTextMesh squadControl;
	public tk2dTextMesh squadControlTime;
	public tk2dTextMesh income;
	public tk2dTextMesh cupsReqLabel;
	public tk2dTextMesh cupsReqValue;

	public GameObject lockButton;
	public GameObject playButton;
}
