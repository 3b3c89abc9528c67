using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The map select menu of the menu scene: one MenuMapsScroll per battle mode with its map
// templates, the icon downloaders and the icon bundles the content server holds.
public static partial class Scenes
{
	// Distance between two map templates; a map away from the centre is drawn at 0.8 scale.
	public const float MapSpacing = 100f;

	// The coop templates' maps, in the order the scroll gives the templates their names.
	private static readonly string[] s_CoopMaps = { "Map04", "Map01", "Map05", "Map03", "Map02" };

	// The downloaders of the menu scene, and on the content server one blank icon (named after its
	// map or territory) per bundle "mapicons/<map>" and "territoryicons/<territory>".
	public static void BuildMapIcons(string[] maps, string[] territories)
	{
		foreach (string map in maps)
		{
			ContentServer.Register("mapicons/" + map.ToLower(), Icon(map));
		}
		foreach (string territory in territories)
		{
			ContentServer.Register("territoryicons/" + territory.ToLower(), Icon(territory));
		}
		Host.Prefab<MapIconDownloader>("MapIconDownloader");
		Host.Prefab<TerritoryIconDownloader>("TerritoryIconDownloader");
	}

	private static Texture2D Icon(string name)
	{
		Texture2D icon = new Texture2D(256, 128);
		icon.name = name;
		return icon;
	}

	// One map scroll of the mode with count map templates under its maps parent, one spacing apart;
	// the first, named firstmapname, has the centred look. Coop templates carry the play button of
	// their map; the quest reward group holds a Dollars and a Crystals reward.
	public static MenuMapsScroll BuildMapsScroll(SniperArena.BattleMode mode, int count)
	{
		if (tk2dCamera.Instance == null)
		{
			Host.Prefab<tk2dCamera>("tk2dCamera");
		}
		return Host.Prefab<MenuMapsScroll>("Maps" + mode, false, delegate(MenuMapsScroll scroll)
		{
			scroll.type = mode;
			scroll.gameObject.AddComponent<tk2dUIItem>();
			foreach (GameObject button in new GameObject[] { scroll.betButton, scroll.betMaxButton, scroll.checkInButton, scroll.payFineButton })
			{
				button.AddComponent<tk2dUIItem>();
			}
			foreach (string reward in new string[] { "Dollars", "Crystals" })
			{
				Host.Prefab<RewardPair>(reward).transform.parent = scroll.questRewardGroup;
			}
			for (int i = 0; i < count; i++)
			{
				MenuMapElement map = Host.Prefab<MenuMapElement>(i == 0 ? scroll.firstmapname : "Map" + i);
				map.transform.parent = scroll.mapsParent;
				map.transform.localPosition = new Vector3(0f, -i * MapSpacing, 0f);
				map.transform.localScale = i == 0 ? Vector3.one : new Vector3(0.8f, 0.8f, 1f);
				map.darkerFull.color = new Color(0f, 0f, 0f, i == 0 ? 0f : 0.5f);
				if (mode == SniperArena.BattleMode.Coop)
				{
					map.playButton.AddComponent<tk2dUIItem>();
					map.playButton.AddComponent<LoadGameButton>().map = (SniperArena.GameNames)Enum.Parse(typeof(SniperArena.GameNames), s_CoopMaps[i % s_CoopMaps.Length]);
				}
				scroll.maps.Add(map.transform);
			}
		});
	}

	// The YesNoDialog prefab's cancel button gets its label (a localized text mesh), once.
	public static void LabelYesNoCancel()
	{
		YesNoDialog yesNo = dialogCamera.dialogPrefabs.Find((GameObject p) => p.name == "YesNoDialog").GetComponent<YesNoDialog>();
		if (yesNo.cancelbutton.GetComponentInChildren<LocalizationTextMesh>() == null)
		{
			Host.Prefab<tk2dTextMesh>("Label", true, (tk2dTextMesh t) => t.gameObject.AddComponent<LocalizationTextMesh>()).transform.parent = yesNo.cancelbutton.transform;
		}
	}

	// The maps top to bottom as the screen shows them, one a line: "*" marks the one at the centre;
	// each with its map (play button's map, territory or map name), icon and texts.
	public static string MapsScreen(MenuMapsScroll scroll)
	{
		MenuMapElement[] maps = scroll.mapsParent.GetComponentsInChildren<MenuMapElement>();
		Array.Sort(maps, (MenuMapElement a, MenuMapElement b) => b.transform.position.y.CompareTo(a.transform.position.y));
		string screen = string.Empty;
		foreach (MenuMapElement map in maps)
		{
			LoadGameButton play = map.GetComponentInChildren<LoadGameButton>();
			tk2dSprite icon = map.transform.Find("SpriteFromTexture") != null ? map.transform.Find("SpriteFromTexture").GetComponent<tk2dSprite>() : null;
			screen += (IsCentred(scroll, map) ? "*" : "")
				+ (play != null ? play.map.ToString() : map.territory_id > 0 ? "T" + map.territory_id : map.map_name)
				+ (icon != null ? " icon=" + icon.CurrentSpriteName : "") + (Texts(map.gameObject).Length > 0 ? " " + Texts(map.gameObject) : "") + "\n";
		}
		return screen;
	}

	public static bool IsCentred(MenuMapsScroll scroll, MenuMapElement map)
	{
		return Mathf.Abs(map.transform.position.y - scroll.center.position.y) < 1f;
	}

	// The play button of the scroll's centred map.
	public static tk2dUIItem CentredPlayButton(MenuMapsScroll scroll)
	{
		MenuMapElement centred = Array.Find(scroll.mapsParent.GetComponentsInChildren<MenuMapElement>(), (MenuMapElement map) => IsCentred(scroll, map));
		return centred.GetComponentInChildren<LoadGameButton>().GetComponent<tk2dUIItem>();
	}

	// The map select menu for a squad member on a day with a coop quest, eleven territories at war
	// (the bid buttons need more than 20 carousel slots) and a tournament; prints each scroll's
	// centred map and panel texts, places a max bid on the centred territory and plays the centred
	// coop map.
	public static void RunMaps()
	{
		Connect();
		BuildDialogCamera();
		string[] territories = { "T1", "T2", "T3", "T4", "T5", "T6", "T7", "T8", "T9", "T10", "T11" };
		BuildMapIcons(new string[] { "Map01", "Map02", "Map03", "Map04", "Map05", "Maptournament" }, territories);
		ServerData.daily_quests["Map04"] = new DailyQuest { name = "Headshots", progress = 2, amount = 5, reward_type = "Crystals", reward_amount = 30 };
		ServerData.tournament_schedule.AddRange(new int[] { 1000, 1900 });
		Tournament.season_end = 1;
		SAUser.squad_id = 7;
		SAUser.squad = new Squad { id = 7 };
		SAUser.squad.members.Add(new SquadMember { user_id = (int)SAUser.USER_DB_ID, status = ServerData.TERRITORY_BID_MIN_STATUS });
		for (int id = 1; id <= territories.Length; id++)
		{
			War.territories[id] = new WarTerritory { name = territories[id - 1], owner_squad_name = "Owls", days_owned = id, income = 100 * id, min_bid = 50, bid_up = 120, max_cups = 100 };
		}
		MenuMapsScroll[] scrolls = { BuildMapsScroll(SniperArena.BattleMode.Coop, 5), BuildMapsScroll(SniperArena.BattleMode.SquadWar, territories.Length), BuildMapsScroll(SniperArena.BattleMode.SquadTournament, 2) };
		Money.Cry = 300;
		FramesUntil(() => ContentServer.Requests.Count == 17 && ContentServer.Requests.TrueForAll((ContentRequest r) => r.isDone));
		Frames(2);
		foreach (MenuMapsScroll scroll in scrolls)
		{
			string panel = string.Empty;
			foreach (Transform part in scroll.transform)
			{
				if (part != scroll.mapsParent && Texts(part.gameObject).Length > 0)
				{
					panel += " | " + Texts(part.gameObject);
				}
			}
			string[] maps = MapsScreen(scroll).TrimEnd('\n').Split('\n');
			Console.WriteLine(scroll.name + ": " + maps.Length + " maps, centred " + Array.Find(maps, (string m) => m.StartsWith("*")).Substring(1) + panel);
		}
		scrolls[1].betMaxButton.GetComponent<tk2dUIItem>().SimulateClick();
		Frames(5);
		TerritoryBidDialog bid = UnityEngine.Object.FindObjectOfType<TerritoryBidDialog>();
		Console.WriteLine("max bid: " + string.Join(" / ", ShownDialogs()) + " | prefilled " + bid.crystalsInput.Text + ", typed 150");
		bid.crystalsInput.Text = "150";
		bid.button.SimulateClick();
		Frames(5);
		server.WaitForRequest("WarBidUp");
		CentredPlayButton(scrolls[0]).SimulateClick();
		Console.WriteLine("play: map set " + SniperArena.gametoload + ", scene loading " + SceneManager.loadingScene);
		Frames(1);
	}
}
