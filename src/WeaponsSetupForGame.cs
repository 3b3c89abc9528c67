/*
 * Copies the active helmet's seek power and the active weapon's attributes into this object's
 * scope, shoot and damage components. Start publishes the static Instance and applies the values,
 * and WeaponAnimationControl.LoadWeapon calls Reset again when the weapon changes. Most values are
 * cast to float and clamped so negatives become 0. Finally, Reset gives the child
 * WeaponAnimationControl the weapon type as its rifleSetup.
 */
using UnityEngine;

[RequireComponent(typeof(GameDamage))]
[RequireComponent(typeof(GameScopeControl))]
[RequireComponent(typeof(GameShoot))]
public class WeaponsSetupForGame : MonoBehaviour 
{
    public double seekpower;

    /// <summary>
    /// Holds the instance whose Start ran last. It stays null until then, which is why LoadWeapon
    /// checks it.
    /// </summary>
    public static WeaponsSetupForGame Instance;

	void Start () 
    {
        // Instance is set before Reset runs.
        Instance = this;
        Reset();
	}
    public void Reset()
    {
        seekpower = Helmets.GetActiveHelmet().attributes.seekpowerTech;


        GameScopeControl gameScopeControl = GetComponent<GameScopeControl>();
        GameShoot gameShoot = GetComponent<GameShoot>();
        GameDamage gameDamage = GetComponent<GameDamage>();

        var weapon = Weapons.GetActiveWeapon();


        // The minimum zoom field of view is clamped to at least 1. For example, 0.5 becomes 1. The
        // maximum is not clamped.
        gameScopeControl.zoomFOVLimits.min = ((float)weapon.attributes.zoomFovMin < 1) ? 1 : (float)weapon.attributes.zoomFovMin;
        gameScopeControl.zoomFOVLimits.max = (float)weapon.attributes.zoomFovMax;

        // The zoom text range runs from 1 up to the weapon's zoom value.
        gameScopeControl.zoomTextLimits.min = 1;
        gameScopeControl.zoomTextLimits.max = (float)weapon.attributes.zoom;

        gameScopeControl.noiseParams.radius.x = ((float)weapon.attributes.zoomNoiseRadiusX < 0) ? 0 : (float)weapon.attributes.zoomNoiseRadiusX;
        gameScopeControl.noiseParams.radius.y = ((float)weapon.attributes.zoomNoiseRadiusY < 0) ? 0 : (float)weapon.attributes.zoomNoiseRadiusY;
        gameScopeControl.noiseParams.speed = ((float)weapon.attributes.zoomNoiseSpeed < 0) ? 0 : (float)weapon.attributes.zoomNoiseSpeed;
        gameScopeControl.noiseParams.rotateSpeed = ((float)weapon.attributes.zoomNoiseRotateSpeed < 0) ? 0 : (float)weapon.attributes.zoomNoiseRotateSpeed;
        // FOVSpeed is copied without casting or clamping.
        gameScopeControl.FOVSpeed = weapon.attributes.FOVSpeed;
        UnityEngine.Debug.Log("FOVSpeed: " + weapon.attributes.FOVSpeed);
        gameShoot.shootEffect.stun = ((float)weapon.attributes.shootStun < 0) ? 0 : (float)weapon.attributes.shootStun;
        gameShoot.shootEffect.power = ((float)weapon.attributes.shootPower < 0) ? 0 : (float)weapon.attributes.shootPower;
        gameShoot.shootEffect.fovOutSpeed = ((float)weapon.attributes.shootPowerOutSpeed < 0) ? 0 : (float)weapon.attributes.shootPowerOutSpeed;
        gameShoot.shootEffect.fovInSpeed = ((float)weapon.attributes.shootPowerInSpeed < 0) ? 0 : (float)weapon.attributes.shootPowerInSpeed;
        gameShoot.shootEffect.stunOutSpeed = ((float)weapon.attributes.shootStunOutSpeed < 0) ? 0 : (float)weapon.attributes.shootStunOutSpeed;
        gameShoot.shootEffect.stunInSpeed = ((float)weapon.attributes.shootStunInSpeed < 0) ? 0 : (float)weapon.attributes.shootStunInSpeed;

        gameShoot.bulletSpeed = ((float)weapon.attributes.bulletSpeed < 0) ? 0 : (float)weapon.attributes.bulletSpeed;
        // Floors amount and clamps the result at 0. For example, 7.9 gives 7, and -0.5 floors to
        // -1 and then becomes 0.
        gameShoot.bulletCage = ((int)Mathf.Floor((float)weapon.attributes.amount) < 0) ? 0 : (int)Mathf.Floor((float)weapon.attributes.amount);
        
        gameShoot.damage = (weapon.attributes.damage < 0) ? 0 : weapon.attributes.damage;
        gameShoot.fireSpeed = ((float)weapon.attributes.fireSpeed < 0) ? 0 : (float)weapon.attributes.fireSpeed;
        gameShoot.reloadSpeed = ((float)weapon.attributes.reloadSpeed < 0) ? 0 : (float)weapon.attributes.reloadSpeed;
        gameShoot.zoomInSpeed = ((float)weapon.attributes.zoomInSpeed < 0) ? 0 : (float)weapon.attributes.zoomInSpeed;

        gameDamage.armor = ((float)weapon.attributes.armor < 0) ? 0 : (float)weapon.attributes.armor;

        WeaponAnimationControl wac = GetComponentInChildren<WeaponAnimationControl>();

        // Requires a WeaponAnimationControl on this object or a child. Its Start uses this type as
        // an array index.
        wac.rifleSetup = weapon.type;
    }
}
