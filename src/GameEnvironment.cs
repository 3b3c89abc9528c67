using UnityEngine;

// The map environment downloaded for the battle.
public class GameEnvironment
{
	public static GameEnvironment environmentGame = new GameEnvironment();

	public GameObject mapPrefab { get; set; }
}
