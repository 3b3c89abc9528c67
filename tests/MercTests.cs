/*
 * Checks the mercenary hire dialog and the contract panel against simulated server answers. Setup
 * builds the merc scene on a fresh Scenes.Begin. Profile then answers the pending profile request
 * with a merc's active flag, rank points and squad. From that answer, ServerData and SAUser, the
 * dialog fills in cost, points and any reason hiring is closed. Tests click buttons, read the
 * requests the fake server logged and step frames where the client reacts later. Prices and points
 * are checked as formatted text with space-grouped thousands.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class MercTests
{
	private static void Setup()
	{
		Scenes.Begin();
		Scenes.BuildMerc();
	}

	/// <summary>
	/// MercProfile reports whether the profile answer was delivered; a false result fails the test
	/// at once.
	/// </summary>
	private static void Profile(int userId, bool active, int rankpoints, int squadId)
	{
		Assert.True(Scenes.MercProfile(userId, active, rankpoints, squadId));
	}

	[Fact]
	public void HiringAMercSendsTheRequestAndRecordsTheMerc()
	{
		Setup();
		Profile(77, true, 50, 0);
		MercHireDialog dialog = Scenes.MercDialog();
		// Numbers show with a space between thousands groups: 12345 as "12 345" and 1999 as "1
		// 999".
		Assert.Equal("12 345", dialog.pointsText.text);
		Assert.Equal("1 999", dialog.costText.text);

		// Hiring sends MercHire for the profiled user without the squad-cup option, records the
		// merc as active and marks the player an employer before the dialog closes.
		dialog.button.SimulateClick();
		GameServer.Request hire = Scenes.server.WaitForRequest("MercHire");
		Assert.Equal(77, hire.Params.GetInt("user_id"));
		Assert.False(hire.Params.GetBool("squad_cup"));
		Assert.Equal(new List<int> { 77 }, MercContractBtnControl.my_active_mercs);
		Assert.True(SAUser.is_employer);
		Scenes.Frames(2);
		Assert.Empty(Scenes.ShownDialogs());
	}

	[Fact]
	public void HiringIsClosedOutsideTheTimeWindowsAndAtTheMaximum()
	{
		Setup();
		Profile(77, true, 50, 0);
		// With fishing time zero the hourly window never opens, so the dialog shows the window
		// notice and hides the hire button.
		ServerData.MERC_FISHING_TIME = 0;
		MercHireDialog dialog = Scenes.MercDialog();
		Assert.Equal("Hiring opens at the end of each hour.", dialog.timeoutText.text);
		Assert.False(dialog.button.gameObject.activeSelf);

		// More hours asked than a week holds: always too close to the weekly recalculation.
		ServerData.merc_leagues[0].min_time = 24 * 7 + 1;
		dialog = Scenes.MercDialog();
		Assert.Equal("Too little time left this week.", dialog.timeoutText.text);

		// An employer with no cached mercs asks the server; two active contracts reach the maximum.
		ServerData.MERC_FISHING_TIME = 60;
		ServerData.merc_leagues[0].min_time = 0;
		SAUser.is_employer = true;
		dialog = Scenes.MercDialog();
		// No merc list is cached for this employer, so the dialog asks MercGetMercs and shows its
		// loading state until the answer arrives.
		Assert.NotNull(Scenes.server.WaitForRequest("MercGetMercs"));
		Assert.True(dialog.loadingGO.activeSelf);
		// Only entries with result 0 count as active: 5 and 7 are kept and 6 is dropped, and those
		// two contracts reach the maximum.
		ISFSArray list = SFSArray.NewInstance();
		list.AddSFSObject(Scenes.Obj("merc_id", 5, "result", 0));
		list.AddSFSObject(Scenes.Obj("merc_id", 6, "result", 1));
		list.AddSFSObject(Scenes.Obj("merc_id", 7, "result", 0));
		ISFSObject mercs = SFSObject.NewInstance();
		mercs.PutSFSArray("list", list);
		Scenes.server.Send("MercGetMercs", mercs);
		Assert.True(Scenes.FramesUntil(() => !dialog.loadingGO.activeSelf));
		Assert.Equal(new List<int> { 5, 7 }, MercContractBtnControl.my_active_mercs);
		Assert.Equal("You have hired the most mercenaries allowed.", dialog.timeoutText.text);
		Assert.False(dialog.button.gameObject.activeSelf);
	}

	[Fact]
	public void PriceAddsSurchargesInWholePercentAndHiringNeedsSquadAndCrystals()
	{
		Setup();
		SAUser.squad_id = 3;
		Profile(77, true, 350, 0);
		MercHireDialog dialog = Scenes.MercDialog();
		// Two title steps above the player's: 1999 * 110 / 100.
		Assert.Equal("2 198", dialog.costText.text);
		Assert.Equal("Higher rank commission.", dialog.commissionText.text);
		// The cup option adds another ten percent of the base: 1999 * 120 / 100 = 2398 with
		// integer division.
		dialog.cupOptionTrigger.uiItem.SimulateClick();
		Scenes.Frames(1);
		Assert.Equal("2 398", dialog.costText.text);

		// The squad option for a merc without a squad.
		dialog.button.SimulateClick();
		Assert.True(dialog.noSquadText.gameObject.activeSelf);
		Assert.Equal("The mercenary has no squad.", dialog.noSquadText.text);

		// With the cup option off again, the check moves on to money: 2197 crystals are one short
		// of the 2198 price.
		dialog.cupOptionTrigger.uiItem.SimulateClick();
		Money.Cry = 2197;
		dialog.button.SimulateClick();
		Scenes.Frames(5);
		Assert.Equal(new[] { "MessageGirl02Dialog(Clone): header=Not enough money | message=You need more crystals." }, Scenes.ShownDialogs());
		// A bounded wait for MercHire that finds nothing shows the request was never sent.
		Assert.Null(Scenes.server.WaitForRequest("MercHire", 300));
	}

	[Fact]
	public void ProlongFromAContractRowShowsTimeoutWhenTheMercIsOutOtherwiseSendsItOnce()
	{
		Setup();
		// The two entries differ in contract id and merc id, and only the second carries
		// squad_cup.
		ISFSObject[] contracts = { Scenes.ContractEntry(55, 77, 300, 0, 2, 5, 1000, 0), Scenes.Put(Scenes.ContractEntry(56, 78, 300, 0, 2, 5, 1000, 0), "squad_cup", true) };
		List<RatingPlayerRow> rows = Scenes.MyMercRows(contracts);
		// Tapping a row's contract button first fetches that merc's profile; an inactive merc then
		// closes hiring with the left notice.
		MercHireDialog dialog = Scenes.TapForDialog(Scenes.RowContractButton(rows[0]));
		Assert.Equal(77, Scenes.server.WaitForRequest("GetPlayerProfile").Params.GetInt("user_id"));
		Profile(77, false, 50, 4);
		Assert.Equal("The mercenary has left.", dialog.timeoutText.text);
		dialog.Hide();

		dialog = Scenes.TapForDialog(Scenes.RowContractButton(rows[1]));
		Profile(78, true, 50, 4);
		Assert.Equal("Prolong contract", dialog.header.text);
		// Squad cup and auto-prolong: 1999 * 130 / 100.
		Assert.Equal("2 598", dialog.costText.text);
		dialog.button.SimulateClick();
		// The prolong request carries the contract id, and that id is recorded as prolonged.
		Assert.Equal(56, Scenes.server.WaitForRequest("MercProlongContract").Params.GetInt("contract_id"));
		Assert.Equal(new List<int> { 56 }, MercContractBtnControl.prolonged_contracts);

		// The prolonged contract's button hides, and stays hidden when the list is answered again.
		Scenes.SendList("MercGetMercs", -1, contracts);
		Transform list = rows[1].transform.parent;
		// The resent list builds two more rows beside the first two, four in all; rows 1 and 3
		// belong to contract 56 and keep their button hidden, while contract 55's rows show it.
		Assert.True(Scenes.FramesUntil(() => list.childCount == 4));
		Scenes.Frames(2);
		Assert.Equal(new[] { true, false, true, false }, Array.ConvertAll(new[] { 0, 1, 2, 3 }, i => Scenes.RowContractButton(list.GetChild(i).GetComponent<RatingPlayerRow>()).gameObject.activeSelf));
	}

	[Fact]
	public void NewContractShowsThePanelAndASecondOneRedrawsIt()
	{
		Setup();
		// The profile page exists before the panel's profile button is clicked, so the navigator
		// has a page to switch to.
		MenuElements profilePage = Host.Prefab<MenuElements>("ProfileMenu");
		MercContractInfo panel = Scenes.MercPanel();
		Assert.False(panel.block.activeSelf);

		// Progress 12345 of 20000 gives a bar width of 123.45, which is 12345 / 20000 * 200, so a
		// full bar is 200 wide; 99 of 100 would be 198 but is held at 196.
		Scenes.PushContract(12345, 20000, true, 0);
		Assert.True(Scenes.FramesUntil(() => panel.block.activeSelf));
		// Three frames let the new-contract message open beside the panel.
		Scenes.Frames(3);
		Assert.Equal(new[] { "MessageGirl02Dialog(Clone): header=New contract | message=You have been hired." }, Scenes.ShownDialogs());
		Assert.Equal("Boss", panel.employerName.text);
		Assert.Equal("rank_2", panel.employerRank.CurrentSpriteName);
		Assert.Equal("avatar_1", panel.employerAvatar.CurrentSpriteName);
		Assert.Equal("Squad contract", panel.title.text);
		Assert.Equal("12 345/ 20 000", panel.progressPoints.text);
		Assert.Equal(123.45f, panel.progressBar.dimensions.x, 2);

		// A second contract while the panel shows the first: 99 of 100 is held at 98% of the bar.
		Scenes.PushContract(99, 100, false, 1);
		Assert.True(Scenes.FramesUntil(() => panel.progressPoints.text == "99/ 100"));
		Assert.Equal(196f, panel.progressBar.dimensions.x, 2);
		Assert.Equal("Goose", panel.employerAvatar.CurrentSpriteName);

		// The profile button opens the employer's profile: the shown player becomes 9 and the
		// profile page becomes current.
		panel.profileBtn.SimulateClick();
		Assert.Equal(9, ProfileMenuElement.player);
		Assert.Same(profilePage, UnityEngine.Object.FindObjectOfType<MenuNavigator>().GetCurrentMenu());
	}

	[Fact]
	public void CountdownShowsWhicheverEndsFirst()
	{
		Setup();
		// The weekly reset falls at the start of the third day from today: 2 to 3 days away.
		ServerData.RESTART_TIME_UTC = 0;
		ServerData.RATING_RECALC_DAY = (Util.GetUTCUnixTimeSecsLikeIntDay() / 86400 + 3) % 7;
		ServerData.mercenary = new Mercenary { active = true };
		ServerData.contract = new Contract { progress = 1, goal = 10 };
		// A 24-hour league window ends before the weekly reset, so the timer counts hours, minutes
		// and seconds to the next midnight UTC, checked within three seconds.
		ServerData.merc_leagues[0].max_time = 24;
		MercContractInfo panel = Scenes.MercPanel();
		// The league ends first, at midnight UTC.
		Assert.Matches(@"^\d+:\d\d:\d\d$", panel.timer.text);
		double left = (DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds;
		Assert.InRange(TimeSpan.Parse(panel.timer.text).TotalSeconds, left - 3, left + 3);

		// With 120 hours the league outlasts the reset, so after ten frames of refresh the timer
		// counts down to the reset in days and hours.
		ServerData.merc_leagues[0].max_time = 24 * 5;
		Scenes.Frames(10);
		Assert.Matches(@"^2d \d+h$", panel.timer.text);
	}
}
