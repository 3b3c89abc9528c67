using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class MercTests
{
	// The menu scene's link, cameras and navigator, the hire dialog's prefab, one league; hiring open.
	private static void Setup()
	{
		Scenes.Begin();
		Scenes.Connect();
		Scenes.BuildDialogCamera();
		Host.Prefab<tk2dCamera>("tk2dCamera");
		Host.Prefab<MenuNavigator>("MenuNavigator");
		Scenes.dialogCamera.dialogPrefabs.Add(Scenes.Asset<MercHireDialog>("MercHireDialog"));
		ServerData.merc_leagues = new MercLeague[] { new MercLeague { min_time = 0, max_time = 48, points = 12345, cost = 1999 } };
		ServerData.MERC_FISHING_TIME = 60;
		ServerData.MAX_CONTRACTS_PER_EMPLOYER = 2;
		ServerData.MERC_SQUAD_CUP = 10;
		ServerData.MERC_RANK_DIFF = 5;
		ServerData.MERC_AUTO_PROLONG = 20;
		ServerData.contract = null;
		ServerData.mercenary = null;
		Title.thresholds = new int[] { 100, 200, 300 };
		Rankpoints.Value = 150;
		MercContractBtnControl.my_active_mercs = new List<int>();
		MercContractBtnControl.prolonged_contracts.Clear();
		SAUser.is_employer = false;
		SAUser.squad_id = 0;
		Money.Cry = 5000;
	}

	// An SFSObject from pairs of key and value (int, long, bool, string or SFSObject).
	private static ISFSObject Obj(params object[] kv)
	{
		ISFSObject o = SFSObject.NewInstance();
		for (int i = 0; i < kv.Length; i += 2)
		{
			string k = (string)kv[i];
			object v = kv[i + 1];
			if (v is int) o.PutInt(k, (int)v);
			else if (v is long) o.PutLong(k, (long)v);
			else if (v is bool) o.PutBool(k, (bool)v);
			else if (v is string) o.PutUtfString(k, (string)v);
			else o.PutSFSObject(k, (ISFSObject)v);
		}
		return o;
	}

	// The server's answer to the profile request.
	private static void Profile(int userId, bool active, int rankpoints, int squadId)
	{
		PlayerProfile.user_id = 0;
		Scenes.server.Send("GetPlayerProfile", Obj("user_id", userId, "is_merc_active", active, "merc_league", 0, "rankpoints", rankpoints, "squad_id", squadId));
		Assert.True(Scenes.FramesUntil(() => PlayerProfile.user_id == userId));
		Scenes.Frames(2);
	}

	private static MercHireDialog Dialog(int contractId = 0, int mercId = 0, Action onProlong = null)
	{
		MercHireDialog dialog = DialogCamera.Instance.CreateDailog<MercHireDialog>();
		if (contractId != 0)
		{
			dialog.SetProlongContract(contractId, mercId, true, onProlong);
		}
		dialog.Show();
		Scenes.Frames(3);
		return dialog;
	}

	private static void PushContract(int progress, int goal, bool squadCup, int goose)
	{
		ISFSObject contract = Obj("employer_id", 9, "employer_name", "Boss", "employer_rankpoints", 250L, "employer_avatar_id", 1,
			"employer_goose", goose, "progress", progress, "goal", goal, "squad_cup", squadCup);
		Scenes.server.Send("OnMercContractInfo", Obj("contract", contract, "mercenary", Obj("active", true), "contract_prolonged", false));
	}

	private static MercContractInfo Panel()
	{
		MercContractInfo panel = Host.Prefab<MercContractInfo>("MercContractInfo", false, p => p.progressBar.dimensions = new Vector2(200f, 20f));
		Scenes.Frames(1);
		return panel;
	}

	[Fact]
	public void HiringAMercSendsTheRequestAndRecordsTheMerc()
	{
		Setup();
		Profile(77, true, 50, 0);
		MercHireDialog dialog = Dialog();
		Assert.Equal("12 345", dialog.pointsText.text);
		Assert.Equal("1 999", dialog.costText.text);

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
		ServerData.MERC_FISHING_TIME = 0;
		MercHireDialog dialog = Dialog();
		Assert.Equal("Hiring opens at the end of each hour.", dialog.timeoutText.text);
		Assert.False(dialog.button.gameObject.activeSelf);

		// More hours asked than a week holds: always too close to the weekly recalculation.
		ServerData.merc_leagues[0].min_time = 24 * 7 + 1;
		dialog = Dialog();
		Assert.Equal("Too little time left this week.", dialog.timeoutText.text);

		// An employer with no cached mercs asks the server; two active contracts reach the maximum.
		ServerData.MERC_FISHING_TIME = 60;
		ServerData.merc_leagues[0].min_time = 0;
		SAUser.is_employer = true;
		dialog = Dialog();
		Assert.NotNull(Scenes.server.WaitForRequest("MercGetMercs"));
		Assert.True(dialog.loadingGO.activeSelf);
		ISFSArray list = SFSArray.NewInstance();
		list.AddSFSObject(Obj("merc_id", 5, "result", 0));
		list.AddSFSObject(Obj("merc_id", 6, "result", 1));
		list.AddSFSObject(Obj("merc_id", 7, "result", 0));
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
		MercHireDialog dialog = Dialog();
		// Two title steps above the player's: 1999 * 110 / 100.
		Assert.Equal("2 198", dialog.costText.text);
		Assert.Equal("Higher rank commission.", dialog.commissionText.text);
		dialog.cupOptionTrigger.uiItem.SimulateClick();
		Scenes.Frames(1);
		Assert.Equal("2 398", dialog.costText.text);

		// The squad option for a merc without a squad.
		dialog.button.SimulateClick();
		Assert.True(dialog.noSquadText.gameObject.activeSelf);
		Assert.Equal("The mercenary has no squad.", dialog.noSquadText.text);

		dialog.cupOptionTrigger.uiItem.SimulateClick();
		Money.Cry = 2197;
		dialog.button.SimulateClick();
		Scenes.Frames(5);
		Assert.Equal(new[] { "MessageGirl02Dialog(Clone): header=Not enough money | message=You need more crystals." }, Scenes.ShownDialogs());
		Assert.Null(Scenes.server.WaitForRequest("MercHire", 300));
	}

	[Fact]
	public void ProlongShowsTimeoutWhenTheMercIsOutOtherwiseSendsIt()
	{
		Setup();
		MercHireDialog dialog = Dialog(55, 77);
		Assert.Equal(77, Scenes.server.WaitForRequest("GetPlayerProfile").Params.GetInt("user_id"));
		Profile(77, false, 50, 4);
		Assert.Equal("The mercenary has left.", dialog.timeoutText.text);
		dialog.Hide();

		bool prolonged = false;
		dialog = Dialog(56, 78, () => prolonged = true);
		Profile(78, true, 50, 4);
		Assert.Equal("Prolong contract", dialog.header.text);
		// Squad cup and auto-prolong: 1999 * 130 / 100.
		Assert.Equal("2 598", dialog.costText.text);
		dialog.button.SimulateClick();
		Assert.Equal(56, Scenes.server.WaitForRequest("MercProlongContract").Params.GetInt("contract_id"));
		Assert.True(prolonged);
		Assert.Equal(new List<int> { 56 }, MercContractBtnControl.prolonged_contracts);
	}

	[Fact]
	public void NewContractShowsThePanelAndASecondOneRedrawsIt()
	{
		Setup();
		Shop.avatars = new List<ShopItem> { new ShopItem { name = "avatar_0" }, new ShopItem { name = "avatar_1" } };
		MenuElements profilePage = Host.Prefab<MenuElements>("ProfileMenu");
		MercContractInfo panel = Panel();
		Assert.False(panel.block.activeSelf);

		PushContract(12345, 20000, true, 0);
		Assert.True(Scenes.FramesUntil(() => panel.block.activeSelf));
		Scenes.Frames(3);
		Assert.Equal(new[] { "MessageGirl02Dialog(Clone): header=New contract | message=You have been hired." }, Scenes.ShownDialogs());
		Assert.Equal("Boss", panel.employerName.text);
		Assert.Equal("rank_2", panel.employerRank.CurrentSpriteName);
		Assert.Equal("avatar_1", panel.employerAvatar.CurrentSpriteName);
		Assert.Equal("Squad contract", panel.title.text);
		Assert.Equal("12 345/ 20 000", panel.progressPoints.text);
		Assert.Equal(123.45f, panel.progressBar.dimensions.x, 2);

		// A second contract while the panel shows the first: 99 of 100 is held at 98% of the bar.
		PushContract(99, 100, false, 1);
		Assert.True(Scenes.FramesUntil(() => panel.progressPoints.text == "99/ 100"));
		Assert.Equal(196f, panel.progressBar.dimensions.x, 2);
		Assert.Equal("Goose", panel.employerAvatar.CurrentSpriteName);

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
		ServerData.merc_leagues[0].max_time = 24;
		MercContractInfo panel = Panel();
		// The league ends first, at midnight UTC.
		Assert.Matches(@"^\d+:\d\d:\d\d$", panel.timer.text);
		double left = (DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds;
		Assert.InRange(TimeSpan.Parse(panel.timer.text).TotalSeconds, left - 3, left + 3);

		ServerData.merc_leagues[0].max_time = 24 * 5;
		Scenes.Frames(10);
		Assert.Matches(@"^2d \d+h$", panel.timer.text);
	}
}
