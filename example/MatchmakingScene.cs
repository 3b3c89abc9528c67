using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
	public static Weapon mmWeapon;
	public static Helmet mmHelmet;
	// The camo textures the menu left in the active weapon's camo bundle: m21_Desert, m21_Forest, m21_Urban.
	public static List<Texture2D> menuCamo;

	// The matchmaking scene as the menu leaves it for a battle on the map: the kept server link, the
	// active rifle "M21" with its chosen camo "Forest" (second of three in its camo bundle), a helmet
	// without aero tuning, the content server's bundles and the Matchmaking object with its loaders.
	public static Matchmaking BuildMatchmaking(SniperArena.GameNames map = SniperArena.GameNames.Map04)
	{
		Connect();
		SniperArena.gametoload = map;
		SniperArena.battle_mode = 0;
		Sounds.menu.sounds = new List<AudioClip> { new AudioClip { name = "menu_music" } };
		Sounds.game.sounds = new List<AudioClip>();
		Sounds.weapon.sounds = new List<AudioClip>();
		Hands.hands = new Hands();
		EnemyCharacter.enemy = new EnemyCharacter();
		GameEnvironment.environmentGame = new GameEnvironment();

		mmWeapon = new Weapon { type = 3, name = "M21", camo_type = 2 };
		mmWeapon.bundleOptions.model = new GameObject("MenuRifle");
		Weapon other = new Weapon { type = 5, name = "Hunter" };
		other.bundleOptions.model = new GameObject("MenuHunter");
		Weapons.weapons = new List<Weapon> { other, mmWeapon };
		Weapons.active_type = 3;
		mmHelmet = new Helmet { type = 1 };
		mmHelmet.bundleOptions.model = new GameObject("MenuHelmet");
		Helmets.helmets = new List<Helmet> { mmHelmet };
		Helmets.active_type = 1;

		Tunings.tunings = new List<Tunings.Tuning>();
		Tunings.tuningsbundle = new List<Tunings.TuningBundle>();
		string[] camos = { "Default", "Desert", "Forest", "Urban" };
		for (int i = 0; i < camos.Length; i++)
		{
			Tunings.tunings.Add(new Tunings.Tuning { tuningGroup = Tunings.TuningGroups.WeaponCamo, itemType = 3, tuningType = i, name = camos[i] });
		}
		menuCamo = new List<Texture2D> { Tex("m21_Desert"), Tex("m21_Forest"), Tex("m21_Urban") };
		Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, 3).tex2D.AddRange(menuCamo);
		Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, 5).tex2D.Add(Tex("hunter_Desert"));

		ContentServer.Register("weaponcamo/3_2", Tex("m21_Desert"), Tex("m21_Forest"), Tex("m21_Urban"));
		ContentServer.Register("weaponcamo/3_0", Tex("m21_Default"));
		GameObject rifle = Part("M21_Body", "m21_metal", "WeaponPart");
		Part("Charger", "m21_charger", null).transform.parent = rifle.transform;
		Part("Scope", "m21_scope", null).transform.parent = rifle.transform;
		ContentServer.Register("gameweapons/m21", "w-m21", rifle);
		ContentServer.Register("hands/military", "h-military", Part("Hands_Military", "hands", null));
		ContentServer.Register("case/case", "c-case", Part("Case", "case", null));
		ContentServer.Register("enemy/enemy", "e-enemy", Part("Enemy_Lying", "enemy", null), Part("Enemy_Sit", "enemy", null), Part("Enemy_Stand", "enemy", null));
		ContentServer.Register("sounds/game_sounds", "s-game", new AudioClip { name = "shot" }, new AudioClip { name = "ir_on" });
		ContentServer.Register("sounds/weapon_sounds", "s-weapon", new AudioClip { name = "m21_reload" });
		ContentServer.Register("environment/fx_lights_game4", "env-4", Part("FX_Lights_Game4", "lights", null));
		ServerData.bundle_versions = new Dictionary<string, int>();
		foreach (SniperArena.GameNames name in Enum.GetValues(typeof(SniperArena.GameNames)))
		{
			string digits = name.ToString().Substring(3);
			ContentServer.RegisterScene("environment/level_" + digits, digits == "01" ? "Game" : "Game" + int.Parse(digits));
			ServerData.bundle_versions[name.ToString()] = 100 + int.Parse(digits);
		}

		return MatchmakingObjects();
	}

	// The scene's own objects: the downloaders and the Matchmaking with its eight bundle loaders and
	// its level loader (blank children of it).
	public static Matchmaking MatchmakingObjects()
	{
		Host.Prefab<ManifestDownloader>("ManifestDownloader");
		Host.Prefab<WeaponCamoDownloader>("WeaponCamoDownloader");
		return Host.Prefab<Matchmaking>("Matchmaking");
	}

	private static Texture2D Tex(string name)
	{
		return new Texture2D(256, 256) { name = name };
	}

	// A bundle's model: a blank asset with a renderer whose material shows the texture.
	private static GameObject Part(string name, string texture, string tag)
	{
		GameObject part = Asset<MeshRenderer>(name);
		part.GetComponent<MeshRenderer>().sharedMaterial = new Material { mainTexture = Tex(texture) };
		if (tag != null)
		{
			part.tag = tag;
		}
		return part;
	}

	// Runs frames until the condition holds, noting each loading text the screen shows in turn.
	public static List<string> LoadingTexts(Matchmaking matchmaking, Func<bool> condition, List<string> seen = null)
	{
		seen = seen ?? new List<string>();
		FramesUntil(delegate
		{
			if (matchmaking != null && !string.IsNullOrEmpty(matchmaking.loadingText.text) && (seen.Count == 0 || seen[seen.Count - 1] != matchmaking.loadingText.text))
			{
				seen.Add(matchmaking.loadingText.text);
			}
			return condition();
		});
		return seen;
	}

	// The server's answer to a room search or join, as it pushes it.
	public static void RoomAnswer(string cmd, bool success)
	{
		ISFSObject data = SFSObject.NewInstance();
		data.PutBool("success", success);
		server.Send(cmd, data);
	}

	public static bool Requested(string cmd)
	{
		return server.Requests.Exists(delegate(GameServer.Request r) { return r.Command == cmd; });
	}

	// Map04: the content downloads, the search finds no room, the client opens one, joins it and
	// the map's scene loads.
	public static void RunMatchmaking()
	{
		Matchmaking matchmaking = BuildMatchmaking();
		List<string> texts = LoadingTexts(matchmaking, delegate { return Requested("FindGameRoom"); });
		Console.WriteLine("tip: " + matchmaking.tipText.text);
		RoomAnswer("OnGameFinded", false);
		LoadingTexts(matchmaking, delegate { return Requested("CreateGameRoom"); }, texts);
		RoomAnswer("OnJoinedToGame", true);
		// The bar is read on until the scene switch destroys it with the rest of the matchmaking scene.
		tk2dUIProgressBar bar = matchmaking.progressBar;
		List<string> progress = new List<string>();
		LoadingTexts(matchmaking, delegate
		{
			string value = bar.Value.ToString("0.0");
			if (progress.Count == 0 || progress[progress.Count - 1] != value)
			{
				progress.Add(value);
			}
			return SceneManager.loadedScene != null;
		}, texts);
		Console.WriteLine("loading texts: " + string.Join(" > ", texts));
		List<string> downloads = new List<string>();
		foreach (ContentRequest request in ContentServer.Requests)
		{
			downloads.Add(request.bundle + (request.version != null ? "@" + request.version : "") + (request.error != null ? " (" + request.error + ")" : ""));
		}
		Console.WriteLine("content downloads: " + string.Join(", ", downloads));
		Console.WriteLine("progress bar: " + string.Join(" ", progress));
		Console.WriteLine("scene loaded: " + SceneManager.loadedScene + "; kept: weapon parts " + mmWeapon.bundleOptions.gameModel.Count
			+ ", hands " + Hands.hands.model.name + ", map " + GameEnvironment.environmentGame.mapPrefab.name);
	}
}
