using UnityEngine;

/// <summary>
/// The play button of a map element; map names the level it starts.
/// </summary>
public class LoadGameButton : MonoBehaviour
{
	public SniperArena.GameNames map;
}
