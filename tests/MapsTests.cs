/*
 * Exercises the map carousel in its coop, squad war and squad tournament modes against
 * Scenes.server. Begin clears the shared static data the carousel reads and makes the player
 * member 11 of squad 7 with status 2, the bidding rank set there. Each test builds the carousel,
 * then drives it by mouse drags, taps or server messages and waits frames for them to be applied.
 * Bids, ServerClock and Info each send one message and wait until a value it changes is seen, so
 * the assertions after them see that message applied.
 */
using System;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class MapsTests
{
	// An empty scene with the server link and the dialogs; the player is a squad member of bidding rank.
	private static void Begin()
	{
		Scenes.Begin();
		SniperArena.inputType = SniperArena.InputType.mouse;
		// These indices are static and outlive a test; -1 clears them.
		MenuMapsScroll.lastSelectedMapIndex = MenuMapsScroll.lastplayedid = -1;
		ServerData.map_icons.Clear();
		ServerData.daily_quests.Clear();
		ServerData.stamina_costs.Clear();
		ServerData.tournament_schedule.Clear();
		// Status 2 is the lowest rank that may bid, matching the member added below;
		// TOURNAMENT_BLOCK_REMOVE is the fine, shown as 40 in the fine test.
		ServerData.TERRITORY_BID_MIN_STATUS = 2;
		ServerData.TOURNAMENT_BLOCK_REMOVE = 40;
		War.territories.Clear();
		War.server_time_delta = 0;
		Tournament.registration = Tournament.instance_id = Tournament.winner = Tournament.last_enemy_result = Tournament.t_battles = Tournament.season_end = 0;
		Money.Cry = 0;
		SAUser.USER_DB_ID = 11;
		SAUser.squad_id = 7;
		// cup_2 is compared with a territory's cups range in the war test.
		SAUser.squad = new Squad { id = 7, cup_2 = 50 };
		SAUser.squad.members.Add(new SquadMember { user_id = 11, status = 2 });
		Scenes.Connect();
		Scenes.BuildDialogCamera();
	}

	private static DailyQuest Quest(string name, string reward)
	{
		// Progress 2 of 5, reward 30 of the given type; the carousel shows it as the name followed
		// by 2/5.
		return new DailyQuest { name = name, progress = 2, amount = 5, reward_type = reward, reward_amount = 30 };
	}

	private static void Tap(GameObject button)
	{
		button.GetComponent<tk2dUIItem>().SimulateClick();
		// 4 frames let a tap's effects, such as an opening dialog, appear.
		Scenes.Frames(4);
	}

	private static string Centred(MenuMapsScroll scroll)
	{
		// MapsScreen marks the centred map's line with a leading star; this finds that line and
		// drops the star.
		return Array.Find(Scenes.MapsScreen(scroll).Split('\n'), (string line) => line.StartsWith("*")).Substring(1);
	}

	// Holds the mouse on the scroll, moves it up by each step (px, one a frame; negative: down) and lets go.
	private static void Drag(MenuMapsScroll scroll, params float[] steps)
	{
		// Each step moves the mouse from this fixed starting point.
		Input.mousePosition = new Vector3(400f, 300f, 0f);
		scroll.GetComponent<tk2dUIItem>().SimulateDown();
		Scenes.Frames(1);
		foreach (float dy in steps)
		{
			Input.mousePosition += new Vector3(0f, dy, 0f);
			Scenes.Frames(1);
		}
		scroll.GetComponent<tk2dUIItem>().SimulateUp();
		// 40 frames let the snap after release settle.
		Scenes.Frames(40);
	}

	[Fact]
	public void CoopScrollBuildsDoubledCarouselWithIconsAndShowsCentredQuest()
	{
		Begin();
		// Six icons, including the tournament one, which the coop carousel does not list.
		Scenes.BuildMapIcons(new string[] { "Map01", "Map02", "Map03", "Map04", "Map05", "Maptournament" }, new string[0]);
		ServerData.stamina_costs["Map04"] = 6;
		ServerData.daily_quests["Map04"] = Quest("Headshots", "Crystals");
		// Coop with 5 maps: each map appears twice, ten elements, and Map04 is centred at index 4.
		MenuMapsScroll scroll = Scenes.BuildMapsScroll(SniperArena.BattleMode.Coop, 5);
		// Icons load over frames; wait until every element reports image_ok.
		Assert.True(Scenes.FramesUntil(() => Array.TrueForAll(scroll.mapsParent.GetComponentsInChildren<MenuMapElement>(), e => e.image_ok)));

		Assert.Equal("Map01 icon=Map01,Map05 icon=Map05,Map03 icon=Map03,Map02 icon=Map02,*Map04 icon=Map04,"
			+ "Map01 icon=Map01,Map05 icon=Map05,Map03 icon=Map03,Map02 icon=Map02,Map04 icon=Map04,", Scenes.MapsScreen(scroll).Replace("\n", ","));
		// Elements are built under mapsParent while maps stays empty.
		Assert.Empty(scroll.maps);
		MenuMapElement centred = scroll.mapsParent.GetComponentsInChildren<MenuMapElement>()[4];
		// Map04's stamina cost and quest come from the server data set above.
		Assert.Equal(6, centred.requiredStamina);
		Assert.Equal(0f, centred.darkerFull.color.a);
		Assert.Equal("Challenge of the day", scroll.questHeader.text);
		Assert.Equal("Headshots   2/5", scroll.questDescription.text);
		Assert.Equal("30", scroll.questRewardGroup.Find("Crystals").GetComponent<RewardPair>().amountText.text);
		// Only the Crystals reward pair is active for a crystals quest.
		Assert.False(scroll.questRewardGroup.Find("Dollars").gameObject.activeSelf);
	}

	[Fact]
	public void PlayButtonOfTheCentredMapLoadsItThroughMatchmaking()
	{
		Begin();
		// gametoload starts at Map01, and the tap replaces it with the centred Map04 before
		// Matchmaking loads.
		SniperArena.gametoload = SniperArena.GameNames.Map01;
		MenuMapsScroll scroll = Scenes.BuildMapsScroll(SniperArena.BattleMode.Coop, 5);
		Scenes.Frames(2);
		Scenes.CentredPlayButton(scroll).SimulateClick();
		Assert.Equal(SniperArena.GameNames.Map04, SniperArena.gametoload);
		Assert.Equal("Matchmaking", UnityEngine.SceneManagement.SceneManager.loadingScene);
	}

	[Fact]
	public void MouseDragScrollsAndReleaseSnapsToNearestMap()
	{
		Begin();
		ServerData.daily_quests["Map01"] = Quest("Long shots", "Dollars");
		MenuMapsScroll scroll = Scenes.BuildMapsScroll(SniperArena.BattleMode.Coop, 5);
		Scenes.Frames(2);
		Assert.Equal("Map04", Centred(scroll));
		// Map04 has no quest but Map01 does, so the header reads Map tasks complete; with no
		// quests at all it reads All daily tasks complete, as at the end.
		Assert.Equal("Map tasks complete", scroll.questHeader.text);

		// 20 px a frame moves the maps 35.2 units (2.2 x 0.8 at 960x640): past half a spacing the
		// next map is nearer the centre, and the release brings it there.
		Drag(scroll, 20f, 20f);
		Assert.Equal("Map01", Centred(scroll));
		Assert.Equal(1, MenuMapsScroll.lastSelectedMapIndex);
		Assert.Equal(MenuMapsScroll.States.idle, scroll.state);
		Assert.Equal("Long shots   2/5", scroll.questDescription.text);

		// Under half a spacing snaps back; a step over 0.8 spacing in one frame is dropped.
		Drag(scroll, -17f, 60f);
		Assert.Equal("Map01", Centred(scroll));
		// Six 20 px steps down, 6 x 35.2 = 211.2 units, carry the strip two places back, past
		// Map04 to Map02.
		Drag(scroll, -20f, -20f, -20f, -20f, -20f, -20f);
		Assert.Equal("Map02", Centred(scroll));
		ServerData.daily_quests.Clear();
		// The quests are cleared first, so this snap shows the all-complete header.
		Drag(scroll, 20f, 20f);
		Assert.Equal("Map04", Centred(scroll));
		Assert.Equal("All daily tasks complete", scroll.questHeader.text);
		Assert.False(scroll.questDescription.gameObject.activeSelf);
	}

	// Eleven territories (the bid button needs more than 20 carousel slots); T1 is centred.
	private static MenuMapsScroll BuildWar()
	{
		// Days owned come out 1, 3, 5..., income 100 per id and min cups 10 per id; max cups of
		// 100 for T1, 0 for T2 and 60 for the rest give the three forms of cups text checked
		// below.
		for (int id = 1; id <= 11; id++)
		{
			War.territories[id] = new WarTerritory { name = "T" + id, owner_squad_id = 3, owner_squad_name = "Owls", days_owned = id * 2 - 1,
				income = 100 * id, min_bid = 50, bid_up = 120, min_cups = 10 * id, max_cups = id == 1 ? 100 : id == 2 ? 0 : 60 };
		}
		MenuMapsScroll scroll = Scenes.BuildMapsScroll(SniperArena.BattleMode.SquadWar, 11);
		Scenes.Frames(2);
		return scroll;
	}

	/// <summary>
	/// Counts sends, so each Bids call carries a bid_up of 200 plus a new number and the wait can
	/// tell its own message was applied.
	/// </summary>
	private static int s_Sent;

	// The server sends T1's changed keys (string or int values) with a new bid_up, which the panel shows
	// once applied; then the max-bid button must be as expected.
	private static void Bids(MenuMapsScroll scroll, string command, bool canBid, params object[] t1)
	{
		ISFSObject item = SFSObject.NewInstance();
		item.PutInt("id", 1);
		item.PutInt("bid_up", 200 + ++s_Sent);
		Scenes.Put(item, t1);
		ISFSArray list = SFSArray.NewInstance();
		list.AddSFSObject(item);
		ISFSObject data = SFSObject.NewInstance();
		data.PutSFSArray("list", list);
		Scenes.server.Send(command, data);
		// warMaxBet shows bid_up, so seeing the new number proves this list was processed before
		// the button is checked.
		Assert.True(Scenes.FramesUntil(() => scroll.warMaxBet.text == (200 + s_Sent).ToString()));
		Assert.Equal(canBid, scroll.betMaxButton.activeSelf);
	}

	/// <summary>
	/// Sends only the server clock in a WarGetBids message and waits until the time delta changes.
	/// </summary>
	private static void ServerClock(long serverMs)
	{
		ISFSObject data = SFSObject.NewInstance();
		data.PutLong("server_time", serverMs);
		long before = War.server_time_delta;
		Scenes.server.Send("WarGetBids", data);
		Assert.True(Scenes.FramesUntil(() => War.server_time_delta != before));
	}

	[Fact]
	public void WarTerritoriesShowTheirTermsAndMaxBidFollowsTheBidRules()
	{
		Begin();
		MenuMapsScroll scroll = BuildWar();
		string screen = Scenes.MapsScreen(scroll);
		// T1's 1 day owned is singular, and its cups show as 10+.
		Assert.Contains("*T1 nameMesh=North Ridge | squadControl=Owls | squadControlTime=1 day  | income=100 | cupsReqLabel=Required | cupsReqValue=10+\n", screen);
		Assert.Contains("T2 nameMesh=Harbour | squadControl=Owls | squadControlTime=3 days  | income=200 | cupsReqLabel=Required | cupsReqValue=0\n", screen);
		Assert.Contains("T3 nameMesh=Old Town | squadControl=Owls | squadControlTime=5 days  | income=300 | cupsReqLabel=Required | cupsReqValue=30 - 60\n", screen);
		Assert.Contains("T11 nameMesh=Salt Marsh | ", screen);
		// Building the war carousel asks for the bids at once.
		Assert.NotNull(Scenes.server.WaitForRequest("WarGetBids"));
		// Before any answer the panel shows min bid 50, bid_up 120, Attack and no bidding squad.
		Assert.Equal("50 120 Attack No one", scroll.warBet.text + " " + scroll.warMaxBet.text + " " + scroll.attack_hold.text + " " + scroll.bid_squad.text);
		Assert.True(scroll.betMaxButton.activeSelf);

		// A bid by the player's own squad 7 hides the max-bid button; an outbid from squad 9 shows
		// it again.
		Bids(scroll, "WarGetBids", false, "bid_squad_id", 7, "bid_user_name", "Me");
		Assert.Equal("Your squad Bid by Me", scroll.bid_squad.text + " " + scroll.bidPlayerText.text + " " + scroll.bidPlayerValue.text);
		Bids(scroll, "OnBidOutbid", true, "bid_squad_id", 9, "bid_squad_name", "Wolves", "bid_user_name", "Grey");
		Assert.Equal("Wolves Grey", scroll.bid_squad.text + " " + scroll.bidPlayerValue.text);

		// The squad's cups count without sign and must lie in the range; no bid when allied with the
		// owner or below the bidding rank.
		SAUser.squad.cup_2 = -5;
		// cup_2 of -5 counts as 5: min 6 blocks the bid, min 5 allows it, max 4 blocks it.
		Bids(scroll, "WarGetBids", false, "min_cups", 6);
		Bids(scroll, "WarGetBids", true, "min_cups", 5);
		Bids(scroll, "WarGetBids", false, "max_cups", 4);
		// Squad 3 owns the territories, so an alliance with it blocks the bid even with the cups
		// in range.
		SAUser.squad.alliances.Add(3);
		Bids(scroll, "WarGetBids", false, "max_cups", 100);
		SAUser.squad.alliances.Clear();
		// Status 1 is below the bidding rank of 2.
		SAUser.squad.members[0].status = 1;
		Bids(scroll, "WarGetBids", false);
		SAUser.squad.members[0].status = 2;
		Bids(scroll, "WarGetBids", true);

		// T1's element is locked with no play button until an attacker is set.
		MenuMapElement t1 = scroll.mapsParent.GetComponentsInChildren<MenuMapElement>()[10];
		Assert.True(t1.lockButton.activeSelf && !t1.playButton.activeSelf);
		Bids(scroll, "WarGetBids", false, "attacker_squad_id", 9, "attacker_squad_name", "Wolves");
		Assert.Equal("Attacks Wolves", scroll.attack_hold.text + " " + scroll.bid_squad.text);
		Assert.True(!t1.lockButton.activeSelf && t1.playButton.activeSelf);

		// Each second the scroll reads the server's clock and asks for the bids at second 1 of a minute.
		long minute = Util.GetUTCUnixTimeMSecs() / 60000 * 60000;
		ServerClock(minute + 30000);
		Scenes.server.ClearRequests();
		Scenes.Frames(20);
		// While the server clock reads second 30, no bid request comes within 20 frames.
		Assert.Null(Scenes.server.WaitForRequest("WarGetBids", 300));
		ServerClock(minute + 61100);
		Scenes.Frames(11);
		Assert.NotNull(Scenes.server.WaitForRequest("WarGetBids"));
	}

	[Fact]
	public void MaxBidDialogPrefillsAndSendsValidBidsOnly()
	{
		Begin();
		// 300 crystals: the prefilled 120 is affordable, 301 is not.
		Money.Cry = 300;
		MenuMapsScroll scroll = BuildWar();
		Tap(scroll.betMaxButton);
		TerritoryBidDialog dialog = UnityEngine.Object.FindObjectOfType<TerritoryBidDialog>();
		Assert.Equal("120", dialog.crystalsInput.Text);
		Assert.Equal("50 - minimum bid | 120 - bid", dialog.crystalsMinText.text + " | " + dialog.crystalsText.text);

		// 20 is under the minimum of 50: the error shows in the dialog and nothing is sent.
		dialog.crystalsInput.Text = "20";
		dialog.button.SimulateClick();
		Assert.Equal("The bid is below the minimum.", dialog.errormesh.text);
		dialog.crystalsInput.Text = "301";
		dialog.button.SimulateClick();
		Scenes.Frames(5);
		Assert.Equal("MessageGirl02Dialog(Clone): header=Not enough money | message=You need more crystals.", Assert.Single(Scenes.ShownDialogs()));

		// Reopened, the dialog holds 120 again; sending it unchanged sends WarBidUp and the dialog
		// closes.
		Tap(scroll.betMaxButton);
		UnityEngine.Object.FindObjectOfType<TerritoryBidDialog>().button.SimulateClick();
		Assert.Equal("WarBidUp(territory_id=1, crystals=120)", Scenes.server.WaitForRequest("WarBidUp").ToString());
		Scenes.Frames(5);
		Assert.Null(UnityEngine.Object.FindObjectOfType<TerritoryBidDialog>());
	}

	/// <summary>
	/// Makes each Info call's reg_user_name unique, so the wait sees this message and not an
	/// earlier one.
	/// </summary>
	private static int s_Info;

	// The server's TournamentGetInfo answer at its clock "HH:MM" UTC with the given int fields and a
	// new signer's name, which shows when it has arrived.
	private static void Info(string time, params object[] fields)
	{
		ISFSObject data = SFSObject.NewInstance();
		// The start of today in UTC, at 86400000 ms per day, plus the parsed HH:MM.
		data.PutLong("server_time", Util.GetUTCUnixTimeMSecs() / 86400000 * 86400000 + (long)TimeSpan.Parse(time).TotalMilliseconds);
		Scenes.Put(data, fields);
		string name = "Grey" + ++s_Info;
		data.PutUtfString("reg_user_name", name);
		Scenes.server.Send("TournamentGetInfo", data);
		Assert.True(Scenes.FramesUntil(() => Tournament.reg_user_name == name));
	}

	private static MenuMapsScroll BuildTournament(params int[] schedule)
	{
		// Schedule entries are match times written as HHMM ints.
		ServerData.tournament_schedule.AddRange(schedule);
		Scenes.LabelYesNoCancel();
		MenuMapsScroll scroll = Scenes.BuildMapsScroll(SniperArena.BattleMode.SquadTournament, 2);
		Scenes.Frames(2);
		Assert.NotNull(Scenes.server.WaitForRequest("TournamentGetInfo"));
		return scroll;
	}

	/// <summary>
	/// Taps check-in and returns the match time that TournamentRegister sent.
	/// </summary>
	private static int CheckIn(MenuMapsScroll scroll)
	{
		Tap(scroll.checkInButton);
		return Scenes.server.WaitForRequest("TournamentRegister").Params.GetInt("time");
	}

	[Fact]
	public void CheckInSignsUpForTheNextMatchOfTheScheduleByServerTime()
	{
		Begin();
		MenuMapsScroll scroll = BuildTournament(1000, 1430, 1900);
		Info("14:20", "season_end", 1);
		// At 14:20 the next match is 1430.
		Assert.Equal(1430, CheckIn(scroll));
		Info("14:30");
		// At exactly 14:30 the 1430 match is no longer next, so it is 1900.
		Assert.Equal(1900, CheckIn(scroll));
		Info("09:00");
		Assert.Equal(1000, CheckIn(scroll));
		Info("23:10");
		// After the day's last match the choice wraps to the first, 1000.
		Assert.Equal(1000, CheckIn(scroll));
		ServerData.tournament_schedule.Insert(0, 30);
		Info("00:10");
		// The inserted 00:30 match is the next one at 00:10.
		Assert.Equal(30, CheckIn(scroll));
	}

	private static string Buttons(MenuMapsScroll scroll)
	{
		return (scroll.checkInButton.activeSelf ? "check-in " : "") + (scroll.payFineButton.activeSelf ? "fine" : "");
	}

	[Fact]
	public void TournamentButtonsAndTextsFollowTheStateAndTheFineIsPaidFirst()
	{
		Begin();
		MenuMapsScroll scroll = BuildTournament(1430);
		// season_end 1 lets the squad sign up: only check-in shows.
		Info("12:00", "season_end", 1);
		Assert.Equal("check-in ", Buttons(scroll));
		Assert.Equal("Your squad is not signed up.", scroll.checkInMessage.text);
		// No result (0) after some battles means the squad missed one: the fine comes first.
		Info("12:00", "t_battles", 3);
		Assert.Equal("fine", Buttons(scroll));
		Info("12:00", "last_enemy_result", 1);
		Assert.Equal("check-in ", Buttons(scroll));
		// Status 1 is below the bidding rank, so neither button shows.
		SAUser.squad.members[0].status = 1;
		Info("12:00");
		Assert.Equal("", Buttons(scroll));
		SAUser.squad.members[0].status = 2;
		// With season_end 0, both buttons and the message are empty.
		Info("12:00", "season_end", 0);
		Assert.Equal("", Buttons(scroll) + scroll.checkInMessage.text);

		Info("12:00", "season_end", 1, "registration", 1430);
		Assert.Equal("", Buttons(scroll));
		Assert.Equal("Your squad is signed up. Signed up by " + Tournament.reg_user_name, scroll.checkInMessage.text + " " + scroll.signUpText.text + " " + scroll.signUpPlayer.text);
		// Registered for 1430, the match time ends in :30.
		Assert.Contains(":30", scroll.checkInMatchTime.text);
		Info("12:00", "instance_id", 5);
		Assert.Equal("The battle has begun", scroll.checkInMessage.text + scroll.checkInMatchTime.text);
		Info("12:00", "winner", 7);
		Assert.Equal("The battle is over", scroll.checkInMessage.text);
		SAUser.squad_id = 0;
		Info("12:00");
		// With no squad the message reads No tournament now.
		Assert.Equal("No tournament now.", scroll.checkInMessage.text);

		SAUser.squad_id = 7;
		Money.Cry = 30;
		// Resets the sign-up fields while t_battles stays 3 from the earlier message, so the fine
		// button shows again.
		Info("12:00", "registration", 0, "instance_id", 0, "winner", 0, "last_enemy_result", 0);
		Tap(scroll.payFineButton);
		YesNoDialog fine = UnityEngine.Object.FindObjectOfType<YesNoDialog>();
		// The fine is 40; with 30 crystals OK opens the not-enough-money dialog and leaves the 30
		// untouched.
		Assert.Equal("40 Your squad missed a battle. Pay the fine to sign up again? WAIT",
			fine.crystalsValue.text + " " + fine.messageResources.text + " " + fine.cancelbutton.GetComponentInChildren<tk2dTextMesh>().text);
		fine.okbutton.SimulateClick();
		Scenes.Frames(5);
		Assert.Equal("MessageGirl02Dialog(Clone): header=Not enough money | message=You need more crystals.", Assert.Single(Scenes.ShownDialogs()));
		Assert.Equal(30, Money.Cry);

		Money.Cry = 100;
		Tap(scroll.payFineButton);
		UnityEngine.Object.FindObjectOfType<YesNoDialog>().okbutton.SimulateClick();
		// 100 - 40 = 60, and then the squad is signed up for 1430.
		Assert.Equal(60, Money.Cry);
		Assert.Equal(1430, Scenes.server.WaitForRequest("TournamentRegister").Params.GetInt("time"));
	}
}
