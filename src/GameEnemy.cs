using UnityEngine;

/// <summary>
/// An enemy in the level. Team 0, or any team other than the player's, is an enemy for the thermal
/// scope; hideChance (0-100) is the chance a scan misses it.
/// </summary>
public class GameEnemy : MonoBehaviour
{
	public int team;
	public float hideChance;
}
