/*
 * Sets up and runs a purchase of a rifle handle in the weapon service menu. ArmoryData resets the
 * shared static state: the only weapon, four handle tunings, the balances, the rank points and the
 * title thresholds. BuildArmory builds the menu around a scrolling strip of handle entries.
 * RunArmory calls Begin, ArmoryData and BuildArmory in that order, then taps handle 1 and clicks
 * upgrade. It waits for the client's BuyTuning request, pushes the server's answer through
 * ConfirmTuning and waits until the same rifle object reports handle 1.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using UnityEngine;

public static partial class Scenes
{
	// Rifle 3 with the given handle; handles 1 (dollars), 2 (crystals), 3 (needs 1000 rankpoints) and
	// 4 (needs handle 1). Handle 0, the stock one, has no tuning entry.
	public static Weapon ArmoryData(int handle, int uses)
	{
		// The returned object is the one RunArmory polls, so the confirmed tuning has to land on
		// this instance for its wait to end.
		Weapon rifle = new Weapon { type = 3, handling_type = handle, handling_leftuses = uses };
		Weapons.weapons = new List<Weapon> { rifle };
		Weapons.active_type = 3;
		// Each entry passes type, currency, price, rank points required, tuning required and max
		// uses. Against the balances below, 2000 dollars cover handle 1 at 1500, but 10 crystals
		// fall short of handle 2's 30. Handle 3 asks 1000 rank points while Value is 0, and handle
		// 4 lists tuning 1 as required.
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

	/// <summary>
	/// Every entry built here is in the WeaponHandling group for item type 3 and is named "HANDLE_"
	/// plus its type.
	/// </summary>
	private static Tunings.Tuning Handle(int type, Money.MoneyTypes money, int price, int rankpoints, int tuning, int uses)
	{
		return new Tunings.Tuning { tuningGroup = Tunings.TuningGroups.WeaponHandling, itemType = 3, tuningType = type, name = "HANDLE_" + type,
			moneytype = money, price = price, rankpoints_required = rankpoints, tuning_required = tuning, max_uses = uses };
	}

	// The weapon service page of the menu scene: the five sliding buttons (a collider on each
	// button, a ValueBlock child) and a strip of handle entries 1-4 in a horizontal scroll area.
	public static MenuWeaponService BuildArmory()
	{
		BuildMenuBase();
		Host.Prefab<tk2dUIManager>("tk2dUIManager");
		tk2dUIScrollableArea area = Host.Prefab<tk2dUIScrollableArea>("BottomArea");
		area.scrollAxes = tk2dUIScrollableArea.Axes.XAxis;
		area.VisibleAreaLength = 200f;
		area.ContentLength = 450f;
		// The entries are parented to this component's transform, so they move with the scrolled
		// content.
		BottomScroll strip = area.contentContainer.AddComponent<BottomScroll>();
		for (int i = 1; i <= 4; i++)
		{
			// A for loop shares one variable across iterations, so the copy keeps each delegate's
			// own handle number even if it runs after the loop has moved on.
			int type = i;
			Host.Prefab<MenuWeaponServiceBtn>("Handle" + type, false, delegate(MenuWeaponServiceBtn e)
			{
				e.handletype = type;
				e.transform.parent = strip.transform;
				// Entries sit at x = 100, 200, 300 and 400 inside 450 units of content, with a
				// visible width of 200.
				e.transform.localPosition = new Vector3(type * 100f, 0f, 0f);
				e.gameObject.AddComponent<tk2dUIItem>();
				// RunArmory reads the CurrentSpriteName of this sprite on Handle4 to show how that
				// entry is drawn.
				e.gameObject.AddComponent<GrayButton>().sprite = e.gameObject.AddComponent<tk2dSprite>();
			});
		}
		MenuWeaponService menu = Host.Prefab<MenuWeaponService>("MenuWeaponService", false, delegate(MenuWeaponService m)
		{
			// The prefab's own navigator is replaced by the strip, so that TapEntry and RunArmory
			// find the entries by name under bottomNavigator.
			UnityEngine.Object.Destroy(m.bottomNavigator.gameObject);
			m.bottomNavigator = strip;
			area.transform.parent = m.transform;
			MenuWeaponServiceButtons b = m.buttons;
			Slot(b.upgrade, MenuWeaponServiceButton.ButtonType.upgrade);
			Slot(b.installed, MenuWeaponServiceButton.ButtonType.installed);
			Slot(b.required, MenuWeaponServiceButton.ButtonType.required);
			Slot(b.requiredTuning, MenuWeaponServiceButton.ButtonType.requiredTuning);
			Slot(b.requiredCup, MenuWeaponServiceButton.ButtonType.requiredCup);
			// The upgrade button gets a single cost text mesh, taken from a child named "cost".
			b.upgrade.costText = new tk2dTextMesh[] { Child<tk2dTextMesh>("cost", b.upgrade.transform) };
			GameObject spin = new GameObject("FX_Spin");
			spin.transform.parent = b.upgrade.MenuLights.transform;
			Child<Animation>("FX_SpinLight", spin.transform);
		});
		Frames(2);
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

	// The handle entry of the strip, as the player taps it.
	public static void TapEntry(MenuWeaponService menu, int handle)
	{
		// If no entry of that name exists, Find returns null and GetComponent throws a
		// NullReferenceException. Only handles 1 to 4 are built.
		menu.bottomNavigator.transform.Find("Handle" + handle).GetComponent<tk2dUIItem>().SimulateClick();
	}

	// The server's confirmation of a bought tuning of rifle 3.
	public static void ConfirmTuning(Tunings.TuningGroups group, int tuning)
	{
		// The message carries the group, item type 3 and the tuning type, and it goes out under
		// the same command name the client sent.
		ISFSObject answer = SFSObject.NewInstance();
		answer.PutInt("group", (int)group);
		answer.PutInt("item_type", 3);
		answer.PutInt("tuning_type", tuning);
		server.Send("BuyTuning", answer);
	}

	// Handle 1 for dollars: the player taps it, buys it, and the server confirms the purchase.
	public static void RunArmory()
	{
		Begin();
		// Handle 0 with 0 uses is the stock state that the purchase then changes.
		Weapon rifle = ArmoryData(0, 0);
		MenuWeaponService menu = BuildArmory();
		MenuWeaponServiceButtons b = menu.buttons;
		TapEntry(menu, 1);
		Console.WriteLine("handle 1 tapped: " + Texts(b.upgrade.gameObject) + "; dollars " + Money.Dollars);
		b.upgrade.button.SimulateClick();
		// Only the first of the upgrade button's texts, which are joined by " | ", is kept.
		Console.WriteLine("buying: " + server.WaitForRequest("BuyTuning") + "; " + Texts(b.upgrade.gameObject).Split(" | ")[0] + "; dollars " + Money.Dollars);
		ConfirmTuning(Tunings.TuningGroups.WeaponHandling, 1);
		FramesUntil(delegate { return rifle.handling_type == 1; });
		// After the handle changes, 30 more frames run before the uses text and the Handle4 sprite
		// are read.
		Frames(30);
		Console.WriteLine("confirmed: handle " + rifle.handling_type + ", uses " + menu.handleUses.text + "; " + Texts(b.installed.gameObject)
			+ "; handle 4 button " + menu.bottomNavigator.transform.Find("Handle4").GetComponent<tk2dSprite>().CurrentSpriteName);
	}
}
