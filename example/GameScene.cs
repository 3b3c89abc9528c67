/*
 * Builds and runs a game scene around a single rifle type. GameData fills the static state the
 * scene reads: the weapon with its attributes, camo tuning and bundle, a skeleton plus five parts,
 * the helmet, the hands, an enemy stand prefab and the sound clips. BuildGame builds the player, a
 * WeaponAnimationControl whose Storage lists every rifle in gameRifles, and three spawn points
 * that each hold a clone of the stand prefab. RunGame calls GameData first, because BuildGame
 * clones the prefab it leaves. It then fires one shot and toggles the scope twice through the hide
 * button, printing the state at each step.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The game scene: the player with the scope, shot, damage, rifle setup and thermal scope; under it
// the first-person rifle and hands; the action buttons, black screen and noise overlay under the
// GUI camera; the spawn points with their enemies.
public static partial class Scenes
{
	/// <summary>
	/// Indexed by weapon type. Index 15 is "Barret2", which is the default in GameData. The same
	/// order fills Storage.RiflesArray.
	/// </summary>
	public static readonly string[] gameRifles = { "AS50", "AWM", "Barret", "Cheytac", "L42Enfield", "M21", "PGM", "PSG1", "SR25", "SVD", "Vyhlop", "ORSIS", "DSR50", "TRAC300", "Vyhlop2", "Barret2", "PGM2" };

	// What matchmaking leaves for the game: the active weapon (15 = Barret2) with its downloaded
	// parts and camo, the helmet, the hands and enemy models, the sounds.
	public static void GameData(int weaponType = 15)
	{
		// A weaponType outside 0 to 16 throws an IndexOutOfRangeException here.
		string rifle = gameRifles[weaponType];
		// All trailing '2' characters are removed, so "Barret2" gives sound clips such as
		// "Barret_shot", while the part names keep "Barret2".
		string clipPrefix = rifle.TrimEnd('2');
		Weapon weapon = new Weapon { type = weaponType, camo_type = 2, ir_bonus = 5f };
		WeaponAttributes a = weapon.attributes;
		a.fireSpeed = 0.6; a.reloadSpeed = 2; a.zoomInSpeed = 0.5; a.zoomFovMin = 5; a.zoomFovMax = 40; a.zoom = 8;
		a.zoomNoiseRadiusX = 0.2; a.zoomNoiseRadiusY = 0.1; a.zoomNoiseSpeed = 1; a.zoomNoiseRotateSpeed = 2; a.FOVSpeed = 3;
		a.shootStun = 1; a.shootPower = 2; a.shootPowerOutSpeed = 3; a.shootPowerInSpeed = 4; a.shootStunOutSpeed = 5; a.shootStunInSpeed = 6;
		a.bulletSpeed = 800; a.amount = 10; a.damage = 100; a.armor = 10;
		// Only fireSpeed and reloadSpeed are set on the base attributes, and they match the
		// current ones.
		weapon.baseAttributes.fireSpeed = 0.6; weapon.baseAttributes.reloadSpeed = 2;
		Weapons.weapons = new List<Weapon> { weapon };
		Weapons.active_type = weaponType;
		Helmet helmet = new Helmet();
		helmet.attributes.battery = 20f;
		helmet.attributes.frequencyTech = 2f;
		helmet.attributes.seekpowerTech = 3;
		Helmets.helmets = new List<Helmet> { helmet };
		Helmets.active_type = 0;

		// The list is cleared and then holds only one camo tuning, whose type 2 matches the
		// weapon's camo_type.
		Tunings.tunings.Clear();
		Tunings.tuningsbundle.Clear();
		Tunings.tunings.Add(new Tunings.Tuning { tuningGroup = Tunings.TuningGroups.WeaponCamo, itemType = weaponType, tuningType = 2, name = "Tiger" });
		// Matchmaking leaves the camo bundle's other textures as nulls, in their places.
		Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, weaponType).tex2D.AddRange(new Texture2D[] { null, new Texture2D(256, 256) { name = "Tiger_camo" } });
		// The skeleton goes in first, so the Count used at the next step gives the parts x offsets
		// of 0.1 to 0.5. For example, "Barret2_Core" ends up at x = 0.1.
		weapon.bundleOptions.gameModel.Add(RifleSkeleton());
		foreach (string part in new string[] { rifle + "_Core", rifle + "_Bolt", "Scope_01", "Charger_01", "Bipod_01" })
		{
			GameObject go = GameMesh<MeshRenderer>(part, "WeaponPart", null);
			go.transform.localPosition = new Vector3(weapon.bundleOptions.gameModel.Count * 0.1f, 0.05f, 0f);
			// Each part tagged WeaponPart carries an untagged "_Detail" child with its own
			// renderer.
			GameMesh<MeshRenderer>(part + "_Detail", "Untagged", go.transform);
			weapon.bundleOptions.gameModel.Add(go);
		}
		Hands.hands.model = new GameObject("MilitaryHands");
		Hands.hands.model.AddComponent<Animator>();
		Hands.hands.model.SetActive(false);

		GameEnemy stand = Host.Prefab<GameEnemy>("EnemyStand", true);
		GameMesh<SkinnedMeshRenderer>("Head", "EnemyMeshHead", stand.transform);
		GameMesh<SkinnedMeshRenderer>("Body", "EnemyMeshBody", stand.transform);
		GameMesh<MeshRenderer>("Rifle", "EnemyMeshWeapon", stand.transform);
		// BuildGame clones this object for each spawn point, so it must be set before BuildGame
		// runs.
		EnemyCharacter.enemy.standPrefab = stand.gameObject;
		GameEnvironment.environmentGame.mapPrefab = null;
		SniperArena.gametoload = SniperArena.GameNames.Map01;
		SniperArena.inputType = SniperArena.InputType.mouse;
		// BuildGame gives the third enemy this team, and the others get team 2.
		SAUser.my_team = 1;
		SAUser.active_boosters.Clear();
		// The field is private and static, so reflection is used. If no such field exists,
		// GetField returns null and SetValue throws.
		typeof(GameSpecialDevice).GetField("last_sent_time", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0L);

		Sounds.weapon = new SoundPlayer();
		foreach (string clip in new string[] { "_shot", "_shot_2", "_shot_3", "_reload", "_reload_magazine" })
		{
			Sounds.weapon.sounds.Add(new AudioClip { name = clipPrefix + clip });
		}
		Sounds.game = new SoundPlayer();
		foreach (string clip in new string[] { "vision_activate", "vision_scan", "vision_finish", "vision_deactivate" })
		{
			Sounds.game.sounds.Add(new AudioClip { name = clip });
		}
	}

	// The downloaded skeleton: the containers the parts go into and the case spawn point.
	private static GameObject RifleSkeleton()
	{
		// The skeleton holds five "_Container" children, named after the part kinds, and a case
		// spawn point at (0.2, 0.1, 0).
		GameObject skeleton = new GameObject("RifleSkeleton");
		skeleton.tag = "WeaponSkeleton";
		skeleton.AddComponent<Animator>();
		foreach (string container in new string[] { "Core", "Bolt", "Scope", "Charger", "Bipod" })
		{
			new GameObject(container + "_Container").AddComponent<WeaponContainer>().transform.parent = skeleton.transform;
		}
		GameObject spawn = new GameObject("CaseSpawnpoint");
		spawn.AddComponent<WeaponCaseSpawnpoint>();
		spawn.transform.parent = skeleton.transform;
		spawn.transform.localPosition = new Vector3(0.2f, 0.1f, 0f);
		return skeleton;
	}

	/// <summary>
	/// The renderer's material is named after the object. The object stays at the root when parent
	/// is null.
	/// </summary>
	private static GameObject GameMesh<T>(string name, string tag, Transform parent) where T : Renderer
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.AddComponent<T>().sharedMaterial = new Material { name = name };
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		return go;
	}

	// The player, its rifle and thermal scope, the GUI and the enemies, built from what GameData left.
	public static GameSpecialDevice BuildGame()
	{
		Connect();
		Host.Prefab<tk2dUIManager>("tk2dUIManager");
		RenderSettings.skybox = new Material { name = "Skybox" };
		// The sky renderers and the gun lights are moved under this object, out of the player's
		// hierarchy.
		GameObject level = new GameObject("Level");
		GameSpecialDevice device = Host.Prefab<GameSpecialDevice>("Player", false, delegate(GameSpecialDevice d)
		{
			d.gameObject.AddComponent<WeaponsSetupForGame>();
			d.GetComponent<GameScopeControl>().mainCamera.gameObject.AddComponent<FlareLayer>();
			d.specialColor = new Color(1f, 0.4f, 0.1f);
			d.specialMaterials = new GameSpecialDevice.SpecialMaterials();
			d.specialMaterials.detectedHeadMaterial = new Material { name = "DetectedHead" };
			d.specialMaterials.detectedBodyMaterial = new Material { name = "DetectedBody" };
			d.specialMaterials.hidedMaterial = new Material { name = "Hided" };
			foreach (Renderer sky in new Renderer[] { d.clouds, d.cloudsAlpha, d.mountains })
			{
				sky.sharedMaterial = new Material { name = sky.name };
				sky.transform.parent = level.transform;
			}
			d.gunLights.transform.parent = level.transform;
			// The spawn points are detached to the root. The loop near the end of BuildGame fills
			// them with enemies.
			d.spawnPoints.transform.parent = null;
			d.spawnPoints.name = "SpawnPoints";

			// The GUI camera holds the buttons, the black screen and the noise overlay (hidden).
			Transform gui = d.guicamera.transform;
			gui.parent = null;
			gui.name = "tk2dCamera";
			d.actionButtons.hideButton.name = "HideButton";
			GameObject mask = new GameObject("Mask");
			mask.transform.parent = d.actionButtons.hideButton.transform;
			// The new Mask child becomes the SpecialButton's mask, and the counter mesh that
			// RunGame reads as the battery is moved under the same button.
			d.actionButtons.hideButton.gameObject.AddComponent<SpecialButton>().mask = mask.transform;
			d.counterMesh.transform.parent = d.actionButtons.hideButton.transform;
			d.actionButtons.transform.parent = gui;
			d.blackScreen.transform.parent = gui;
			// The noise overlay starts hidden. RunGame prints its activeSelf after the scope is
			// turned on.
			d.noiseEffect.gameObject.SetActive(false);
			d.noiseEffect.transform.parent = gui;
			d.noiseEffect.transform.localPosition = new Vector3(0f, 0f, 10f);
		});

		WeaponAnimationControl rifle = Host.Prefab<WeaponAnimationControl>("WeaponAnimationControl", false, delegate(WeaponAnimationControl w)
		{
			Storage storage = w.gameObject.AddComponent<Storage>();
			// Every public RuntimeAnimatorController field of Storage gets a blank controller
			// named after the field.
			foreach (FieldInfo f in typeof(Storage).GetFields())
			{
				if (f.FieldType == typeof(RuntimeAnimatorController))
				{
					f.SetValue(storage, new RuntimeAnimatorController { name = f.Name });
				}
			}
			foreach (string name in gameRifles)
			{
				// Names in this list are auto rifles with 10 rounds, and the rest are bolt rifles
				// with 5. So "Barret2" gets 10 rounds and "PGM2" gets 5.
				bool auto = Array.IndexOf(new string[] { "AS50", "Barret", "Barret2", "M21", "PSG1", "SR25", "SVD" }, name) >= 0;
				storage.RiflesArray.Add(new Rifle { name = name, ammoCount = auto ? 10 : 5, shootDelay = 1.2f, reloadDelay = 2.5f, zoomDelay = 0.4f, type = auto ? Rifle.Type.auto : Rifle.Type.bolt });
			}
			storage.CasePrefab = Host.Prefab<MeshRenderer>("BulletCase", true).gameObject;
		});
		// Parenting under the player lets RunGame find it with GetComponentInChildren.
		rifle.transform.parent = device.transform;

		for (int i = 0; i < 3; i++)
		{
			Transform point = new GameObject("SpawnPoint" + i).transform;
			point.parent = device.spawnPoints.transform;
			GameEnemy enemy = UnityEngine.Object.Instantiate(EnemyCharacter.enemy.standPrefab.GetComponent<GameEnemy>());
			enemy.transform.parent = point;
			// With my_team 1, the enemies are on teams 2, 2 and 1, with hide chances of 30, 60 and
			// 90.
			enemy.team = (i == 2) ? SAUser.my_team : 2;
			enemy.hideChance = 30f * (i + 1);
		}
		return device;
	}

	// The rifle fires once, then the scope is turned on, used for three seconds and turned off.
	public static void RunGame()
	{
		GameData();
		GameSpecialDevice device = BuildGame();
		WeaponAnimationControl rifle = device.GetComponentInChildren<WeaponAnimationControl>();
		Frames(2);
		// Lists each skeleton container with the name of its first child, or "-" if it is empty.
		Console.WriteLine("rifle " + RifleLine(rifle) + ", parts: " + string.Join(", ", Array.ConvertAll(rifle.GetComponentsInChildren<WeaponContainer>(), c => c.name + "/" + (c.transform.childCount > 0 ? c.transform.GetChild(0).name : "-"))));
		rifle.Shoot(device.GetComponent<GameShoot>().fireSpeed);
		// Prints 1 if any object named "BulletCase(Clone)" exists after the shot, and 0 if not.
		Console.WriteLine("shot: rifle " + RifleLine(rifle) + ", cases dropped: " + (GameObject.Find("BulletCase(Clone)") != null ? 1 : 0));
		Frames(7);
		Console.WriteLine("after the shot window: rifle " + RifleLine(rifle));

		Console.WriteLine("scope " + device.state + ", battery " + device.counterMesh.text);
		// The first click turns the scope on, and the second click at the end turns it off again.
		device.actionButtons.hideButton.SimulateClick();
		Frames(21);
		Console.WriteLine("scope " + device.state + ", noise " + device.noiseEffect.gameObject.activeSelf + ", skybox " + (RenderSettings.skybox != null) + ", ambient " + RenderSettings.ambientLight);
		Frames(30);
		// Waits for the client's SendIRWorkTime request before the battery text and the enemy
		// materials are read.
		server.WaitForRequest("SendIRWorkTime");
		Console.WriteLine("after 3 s: battery " + device.counterMesh.text + ", enemies: " + string.Join(", ", device.spawnPoints.GetEnemies().ConvertAll(e => "team " + e.team + " " + e.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial.name)));
		device.actionButtons.hideButton.SimulateClick();
		Frames(21);
		Console.WriteLine("scope " + device.state + ", battery " + device.counterMesh.text + ", skybox " + (RenderSettings.skybox != null) + ", sounds: " + string.Join(", ", Sounds.game.played));
	}

	private static string RifleLine(WeaponAnimationControl rifle)
	{
		// Joins the animation state, the ammo count and the current rifle's name into one line.
		return rifle.state + ", ammo " + rifle.ammoCount + " (" + rifle.currentRifle.name + ")";
	}
}
