using System;
using UnityEngine;

/// <summary>
/// The player's shooting parameters, filled by WeaponsSetupForGame from the active weapon.
/// </summary>
public class GameShoot : MonoBehaviour
{
	// Recoil: how far a shot throws the view and stuns the aim, and how fast that comes and goes.
	[Serializable]
	public class ShootEffect
	{
		public float stun;
		public float power;
		public float fovOutSpeed;
		public float fovInSpeed;
		public float stunOutSpeed;
		public float stunInSpeed;
	}

	public ShootEffect shootEffect = new ShootEffect();

	public float bulletSpeed;
	public float fireSpeed;
	public float reloadSpeed;
	public float zoomInSpeed;
	public int bulletCage;
	public double damage;
}
