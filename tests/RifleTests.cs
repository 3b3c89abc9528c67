/*
 * These tests run a rifle's animation control inside a built game scene and watch how it changes
 * frame by frame. Each test picks a weapon type, builds the scene and steps frames. It then calls
 * Shoot, Reload or ZoomIn and checks the state, the triggers and speeds on the hands and rifle
 * animators, and the objects spawned. The frame counts in the assertions mark where each shooting
 * or reloading window ends. Another test reads the weapon's attributes through setup and checks
 * that they are copied and clamped, both at build time and after a Reset.
 */
using UnityEngine;
using Xunit;

public class RifleTests
{
	// The game scene with the given weapon (15 = Barret2, automatic; 1 = AWM, bolt) loaded and ready.
	private static WeaponAnimationControl Rifle(int weaponType)
	{
		// GameData has to come after Begin and before BuildGame, so that the scene being built
		// reads the chosen weapon type.
		Scenes.Begin();
		Scenes.GameData(weaponType);
		WeaponAnimationControl rifle = Scenes.BuildGame().GetComponentInChildren<WeaponAnimationControl>();
		// Two frames let the rifle assemble and reach the ready state, which the first test
		// asserts straight away.
		Scenes.Frames(2);
		return rifle;
	}

	[Fact]
	public void RifleIsAssembledFiresOnceAndIsReadyAfterTheWindow()
	{
		WeaponAnimationControl rifle = Rifle(15);
		Assert.Equal(WeaponAnimationControl.State.ready, rifle.state);
		Transform skeleton = rifle.transform.Find("Player_Rifle");
		Assert.Equal("Barret2_Core", skeleton.Find("Core_Container").GetChild(0).name);
		Assert.Equal("Barret2_Bolt", skeleton.Find("Bolt_Container").GetChild(0).name);
		Transform scope = skeleton.Find("Scope_Container/Scope_01");
		Assert.Equal(new Vector3(0.3f, 0.05f, 0f), scope.localPosition);
		Assert.False(skeleton.Find("Bipod_Container/Bipod_01").gameObject.activeSelf);
		// The camo texture at index 1 of this weapon's tuning bundle should end up on the scope
		// and on the charger's detail child, but not on the charger's own renderer.
		Texture tiger = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, 15).tex2D[1];
		Assert.Same(tiger, scope.GetComponent<Renderer>().material.GetTexture("_MainTex"));
		Transform charger = skeleton.Find("Charger_Container/Charger_01");
		Assert.Null(charger.GetComponent<Renderer>().material.GetTexture("_MainTex"));
		Assert.Same(tiger, charger.Find("Charger_01_Detail").GetComponent<Renderer>().material.GetTexture("_MainTex"));
		Animator hands = rifle.transform.Find("Player_Hands").GetComponent<Animator>();
		// Building the game swaps the hands animator to the weapon-specific controller held in
		// Storage.
		Assert.Same(rifle.GetComponent<Storage>().Barret2HandsController, hands.runtimeAnimatorController);
		Assert.True(hands.GetBool("PlayerLoaded") && rifle.RifleAnimator.GetBool("PlayerLoaded"));
		Assert.Equal("Barret_shot_3", rifle.shotSounds[2].name);
		// This automatic rifle has no reload sound, while the bolt rifle used below does.
		Assert.Null(rifle.reloadSound);

		rifle.Shoot(0.6f);
		Assert.Equal(WeaponAnimationControl.State.shooting, rifle.state);
		Assert.Equal(new[] { "ShootTrigger" }, hands.triggers);
		Assert.Equal(new[] { "ShootTrigger" }, rifle.RifleAnimator.triggers);
		// The speed is 1.2 divided by the requested time, so a request of 0.6 gives a speed of 2.
		Assert.Equal(1.2f / 0.6f, rifle.RifleAnimator.speed, 4);
		Assert.Equal(skeleton.Find("CaseSpawnpoint").position, GameObject.Find("BulletCase(Clone)").transform.position);
		// The shooting state still holds after five frames and ends on the sixth, which also puts
		// the hands speed back to 1.
		Scenes.Frames(5);
		Assert.Equal(WeaponAnimationControl.State.shooting, rifle.state);
		Scenes.Frames(1);
		Assert.Equal(WeaponAnimationControl.State.ready, rifle.state);
		Assert.Equal(1f, hands.speed);
	}

	[Fact]
	public void SetupCopiesAttributesAndClampsNegatives()
	{
		Scenes.Begin();
		Scenes.GameData(1);
		// Camo 3 has no tuning: the rifle still loads, with no camo texture.
		Weapons.GetActiveWeapon().camo_type = 3;
		WeaponAttributes a = Weapons.GetActiveWeapon().attributes;
		// Negative values should come out as 0, 7.9 floors to 7, and a minimum zoom FOV of 0.5 is
		// raised to 1.
		a.zoomFovMin = 0.5; a.zoomNoiseRadiusX = -1; a.shootStun = -2; a.bulletSpeed = -5; a.amount = 7.9; a.damage = -10; a.reloadSpeed = -1; a.armor = -3;
		GameObject player = Scenes.BuildGame().gameObject;
		Scenes.Frames(1);
		GameScopeControl scope = player.GetComponent<GameScopeControl>();
		GameShoot shoot = player.GetComponent<GameShoot>();
		// The FOV limits run from 1 to 40, and the zoom text limits from 1 to 8.
		Assert.Equal(new float[] { 1f, 40f, 1f, 8f }, new[] { scope.zoomFOVLimits.min, scope.zoomFOVLimits.max, scope.zoomTextLimits.min, scope.zoomTextLimits.max });
		Assert.Equal(new Vector2(0f, 0.1f), scope.noiseParams.radius);
		Assert.Equal(new float[] { 0f, 2f, 0f, 0.6f, 0f, 0.5f }, new[] { shoot.shootEffect.stun, shoot.shootEffect.power, shoot.bulletSpeed, shoot.fireSpeed, shoot.reloadSpeed, shoot.zoomInSpeed });
		Assert.Equal(7, shoot.bulletCage);
		Assert.Equal(0d, shoot.damage);
		Assert.Equal(0f, player.GetComponent<GameDamage>().armor);
		Assert.Equal(3d, player.GetComponent<WeaponsSetupForGame>().seekpower);
		WeaponAnimationControl rifle = player.GetComponentInChildren<WeaponAnimationControl>();
		Assert.Equal(1, rifle.rifleSetup);
		Assert.Equal("AWM", rifle.currentRifle.name);
		Assert.NotNull(rifle.transform.Find("Player_Rifle"));

		// -2.3 floors to -3, which clamps to 0.
		a.amount = -2.3;
		a.zoomFovMin = 2;
		// Reset reads the same attributes object again, so changes made after the build only take
		// effect once it is called.
		WeaponsSetupForGame.Instance.Reset();
		Assert.Equal(0, shoot.bulletCage);
		Assert.Equal(2f, scope.zoomFOVLimits.min);
	}

	[Fact]
	public void ReloadRefillsUnlessAShotSwitchesToShootingAndBoltRiflesDropNoCase()
	{
		WeaponAnimationControl rifle = Rifle(1);
		Animator hands = rifle.HandsAnimator;
		Assert.Equal("AWM_reload", rifle.reloadSound.name);
		// With no ammo, Shoot leaves the state at ready, sets no trigger and only logs a message.
		rifle.ammoCount = 0;
		rifle.Shoot(0.6f);
		Assert.Equal(WeaponAnimationControl.State.ready, rifle.state);
		Assert.Empty(hands.triggers);
		Assert.Contains("Out of ammo, reload needed!", Debug.messages);

		rifle.Reload(2f);
		Assert.Equal(WeaponAnimationControl.State.reloading, rifle.state);
		Assert.Equal(new[] { "ReloadTrigger" }, rifle.RifleAnimator.triggers);
		// The hands speed is 2.5 divided by the requested time, so 2 seconds gives 1.25.
		Assert.Equal(2.5f / 2f, hands.speed, 4);
		Scenes.Frames(20);
		Assert.Equal(WeaponAnimationControl.State.ready, rifle.state);
		// A reload that runs to the end refills the ammo to 5.
		Assert.Equal(5, rifle.ammoCount);

		rifle.ammoCount = 2;
		rifle.Reload(2f);
		Scenes.Frames(5);
		// Shooting during a reload switches the state to shooting, and the ammo count ends at 2,
		// not 5.
		rifle.Shoot(0.6f);
		Assert.Equal(WeaponAnimationControl.State.shooting, rifle.state);
		Assert.Equal("ShootTrigger", hands.triggers[hands.triggers.Count - 1]);
		Scenes.Frames(20);
		Assert.Equal(WeaponAnimationControl.State.ready, rifle.state);
		Assert.Equal(2, rifle.ammoCount);
		// The bolt rifle spawns no bullet case, unlike the automatic one.
		Assert.Null(GameObject.Find("BulletCase(Clone)"));
	}

	[Fact]
	public void ZoomedRifleSkipsShotTriggersAndReloads()
	{
		WeaponAnimationControl rifle = Rifle(15);
		rifle.ZoomIn(0.5f);
		Assert.True(rifle.HandsAnimator.GetBool("ZoomBool") && rifle.RifleAnimator.GetBool("ZoomBool"));
		// Zooming sets ZoomBool on both animators, with a speed of 0.4 divided by the requested
		// time.
		Assert.Equal(0.4f / 0.5f, rifle.RifleAnimator.speed, 4);
		// While zoomed, a reload is ignored and a shot changes the state but sets no animator
		// trigger.
		rifle.Reload(2f);
		Assert.Equal(WeaponAnimationControl.State.ready, rifle.state);
		rifle.Shoot(0.6f);
		Assert.Equal(WeaponAnimationControl.State.shooting, rifle.state);
		Assert.Empty(rifle.HandsAnimator.triggers);
		Assert.Empty(rifle.RifleAnimator.triggers);
		Scenes.Frames(5);
		// Both ZoomBools are cleared inside the shot window, one frame before the state goes back
		// to ready.
		Assert.False(rifle.HandsAnimator.GetBool("ZoomBool") || rifle.RifleAnimator.GetBool("ZoomBool"));
		Scenes.Frames(1);
		Assert.Equal(WeaponAnimationControl.State.ready, rifle.state);
	}
}
