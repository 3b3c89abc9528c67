using UnityEngine;

/// <summary>
/// Damage taken by the player; WeaponsSetupForGame fills armor from the active weapon.
/// </summary>
public class GameDamage : MonoBehaviour
{
	public float armor;
}
