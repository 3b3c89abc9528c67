using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

public static partial class Scenes
{
	// The menu scene's link, cameras and navigator, the hire dialog's prefab, one league; hiring open.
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

	public static MercHireDialog MercDialog(int contractId = 0, int mercId = 0, Action onProlong = null)
	{
		MercHireDialog dialog = DialogCamera.Instance.CreateDailog<MercHireDialog>();
		if (contractId != 0)
		{
			dialog.SetProlongContract(contractId, mercId, true, onProlong);
		}
		dialog.Show();
		Frames(3);
		return dialog;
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

	// The server hires the player for a squad contract and the panel shows it; then the player, as an
	// employer, hires merc 77 through the hire dialog.
	public static void RunMerc()
	{
		Begin();
		BuildMerc();
		Shop.avatars = new List<ShopItem> { new ShopItem { name = "avatar_0" }, new ShopItem { name = "avatar_1" } };
		Host.Prefab<MenuElements>("ProfileMenu");
		MercContractInfo panel = MercPanel();
		PushContract(12345, 20000, true, 0);
		FramesUntil(() => panel.block.activeSelf);
		Frames(3);
		Console.WriteLine("contract panel: " + Texts(panel.gameObject) + " | bar " + panel.progressBar.dimensions.x.ToString("0.0") + " of 200");
		Console.WriteLine("dialogs: " + string.Join("; ", ShownDialogs()));
		UnityEngine.Object.FindObjectOfType<MessageGirl02Dialog>().okButton.SimulateClick();
		Frames(5);
		MercProfile(77, true, 50, 0);
		MercHireDialog hire = MercDialog();
		Console.WriteLine("hire dialog: " + Texts(hire.gameObject));
		hire.button.SimulateClick();
		GameServer.Request request = server.WaitForRequest("MercHire");
		Frames(2);
		Console.WriteLine("sent: " + request + "; active mercs: " + string.Join(",", MercContractBtnControl.my_active_mercs)
			+ "; employer: " + SAUser.is_employer + "; dialogs left: " + ShownDialogs().Count);
	}
}
