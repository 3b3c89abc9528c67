/*
 * Builds the menu scene's rating and mercenary screens, feeds them server-shaped answers and reads
 * back what they show. RatingData fills the static player and server data the screens read.
 * BuildRatingScreen and BuildMercScreen both go through RatingControl, which labels the tab
 * buttons and then hands the control to a callback. That callback shapes each list with
 * RatingPanel and destroys the parts that screen lacks. RatingEntry, MercEntry and ContractEntry
 * build single rows, and SendList wraps them under "list" and sends them as a server answer.
 * RunRating ties these together and prints the week list through Rows and Texts.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

// The rating screens of the menu scene: a MenuRatingPersonalControl with its tab buttons and one
// MenuRatingPersonal panel per list, each with its row prefabs and pinned own row.
public static partial class Scenes
{
	// The player and the server data the rating screens read, as the login would fill them (call
	// before building a screen).
	public static void RatingData()
	{
		SAUser.USER_DB_ID = 77;
		SAUser.PLAYER_NAME = "ME";
		SAUser.flag_id = 1;
		SAUser.flag_region_id = 2;
		SAUser.league = 1;
		// Four zeroed cup counters.
		SAUser.cups = new int[4];
		SAUser.squad = null;
		War.server_time_delta = 0;
		SAUser.is_employer = false;
		SAUser.friends_updated = 0;
		Rankpoints.Value = 1200;
		Money.Cry = 0;
		ServerData.mercenary = null;
		ServerData.contract = null;
		ServerData.flagInfo = new FlagInfo[] { new FlagInfo { name = "US" }, new FlagInfo { name = "DE" }, new FlagInfo { name = "FR" } };
		// Four mercenary leagues, one per league panel that BuildMercScreen creates, with contract
		// limits 5, 4, 3 and 2 by index.
		ServerData.merc_leagues = new MercLeague[] { new MercLeague { max_contracts = 5 }, new MercLeague { max_contracts = 4 }, new MercLeague { max_contracts = 3 }, new MercLeague { max_contracts = 2 } };
		ServerData.LEAGUE_1_RANKPOINTS = 50000;
		ServerData.LEAGUE_2_RANKPOINTS = 150000;
		ServerData.LEAGUE_3_RANKPOINTS = 1500000;
		ServerData.MERC_BLACK_MARK_REMOVE = 30;
		ServerData.CUP_1_COUNT = 10;
		ServerData.t_season_end = 0;
		// Every reward slot gets two places, scaled by its index: slot 0 pays 100 and 50, slot 2
		// pays 300 and 150.
		for (int i = 0; i < ServerData.rating_rewards.Length; i++)
		{
			ServerData.rating_rewards[i] = new List<RatingReward> { new RatingReward { place = 1, reward = 100 * (i + 1) }, new RatingReward { place = 2, reward = 50 * (i + 1) } };
		}
		Shop.avatars = new List<ShopItem> { new ShopItem { name = "Avatar0" }, new ShopItem { name = "Avatar1" } };
		Shop.emblems = new List<ShopItem> { new ShopItem { name = "Emblem0" }, new ShopItem { name = "Emblem1" } };
		Contracts.Set(null);
	}

	// The personal rating screen (week open): week, royal, all time, league, region and cup lists,
	// with the league names, the reward table and the countdowns.
	public static MenuRatingPersonalControl BuildRatingScreen()
	{
		// The server link, dialog camera, GUI camera and navigator are built before the control
		// prefab, so they exist when the control runs its first frame.
		BuildMenuBase();
		return RatingControl("Personal", delegate(MenuRatingPersonalControl c)
		{
			// Only the week list starts active; the other lists are built but hidden until their
			// tab is used.
			RatingPanel(c.weekRating, MenuRatingPersonal.Type.personal, MenuRatingPersonal.Areas.week, true);
			RatingPanel(c.weekRoyalrating, MenuRatingPersonal.Type.personal, MenuRatingPersonal.Areas.weekRoyal, false);
			RatingPanel(c.alltimerating, MenuRatingPersonal.Type.personal, MenuRatingPersonal.Areas.alltime, false);
			RatingPanel(c.leaguerating, MenuRatingPersonal.Type.personal, MenuRatingPersonal.Areas.league, false);
			RatingPanel(c.regionrating, MenuRatingPersonal.Type.personal, MenuRatingPersonal.Areas.region, false);
			RatingPanel(c.flagrating, MenuRatingPersonal.Type.personal, MenuRatingPersonal.Areas.flag, false);
			// The tournament list is the one personal-screen list that uses the squad type.
			RatingPanel(c.TournamentRating, MenuRatingPersonal.Type.squad, MenuRatingPersonal.Areas.tournament, false);
			Drop(c.joinMercBtn, c.mercLeagueTabsBtn, c.MyMercsBtn, c.MyContractsBtn, c.FishingMercsBtn, c.mercLeagueTabs.transform, c.FishingMercsContent.transform);
			// The fields are nulled so the control keeps no references to the objects Drop has
			// just destroyed.
			c.joinMercBtn = c.mercLeagueTabsBtn = c.MyMercsBtn = c.MyContractsBtn = c.FishingMercsBtn = null;
			c.mercLeagueTabs = c.FishingMercsContent = null;
		});
	}

	// The mercenary screen (top 100 open): the league tabs with four league lists, my mercenaries,
	// my contracts, the hiring tab and the join button.
	public static MenuRatingPersonalControl BuildMercScreen()
	{
		BuildMenuBase();
		Host.Prefab<NicknameDialogControl>("NicknameDialogControl");
		return RatingControl("Mercenary", delegate(MenuRatingPersonalControl c)
		{
			// The week, royal and all-time slots are reused for the top-100, my-mercenaries and
			// contracts lists.
			RatingPanel(c.weekRating, MenuRatingPersonal.Type.mercenary, MenuRatingPersonal.Areas.mercTop100, true);
			RatingPanel(c.weekRoyalrating, MenuRatingPersonal.Type.mercenary, MenuRatingPersonal.Areas.myMercs, false);
			RatingPanel(c.alltimerating, MenuRatingPersonal.Type.mercenary, MenuRatingPersonal.Areas.contracts, false);
			c.mercLeagueTabs.name = "Merc_LeagueTabs";
			c.mercLeagueTabs.AddComponent<MercLeagueTabs>();
			c.mercLeagueTabs.SetActive(false);
			c.FishingMercsContent.SetActive(false);
			for (int i = 0; i < 4; i++)
			{
				// Each league panel is parented under the league tabs; for example, i = 2 gives
				// "MercLeague3" with area mercLeague1 + 2, and only the first league starts open.
				MenuRatingPersonal league = Host.Prefab<MenuRatingPersonal>("MercLeague" + (i + 1), false, delegate(MenuRatingPersonal p)
				{
					p.transform.parent = c.mercLeagueTabs.transform;
				});
				// Adding i to mercLeague1 relies on the four league areas being consecutive enum
				// values.
				RatingPanel(league, MenuRatingPersonal.Type.mercenary, MenuRatingPersonal.Areas.mercLeague1 + i, i == 0);
			}
			Drop(c.alltimebtn, c.leaguebtn, c.regionbtn, c.flagbtn, c.TournamentBtn, c.weekRoyalbtn, c.leaguerating, c.regionrating, c.flagrating, c.TournamentRating);
			c.alltimebtn = c.leaguebtn = c.regionbtn = c.flagbtn = c.TournamentBtn = c.weekRoyalbtn = null;
			c.leaguerating = c.regionrating = c.flagrating = c.TournamentRating = null;
		});
	}

	/// <summary>
	/// Labels every tab button with its own name so Texts can report tabs, then adds "Place0",
	/// "Place1", "Reward0" and "Reward1" labels. The per-screen callback runs last.
	/// </summary>
	private static MenuRatingPersonalControl RatingControl(string name, Action<MenuRatingPersonalControl> panels)
	{
		MenuRatingPersonalControl control = Host.Prefab<MenuRatingPersonalControl>(name, false, delegate(MenuRatingPersonalControl c)
		{
			c.downColor = Color.yellow;
			c.releaseColor = Color.white;
			// All twelve button fields must still be set here, or the loop throws. The callback
			// that drops and nulls some of them runs only afterwards.
			foreach (tk2dUIItem button in new tk2dUIItem[] { c.weekbtn, c.weekRoyalbtn, c.alltimebtn, c.leaguebtn, c.regionbtn, c.flagbtn, c.TournamentBtn, c.joinMercBtn, c.mercLeagueTabsBtn, c.MyMercsBtn, c.MyContractsBtn, c.FishingMercsBtn })
			{
				Label(button.transform, "Label").text = button.name;
			}
			c.ratingPosition = Labels(c.transform, "Place", 2);
			c.ratingReward = Labels(c.transform, "Reward", 2);
			panels(c);
		});
		// One frame lets the control run its start-up before callers read it.
		Frames(1);
		return control;
	}

	// Removes what a screen's prefab does not have.
	private static void Drop(params Component[] parts)
	{
		foreach (Component part in parts)
		{
			// DestroyImmediate removes the object at once rather than at the end of the frame, so
			// the screen never sees the dropped parts.
			UnityEngine.Object.DestroyImmediate(part.gameObject);
		}
	}

	private static tk2dTextMesh Label(Transform parent, string name)
	{
		// The text starts empty, so Texts skips the label until something writes to it.
		tk2dTextMesh label = new GameObject(name).AddComponent<tk2dTextMesh>();
		label.transform.parent = parent;
		return label;
	}

	private static tk2dTextMesh[] Labels(Transform parent, string name, int count)
	{
		tk2dTextMesh[] labels = new tk2dTextMesh[count];
		for (int i = 0; i < count; i++)
		{
			// Each label's name gets its index appended, for example "Place0" and "Place1".
			labels[i] = Label(parent, name + i);
		}
		return labels;
	}

	// A list panel with its three row prefabs; the pinned rows are shaped like the prefabs.
	public static MenuRatingPersonal RatingPanel(MenuRatingPersonal panel, MenuRatingPersonal.Type type, MenuRatingPersonal.Areas area, bool open)
	{
		panel.type = type;
		panel.area = area;
		// Every call creates fresh row prefabs, so each panel owns its own three.
		panel.ratingrowprefab = Host.Prefab<RatingPlayerRow>("RatingRow", true, PlayerRow).gameObject;
		panel.cupratingrowprefab = Host.Prefab<RatingCupRow>("RatingCupRow", true, CupRow).gameObject;
		panel.squadratingrowprefab = Host.Prefab<RatingSquadRow>("RatingSquadRow", true, SquadRow).gameObject;
		// The pinned own rows are shaped by the same builders as the prefabs, so both have
		// matching child layouts.
		PlayerRow(panel.myrating);
		CupRow(panel.myratingcup);
		SquadRow(panel.myratingsquad);
		panel.gameObject.SetActive(open);
		return panel;
	}

	// The cup block holds its icon, count and medal, the progress block the contract button; the
	// optional parts start hidden.
	private static void PlayerRow(RatingPlayerRow row)
	{
		Under(row.cup, row.cupIcon, row.cupValue, row.veteran);
		Under(row.cost, row.costValue, row.costIcon.transform);
		Under(row.progress, row.progressBar);
		row.progress.AddComponent<tk2dUIItem>();
		row.timeBtn.AddComponent<tk2dUIItem>();
		// The contract button is named "ContractBtn" and sits under the progress block, which is
		// where RowContractButton looks for it; it is given the row so a tap acts on that row.
		ContractButton(row.progress.transform, row);
		// Hiding comes after the parenting, so hidden blocks keep their children and can be shown
		// whole later.
		Hide(row.cup, row.veteran.gameObject, row.cost, row.progress, row.timeBtn, row.contracts.gameObject, row.statusIсon.gameObject);
	}

	private static void CupRow(RatingCupRow row)
	{
		Under(row.cup1, row.cup1Icon, row.cup1Value);
		Under(row.cup2, row.cup2Icon, row.cup2Value);
		Under(row.playerData.gameObject, row.flagicon, row.flagname);
		row.BlackBG.AddComponent<tk2dSlicedSprite>();
		row.fill.AddComponent<tk2dSlicedSprite>();
		Hide(row.cup1, row.cup2, row.fill, row.BlackBG);
	}

	private static void SquadRow(RatingSquadRow row)
	{
		Under(row.cup, row.cupIcon, row.cupValue);
		Hide(row.cup, row.squadStatus.gameObject);
	}

	private static void Under(GameObject parent, params Component[] parts)
	{
		foreach (Component part in parts)
		{
			part.transform.parent = parent.transform;
		}
	}

	private static void Hide(params GameObject[] objects)
	{
		foreach (GameObject go in objects)
		{
			go.SetActive(false);
		}
	}

	// One row of a player rating answer, with every key the list reads.
	public static ISFSObject RatingEntry(int position, string nickname, long rp, long userdbid, int flag = 0)
	{
		ISFSObject entry = SFSObject.NewInstance();
		entry.PutInt("position", position);
		entry.PutUtfString("nickname", nickname);
		entry.PutLong("rp", rp);
		// The same value is written under both "rp" and "rpi".
		entry.PutLong("rpi", rp);
		entry.PutLong("userdbid", userdbid);
		entry.PutInt("flag", flag);
		entry.PutUtfString("squad_name", "");
		entry.PutBool("i_m", false);
		// These keys get zero so that every key the list reads is present.
		foreach (string key in new string[] { "ml", "avatar_id", "goose", "cup_1", "cup_3", "cup_3_counter", "cup_5" })
		{
			entry.PutInt(key, 0);
		}
		return entry;
	}

	// One row of a mercenary rating answer.
	public static ISFSObject MercEntry(int userId, string name, int league, int completed, int seconds, bool active)
	{
		ISFSObject entry = SFSObject.NewInstance();
		entry.PutInt("user_id", userId);
		entry.PutUtfString("name", name);
		entry.PutUtfString("squad_name", "");
		entry.PutInt("league", league);
		entry.PutInt("week_contracts_completed", completed);
		entry.PutInt("week_contracts_time", seconds);
		entry.PutBool("is_active", active);
		// Every mercenary row carries 1000 rating points, flag 0, avatar 0 and goose 0.
		entry.PutLong("rp", 1000);
		entry.PutInt("flag_id", 0);
		entry.PutInt("avatar_id", 0);
		entry.PutInt("goose", 0);
		return entry;
	}

	// A contract as the server sends it; the times are Unix seconds.
	public static ISFSObject ContractEntry(int id, int mercId, int cost, int result, int progress, int goal, int start, int end)
	{
		ISFSObject entry = SFSObject.NewInstance();
		entry.PutInt("id", id);
		entry.PutInt("merc_id", mercId);
		// The employer is derived from the contract id: contract 12 gets employer 82, named
		// "Boss12".
		entry.PutInt("employer_id", 70 + id);
		entry.PutUtfString("employer_name", "Boss" + id);
		entry.PutInt("cost", cost);
		entry.PutInt("commission", 10);
		entry.PutInt("result", result);
		entry.PutInt("progress", progress);
		entry.PutInt("goal", goal);
		entry.PutInt("start", start);
		entry.PutInt("end", end);
		return entry;
	}

	// The server's answer to a list request: the entries under "list" (and the list type, if any).
	public static void SendList(string command, int type, params ISFSObject[] entries)
	{
		ISFSObject answer = SFSObject.NewInstance();
		// A negative type leaves the "type" key out entirely, as MercScene's call with -1 does.
		if (type >= 0)
		{
			answer.PutInt("type", type);
		}
		ISFSArray list = SFSArray.NewInstance();
		foreach (ISFSObject entry in entries)
		{
			list.AddSFSObject(entry);
		}
		answer.PutSFSArray("list", list);
		server.Send(command, answer);
	}

	// The rows a panel shows, top to bottom.
	public static List<GameObject> Rows(MenuRatingPersonal panel)
	{
		List<GameObject> rows = new List<GameObject>();
		// Enumerating a Transform yields only its direct children, in sibling order, so nested
		// objects inside a row are not counted as rows.
		foreach (Transform row in panel.scroll.contentContainer.transform)
		{
			rows.Add(row.gameObject);
		}
		return rows;
	}

	// The week list: the server answers with the top players and the player's own entry last.
	public static void RunRating()
	{
		RatingData();
		MenuRatingPersonalControl screen = BuildRatingScreen();
		// The answer is sent only after the screen has made its request.
		FramesUntil(() => server.Requests.Exists(r => r.Command == "GetRatings"));
		List<ISFSObject> entries = new List<ISFSObject>();
		for (int i = 1; i <= 6; i++)
		{
			// Positions 1 to 5 are other snipers; position 6 is the player (name "ME", id 77),
			// with points 9000 - 6 * 100 = 8400. Flags cycle with i % 3, giving 1, 2, 0, 1, 2, 0.
			entries.Add(RatingEntry(i, i == 6 ? SAUser.PLAYER_NAME : "Sniper" + i, 9000 - i * 100, i == 6 ? SAUser.USER_DB_ID : i, i % 3));
		}
		// A second copy of the player's entry is appended last, this time with flag 1.
		entries.Add(RatingEntry(6, SAUser.PLAYER_NAME, 8400, SAUser.USER_DB_ID, 1));
		SendList("GetRatings", 2, entries.ToArray());
		// Waits for the first rows to appear, then runs two more frames before the rows are read.
		FramesUntil(() => Rows(screen.weekRating).Count > 0);
		Frames(2);
		foreach (GameObject row in Rows(screen.weekRating))
		{
			Console.WriteLine("row " + Texts(row));
		}
		Console.WriteLine("pinned " + (screen.weekRating.myrating.gameObject.activeSelf ? "shown" : "hidden") + ": " + Texts(screen.weekRating.myrating.gameObject));
		Console.WriteLine("week tab: " + Texts(screen.weekbtn.gameObject) + " | " + Texts(screen.weektimer.gameObject) + " | league " + screen.leagueName.text + ", next " + screen.nextLeagueScore.text);
	}
}
