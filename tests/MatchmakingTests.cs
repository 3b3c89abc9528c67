/*
 * Runs the matchmaking scene for a given map and checks the chain it goes through: bundle
 * downloads with their versions, loading texts and tip, the room search or creation with the
 * server, and the scene load. Download returns the first recorded content request for a bundle
 * path, and MainTex reads a renderer's main texture. The tests steer the chain by changing the
 * matchmaking weapon, helmet, tunings or battle mode right after building it, then wait frames for
 * a server request or a loaded scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchmakingTests
{
	private static ContentRequest Download(string bundle)
	{
		return ContentServer.Requests.Find(delegate(ContentRequest r) { return r.bundle == bundle; });
	}

	private static Texture MainTex(GameObject go)
	{
		return go.GetComponent<Renderer>().material.GetTexture("_MainTex");
	}

	[Fact]
	public void ChainDownloadsTheContentFindsARoomAndLoadsTheMap()
	{
		Scenes.Begin();
		Matchmaking matchmaking = Scenes.BuildMatchmaking(SniperArena.GameNames.Map04);
		// Collects the loading texts shown until the room search is sent.
		List<string> texts = Scenes.LoadingTexts(matchmaking, delegate { return Scenes.Requested("FindGameRoom"); });
		Assert.Equal(new[] { "Loading camo...", "Loading weapon...", "Loading camo...", "Loading hands...", "Loading case...", "Loading enemies...",
			"Loading sounds...", "Loading weapon sounds...", "Loading map..." }, texts);
		List<string> tips = new List<string>();
		// Tips are numbered from LOADINGTIP_1 until a key is missing; the shown tip must be one of
		// them.
		for (int i = 1; Localization.GetWordUnsafe("LOADINGTIP_" + i) != null; i++)
		{
			tips.Add(Localization.GetTranslationForWord(Localization.GetWord("LOADINGTIP_" + i)));
		}
		Assert.Contains(matchmaking.tipText.text, tips);
		Assert.Equal("w-m21", Download("gameweapons/m21").version);
		Assert.Equal("e-enemy", Download("enemy/enemy").version);
		Assert.Equal("env-4", Download("environment/fx_lights_game4").version);
		// Map04's level bundle is never requested, unlike Map02's and Map08's below.
		Assert.Null(Download("environment/level_04"));
		Assert.Equal("FindGameRoom(map=Map04, battle_mode=0)", Scenes.server.WaitForRequest("FindGameRoom").ToString());

		// No room: the client opens one; a failed join searches again; a join loads the map.
		Scenes.RoomAnswer("OnGameFinded", false);
		Assert.True(Scenes.FramesUntil(delegate { return Scenes.Requested("CreateGameRoom"); }));
		Assert.Equal("CreateGameRoom(map=Map04, battle_mode=0)", Scenes.server.WaitForRequest("CreateGameRoom").ToString());
		Scenes.RoomAnswer("OnJoinedToGame", false);
		// The failed join sends a second FindGameRoom and loads no scene.
		Assert.True(Scenes.FramesUntil(delegate { return Scenes.server.Requests.FindAll(r => r.Command == "FindGameRoom").Count == 2; }));
		Assert.Null(SceneManager.loadingScene);
		tk2dUIProgressBar bar = matchmaking.progressBar;
		Scenes.RoomAnswer("OnJoinedToGame", true);
		Assert.Contains("Loading game...", Scenes.LoadingTexts(matchmaking, delegate { return SceneManager.loadedScene != null; }));
		Assert.Equal("Game4", SceneManager.loadedScene);
		// The bar stands at 0.9 once Game4 is loaded, and the matchmaking object is gone with the
		// old scene.
		Assert.Equal(0.9f, bar.Value, 3);
		Assert.True(matchmaking == null);

		// What the map needs is kept across the scene change, hidden.
		GameObject rifle = Scenes.mmWeapon.bundleOptions.gameModel[0];
		Assert.True(rifle != null && !rifle.activeSelf);
		Assert.Equal("Hands_Military(Clone)", Hands.hands.model.name);
		Assert.Equal("Case(Clone)", Scenes.mmWeapon.bundleOptions.caseModel.name);
		Assert.False(Hands.hands.model.activeSelf);
		Assert.StartsWith("Enemy_Lying", EnemyCharacter.enemy.lyingPrefab.name);
		Assert.StartsWith("Enemy_Sit", EnemyCharacter.enemy.sitPrefab.name);
		Assert.StartsWith("Enemy_Stand", EnemyCharacter.enemy.standPrefab.name);
		Assert.True(EnemyCharacter.enemy.standPrefab != null);
		Assert.Equal("FX_Lights_Game4(Clone)", GameEnvironment.environmentGame.mapPrefab.name);
		// Two game sounds, and the weapon's reload sound first.
		Assert.Equal(2, Sounds.game.sounds.Count);
		Assert.Equal("m21_reload", Sounds.weapon.sounds[0].name);
	}

	[Fact]
	public void NewGameAndJokerHelmetsOpenARoomInsteadOfSearching()
	{
		// Each pass restarts the scenes; a helmet aero tuning with either special value opens a
		// room without searching.
		foreach (string special in new[] { "NEW_GAME", "JOKER" })
		{
			Scenes.Begin();
			Matchmaking matchmaking = Scenes.BuildMatchmaking(SniperArena.GameNames.Map02);
			// aero_type 2 matches the tuning added next: group HelmetAero, item 1, type 2.
			Scenes.mmHelmet.aero_type = 2;
			Tunings.tunings.Add(new Tunings.Tuning { tuningGroup = Tunings.TuningGroups.HelmetAero, itemType = 1, tuningType = 2, special = special });
			Assert.True(Scenes.FramesUntil(delegate { return Scenes.Requested("CreateGameRoom"); }));
			Assert.Equal("CreateGameRoom(map=Map02, battle_mode=0)", Scenes.server.Requests[Scenes.server.Requests.Count - 1].ToString());
			Assert.False(Scenes.Requested("FindGameRoom"));
			// Map02's scene was not loadable: its level bundle came first, at the server's version.
			ContentRequest level = Download("environment/level_02");
			Assert.Equal("102", level.version);
			Assert.Equal("/index/getgameenvironment", level.action);
			Scenes.RoomAnswer("OnJoinedToGame", true);
			Assert.True(Scenes.FramesUntil(delegate { return SceneManager.loadedScene == "Game2"; }));
		}
	}

	[Fact]
	public void SquadModesLoadStraightAwayAndLeaveForTheMenuOnAFailedJoin()
	{
		Scenes.Begin();
		Scenes.BuildMatchmaking(SniperArena.GameNames.Map08);
		// battle_mode 2 skips the room search and loads Game8 once level_08 has been downloaded.
		SniperArena.battle_mode = 2;
		Assert.True(Scenes.FramesUntil(delegate { return SceneManager.loadedScene == "Game8"; }));
		Assert.NotNull(Download("environment/level_08"));

		// The level is loadable now: a second matchmaking skips its bundle.
		SniperArena.battle_mode = 3;
		Matchmaking again = Scenes.MatchmakingObjects();
		Assert.True(Scenes.FramesUntil(delegate { return again == null; }));
		Assert.Equal("Game8", SceneManager.loadedScene);
		// level_08 was requested only once across both runs.
		Assert.Single(ContentServer.Requests.FindAll(r => r.bundle == "environment/level_08"));
		Assert.False(Scenes.Requested("FindGameRoom") || Scenes.Requested("CreateGameRoom"));

		Scenes.MatchmakingObjects();
		// In a squad mode a failed join goes to Menu instead of searching again, and no download
		// has failed.
		Scenes.RoomAnswer("OnJoinedToGame", false);
		Assert.True(Scenes.FramesUntil(delegate { return SceneManager.loadedScene == "Menu"; }));
		Assert.True(ContentServer.Requests.TrueForAll(r => r.error == null));
	}

	[Fact]
	public void FailedDownloadAsksTheServerLinkToReloadTheApp()
	{
		Scenes.Begin();
		Scenes.BuildMatchmaking(SniperArena.GameNames.Map01);
		// The unknown weapon's bundle fails, the chain ends in Menu, and the hands are never
		// requested.
		Scenes.mmWeapon.name = "Unknown";
		Assert.True(Scenes.FramesUntil(delegate { return SceneManager.loadedScene == "Menu"; }));
		Assert.NotNull(Download("gameweapons/unknown").error);
		Assert.Null(Download("hands/military"));
	}

	[Fact]
	public void CamoWithNoTuningOrBundleStillLeadsToTheRoomSearch()
	{
		Scenes.Begin();
		Scenes.BuildMatchmaking();
		// camo_type 7 on item 3 has no bundle: the download fails, yet the chain still reaches the
		// room search.
		Scenes.mmWeapon.camo_type = 7;
		Assert.True(Scenes.FramesUntil(delegate { return Scenes.Requested("FindGameRoom"); }));
		Assert.NotNull(Download("weaponcamo/3_7").error);
	}

	[Fact]
	public void AwakeKeepsOnlyTheActiveCamoAndTheWeaponWearsIt()
	{
		Scenes.Begin();
		Scenes.BuildMatchmaking();
		List<Texture2D> camo = Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, 3).tex2D;
		// Only item 3's slot 1, the active camo, is kept; the other menu textures are destroyed,
		// so Unity's == null is true for them.
		Assert.Equal(new Texture2D[] { null, Scenes.menuCamo[1], null }, camo.GetRange(0, 3));
		Assert.True(Scenes.menuCamo[0] == null && Scenes.menuCamo[2] == null);
		// Item 5's camo list, the menu sounds and every model are emptied.
		Assert.Empty(Tunings.GetTuningBundle(Tunings.TuningGroups.WeaponCamo, 5).tex2D);
		Assert.Empty(Sounds.menu.sounds);
		Assert.True(Weapons.weapons.TrueForAll(w => w.bundleOptions.model == null) && Scenes.mmHelmet.bundleOptions.model == null);

		// The camo bundle downloaded next holds three textures, Forest second; the parts wear the kept
		// Forest, the charger its own texture.
		Assert.True(Scenes.FramesUntil(delegate { return Scenes.Requested("FindGameRoom"); }));
		GameObject rifle = Scenes.mmWeapon.bundleOptions.gameModel[0];
		Assert.Same(Scenes.menuCamo[1], MainTex(rifle));
		Assert.Same(Scenes.menuCamo[1], MainTex(rifle.transform.Find("Scope").gameObject));
		Assert.Equal("m21_charger", MainTex(rifle.transform.Find("Charger").gameObject).name);
		// The texture kept as the weapon's default is the last part's own, taken before the camo.
		Assert.Equal("m21_scope", Scenes.mmWeapon.noCamoTexture.name);
	}
}
