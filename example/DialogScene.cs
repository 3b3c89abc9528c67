using System;
using UnityEngine;

public static partial class Scenes
{
	// The menu's dialog camera with the friends-search and gift prefabs too; balances as given.
	public static void BuildDialogs(int dollars = 0, int crystals = 0)
	{
		BuildDialogCamera();
		dialogCamera.dialogPrefabs.Add(Asset<FriendsSearchDialog>("FriendsSearchDialog"));
		dialogCamera.dialogPrefabs.Add(Asset<TransferGiftDialog>("TransferGiftDialog"));
		SniperArena.inputType = SniperArena.InputType.mouse;
		Money.Dollars = dollars;
		Money.Cry = crystals;
		SAUser.gift_dollars = 100;
		SAUser.gift_crystals = 50;
	}

	public static T OpenDialog<T>() where T : DialogBasic
	{
		T dialog = dialogCamera.CreateDailog<T>();
		dialog.Show();
		Frames(3);
		return dialog;
	}

	// A yes/no dialog answered yes, then a gift transfer above the allowance that shows its error.
	public static void RunDialogs()
	{
		Begin();
		BuildDialogs(500, 20);
		string answer = "none";
		YesNoDialog yesNo = dialogCamera.CreateDailog<YesNoDialog>();
		yesNo.Init("Buy", "Buy the rifle?", delegate { answer = "yes"; }, delegate { answer = "no"; });
		yesNo.Show();
		Frames(3);
		Console.WriteLine("dialogs: " + string.Join("; ", ShownDialogs()));
		yesNo.okbutton.SimulateClick();
		Frames(3);
		Console.WriteLine("answered " + answer + "; dialogs left: " + ShownDialogs().Count);
		TransferGiftDialog gift = OpenDialog<TransferGiftDialog>();
		gift.dollarsInput.Text = "150";
		gift.crystalsInput.Text = "0";
		bool accepted = gift.CheckEnteredNumber();
		Console.WriteLine("gift of 150 dollars accepted: " + accepted + "; dialogs: " + string.Join("; ", ShownDialogs()));
	}
}
