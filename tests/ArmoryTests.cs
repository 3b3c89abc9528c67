using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

public class ArmoryTests
{
	// Rifle 3 with the given handle; handles 1 (dollars), 2 (crystals), 3 (needs 1000 rankpoints) and
	// 4 (needs handle 1). Handle 0, the stock one, has no tuning entry.
	private static Weapon Reset(int handle, int uses)
	{
		Scenes.Begin();
		Weapon rifle = new Weapon { type = 3, handling_type = handle, handling_leftuses = uses };
		Weapons.weapons = new List<Weapon> { rifle };
		Weapons.active_type = 3;
		Tunings.tunings = new List<Tunings.Tuning>
		{
			Handle(1, Money.MoneyTypes.Dollars, 1500, 0, 0, 20),
			Handle(2, Money.MoneyTypes.Crystals, 30, 0, 0, 40),
			Handle(3, Money.MoneyTypes.Dollars, 900, 1000, 0, 30),
			Handle(4, Money.MoneyTypes.Dollars, 900, 0, 1, 30)
		};
		ServerData.tuning_rewards.Clear();
		Money.Dollars = 2000;
		Money.Cry = 10;
		Rankpoints.Value = 0;
		Title.thresholds = new int[] { 500, 1000 };
		return rifle;
	}

	private static Tunings.Tuning Handle(int type, Money.MoneyTypes money, int price, int rankpoints, int tuning, int uses)
	{
		return new Tunings.Tuning { tuningGroup = Tunings.TuningGroups.WeaponHandling, itemType = 3, tuningType = type, name = "HANDLE_" + type,
			moneytype = money, price = price, rankpoints_required = rankpoints, tuning_required = tuning, max_uses = uses };
	}

	// The weapon service page of the menu scene: the five sliding buttons (a collider on each
	// button, a ValueBlock child) and a strip of handle entries 1-4 in a horizontal scroll area.
	private static MenuWeaponService BuildArmory()
	{
		Scenes.Connect();
		Scenes.BuildDialogCamera();
		Host.Prefab<tk2dCamera>("tk2dCamera");
		Host.Prefab<tk2dUIManager>("tk2dUIManager");
		tk2dUIScrollableArea area = Host.Prefab<tk2dUIScrollableArea>("BottomArea");
		area.scrollAxes = tk2dUIScrollableArea.Axes.XAxis;
		area.VisibleAreaLength = 200f;
		area.ContentLength = 450f;
		BottomScroll strip = area.contentContainer.AddComponent<BottomScroll>();
		for (int i = 1; i <= 4; i++)
		{
			int type = i;
			Host.Prefab<MenuWeaponServiceBtn>("Handle" + type, false, delegate(MenuWeaponServiceBtn e)
			{
				e.handletype = type;
				e.transform.parent = strip.transform;
				e.transform.localPosition = new Vector3(type * 100f, 0f, 0f);
				e.gameObject.AddComponent<tk2dUIItem>();
				e.gameObject.AddComponent<GrayButton>().sprite = e.gameObject.AddComponent<tk2dSprite>();
			});
		}
		MenuWeaponService menu = Host.Prefab<MenuWeaponService>("MenuWeaponService", false, delegate(MenuWeaponService m)
		{
			Object.Destroy(m.bottomNavigator.gameObject);
			m.bottomNavigator = strip;
			area.transform.parent = m.transform;
			MenuWeaponServiceButtons b = m.buttons;
			Slot(b.upgrade, MenuWeaponServiceButton.ButtonType.upgrade);
			Slot(b.installed, MenuWeaponServiceButton.ButtonType.installed);
			Slot(b.required, MenuWeaponServiceButton.ButtonType.required);
			Slot(b.requiredTuning, MenuWeaponServiceButton.ButtonType.requiredTuning);
			Slot(b.requiredCup, MenuWeaponServiceButton.ButtonType.requiredCup);
			b.upgrade.costText = new tk2dTextMesh[] { Child<tk2dTextMesh>("cost", b.upgrade.transform) };
			GameObject spin = new GameObject("FX_Spin");
			spin.transform.parent = b.upgrade.MenuLights.transform;
			Child<Animation>("FX_SpinLight", spin.transform);
		});
		Scenes.Frames(2);
		return menu;
	}

	private static void Slot(MenuWeaponServiceButton button, MenuWeaponServiceButton.ButtonType type)
	{
		button.buttonType = type;
		button.button.gameObject.AddComponent<Collider>();
		Child<ValueBlock>("ValueBlock", button.transform);
	}

	private static T Child<T>(string name, Transform parent) where T : Component
	{
		T c = Host.Prefab<T>(name);
		c.transform.parent = parent;
		return c;
	}

	private static void TapEntry(MenuWeaponService menu, int handle)
	{
		menu.bottomNavigator.transform.Find("Handle" + handle).GetComponent<tk2dUIItem>().SimulateClick();
	}

	private static string Gray(MenuWeaponService menu, int handle)
	{
		return menu.bottomNavigator.transform.Find("Handle" + handle).GetComponent<tk2dSprite>().CurrentSpriteName;
	}

	private static void Confirm(Tunings.TuningGroups group, int tuning)
	{
		ISFSObject answer = SFSObject.NewInstance();
		answer.PutInt("group", (int)group);
		answer.PutInt("item_type", 3);
		answer.PutInt("tuning_type", tuning);
		Scenes.server.Send("BuyTuning", answer);
	}

	private static bool BuyRequested()
	{
		return Scenes.server.Requests.Exists(r => r.Command == "BuyTuning");
	}

	[Fact]
	public void BuyingAHandleInstallsItWithItsBattles()
	{
		Weapon rifle = Reset(0, 0);
		MenuWeaponService menu = BuildArmory();
		MenuWeaponServiceButton upgrade = menu.buttons.upgrade;
		MenuWeaponServiceButton installed = menu.buttons.installed;
		Assert.Equal("btn_unactive", Gray(menu, 4));
		TapEntry(menu, 1);
		Assert.Equal("textWait=BUY | cost=1 500", Scenes.Texts(upgrade.gameObject));
		Assert.True(upgrade.greenSprites.activeSelf);
		Assert.False(upgrade.blueSpites.activeSelf);

		upgrade.button.SimulateClick();
		GameServer.Request request = Scenes.server.WaitForRequest("BuyTuning");
		Assert.Equal("BuyTuning(group=2, item_type=3, tuning_type=1)", request.ToString());
		Assert.Equal(500, Money.Dollars);
		Assert.False(tk2dUIManager.Instance.InputEnabled || menu.bottomNavigator.scroll.enabled);
		Assert.True(upgrade.loadinggo.activeSelf);
		Assert.Equal("textWait=WAIT", Scenes.Texts(upgrade.gameObject).Split(" | ")[0]);
		Assert.Equal("SpinLight_rotate", upgrade.MenuLights.transform.Find("FX_Spin/FX_SpinLight").GetComponent<Animation>().playing);

		Confirm(Tunings.TuningGroups.WeaponHandling, 1);
		Assert.True(Scenes.FramesUntil(() => rifle.handling_type == 1));
		Assert.Equal(20, rifle.handling_leftuses);
		Assert.Equal("20", menu.handleUses.text);
		Assert.True(tk2dUIManager.Instance.InputEnabled && menu.bottomNavigator.scroll.enabled);
		Assert.Equal("BtnOrange", Gray(menu, 4));
		// The installed button slides in as the upgrade button slides off.
		Assert.True(installed.transform.localPosition.x > 0f && upgrade.gameObject.activeSelf);
		Scenes.Frames(30);
		Assert.Equal(0f, installed.transform.localPosition.x);
		Assert.False(upgrade.gameObject.activeSelf);
		Assert.Equal("textRequired=20 battles left", Scenes.Texts(installed.gameObject));
	}

	[Fact]
	public void GiftedHandleInstallsFreeWithTheGiftsBattles()
	{
		Weapon rifle = Reset(0, 0);
		List<int> gifts = new List<int> { 5, 3 };
		ServerData.tuning_rewards[ServerData.TuningRewardKey(Tunings.TuningGroups.WeaponHandling, 1)] = gifts;
		MenuWeaponService menu = BuildArmory();
		MenuWeaponServiceButton upgrade = menu.buttons.upgrade;
		TapEntry(menu, 1);
		Assert.True(upgrade.yelowSprites.activeSelf);
		Assert.False(upgrade.greenSprites.activeSelf);
		// This gift's battles, the battles of the gifts beyond it, and a free install.
		Assert.Equal("amountText=5 battles left | textWait=INSTALL | valueText=3 | cost=0", Scenes.Texts(upgrade.gameObject));

		upgrade.button.SimulateClick();
		Assert.NotNull(Scenes.server.WaitForRequest("BuyTuning"));
		Assert.Equal(2000, Money.Dollars);
		Confirm(Tunings.TuningGroups.WeaponHandling, 1);
		Assert.True(Scenes.FramesUntil(() => rifle.handling_type == 1));
		Assert.Equal(5, rifle.handling_leftuses);
		Assert.Equal(new List<int> { 3 }, gifts);
		Scenes.Frames(30);
		Assert.Equal("textRequired=5 battles left | valueText=3", Scenes.Texts(menu.buttons.installed.gameObject));
	}

	[Fact]
	public void NotEnoughMoneyOpensTheRightPromptAndSendsNothing()
	{
		Reset(0, 0);
		Money.Dollars = 100;
		MenuWeaponService menu = BuildArmory();
		MenuWeaponServiceButton upgrade = menu.buttons.upgrade;
		TapEntry(menu, 1);
		upgrade.button.SimulateClick();
		Scenes.Frames(5);
		Assert.Contains("You need more dollars.", string.Join("\n", Scenes.ShownDialogs()));

		// The upgrade button already shown is refreshed in place with the crystal price.
		TapEntry(menu, 2);
		Assert.Equal(0f, upgrade.transform.localPosition.x);
		Assert.Equal("cost=30", Scenes.Texts(upgrade.gameObject).Split(" | ")[1]);
		Assert.True(upgrade.blueSpites.activeSelf);
		upgrade.button.SimulateClick();
		Scenes.Frames(5);
		Assert.Contains("You need more crystals.", string.Join("\n", Scenes.ShownDialogs()));
		Assert.Equal(100, Money.Dollars);
		Assert.Equal(10, Money.Cry);
		Assert.False(BuyRequested());
	}

	[Fact]
	public void RequirementsShowTheRankOrTheHandleNeeded()
	{
		Reset(0, 0);
		MenuWeaponService menu = BuildArmory();
		TapEntry(menu, 3);
		MenuWeaponServiceButton required = menu.buttons.required;
		Assert.Equal("rank_2", required.iconRequired.CurrentSpriteName);
		Assert.True(required.iconRequired.gameObject.activeSelf);
		Assert.False(required.textRequired.gameObject.activeSelf);

		TapEntry(menu, 4);
		Scenes.Frames(30);
		MenuWeaponServiceButton requiredTuning = menu.buttons.requiredTuning;
		Assert.False(required.gameObject.activeSelf);
		Assert.Equal(0f, requiredTuning.transform.localPosition.x);
		Assert.Equal("handle00", requiredTuning.iconRequired.CurrentSpriteName);
	}

	[Fact]
	public void BattlesLeftAskFirstAndOtherConfirmationsAreIgnored()
	{
		Weapon rifle = Reset(1, 4);
		Money.Cry = 50;
		MenuWeaponService menu = BuildArmory();
		Assert.Equal("textRequired=4 battles left", Scenes.Texts(menu.buttons.installed.gameObject));
		TapEntry(menu, 2);
		tk2dUIScrollableArea area = menu.bottomNavigator.scroll;
		// Entry 2 sits 200 along a 450-long strip: centred in the 200-wide view, 100 is scrolled off.
		Assert.Equal(-100f, area.contentContainer.transform.localPosition.x, 3);
		Scenes.Frames(30);
		menu.buttons.upgrade.button.SimulateClick();
		Scenes.Frames(5);
		Assert.Contains("Your handle still has battles left. Replace it?", string.Join("\n", Scenes.ShownDialogs()));
		Assert.False(BuyRequested());

		Object.FindObjectOfType<YesNoDialog>().okbutton.SimulateClick();
		Assert.Equal("BuyTuning(group=2, item_type=3, tuning_type=2)", Scenes.server.WaitForRequest("BuyTuning").ToString());
		Assert.Equal(20, Money.Cry);
		Confirm(Tunings.TuningGroups.WeaponHandling, 1);
		Confirm(Tunings.TuningGroups.WeaponCamo, 2);
		// A later answer shows the two above were handled.
		ISFSObject money = SFSObject.NewInstance();
		money.PutInt("crystals", 77);
		Scenes.server.Send("CheckMoney", money);
		Assert.True(Scenes.FramesUntil(() => Money.Cry == 77));
		Assert.Equal(1, rifle.handling_type);
		Assert.Equal(4, rifle.handling_leftuses);
		Assert.False(tk2dUIManager.Instance.InputEnabled);
		Assert.True(menu.buttons.upgrade.loadinggo.activeSelf);
	}
}
