using UnityEngine;

// The enemy prefabs downloaded for the battle.
public class EnemyCharacter
{
	public static EnemyCharacter enemy = new EnemyCharacter();

	public GameObject lyingPrefab;
	public GameObject sitPrefab;
	public GameObject standPrefab;
}
