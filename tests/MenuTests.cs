/*
 * Drives the menu scene through simulated server pushes and frame steps, and checks the dialogs,
 * requests and navigation each push produces. Every test starts from Scenes.Begin and a built
 * menu. StartMenu also waits for the CheckRewards request the menu sends on start, then clears the
 * request log so later comparisons see only requests the test caused. The menu reacts to pushes
 * over later frames, so tests poll with FramesUntil or step fixed frame counts before asserting.
 * Tests share static fields such as SAUser, ServerData and MercContractBtnControl, so parallel
 * runs are turned off and some tests reset those fields at the end.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
	/// <summary>
	/// Sends a push to the client under test; its effects appear only after frames run, so callers
	/// step frames before checking.
	/// </summary>
	private static void Push(string command, ISFSObject data)
	{
		Scenes.server.Send(command, data);
	}

	// A push of key/value pairs (int, long, bool, string or ISFSObject values).
	private static void Push(string command, params object[] args)
	{
		// Scenes.Obj packs the alternating key/value arguments into one object, so ("minutes", 5,
		// "type", 1) gives two entries.
		Push(command, Scenes.Obj(args));
	}

	// The menu scene with its start-up request answered, and no requests kept.
	private static Menu StartMenu()
	{
		Scenes.Begin();
		Menu menu = Scenes.BuildMenu();
		// Waiting for CheckRewards proves start-up ran; clearing the log afterwards keeps that
		// request out of later Requests() comparisons.
		Assert.NotNull(Scenes.server.WaitForRequest("CheckRewards"));
		Scenes.server.ClearRequests();
		return menu;
	}

	/// <summary>
	/// Steps frames until at least count components of type T sit under the dialog camera's center,
	/// then returns all of them in hierarchy order, which the tests index as the order of the
	/// pushes; the assert fails the test if they never appear.
	/// </summary>
	private static T[] Dialogs<T>(int count) where T : Component
	{
		Assert.True(Scenes.FramesUntil(() => Scenes.dialogCamera.centerPosition.GetComponentsInChildren<T>().Length >= count));
		return Scenes.dialogCamera.centerPosition.GetComponentsInChildren<T>();
	}

	private static List<string> Requests()
	{
		// Each request is rendered by its ToString, such as "GetRatings(type=4)", so whole ordered
		// lists of requests compare as strings.
		return Scenes.server.Requests.ConvertAll((GameServer.Request r) => r.ToString());
	}

	[Fact]
	public void PushedRewardOpensBonusDialogAndClaimAsksForMoney()
	{
		Scenes.Begin();
		Scenes.BuildMenu();
		// The claim plays a clip by name, so a clip called get_gems is registered first and later
		// expected in the played list.
		Sounds.menu.sounds.Add(new AudioClip { name = "get_gems" });
		ISFSObject reward = SFSObject.NewInstance();
		reward.PutInt("money_type", (int)Money.MoneyTypes.Crystals);
		reward.PutInt("value", 50);
		Push("OnRatingReward", reward);
		Assert.True(Scenes.FramesUntil(() => Object.FindObjectOfType<BonusDialog>() != null));
		BonusDialog dialog = Object.FindObjectOfType<BonusDialog>();
		Assert.Equal("50", dialog.bonusValue.text);
		Assert.True(dialog.bonusIcons.Find("Crystals").gameObject.activeSelf);

		// Claiming should ask the server for CheckMoney and close the dialog; two frames let the
		// close finish before the dialog list is checked.
		dialog.getButton.SimulateClick();
		Assert.NotNull(Scenes.server.WaitForRequest("CheckMoney"));
		Scenes.Frames(2);
		Assert.Empty(Scenes.ShownDialogs());
		Assert.Contains("get_gems", Sounds.menu.played);
	}

	[Fact]
	public void SpecialRewardPicksStoreTextAndUnpacksBoostersGiftsNameTheSender()
	{
		StartMenu();
		// The platform picks the thank-you sub-header, so it is set before the push that opens the
		// dialog.
		NativePlugin.platform = "ios";
		// The boosters value packs three counts in six-digit groups: 3000002000001 reads as 3,
		// 000002, 000001, and the dialog shows the lowest group first, giving 1, 2 and 3.
		Push("OnSpecialReward", "money_type", (int)Money.MoneyTypes.Boosters, "value", 3000002000001L);
		BonusDialog booster = Dialogs<BonusDialog>(1)[0];
		Assert.Equal("Thank you for rating us on the App Store!", booster.subHeader.text);
		Assert.Equal(new[] { "1", "2", "3" }, new[] { booster.boosterValue1.text, booster.boosterValue2.text, booster.boosterValue3.text });
		Assert.True(booster.boosterGroup.activeSelf);
		Assert.False(booster.bonusGroup.activeSelf);

		NativePlugin.platform = "amazon";
		Push("OnSpecialReward", "money_type", (int)Money.MoneyTypes.Dollars, "value", 70L);
		Push("OnGiftRewardCrystals", "value", 5, "name", "Bob");
		// Three dialogs stack: the boosters one, then the dollars reward with its store text, then
		// the gift whose sub-header names the sender.
		BonusDialog[] dialogs = Dialogs<BonusDialog>(3);
		// The platform changes only after all three dialogs are up, and the assertions still
		// expect the earlier store text, so the text is fixed when a dialog opens.
		NativePlugin.platform = "android";
		Assert.Equal("Thank you for rating us on Amazon!", dialogs[1].subHeader.text);
		Assert.Equal("70", dialogs[1].bonusValue.text);
		Assert.True(dialogs[1].bonusIcons.Find("Dollars").gameObject.activeSelf);
		Assert.Equal("A gift from Bob", dialogs[2].subHeader.text);
		Assert.True(dialogs[2].bonusIcons.Find("Crystals").gameObject.activeSelf);
	}

	[Fact]
	public void RestartTypesAndHireErrorsOpenMessageDialogs()
	{
		StartMenu();
		// One cached active merc is set up; after the hire errors the list is expected to be
		// empty.
		MercContractBtnControl.my_active_mercs = new List<int> { 5 };
		// Types 0, 1 and 2 each have their own maintenance message; type 3 sends 9, an unknown
		// type, which shows the header with no message.
		for (int type = 0; type < 4; type++)
		{
			Push("OnServerRestart", "minutes", 5, "type", type == 3 ? 9 : type);
		}
		// Code 1 and code 4 give different messages: an existing contract, and a general failure.
		Push("OnMercHireError", "code", 1);
		Push("OnMercHireError", "code", 4);
		Dialogs<MessageGirl02Dialog>(6);
		Assert.Equal(new List<string>
		{
			"MessageGirl02Dialog(Clone): header=Maintenance | message=Maintenance starts in 5 minutes.",
			"MessageGirl02Dialog(Clone): header=Maintenance | message=Daily maintenance starts in 5 minutes.",
			"MessageGirl02Dialog(Clone): header=Maintenance | message=Weekly maintenance starts in 5 minutes.",
			"MessageGirl02Dialog(Clone): header=Maintenance",
			"MessageGirl02Dialog(Clone): header=Hire failed | message=This mercenary already has a contract.",
			"MessageGirl02Dialog(Clone): header=Hire failed | message=The mercenary could not be hired."
		}, Scenes.ShownDialogs());
		Assert.Empty(MercContractBtnControl.my_active_mercs);
	}

	[Fact]
	public void DailyRewardShowsTheDayAndMarksTheOneReceived()
	{
		StartMenu();
		ServerData.daily_rewards = new List<DailyReward>
		{
			new DailyReward { day = 3, event_type = 1 },
			new DailyReward { day = 3, event_type = 2 },
			new DailyReward { day = 4, event_type = 2 }
		};
		// No entry has event type 5 on day 3, so the first push only logs a debug message and
		// opens no dialog; the second push matches the day 3, type 2 entry.
		Push("OnDailyReward", "event_type", 5, "day", 3);
		Push("OnDailyReward", "event_type", 2, "day", 3);
		// The dialog lists the pushed day's entries in list order, marks as received the one whose
		// event type was pushed, and hides unused slots, here the third since day 3 has two
		// entries.
		DailyRewardDialog dialog = Dialogs<DailyRewardDialog>(1)[0];
		Scenes.Frames(3);
		Assert.Single(Scenes.ShownDialogs());
		Assert.Contains("Daily reward not found: 5 day: 3", Debug.messages);
		Assert.Equal("Daily reward 3", dialog.header.text);
		Assert.Equal("Crystals", dialog.slots[0].GetComponent<tk2dTextMesh>().text);
		Assert.Equal("Boosters", dialog.slots[1].GetComponent<tk2dTextMesh>().text);
		Assert.False(dialog.slots[0].transform.Find("Received").gameObject.activeSelf);
		Assert.True(dialog.slots[1].transform.Find("Received").gameObject.activeSelf);
		Assert.False(dialog.slots[2].activeSelf);
	}

	[Fact]
	public void EmployerRewardAndContractInfoRefreshOnlyFilledLists()
	{
		Menu menu = StartMenu();
		SAUser.squad_id = 7;
		SAUser.cups[0] = 1;
		ServerData.mercenary = null;
		MercContractBtnControl.my_active_mercs = new List<int> { 5 };
		// Each rating panel gets one placeholder row so the test can tell afterwards which panels
		// were cleared and which kept their row.
		foreach (MenuRatingPersonal list in new[] { menu.personalLeague, menu.personalWeek, menu.personalRoyal, menu.squadRoyal, menu.mercMyMercs, menu.mercMyContracts })
		{
			new GameObject("Row").transform.parent = list.scroll.contentContainer.transform;
		}
		Push("OnMercEmployerReward", Scenes.Obj());
		// The employer reward triggers reloads in a fixed order; once the last one, the squad
		// ratings, appears, all four have been logged.
		Assert.True(Scenes.FramesUntil(() => Requests().Contains("SquadGetRatings(type=4)")));
		Assert.Equal(new List<string> { "MercGetMercs()", "GetRatings(type=4)", "GetRatings(type=6)", "SquadGetRatings(type=4)" }, Requests());
		Assert.Empty(MercContractBtnControl.my_active_mercs);
		// The league panel ends with no rows while the week panel keeps its placeholder row.
		Assert.Equal(0, menu.personalLeague.scroll.contentContainer.transform.childCount);
		Assert.Equal(1, menu.personalWeek.scroll.contentContainer.transform.childCount);

		// The contract list is reloaded only for a mercenary.
		Scenes.server.ClearRequests();
		// Without a mercenary record the contract info asks for nothing; with an active one it
		// asks MercGetContracts, and two extra frames show no further request follows.
		Push("OnMercContractInfo", Scenes.Obj());
		Push("OnMercContractInfo", "mercenary", Scenes.Obj("active", true));
		Assert.True(Scenes.FramesUntil(() => Requests().Contains("MercGetContracts()")));
		Scenes.Frames(2);
		Assert.Equal(new List<string> { "MercGetContracts()" }, Requests());
		// Shared statics go back to their defaults so later tests do not inherit the squad, cup or
		// mercenary.
		SAUser.squad_id = 0;
		SAUser.cups[0] = 0;
		ServerData.mercenary = null;
	}

	[Fact]
	public void ReconnectsTenSecondsAfterStart()
	{
		StartMenu();
		// After the server drops the client, the client must stay disconnected until about ten
		// seconds of game time, then reconnect within a few frames.
		Scenes.server.DropClient();
		Assert.True(Scenes.FramesUntil(() => !SocketServer.smartFox.IsConnected));
		while (Time.time < 9.9f)
		{
			Scenes.Frames(1);
		}
		Assert.False(SocketServer.smartFox.IsConnected);
		Scenes.Frames(2);
		Assert.True(Scenes.FramesUntil(() => SocketServer.smartFox.IsConnected && Scenes.server.IsClientConnected));
	}

	[Fact]
	public void GoToSquadAndMapMenusAfterTheirDelays()
	{
		Menu menu = StartMenu();
		SAUser.squad_id = 7;
		MenuNavigator navigator = Object.FindObjectOfType<MenuNavigator>();
		MenuElements squad = new GameObject("SquadMenu").AddComponent<MenuElements>();
		MenuElements map = new GameObject("MapSelectMenu").AddComponent<MenuElements>();
		menu.GoToSquadMenu();
		// After 0.05 s of frame time no menu is current yet; after 0.11 s the squad menu is, so
		// its delay lies between the two.
		Scenes.Frames(1, 0.05f);
		Assert.Null(navigator.GetCurrentMenu());
		Scenes.Frames(1, 0.06f);
		Assert.Equal(squad, navigator.GetCurrentMenu());
		Assert.Equal(7, MenuSquad.squadID);
		Assert.Equal(MenuSquad.Sections.squad, MenuSquad.currentSection);

		// The map menu is still not shown after 0.4 s but is after 0.6 s, so its delay is longer
		// than the squad menu's.
		menu.GoToMapMenu();
		Scenes.Frames(4, 0.1f);
		Assert.Equal(squad, navigator.GetCurrentMenu());
		Scenes.Frames(2, 0.1f);
		Assert.Equal(map, navigator.GetCurrentMenu());
		SAUser.squad_id = 0;
	}
}
