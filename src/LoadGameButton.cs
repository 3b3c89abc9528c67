using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The play button of a map element; map names the level it starts. A tap passes the map on and
/// loads the matchmaking scene, which loads that level.
/// </summary>
public class LoadGameButton : MonoBehaviour
{
	public SniperArena.GameNames map;

	void Start()
	{
		GetComponent<tk2dUIItem>().OnClick += OnClick;
	}

	void OnClick()
	{
		SniperArena.gametoload = map;
		SceneManager.LoadScene("Matchmaking");
	}
}
