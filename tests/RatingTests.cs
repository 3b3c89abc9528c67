/*
 * Drives the rating screens, both the player ratings and the mercenary ones, against a scripted
 * fake server. Screen starts a fresh scene, loads rating data and builds one of the two screens.
 * Each panel then sends its request, which Next waits for, and Answer delivers the list and
 * returns the built rows once the panel's content is shown. Tabs are switched with Tap, which adds
 * three frames. Count lets pending requests settle before counting them, so a test can prove a
 * panel reused its rows instead of asking again.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class RatingTests
{
	// The next request of that command the server received, running frames until it comes.
	private static GameServer.Request Next(string cmd)
	{
		GameServer.Request request = null;
		// A zero wait checks the log once per frame; once the variable holds a request, later
		// frames stop checking.
		Scenes.FramesUntil(() => request != null || (request = Scenes.server.WaitForRequest(cmd, 0)) != null);
		Assert.NotNull(request);
		return request;
	}

	private static int Count(string cmd)
	{
		// Two frames and a short sleep give any late request time to reach the server log before
		// counting.
		Scenes.Frames(2);
		System.Threading.Thread.Sleep(50);
		return Scenes.server.Requests.FindAll(r => r.Command == cmd).Count;
	}

	// The server answers the panel's request; the panel's rows once it has built them.
	private static List<RatingPlayerRow> Answer(MenuRatingPersonal panel, string cmd, int type, params ISFSObject[] entries)
	{
		// The panel's content object turns on once the list is handled; one more frame lets the
		// rows finish, and any logged exception fails the test.
		Scenes.SendList(cmd, type, entries);
		Assert.True(Scenes.FramesUntil(() => panel.contentgo.activeSelf));
		Scenes.Frames(1);
		Assert.DoesNotContain(Debug.messages, m => m.StartsWith("Exception"));
		return Scenes.Rows(panel).ConvertAll(go => go.GetComponent<RatingPlayerRow>());
	}

	private static void Tap(tk2dUIItem button)
	{
		button.SimulateClick();
		Scenes.Frames(3);
	}

	private static MenuRatingPersonalControl Screen(bool merc)
	{
		Scenes.Begin();
		Scenes.RatingData();
		return merc ? Scenes.BuildMercScreen() : Scenes.BuildRatingScreen();
	}

	[Fact]
	public void WeekListAnswerBuildsRowsAndPinsThePlayersRow()
	{
		MenuRatingPersonal week = Screen(false).weekRating;
		// The week panel asks for rating type 2, no earlier than half a second after start.
		Assert.Equal(2, Next("GetRatings").Params.GetInt("type"));
		Assert.True(Time.time >= 0.5f);
		// A cup_1 of 2 shows x2 with a faint icon, while Beta's -3 shows x3 with a full icon and
		// the merc tag in its name.
		ISFSObject alpha = Scenes.Put(Scenes.RatingEntry(1, "Alpha", 9000, 5, 2), "goose", 1, "cup_1", 2, "cup_3_counter", 5);
		alpha.PutUtfString("squad_name", "ab");
		List<ISFSObject> list = new List<ISFSObject> { alpha, Scenes.Put(Scenes.RatingEntry(2, "Beta", 8000, 6), "i_m", true, "ml", 1, "avatar_id", 1, "cup_1", -3, "cup_3_counter", 2) };
		for (int i = 3; i <= 8; i++)
		{
			list.Add(Scenes.RatingEntry(i, i == 7 ? "Me" : "P" + i, 9000 - i * 100, i == 7 ? 77 : i));
		}
		// The own entry comes twice, yet only eight rows are built, so the repeat gets no row of
		// its own.
		list.Add(Scenes.RatingEntry(7, "Me", 8300, 77));
		List<RatingPlayerRow> rows = Answer(week, "GetRatings", 2, list.ToArray());

		Assert.Equal(8, rows.Count);
		Assert.Equal("posemesh=1 | nickname=[AB] ALPHA | rankpoints=9000 | cupValue=x2", Scenes.Texts(rows[0].gameObject));
		Assert.Equal("Goose FR 0.2 False", rows[0].avatar.CurrentSpriteName + " " + rows[0].flagicon.CurrentSpriteName + " " + rows[0].cupIcon.color.a + " " + rows[0].veteran.gameObject.activeSelf);
		Assert.Equal("[M3] BETA", rows[1].nickname.FormattedText);
		Assert.Equal("Avatar1 x3 1 medal_of_epic True", rows[1].avatar.CurrentSpriteName + " " + rows[1].cupValue.text + " " + rows[1].cupIcon.color.a + " " + rows[1].veteran.CurrentSpriteName + " " + rows[1].veteran.gameObject.activeSelf);
		Assert.Equal("10", week.cupOneText.text);

		// The own row (7th, below the screen) is pinned until the list scrolls it into view.
		Assert.True(rows[6].ismyself);
		Assert.True(week.myrating.gameObject.activeSelf);
		Assert.Equal("posemesh=7 | nickname=ME | rankpoints=8300", Scenes.Texts(week.myrating.gameObject));
		// Scrolling to the end brings row seven into view, which hides the pinned copy.
		week.scroll.Value = 1f;
		Scenes.Frames(1);
		Assert.False(week.myrating.gameObject.activeSelf);
	}

	[Fact]
	public void TabsShowOnePanelCupRowShowsMissingPlayerAndRowsAreReusedWithinAMinute()
	{
		MenuRatingPersonalControl screen = Screen(false);
		Next("GetRatings");
		Answer(screen.weekRating, "GetRatings", 2, Scenes.RatingEntry(1, "A", 10, 1), Scenes.RatingEntry(2, "B", 9, 2), Scenes.RatingEntry(3, "C", 8, 3));

		// Only the chosen tab's panel is active, and its label turns yellow while the others stay
		// white.
		Tap(screen.flagbtn);
		Assert.Equal("False True", screen.weekRating.gameObject.activeSelf + " " + screen.flagrating.gameObject.activeSelf);
		Assert.Equal(Color.yellow, screen.flagbtn.GetComponentInChildren<tk2dTextMesh>().color);
		Assert.Equal(Color.white, screen.weekbtn.GetComponentInChildren<tk2dTextMesh>().color);
		Next("CupGetRatings");
		ISFSObject cup = Scenes.Obj("flag_id", 2);
		cup.PutIntArray("cups", new int[] { 3, 0 });
		cup.PutLong("rankpoints", 5000);
		// The cup entry for flag 2 shows as FR with three cups in its first slot and its rank
		// points.
		Answer(screen.flagrating, "CupGetRatings", -1, cup);
		RatingCupRow row = Scenes.Rows(screen.flagrating)[0].GetComponent<RatingCupRow>();
		Assert.Equal("posemesh=1 | rankpoints=5000 | cup1Value=x3 | flagname=FR", Scenes.Texts(row.gameObject));
		// The player's flag is missing: the pinned row shows the player; rows span the screen.
		RatingCupRow mine = screen.flagrating.myratingcup;
		Assert.Equal("posemesh=N/A | rankpoints=1200 | flagname=ME", Scenes.Texts(mine.gameObject));
		Assert.Equal("DE 416 416", mine.flagicon.CurrentSpriteName + " " + row.border.dimensions.x + " " + mine.border.dimensions.x);

		// Switching tabs back and forth within a minute reuses the loaded rows, so each list is
		// requested only once.
		Tap(screen.weekbtn);
		Tap(screen.flagbtn);
		Tap(screen.weekbtn);
		Assert.Equal(1, Count("GetRatings"));
		Assert.Equal(1, Count("CupGetRatings"));
		// The player is not in the list, so its last entry keeps its row.
		Assert.Equal(3, Scenes.Rows(screen.weekRating).Count);
	}

	[Fact]
	public void MercListsShowAverageTimesGreyFullPlayersAndMyMercsComeFromTheCache()
	{
		MenuRatingPersonalControl screen = Screen(true);
		// The first merc panel asks with league -1; the league tab later asks with league 0.
		Assert.Equal(-1, Next("MercGetRating").Params.GetInt("league"));
		List<RatingPlayerRow> rows = Answer(screen.weekRating, "MercGetRating", -1, Scenes.MercEntry(5, "Ann", 0, 2, 251, true), Scenes.MercEntry(6, "Bob", 1, 0, 0, false));
		// The time column is the average per contract: 251 minutes over 2 contracts is 125.5
		// minutes, shown as 02:05:30.
		Assert.Equal("posemesh=1 | nickname=^CE13E2DFF[M4] ^CffffffFFANN | rankpoints=02:05:30 | contracts=2", Scenes.Texts(rows[0].gameObject));
		// With no contracts the time shows dashes, and the name is faded to 77/255 alpha.
		Assert.Equal("---", rows[1].rankpoints.text);
		Assert.Equal(77f / 255f, rows[1].nickname.color.a, 3);

		Tap(screen.mercLeagueTabsBtn);
		MenuRatingPersonal league = screen.mercLeagueTabs.transform.Find("MercLeague1").GetComponent<MenuRatingPersonal>();
		Assert.Equal(0, Next("MercGetRating").Params.GetInt("league"));
		rows = Answer(league, "MercGetRating", -1, Scenes.MercEntry(5, "Ann", 0, 5, 600, true), Scenes.MercEntry(6, "Bob", 0, 1, 30, false));
		// In a league tab contracts count against a limit of 5, and the time is again per
		// contract: 600 / 5 = 120 minutes, 30 / 1 = 30. The merc at the limit is faded to 77/255,
		// about 0.302.
		Assert.Equal("5/5 02:00:00 0.302", rows[0].contracts.text + " " + rows[0].rankpoints.text + " " + rows[0].nickname.color.a.ToString("0.000"));
		Assert.Equal("1/5 00:30:00 1", rows[1].contracts.text + " " + rows[1].rankpoints.text + " " + rows[1].nickname.color.a);

		Tap(screen.MyMercsBtn);
		Next("MercGetMercs");
		Assert.Single(Answer(screen.weekRoyalrating, "MercGetMercs", -1, Scenes.ContractEntry(1, 5, 100, 0, 1, 4, 1000, 0)));
		// OnMercHireOk adds a second contract to the cache; reopening the tab then shows both rows
		// with no new MercGetMercs.
		ISFSObject hired = SFSObject.NewInstance();
		hired.PutSFSObject("contract", Scenes.ContractEntry(2, 6, 200, 0, 0, 4, 2000, 0));
		Scenes.server.Send("OnMercHireOk", hired);
		Assert.True(Scenes.FramesUntil(() => Contracts.GetContracts().Count == 2));
		Tap(screen.weekbtn);
		Tap(screen.MyMercsBtn);
		rows = Scenes.Rows(screen.weekRoyalrating).ConvertAll(go => go.GetComponent<RatingPlayerRow>());
		Assert.Equal(new[] { "BOSS1", "BOSS2" }, rows.ConvertAll(r => r.nickname.text));
		Assert.Equal(6, rows[1].contract_merc_id);
		Assert.Equal(1, Count("MercGetMercs"));
	}

	[Fact]
	public void ContractsShowStatusPayByResultDurationAndCancelled()
	{
		Scenes.Begin();
		Scenes.RatingData();
		// As an active mercenary the player sees the contracts tab, and the my-mercs button is
		// hidden.
		ServerData.mercenary = new Mercenary { active = true };
		MenuRatingPersonalControl screen = Scenes.BuildMercScreen();
		Assert.False(screen.MyMercsBtn.gameObject.activeSelf);
		Tap(screen.MyContractsBtn);
		Next("MercGetContracts");
		List<RatingPlayerRow> rows = Answer(screen.alltimerating, "MercGetContracts", -1,
			Scenes.ContractEntry(1, 77, 500, -1, 2, 5, 1000, 4725), Scenes.ContractEntry(2, 77, 300, 2, 5, 5, 1000, 1030),
			Scenes.ContractEntry(3, 77, 400, -2, 1, 5, 1000, 2000), Scenes.ContractEntry(4, 77, 250, 0, 1, 5, 1000, 0));

		// The cancelled contract shows Cancelled in place of a cost, drops its cost icon and fades
		// its text; only the last entry shows no work time and no time button.
		Assert.Equal(new[] { "200", "300", "Cancelled", "250" }, rows.ConvertAll(r => r.costValue.text));
		Assert.Equal(new[] { "E13E2DFF", "FEB300FF", "E13E2DFF", "4AC400FF" }, rows.ConvertAll(r => Hex(r.statusIсon.color)));
		Assert.Equal(new[] { "01:02:05 True", "--- True", "00:16:40 True", " False" }, rows.ConvertAll(r => r.contractWorkTime + " " + r.timeBtn.activeSelf));
		Assert.False(rows[2].costIcon.activeSelf);
		Assert.Equal(77f / 255f, rows[2].costValue.color.a, 3);
		Assert.Equal(71, rows[0].user_id);
	}

	private static string Hex(Color c)
	{
		// Each channel is scaled to 0..255 and rounded, so colours compare as RRGGBBAA strings
		// such as E13E2DFF.
		return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", (int)Math.Round(c.r * 255), (int)Math.Round(c.g * 255), (int)Math.Round(c.b * 255), (int)Math.Round(c.a * 255));
	}

	[Fact]
	public void MercButtonShowsMessageOrQuitBlackMarkAndJoinDialogs()
	{
		// A screen destroyed by a reset (as by a scene load) leaves no handler on the server link.
		Screen(true);
		MenuRatingPersonalControl screen = Screen(true);
		tk2dTextMesh label = screen.joinMercBtn.GetComponentInChildren<tk2dTextMesh>();
		// Employers are refused, and a player without the needed cup is told to win one; both
		// messages are closed.
		SAUser.is_employer = true;
		Assert.Equal("MessageGirl02Dialog(Clone): header=Notice | message=Employers cannot be mercenaries.", Click(screen, true));
		SAUser.is_employer = false;
		Assert.Contains("Win a week cup first.", Click(screen, true));

		// With that cup set the button offers to join; confirming sends MercStatus with join true
		// and hides the button until the status answer arrives.
		SAUser.cups[0] = 1;
		Assert.Contains("Become a mercenary?", Click(screen, false));
		Tap(UnityEngine.Object.FindObjectOfType<YesNoDialog>().okbutton);
		Assert.True(Next("MercStatus").Params.GetBool("join"));
		Assert.False(screen.joinMercBtn.gameObject.activeSelf);
		Status(screen, true, false);
		Assert.Equal("QUIT", label.text);
		// With no screen, Click only reads the dialog already open, here the message shown after
		// the status answer.
		Assert.Contains("You are a mercenary now.", Click(null, true));

		Assert.Contains("Stop being a mercenary?", Click(screen, false));
		Tap(UnityEngine.Object.FindObjectOfType<YesNoDialog>().okbutton);
		Assert.False(Next("MercStatus").Params.GetBool("join"));
		// Quitting leaves a black mark: the label turns grey and reads BLACK MARK.
		Status(screen, false, true);
		Assert.Equal("BLACK MARK", label.text);
		Assert.Equal(Color.gray, label.color);
		Assert.Contains("You are no longer a mercenary.", Click(null, true));

		// The black mark is removed for crystals; short of them, the shop prompt opens.
		Money.Cry = 20;
		Click(screen, false);
		Assert.Equal("30", UnityEngine.Object.FindObjectOfType<YesNoDialog>().crystalsValue.text);
		Tap(UnityEngine.Object.FindObjectOfType<YesNoDialog>().okbutton);
		Assert.Contains("You need more crystals.", Click(null, true));
		Assert.Equal(20, Money.Cry);
		Money.Cry = 40;
		Click(screen, false);
		Tap(UnityEngine.Object.FindObjectOfType<YesNoDialog>().okbutton);
		Assert.True(Next("MercStatus").Params.GetBool("join"));
		Assert.Equal(10, Money.Cry);
		Assert.False(screen.joinMercBtn.gameObject.activeSelf);
	}

	// Taps the merc button (if a screen is given) and returns the dialogs shown; a message dialog is then closed.
	private static string Click(MenuRatingPersonalControl screen, bool close)
	{
		if (screen != null)
		{
			Tap(screen.joinMercBtn);
		}
		// Dialogs are joined with slashes so several can be checked as one string.
		string shown = string.Join(" / ", Scenes.ShownDialogs());
		if (close)
		{
			Tap(UnityEngine.Object.FindObjectOfType<MessageGirl02Dialog>().okButton);
			Assert.Empty(Scenes.ShownDialogs());
		}
		return shown;
	}

	// The server's answer to MercStatus with the player's mercenary record.
	private static void Status(MenuRatingPersonalControl screen, bool active, bool blackMark)
	{
		ISFSObject status = SFSObject.NewInstance();
		status.PutSFSObject("mercenary", Scenes.Obj("active", active, "black_mark", blackMark));
		Scenes.server.Send("MercStatus", status);
		// The button comes back once the status answer is handled; three frames let any dialog it
		// opens appear.
		Assert.True(Scenes.FramesUntil(() => screen.joinMercBtn.gameObject.activeSelf));
		Scenes.Frames(3);
	}

	[Fact]
	public void LeagueThresholdsRewardsAndCountdownsFollowServerData()
	{
		MenuRatingPersonalControl screen = Screen(false);
		// Each league string gives the current league, the previous league with its threshold and
		// the next league with its threshold, or a dash where there is none.
		Func<string> league = () => string.Join(" | ", screen.leagueName.text,
			screen.previousLeague.activeSelf ? screen.previousLeagueName.text + " " + screen.previousLeagueScore.text : "-",
			screen.nextLeague.activeSelf ? screen.nextLeagueName.text + " " + screen.nextLeagueScore.text : "-");
		Assert.Equal("League 2 | League 3 50 000 < | League 1 > 150 000", league());
		Assert.Equal("1 200 2 100", string.Join(" ", screen.ratingPosition[0].text, screen.ratingReward[0].text, screen.ratingPosition[1].text, screen.ratingReward[1].text));
		string[] expected = { "League 3 | - | League 2 > 50 000", "League 2 | League 3 50 000 < | League 1 > 150 000",
			"League 1 | League 2 150 000 < | Premier League > 1 500 000", "Premier League | League 1 1 500 000 < | -" };
		// Leagues are visited out of order, and the screen is toggled after each change so it
		// redraws from SAUser.league.
		foreach (int next in new[] { 3, 0, 2, 1 })
		{
			Scenes.server.Send("OnChangeLeague", Scenes.Obj("league", next));
			Assert.True(Scenes.FramesUntil(() => SAUser.league == next));
			screen.gameObject.SetActive(false);
			screen.gameObject.SetActive(true);
			Assert.Equal(expected[next], league());
		}

		// Weekly reset on Thursday 00:00 UTC (the epoch's weekday); the tournament ends in 2 d 5.5 h.
		Assert.Equal("N/A", screen.TournamentTimer.text);
		// 53.5 hours from now is two days and 5.5 hours, shown as 2d 5h once frames refresh the
		// timer.
		ServerData.t_season_end = Util.GetUTCUnixTimeMSecs() + (53 * 60 + 30) * 60000L;
		Scenes.Frames(11);
		Assert.Equal("2d 5h", screen.TournamentTimer.text);
		DateTime now = DateTime.UtcNow;
		// Days to the next Thursday; on a Thursday the next reset counts as a full week away, so
		// the expected time is never negative.
		int days = ((int)DayOfWeek.Thursday - (int)now.DayOfWeek + 7) % 7;
		TimeSpan left = now.Date.AddDays(days == 0 ? 7 : days) - now;
		Assert.Equal(left.Days + "d " + left.Hours + "h", screen.weektimer.text);
	}
}
