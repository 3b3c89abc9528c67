using System;
using Sfs2X.Entities.Data;
using UnityEngine;

// The start: builds one of the game's scenes, runs it and prints what the screen shows.
// dotnet run --project example -- menu | matchmaking | game
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "menu";
		Scenes.Begin();
		switch (scene)
		{
			case "menu":
				Menu();
				PrintRequests();
				Scenes.Begin();
				Scenes.RunRating();
				PrintRequests();
				Scenes.Begin();
				Scenes.RunMaps();
				PrintRequests();
				Scenes.RunArmory();
				PrintRequests();
				Scenes.RunMerc();
				PrintRequests();
				Scenes.RunProfile();
				PrintRequests();
				Scenes.RunDialogs();
				Scenes.RunUiHelpers();
				break;
			case "matchmaking":
				Scenes.RunMatchmaking();
				break;
			case "game":
				Scenes.RunGame();
				break;
			default:
				Console.WriteLine("Unknown scene '" + scene + "'. Scenes: menu, matchmaking, game.");
				return 1;
		}
		PrintRequests();
		Scenes.server.Dispose();
		return 0;
	}

	private static void PrintRequests()
	{
		foreach (GameServer.Request request in Scenes.server.Requests)
		{
			Console.WriteLine("server received: " + request);
		}
	}

	// The main menu with its start-up objects (the agreement on a first run, the notes after an
	// update): the server pushes a rating reward and the bonus dialog shows it.
	private static void Menu()
	{
		Scenes.BuildMenu();
		Host.Prefab<GameAgreement>("GameAgreement");
		Host.Prefab<WhatsNew>("WhatsNew");
		Scenes.Frames(10);
		ISFSObject reward = SFSObject.NewInstance();
		reward.PutInt("money_type", (int)Money.MoneyTypes.Crystals);
		reward.PutInt("value", 50);
		Scenes.server.Send("OnRatingReward", reward);
		Scenes.FramesUntil(() => Scenes.ShownDialogs().Exists((string dialog) => dialog.StartsWith("BonusDialog")));
		Scenes.Frames(5);
		foreach (string dialog in Scenes.ShownDialogs())
		{
			Console.WriteLine("dialog " + dialog);
		}
	}
}
