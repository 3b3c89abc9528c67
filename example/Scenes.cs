using System;
using System.Collections.Generic;
using System.Text;
using Sfs2X.Entities.Data;
using UnityEngine;

// The host's part: builds what the game's scenes and prefabs would hold, runs frames and reads
// back what the screen shows. The tests use the same builders.
public static partial class Scenes
{
	public static GameServer server;
	public static DialogCamera dialogCamera;

	// Starts from an empty scene, with the game-server stand-in listening on this machine.
	public static void Begin()
	{
		Host.Reset();
		SocketServer.smartFox.Disconnect();
		if (server != null)
		{
			server.Dispose();
		}
		server = new GameServer(0);
	}

	public static void Frames(int count, float deltaTime = 0.1f)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Frame(deltaTime);
		}
	}

	// Runs frames until the condition holds (the server's answers cross a real socket).
	public static bool FramesUntil(Func<bool> condition, int maxFrames = 200)
	{
		for (int i = 0; i < maxFrames && !condition(); i++)
		{
			Host.Frame(0.02f);
			if (!condition())
			{
				System.Threading.Thread.Sleep(5);
			}
		}
		return condition();
	}

	// The kept "SocketServer" object, connected to the stand-in server.
	public static SocketServer Connect()
	{
		SocketServer socket = Host.Prefab<SocketServer>("SocketServer");
		ConnectionControl connection = Host.Prefab<ConnectionControl>("ConnectionControl");
		connection.port = server.Port;
		FramesUntil(() => SocketServer.smartFox.IsConnected && server.IsClientConnected);
		return socket;
	}

	public static DialogCamera BuildDialogCamera()
	{
		dialogCamera = Host.Prefab<DialogCamera>("DialogCamera");
		dialogCamera.tag = "DialogCamera";
		dialogCamera.gameObject.AddComponent<Camera>();
		List<GameObject> prefabs = dialogCamera.dialogPrefabs;
		prefabs.Add(Asset<MessageGirl02Dialog>("MessageGirl02Dialog"));
		prefabs.Add(Host.Prefab<MessageGirl02Dialog>("AgreementDialog", true, AgreementController).gameObject);
		prefabs.Add(Asset<YesNoDialog>("YesNoDialog"));
		prefabs.Add(Asset<YesNoDialog>("UnGooseDialog"));
		prefabs.Add(Asset<TerritoryBidDialog>("TerritoryBidDialog"));
		prefabs.Add(Asset<ServerSelectDailog>("ServerSelectDialog"));
		DailyRewardDialog daily = Host.Prefab<DailyRewardDialog>("DailyRewardDialog", true);
		daily.slots = new GameObject[3];
		for (int i = 0; i < daily.slots.Length; i++)
		{
			daily.slots[i] = Host.Prefab<tk2dTextMesh>("Slot" + i, true).gameObject;
			daily.slots[i].transform.parent = daily.transform;
			new GameObject("Received").transform.parent = daily.slots[i].transform;
		}
		prefabs.Add(daily.gameObject);
		MessageGirl02Dialog whatsNew = Host.Prefab<MessageGirl02Dialog>("WhatsNewDialog", true);
		Host.Prefab<InfoMenu>("InfoMenu", true).transform.parent = whatsNew.transform;
		prefabs.Add(whatsNew.gameObject);
		return dialogCamera;
	}

	// The agreement dialog's controller: its info panel with the buttons that swap to it and back,
	// and the dialog's own OK.
	private static void AgreementController(MessageGirl02Dialog agreement)
	{
		Host.Prefab<WhatsNewController>("WhatsNewController", true, delegate(WhatsNewController c)
		{
			c.agreementButton.transform.parent = c.dialog.transform;
			c.closeButton.transform.parent = c.dialogInfo.transform;
			c.okButton = agreement.okButton;
		}).transform.parent = agreement.transform;
	}

	public static GameObject Asset<T>(string name) where T : Component
	{
		return Host.Prefab<T>(name, true).gameObject;
	}

	// The bonus dialog prefab: the claim button sits two levels below its root, and the money
	// icons are children named after the money types.
	public static GameObject BonusDialogPrefab()
	{
		BonusDialog bonus = Host.Prefab<BonusDialog>("BonusDialog", true);
		GameObject buttons = new GameObject("Buttons");
		buttons.transform.parent = bonus.transform;
		bonus.getButton.transform.parent = buttons.transform;
		bonus.facebookButton.transform.parent = buttons.transform;
		foreach (string type in Enum.GetNames(typeof(Money.MoneyTypes)))
		{
			new GameObject(type).transform.parent = bonus.bonusIcons;
		}
		return bonus.gameObject;
	}

	// What every page of the menu scene stands on: the server link, the dialog camera, the GUI
	// camera and the menu navigator.
	public static void BuildMenuBase()
	{
		Connect();
		BuildDialogCamera();
		Host.Prefab<tk2dCamera>("tk2dCamera").tag = "GuiCamera";
		Host.Prefab<MenuNavigator>("MenuNavigator");
	}

	// The menu scene: the server link, the dialog camera and the main menu with its rating panels.
	public static Menu BuildMenu()
	{
		BuildMenuBase();
		Menu menu = Host.Prefab<Menu>("Menu", false, delegate(Menu m)
		{
			m.bonusDialogPrefab = BonusDialogPrefab();
			Panels(m);
		});
		Frames(1);
		return menu;
	}

	private static void Panels(Menu menu)
	{
		RatingPanel(menu.personalLeague, MenuRatingPersonal.Type.personal, MenuRatingPersonal.Areas.league, true);
		RatingPanel(menu.personalWeek, MenuRatingPersonal.Type.personal, MenuRatingPersonal.Areas.week, true);
		RatingPanel(menu.personalRoyal, MenuRatingPersonal.Type.personal, MenuRatingPersonal.Areas.weekRoyal, true);
		RatingPanel(menu.squadWeek, MenuRatingPersonal.Type.squad, MenuRatingPersonal.Areas.week, true);
		RatingPanel(menu.squadRoyal, MenuRatingPersonal.Type.squad, MenuRatingPersonal.Areas.weekRoyal, true);
		RatingPanel(menu.mercMyMercs, MenuRatingPersonal.Type.mercenary, MenuRatingPersonal.Areas.myMercs, true);
		RatingPanel(menu.mercMyContracts, MenuRatingPersonal.Type.mercenary, MenuRatingPersonal.Areas.contracts, true);
	}

	// An SFSObject from pairs of key and value (int, long, bool, string or SFSObject).
	public static ISFSObject Obj(params object[] kv)
	{
		return Put(SFSObject.NewInstance(), kv);
	}

	// Adds pairs of key and value to an SFSObject, which it returns.
	public static ISFSObject Put(ISFSObject o, params object[] kv)
	{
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

	// The dialogs on screen, each with the texts it shows.
	public static List<string> ShownDialogs()
	{
		List<string> shown = new List<string>();
		if (dialogCamera == null)
		{
			return shown;
		}
		foreach (Transform dialog in dialogCamera.centerPosition)
		{
			if (dialog.gameObject.activeInHierarchy)
			{
				shown.Add(dialog.name + ": " + Texts(dialog.gameObject));
			}
		}
		return shown;
	}

	// The visible, non-empty texts of an object's tree, in order, separated by " | ".
	public static string Texts(GameObject root)
	{
		StringBuilder sb = new StringBuilder();
		foreach (tk2dTextMesh mesh in root.GetComponentsInChildren<tk2dTextMesh>())
		{
			if (!string.IsNullOrEmpty(mesh.text))
			{
				sb.Append(sb.Length > 0 ? " | " : "").Append(mesh.name).Append("=").Append(mesh.text);
			}
		}
		return sb.ToString();
	}
}
