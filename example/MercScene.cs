using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

public static partial class Scenes
{
	// The menu scene's link, cameras and navigator, the hire dialog's prefab, one league, a flag and
	// two avatars; hiring open.
	public static void BuildMerc()
	{
		BuildMenuBase();
		dialogCamera.dialogPrefabs.Add(Asset<MercHireDialog>("MercHireDialog"));
		ServerData.merc_leagues = new MercLeague[] { new MercLeague { min_time = 0, max_time = 48, points = 12345, cost = 1999 } };
		ServerData.MERC_FISHING_TIME = 60;
		ServerData.MAX_CONTRACTS_PER_EMPLOYER = 2;
		ServerData.MERC_SQUAD_CUP = 10;
		ServerData.MERC_RANK_DIFF = 5;
		ServerData.MERC_AUTO_PROLONG = 20;
		ServerData.contract = null;
		ServerData.mercenary = null;
		ServerData.flagInfo = new FlagInfo[] { new FlagInfo { name = "US" } };
		Shop.avatars = new List<ShopItem> { new ShopItem { name = "avatar_0" }, new ShopItem { name = "avatar_1" } };
		Title.thresholds = new int[] { 100, 200, 300 };
		Rankpoints.Value = 150;
		MercContractBtnControl.my_active_mercs = new List<int>();
		MercContractBtnControl.prolonged_contracts.Clear();
		SAUser.is_employer = false;
		SAUser.squad_id = 0;
		Money.Cry = 5000;
	}

	// The server's answer to the merc's profile request; false if the game never took it.
	public static bool MercProfile(int userId, bool active, int rankpoints, int squadId)
	{
		PlayerProfile.user_id = 0;
		server.Send("GetPlayerProfile", Obj("user_id", userId, "is_merc_active", active, "merc_league", 0, "rankpoints", rankpoints, "squad_id", squadId));
		bool taken = FramesUntil(() => PlayerProfile.user_id == userId);
		Frames(2);
		return taken;
	}

	// A contract button under parent: on a contract row it prolongs the row's contract, with no row
	// it hires the mercenary whose profile is shown.
	public static tk2dUIItem ContractButton(Transform parent, RatingPlayerRow row)
	{
		GameObject button = new GameObject("ContractBtn");
		button.transform.parent = parent;
		tk2dUIItem item = button.AddComponent<tk2dUIItem>();
		button.AddComponent<MercContractBtnControl>().row = row;
		return item;
	}

	// The contract button of a contract row (it sits in the row's progress block).
	public static tk2dUIItem RowContractButton(RatingPlayerRow row)
	{
		return row.progress.transform.Find("ContractBtn").GetComponent<tk2dUIItem>();
	}

	private static tk2dUIItem s_HireButton;

	// The hire dialog, opened by the contract button of the mercenary's profile page.
	public static MercHireDialog MercDialog()
	{
		if (s_HireButton == null)
		{
			s_HireButton = ContractButton(Host.Prefab<ProfileMenuElement>("ProfileMenuElement").transform, null);
			Frames(1);
		}
		return TapForDialog(s_HireButton);
	}

	// Taps a contract button; the dialog it opened (the newest under the dialog camera's centre).
	public static MercHireDialog TapForDialog(tk2dUIItem button)
	{
		button.SimulateClick();
		Frames(3);
		Transform centre = dialogCamera.centerPosition;
		return centre.GetChild(centre.childCount - 1).GetComponent<MercHireDialog>();
	}

	// The employer's list of hired mercenaries as the server answers it with these contracts; its rows.
	public static List<RatingPlayerRow> MyMercRows(params ISFSObject[] contracts)
	{
		MenuRatingPersonal panel = Host.Prefab<MenuRatingPersonal>("MyMercs", false,
			p => RatingPanel(p, MenuRatingPersonal.Type.mercenary, MenuRatingPersonal.Areas.myMercs, false));
		FramesUntil(() => Requested("MercGetMercs"));
		SendList("MercGetMercs", -1, contracts);
		FramesUntil(() => panel.contentgo.activeSelf);
		Frames(1);
		return Rows(panel).ConvertAll(go => go.GetComponent<RatingPlayerRow>());
	}

	public static void PushContract(int progress, int goal, bool squadCup, int goose)
	{
		ISFSObject contract = Obj("employer_id", 9, "employer_name", "Boss", "employer_rankpoints", 250L, "employer_avatar_id", 1,
			"employer_goose", goose, "progress", progress, "goal", goal, "squad_cup", squadCup);
		server.Send("OnMercContractInfo", Obj("contract", contract, "mercenary", Obj("active", true), "contract_prolonged", false));
	}

	public static MercContractInfo MercPanel()
	{
		MercContractInfo panel = Host.Prefab<MercContractInfo>("MercContractInfo", false, p => p.progressBar.dimensions = new Vector2(200f, 20f));
		Frames(1);
		return panel;
	}

	// The player, as an employer, hires merc 77 from the merc's profile page and prolongs contract 12
	// of merc 78 from its row in the list of hired mercenaries; then the server hires the player for
	// a squad contract and the panel shows it.
	public static void RunMerc()
	{
		Begin();
		BuildMerc();
		ProfileMenuElement.player = 77;
		MercProfile(77, true, 50, 0);
		MercHireDialog hire = MercDialog();
		Console.WriteLine("hire dialog: " + Texts(hire.gameObject));
		hire.button.SimulateClick();
		GameServer.Request request = server.WaitForRequest("MercHire");
		Frames(2);
		Console.WriteLine("sent: " + request + "; active mercs: " + string.Join(",", MercContractBtnControl.my_active_mercs)
			+ "; employer: " + SAUser.is_employer + "; dialogs left: " + ShownDialogs().Count);

		RatingPlayerRow row = MyMercRows(Put(ContractEntry(12, 78, 300, 0, 2, 5, 1000, 0), "squad_cup", true))[0];
		MercHireDialog prolong = TapForDialog(RowContractButton(row));
		MercProfile(78, true, 50, 4);
		Console.WriteLine("prolong dialog: " + Texts(prolong.gameObject));
		prolong.button.SimulateClick();
		request = server.WaitForRequest("MercProlongContract");
		Frames(2);
		Console.WriteLine("sent: " + request + "; prolonged contracts: " + string.Join(",", MercContractBtnControl.prolonged_contracts)
			+ "; row's contract button shown: " + RowContractButton(row).gameObject.activeSelf);

		Host.Prefab<MenuElements>("ProfileMenu");
		MercContractInfo panel = MercPanel();
		PushContract(12345, 20000, true, 0);
		FramesUntil(() => panel.block.activeSelf);
		Frames(3);
		Console.WriteLine("contract panel: " + Texts(panel.gameObject) + " | bar " + panel.progressBar.dimensions.x.ToString("0.0") + " of 200");
		Console.WriteLine("dialogs: " + string.Join("; ", ShownDialogs()));
	}
}
