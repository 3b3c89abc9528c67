using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

public static partial class Scenes
{
	// The menu scene's link, cameras and navigator; player 5 looks at player's profile. The shame
	// cup's dialog gets its localized cancel label.
	public static void BuildProfile(int player)
	{
		BuildMenuBase();
		GameObject label = new GameObject("Label");
		label.transform.parent = dialogCamera.dialogPrefabs.Find(p => p.name == "UnGooseDialog").GetComponent<YesNoDialog>().cancelbutton.transform;
		label.AddComponent<tk2dTextMesh>();
		label.AddComponent<LocalizationTextMesh>();
		SAUser.USER_DB_ID = 5;
		SAUser.goose = 0;
		SAUser.achievements.stages = new List<int> { 3, 4 };
		ProfileMenuElement.player = player;
	}

	// The profile root "ProfileMenuElement" holding the statistics page.
	public static ProfileStatisticMenu ProfileStatistics()
	{
		ProfileMenuElement root = Host.Prefab<ProfileMenuElement>("ProfileMenuElement");
		return Host.Prefab<ProfileStatisticMenu>("Statistic", false, delegate(ProfileStatisticMenu s)
		{
			s.Multiplier = 0.5f;
			s.MedalOfEpic.gameObject.AddComponent<tk2dSprite>();
			s.transform.parent = root.transform;
		});
	}

	// The server's answer to the profile request; ints come in pairs of name and value. False if the
	// game never took it.
	public static bool ProfileAnswer(ISFSObject p, params object[] ints)
	{
		Put(p, ints);
		p.PutInt("user_id", ProfileMenuElement.player);
		PlayerProfile.user_id = -1;
		server.Send("GetPlayerProfile", p);
		bool taken = FramesUntil(() => PlayerProfile.user_id == ProfileMenuElement.player);
		Frames(2);
		return taken;
	}

	public static bool ProfileStats(int goose, int champions, int shots)
	{
		return ProfileAnswer(SFSObject.NewInstance(), "battles", 120, "wins", 70, "kills", 7, "headkills", 3, "shots", shots, "hits", 12,
			"rating_pos", 15, "best_rating_pos", 4, "cup_1", 2, "cup_2", 1, "cup_4", 6, "cup_3", 3, "cup_3_counter", champions,
			"merc_cup", 8, "goose", goose, "profile_views", 99, "achievements", 5);
	}

	// The server's answer with the squad history; noon UTC: 5 Mar 2021 to 20 Nov 2022, and 1 Jan 2023
	// still a member.
	public static bool ProfileSquadHistory()
	{
		ISFSArray history = SFSArray.NewInstance();
		foreach (int[] h in new[] { new[] { 1614945600, 1668945600 }, new[] { 1672574400, 0 } })
		{
			ISFSObject s = SFSObject.NewInstance();
			s.PutUtfString("squad_name", "S" + h[0]);
			s.PutInt("join", h[0]);
			s.PutInt("leave", h[1]);
			history.AddSFSObject(s);
		}
		ISFSObject p = SFSObject.NewInstance();
		p.PutSFSArray("squad_history", history);
		return ProfileAnswer(p);
	}

	// The squads page with its row prefab.
	public static ProfileSocialsSquadsMenu ProfileSquads()
	{
		return Host.Prefab<ProfileSocialsSquadsMenu>("Squads", false,
			s => s.squadprefab = Host.Prefab<ProfileSocialsSquadsElement>("SquadRow", true, e => e.Multiplier = 0.5f).gameObject);
	}

	// Player 5 opens player 8's profile: the statistics page as the server answers it, a tap on the
	// world cup, then the squads page with the history's rows.
	public static void RunProfile()
	{
		Begin();
		BuildProfile(8);
		ProfileStatisticMenu page = ProfileStatistics();
		ProfileStats(2, 3, 30);
		Console.WriteLine("statistics: " + Texts(page.gameObject));
		page.world_cup_btn.SimulateClick();
		Frames(3);
		Console.WriteLine("dialogs: " + string.Join("; ", ShownDialogs()));
		ProfileSquadHistory();
		ProfileSocialsSquadsMenu squads = ProfileSquads();
		Frames(3);
		Console.WriteLine("squads rows: " + Texts(squads.scroll.contentContainer));
	}
}
