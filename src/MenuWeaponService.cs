using System.Collections;
using UnityEngine;

/// <summary>
/// The weapon service page: a strip of handles at the bottom (BottomScroll) and the sliding
/// buy/installed/required buttons (MenuWeaponServiceButtons) for the handle picked in it.
/// </summary>
public class MenuWeaponService : MonoBehaviour
{
	public enum Items
	{
		handle,
		camo
	}

	public Items item = Items.handle;
	public BottomScroll bottomNavigator;
	public MenuWeaponServiceButtons buttons;

	// The installed handle of the current weapon.
	public tk2dTextMesh handleName;
	public tk2dTextMesh handleUses;

	// Handle type picked in the bottom strip; -1 means the weapon's installed handle.
	public int selectedHandle = -1;

	IEnumerator Start()
	{
		if (buttons == null)
		{
			buttons = GetComponentInChildren<MenuWeaponServiceButtons>();
		}
		if (bottomNavigator != null)
		{
			foreach (MenuWeaponServiceBtn entry in bottomNavigator.GetComponentsInChildren<MenuWeaponServiceBtn>())
			{
				MenuWeaponServiceBtn btn = entry;
				tk2dUIItem uiItem = btn.GetComponent<tk2dUIItem>();
				if (uiItem != null)
				{
					uiItem.OnClick += () => SelectHandle(btn);
				}
			}
		}
		ApplyStats();
		LockBottomButtons();
		// The buttons take their start position in their own Start, so they are shown a frame later.
		yield return null;
		ShowHandleButton();
	}

	public Weapon GetCurrentWeapon()
	{
		return Weapons.GetActiveWeapon();
	}

	public Tunings.Tuning GetCurrentHandle()
	{
		Weapon weapon = GetCurrentWeapon();
		if (weapon == null)
		{
			return null;
		}
		return Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling, weapon.type, selectedHandle < 0 ? weapon.handling_type : selectedHandle);
	}

	/// <summary>
	/// Shows the installed handle and the battles it has left.
	/// </summary>
	public void ApplyStats()
	{
		Weapon weapon = GetCurrentWeapon();
		Tunings.Tuning installed = weapon != null ? Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling, weapon.type, weapon.handling_type) : null;
		if (handleName != null)
		{
			handleName.text = installed != null ? Localization.GetTranslationForWord(Localization.GetWord(installed.name)) : string.Empty;
		}
		if (handleUses != null)
		{
			handleUses.text = weapon != null ? weapon.handling_leftuses.ToString() : "0";
		}
	}

	/// <summary>
	/// Greys out the strip entries whose handle the player cannot buy yet.
	/// </summary>
	public void LockBottomButtons()
	{
		Weapon weapon = GetCurrentWeapon();
		if (bottomNavigator == null || weapon == null)
		{
			return;
		}
		foreach (MenuWeaponServiceBtn entry in bottomNavigator.GetComponentsInChildren<MenuWeaponServiceBtn>())
		{
			GrayButton gray = entry.GetComponent<GrayButton>();
			if (gray != null)
			{
				gray.grayed = !CanBuy(weapon, Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling, weapon.type, entry.handletype));
			}
		}
	}

	bool CanBuy(Weapon weapon, Tunings.Tuning handle)
	{
		return handle != null && Rankpoints.Value >= handle.rankpoints_required && weapon.handling_type >= handle.tuning_required;
	}

	void SelectHandle(MenuWeaponServiceBtn entry)
	{
		selectedHandle = entry.handletype;
		entry.GoToThisButton();
		ShowHandleButton();
	}

	/// <summary>
	/// Slides in the button that fits the picked handle: installed, a requirement, or buy.
	/// </summary>
	void ShowHandleButton()
	{
		Weapon weapon = GetCurrentWeapon();
		Tunings.Tuning handle = GetCurrentHandle();
		if (buttons == null || weapon == null || handle == null || item != Items.handle)
		{
			return;
		}
		MenuWeaponServiceButton btn = buttons.upgrade;
		string text = null;
		if (handle.tuningType == weapon.handling_type && weapon.handling_leftuses > 0)
		{
			btn = buttons.installed;
			text = string.Format(Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES_2")),
				weapon.handling_leftuses, Localization.GetTranslationForWordIndex("BATTLES", weapon.handling_leftuses));
		}
		else if (Rankpoints.Value < handle.rankpoints_required)
		{
			btn = buttons.required;
		}
		else if (weapon.handling_type < handle.tuning_required)
		{
			btn = buttons.requiredTuning;
		}
		buttons.ShowButton(btn, text);
	}
}
