using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
	private static void Push(string command, ISFSObject data)
	{
		Scenes.server.Send(command, data);
	}

	[Fact]
	public void PushedRewardOpensBonusDialogAndClaimAsksForMoney()
	{
		Scenes.Begin();
		Scenes.BuildMenu();
		Sounds.menu.sounds.Add(new AudioClip { name = "get_gems" });
		ISFSObject reward = SFSObject.NewInstance();
		reward.PutInt("money_type", (int)Money.MoneyTypes.Crystals);
		reward.PutInt("value", 50);
		Push("OnRatingReward", reward);
		Assert.True(Scenes.FramesUntil(() => Object.FindObjectOfType<BonusDialog>() != null));
		BonusDialog dialog = Object.FindObjectOfType<BonusDialog>();
		Assert.Equal("50", dialog.bonusValue.text);
		Assert.True(dialog.bonusIcons.Find("Crystals").gameObject.activeSelf);

		dialog.getButton.SimulateClick();
		Assert.NotNull(Scenes.server.WaitForRequest("CheckMoney"));
		Scenes.Frames(2);
		Assert.Empty(Scenes.ShownDialogs());
		Assert.Contains("get_gems", Sounds.menu.played);
	}
}
