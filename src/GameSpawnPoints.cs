using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Parent of the level's spawn points; the enemies spawned sit under it.
/// </summary>
public class GameSpawnPoints : MonoBehaviour
{
	public List<GameEnemy> GetEnemies()
	{
		return new List<GameEnemy>(GetComponentsInChildren<GameEnemy>());
	}
}
