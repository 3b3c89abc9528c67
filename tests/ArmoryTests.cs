/*
 * Drives the weapon service menu through the Scenes helpers and Scenes.server to check buying a
 * handle tuning, installing a gifted one, the not-enough-money prompts, requirement buttons and
 * the replace confirmation. Each test calls Reset first, then builds the menu and taps navigator
 * entries. A purchase completes only after the test feeds back the server's tuning confirmation
 * with ConfirmTuning, so each test's assertions fall before and after that call.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class ArmoryTests
{
	/// <summary>
	/// Scenes.Begin must run before ArmoryData so the weapon's handle and battles are written into
	/// fresh state; handle 0 with 0 uses is the state before any purchase, as the first test's
	/// change to handle 1 shows.
	/// </summary>
	private static Weapon Reset(int handle, int uses)
	{
		Scenes.Begin();
		return Scenes.ArmoryData(handle, uses);
	}

	/// <summary>
	/// Reads the sprite of navigator entry Handle&lt;n&gt;: btn_unactive while its requirement is
	/// unmet, BtnOrange once it is met.
	/// </summary>
	private static string Gray(MenuWeaponService menu, int handle)
	{
		return menu.bottomNavigator.transform.Find("Handle" + handle).GetComponent<tk2dSprite>().CurrentSpriteName;
	}

	[Fact]
	public void BuyingAHandleInstallsItWithItsBattles()
	{
		Weapon rifle = Reset(0, 0);
		MenuWeaponService menu = Scenes.BuildArmory();
		MenuWeaponServiceButton upgrade = menu.buttons.upgrade;
		MenuWeaponServiceButton installed = menu.buttons.installed;
		// Entry 4 is greyed before a handle is installed; the requirements test shows it asks for
		// a handle.
		Assert.Equal("btn_unactive", Gray(menu, 4));
		Scenes.TapEntry(menu, 1);
		// Entry 1 costs 1 500 dollars and shows the green buy face.
		Assert.Equal("textWait=BUY | cost=1 500", Scenes.Texts(upgrade.gameObject));
		Assert.True(upgrade.greenSprites.activeSelf);
		Assert.False(upgrade.blueSpites.activeSelf);

		// The start balance is 2000 dollars (the gift test sees it untouched), so the click takes
		// 2000 - 1500 = 500 before the server answers.
		upgrade.button.SimulateClick();
		GameServer.Request request = Scenes.server.WaitForRequest("BuyTuning");
		Assert.Equal("BuyTuning(group=2, item_type=3, tuning_type=1)", request.ToString());
		Assert.Equal(500, Money.Dollars);
		// While the request is open, UI input and the navigator scroll are both off, so no second
		// purchase can start until the confirmation arrives.
		Assert.False(tk2dUIManager.Instance.InputEnabled || menu.bottomNavigator.scroll.enabled);
		Assert.True(upgrade.loadinggo.activeSelf);
		Assert.Equal("textWait=WAIT", Scenes.Texts(upgrade.gameObject).Split(" | ")[0]);
		Assert.Equal("SpinLight_rotate", upgrade.MenuLights.transform.Find("FX_Spin/FX_SpinLight").GetComponent<Animation>().playing);

		// The install only happens once this confirmation is processed, which can take frames,
		// hence FramesUntil.
		Scenes.ConfirmTuning(Tunings.TuningGroups.WeaponHandling, 1);
		Assert.True(Scenes.FramesUntil(() => rifle.handling_type == 1));
		// A bought handle starts with 20 battles.
		Assert.Equal(20, rifle.handling_leftuses);
		Assert.Equal("20", menu.handleUses.text);
		Assert.True(tk2dUIManager.Instance.InputEnabled && menu.bottomNavigator.scroll.enabled);
		Assert.Equal("BtnOrange", Gray(menu, 4));
		// The installed button slides in as the upgrade button slides off.
		Assert.True(installed.transform.localPosition.x > 0f && upgrade.gameObject.activeSelf);
		// 30 frames finish the slide: installed reaches x 0 and upgrade is deactivated.
		Scenes.Frames(30);
		Assert.Equal(0f, installed.transform.localPosition.x);
		Assert.False(upgrade.gameObject.activeSelf);
		Assert.Equal("textRequired=20 battles left", Scenes.Texts(installed.gameObject));
	}

	[Fact]
	public void GiftedHandleInstallsFreeWithTheGiftsBattles()
	{
		Weapon rifle = Reset(0, 0);
		// Gift battle counts keyed by group and item, used from the front: 5 goes to this install
		// and 3 remains for the next gift.
		List<int> gifts = new List<int> { 5, 3 };
		ServerData.tuning_rewards[ServerData.TuningRewardKey(Tunings.TuningGroups.WeaponHandling, 1)] = gifts;
		MenuWeaponService menu = Scenes.BuildArmory();
		MenuWeaponServiceButton upgrade = menu.buttons.upgrade;
		Scenes.TapEntry(menu, 1);
		// A gifted entry shows the yellow face instead of the green buy face.
		Assert.True(upgrade.yelowSprites.activeSelf);
		Assert.False(upgrade.greenSprites.activeSelf);
		// This gift's battles, the battles of the gifts beyond it, and a free install, also when the
		// button's text is refreshed.
		string gifted = "amountText=5 battles left | textWait=INSTALL | valueText=3 | cost=0";
		Assert.Equal(gifted, Scenes.Texts(upgrade.gameObject));
		// Refreshing with null must keep the gift layout rather than fall back to a price.
		menu.buttons.SetButtonText(upgrade, null);
		Assert.Equal(gifted, Scenes.Texts(upgrade.gameObject));

		upgrade.button.SimulateClick();
		Assert.NotNull(Scenes.server.WaitForRequest("BuyTuning"));
		// Free install: the request still goes out, but dollars stay at the 2000 start.
		Assert.Equal(2000, Money.Dollars);
		Scenes.ConfirmTuning(Tunings.TuningGroups.WeaponHandling, 1);
		Assert.True(Scenes.FramesUntil(() => rifle.handling_type == 1));
		Assert.Equal(5, rifle.handling_leftuses);
		// The install removed the used gift from the shared list, leaving only { 3 }.
		Assert.Equal(new List<int> { 3 }, gifts);
		Scenes.Frames(30);
		Assert.Equal("textRequired=5 battles left | valueText=3", Scenes.Texts(menu.buttons.installed.gameObject));
	}

	[Fact]
	public void NotEnoughMoneyOpensTheRightPromptAndSendsNothing()
	{
		Reset(0, 0);
		// 100 dollars is below entry 1's price of 1 500.
		Money.Dollars = 100;
		MenuWeaponService menu = Scenes.BuildArmory();
		MenuWeaponServiceButton upgrade = menu.buttons.upgrade;
		Scenes.TapEntry(menu, 1);
		// The click becomes a prompt instead of a request; 5 frames let the dialog appear.
		upgrade.button.SimulateClick();
		Scenes.Frames(5);
		Assert.Contains("You need more dollars.", string.Join("\n", Scenes.ShownDialogs()));

		// The upgrade button already shown is refreshed in place with the crystal price.
		Scenes.TapEntry(menu, 2);
		Assert.Equal(0f, upgrade.transform.localPosition.x);
		Assert.Equal("cost=30", Scenes.Texts(upgrade.gameObject).Split(" | ")[1]);
		Assert.True(upgrade.blueSpites.activeSelf);
		upgrade.button.SimulateClick();
		Scenes.Frames(5);
		Assert.Contains("You need more crystals.", string.Join("\n", Scenes.ShownDialogs()));
		// Neither balance moves: 100 dollars, and the 10 crystals at the start, which are below
		// entry 2's price of 30.
		Assert.Equal(100, Money.Dollars);
		Assert.Equal(10, Money.Cry);
		Assert.False(Scenes.Requested("BuyTuning"));
	}

	[Fact]
	public void RequirementsShowTheRankOrTheHandleNeeded()
	{
		Reset(0, 0);
		MenuWeaponService menu = Scenes.BuildArmory();
		// Entry 3 is locked by rank: the rank icon shows and the requirement text is hidden.
		Scenes.TapEntry(menu, 3);
		MenuWeaponServiceButton required = menu.buttons.required;
		Assert.Equal("rank_2", required.iconRequired.CurrentSpriteName);
		Assert.True(required.iconRequired.gameObject.activeSelf);
		Assert.False(required.textRequired.gameObject.activeSelf);

		// Entry 4 is locked by a tuning; its own button slides in over 30 frames and the rank
		// button is deactivated.
		Scenes.TapEntry(menu, 4);
		Scenes.Frames(30);
		MenuWeaponServiceButton requiredTuning = menu.buttons.requiredTuning;
		Assert.False(required.gameObject.activeSelf);
		Assert.Equal(0f, requiredTuning.transform.localPosition.x);
		Assert.Equal("handle00", requiredTuning.iconRequired.CurrentSpriteName);
	}

	[Fact]
	public void BattlesLeftAskFirstAndOtherConfirmationsAreIgnored()
	{
		// Handle 1 is installed with 4 battles left, so buying another handle must ask first.
		Weapon rifle = Reset(1, 4);
		Money.Cry = 50;
		MenuWeaponService menu = Scenes.BuildArmory();
		Assert.Equal("textRequired=4 battles left", Scenes.Texts(menu.buttons.installed.gameObject));
		Scenes.TapEntry(menu, 2);
		tk2dUIScrollableArea area = menu.bottomNavigator.scroll;
		// Entry 2 sits 200 along a 450-long strip: centred in the 200-wide view, 100 is scrolled off.
		Assert.Equal(-100f, area.contentContainer.transform.localPosition.x, 3);
		Scenes.Frames(30);
		menu.buttons.upgrade.button.SimulateClick();
		Scenes.Frames(5);
		Assert.Contains("Your handle still has battles left. Replace it?", string.Join("\n", Scenes.ShownDialogs()));
		Assert.False(Scenes.Requested("BuyTuning"));

		// Only OK sends the request; tuning_type=2 is entry 2's handle.
		Object.FindObjectOfType<YesNoDialog>().okbutton.SimulateClick();
		Assert.Equal("BuyTuning(group=2, item_type=3, tuning_type=2)", Scenes.server.WaitForRequest("BuyTuning").ToString());
		// 50 - 30 = 20, taken as the request goes out.
		Assert.Equal(20, Money.Cry);
		// Neither confirmation names the pending handle 2 (one is handle 1, the other a camo), so
		// neither installs anything or ends the wait.
		Scenes.ConfirmTuning(Tunings.TuningGroups.WeaponHandling, 1);
		Scenes.ConfirmTuning(Tunings.TuningGroups.WeaponCamo, 2);
		// A later answer shows the two above were handled.
		ISFSObject money = SFSObject.NewInstance();
		money.PutInt("crystals", 77);
		Scenes.server.Send("CheckMoney", money);
		Assert.True(Scenes.FramesUntil(() => Money.Cry == 77));
		Assert.Equal(1, rifle.handling_type);
		Assert.Equal(4, rifle.handling_leftuses);
		// Input stays off and the spinner on, because the purchase is still unanswered.
		Assert.False(tk2dUIManager.Instance.InputEnabled);
		Assert.True(menu.buttons.upgrade.loadinggo.activeSelf);
	}
}
