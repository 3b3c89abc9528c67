/*
 * Drives one weapon-handle action button in the weapon service menu, reached through the
 * MenuWeaponServiceButtons on its parent. The button type decides its role: only the upgrade type
 * subscribes to clicks and to the server's tuning-bought event. SetCost and the other setters fill
 * in the price, gift, rank or remaining-battle displays. A click pays through Money, sends
 * BuyTuning and locks input until OnWeaponHandleBuyed sees the matching handle. That handler then
 * writes the handle and its use count onto the current weapon, refreshes the stats and swaps to
 * the installed button.
 */
using UnityEngine;
using System;

public class MenuWeaponServiceButton : MonoBehaviour {
	public enum ButtonType
	{
		upgrade,
		installed,
		required,
		requiredTuning,
		requiredCup
	};
	public ButtonType buttonType;

	public tk2dUIItem button;
	public GameObject blueSpites;
	public GameObject greenSprites;
	public GameObject yelowSprites;
	public tk2dTextMesh amountText;

	public int cost = 0;
	public tk2dTextMesh[] costText;
	
	public tk2dSprite iconRequired;
	public tk2dTextMesh textRequired;
	public tk2dTextMesh textRequiredTuning;

	public GameObject loadinggo;
	public Transform spiner;
	/// <summary>
	/// Spin speed in degrees per second, applied to spiner around Z each frame.
	/// </summary>
	public float angle;
	public tk2dTextMesh textWait;
	public GameObject MenuLights = null;
	/// <summary>
	/// Found under MenuLights after a successful purchase and used to play the spin animation.
	/// </summary>
	private Transform spinLight = null;
	/// <summary>
	/// The setters fetch this too, because they can be called on a button that is still inactive
	/// and so has not run Awake yet.
	/// </summary>
	MenuWeaponServiceButtons menuCamBtns;

	void Update() {
		if (spiner != null)
			spiner.Rotate(new Vector3(0, 0, angle * Time.deltaTime));
	}
	
	void Awake() {
		// The other types are display-only, so only an upgrade button subscribes its click
		// handler.
		if(buttonType != ButtonType.installed) if(buttonType != ButtonType.required)  if(buttonType != ButtonType.requiredTuning) if(buttonType != ButtonType.requiredCup) {
				button.OnClick += OnClick;
			}
		
		if( menuCamBtns == null ) {
			menuCamBtns = transform.parent.GetComponent<MenuWeaponServiceButtons>();
		}
	}
	
	/// <summary>
	/// Stores the price and writes it into every cost label. For the upgrade button in handle mode
	/// it also picks the currency sprites and handles the free gift case.
	/// </summary>
	public void SetCost(int value) {
		cost = value;
		
		if( menuCamBtns == null ) {
			menuCamBtns = transform.parent.GetComponent<MenuWeaponServiceButtons>();
		}
		
		// Green sprites mark a dollar price and blue a crystal price. Yellow is kept for the gift
		// state below.
		if(buttonType == ButtonType.upgrade) if(menuCamBtns.menu.item == MenuWeaponService.Items.handle) {
				if(menuCamBtns.menu.GetCurrentHandle().moneytype == Money.MoneyTypes.Dollars) {
					blueSpites.SetActive(false);
					greenSprites.SetActive(true);
				} else if(menuCamBtns.menu.GetCurrentHandle().moneytype == Money.MoneyTypes.Crystals) {
					greenSprites.SetActive(false);
					blueSpites.SetActive(true);
				}
				yelowSprites.SetActive(false);

				// Restores input and the buy/install caption, which reads cost, so cost must be
				// stored first as above.
				InputEnabled(true);
				
				// gift Handle
				int left = 0;
				// A zero cost means a gift: the yellow sprites show, and amountText gives the
				// battle count this reward grants.
				if(value == 0) {
					greenSprites.SetActive(false);
					blueSpites.SetActive(false);
					yelowSprites.SetActive(true);
					Tunings.Tuning curh = menuCamBtns.menu.GetCurrentHandle();
					int tuningReward = ServerData.GetTuningReward(curh.tuningGroup, curh.tuningType);
					amountText.text = string.Format(Localization.GetTranslationForWordIndex("LEFT_BATTLES_2"), tuningReward, Localization.GetTranslationForWordIndex("BATTLES", tuningReward));
					
					// Total reward minus this reward, floored at 0. For example, 10 − 3 gives 7; 2
					// − 3 gives 0, which hides the block.
					left = Math.Max( 0, ServerData.GetTotalTuningReward(curh.tuningGroup, curh.tuningType) - tuningReward);
				}
				
				// With a nonzero cost, left stays 0, so the block is hidden.
				ValueBlock timewaitBlock = GetComponentInChildren<ValueBlock>();
				timewaitBlock.value = left.ToString();
				timewaitBlock.SetVisible( left > 0 );
			}
		if( costText.Length == 0 ) Debug.LogError("Armory cost label not setted");
		foreach(tk2dTextMesh tmp in costText) {
			// The "n" specifier with Util's number format decides the digit grouping.
			tmp.text = cost.ToString("n", Util.GetNumberFormat());
			tmp.Commit();
		}
	}
	
	/// <summary>
	/// With no caption, sets textRequired to the uppercased rank name but leaves that label hidden
	/// and shows only the rank icon. With a caption, it hides the icon and shows the caption
	/// instead.
	/// </summary>
	public void SetRequired(int rankpoints, string requiredbtntext) {
		if(buttonType == ButtonType.required) {
			iconRequired.SetSprite(Title.GetImageName(rankpoints));
			
			if(requiredbtntext == null) {
				iconRequired.gameObject.SetActive(true);
				textRequired.text =	Localization.GetTranslationForWord(Localization.GetWord(Title.GetName(rankpoints))).ToUpper();
				textRequired.gameObject.SetActive(false);
			} else {
				iconRequired.gameObject.SetActive(false);
				textRequired.gameObject.SetActive(true);
				textRequired.text = requiredbtntext;
			}
		}
	}
	
	public void SetRequiredTuning(int tuning_required) {
		if(buttonType == ButtonType.requiredTuning) {
			// Sprite name is "handle" plus the previous tuning number in two digits; for example,
			// tuning_required 3 gives "handle02".
			iconRequired.SetSprite( "handle" + (tuning_required - 1).ToString("D2") );
			iconRequired.gameObject.SetActive(true);

			textRequired.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows the current handle's total gifted battles, hiding the block at 0. A null caption
	/// leaves the label untouched.
	/// </summary>
	public void SetRemains(string requiredbtntext) {
		if(buttonType == ButtonType.installed) {
			if( menuCamBtns == null ) {
				menuCamBtns = transform.parent.GetComponent<MenuWeaponServiceButtons>();
			}
			
			Tunings.Tuning curh = menuCamBtns.menu.GetCurrentHandle();
			
			if(curh != null) {
				int total = ServerData.GetTotalTuningReward(curh.tuningGroup, curh.tuningType);
				ValueBlock timewaitBlock = GetComponentInChildren<ValueBlock>();
				timewaitBlock.value = total.ToString();
				timewaitBlock.SetVisible( total > 0 );
			}
				
			if(requiredbtntext != null){
				textRequired.gameObject.SetActive(true);
				textRequired.text = requiredbtntext;
			}
		}
	}
	
	/// <summary>
	/// If the weapon still has handling uses left, a yes/no dialog asks first and BuyHandle runs
	/// only on yes; otherwise the buy starts at once. Nothing happens with no current weapon.
	/// </summary>
	void OnClick() {
		if(buttonType == ButtonType.upgrade) if(menuCamBtns.menu.item == MenuWeaponService.Items.handle) {
				Weapon curw = menuCamBtns.menu.GetCurrentWeapon();
				
				if(curw != null) {
					if(curw.handling_leftuses > 0) {
						YesNoDialog dlg = DialogCamera.Instance.CreateDailog<YesNoDialog>();
						dlg.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_SERVICE_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("OTHER_SERVICE_MESSAGE")), BuyHandle, null);
						dlg.Show();
					} else {
						BuyHandle();
					}
				}
			}
	}
	
	/// <summary>
	/// The request goes out only after Money.Pay succeeds; then the collider and input are disabled
	/// and the spin light starts. OnWeaponHandleBuyed re-enables input. A currency that is neither
	/// dollars nor crystals does nothing.
	/// </summary>
	void BuyHandle() {
		if(menuCamBtns.menu.GetCurrentHandle().moneytype == Money.MoneyTypes.Dollars) {
			if(Money.Pay(cost, Money.MoneyTypes.Dollars)) {
				SocketServerLink.Instance.BuyTuning(Tunings.TuningGroups.WeaponHandling, menuCamBtns.menu.GetCurrentWeapon().type, menuCamBtns.menu.GetCurrentHandle().tuningType);
				button.GetComponent<Collider>().enabled = false;
				
				InputEnabled(false);

				if (this.MenuLights != null) {
					spinLight = this.MenuLights.transform.Find("FX_Spin/FX_SpinLight");
				}
				if (spinLight != null) {
					spinLight.GetComponent<Animation>().Play ("SpinLight_rotate");
				}
				
			} else MenuNotEnoughMoney.Instance.NotEnoughDollars();
		} else if(menuCamBtns.menu.GetCurrentHandle().moneytype == Money.MoneyTypes.Crystals) {
			if(Money.Pay(cost, Money.MoneyTypes.Crystals)) {
				SocketServerLink.Instance.BuyTuning(Tunings.TuningGroups.WeaponHandling, menuCamBtns.menu.GetCurrentWeapon().type, menuCamBtns.menu.GetCurrentHandle().tuningType);
				button.GetComponent<Collider>().enabled = false;
				
				InputEnabled(false);
				if (this.MenuLights != null) {
					spinLight = this.MenuLights.transform.Find("FX_Spin/FX_SpinLight");
				}
				if (spinLight != null) {
					spinLight.GetComponent<Animation>().Play ("SpinLight_rotate");
				}
			} else MenuNotEnoughMoney.Instance.NotEnoughCrystals();
		}
	}
	
	/// <summary>
	/// Switches tk2d input for the whole UI, not just this button. It also swaps the button for the
	/// loading object and locks or unlocks the bottom navigator's scroll. When enabled, the caption
	/// reads buy if cost is above 0 and install otherwise.
	/// </summary>
	void InputEnabled(bool inputEnabled) {
		tk2dUIManager.Instance.InputEnabled = inputEnabled;
		button.gameObject.SetActive(inputEnabled);
		loadinggo.SetActive(!inputEnabled);
		
		if(!inputEnabled) {
			menuCamBtns.menu.bottomNavigator.LockScroll();
			textWait.text =	Localization.GetTranslationForWord(Localization.GetWord("BTN_WAIT"));
		} else {
			menuCamBtns.menu.bottomNavigator.UnLockScroll();
			textWait.text =	Localization.GetTranslationForWord(Localization.GetWord(cost > 0 ? "BTN_BUY" : "BTN_INSTALL"));
		}
	}
	
	
	
	/// <summary>
	/// Subscribes on each enable, and OnDisable unsubscribes, so a hidden button receives no
	/// purchase results. The collider is turned back on here because BuyHandle turns it off.
	/// </summary>
	void OnEnable() {
		if(buttonType == ButtonType.upgrade) {
			if(menuCamBtns.menu.item == MenuWeaponService.Items.handle)
				SocketServerLink.GetServer().OnTuningBuyed += OnWeaponHandleBuyed;
			button.GetComponent<Collider>().enabled = true;
		}
		
		if(buttonType == ButtonType.installed || buttonType == ButtonType.required || buttonType == ButtonType.requiredTuning || buttonType == ButtonType.requiredCup) {
			button.GetComponent<Collider>().enabled = false;
		}
	}
	
	void OnDisable() {
		if(buttonType == ButtonType.upgrade)
			if(SocketServerLink.GetServer() != null && menuCamBtns.menu.item == MenuWeaponService.Items.handle)
				SocketServerLink.GetServer().OnTuningBuyed -= OnWeaponHandleBuyed;
	}

	/// <summary>
	/// Acts only for the handling group and the currently selected handle. A pending gift reward
	/// sets the use count and is then removed; otherwise the count is the tuning's max_uses. After
	/// one match it unsubscribes itself, so it listens again only after the next OnEnable.
	/// </summary>
	void OnWeaponHandleBuyed(Tunings.TuningGroups group_type, int item_type, int tuning_type) {
		if(group_type == Tunings.TuningGroups.WeaponHandling &&
			menuCamBtns.menu.GetCurrentHandle().tuningType == tuning_type) {
				menuCamBtns.menu.GetCurrentWeapon().handling_type = tuning_type;
				
				// gift ?
				int tuning_reward = ServerData.GetTuningReward(group_type, tuning_type);
				if(tuning_reward > 0) {
					menuCamBtns.menu.GetCurrentWeapon().handling_leftuses = tuning_reward;
					ServerData.RemoveTuningReward(group_type, tuning_type);
				} else {
					menuCamBtns.menu.GetCurrentWeapon().handling_leftuses = Tunings.GetTuning(Tunings.TuningGroups.WeaponHandling,
																				menuCamBtns.menu.GetCurrentWeapon().type,
																				tuning_type).max_uses;
				}
				
				menuCamBtns.menu.ApplyStats();
				
				menuCamBtns.ShowButton(menuCamBtns.installed, string.Format(
					Localization.GetTranslationForWord(Localization.GetWord("LEFT_BATTLES_2")),
					menuCamBtns.menu.GetCurrentWeapon().handling_leftuses,
					Localization.GetTranslationForWordIndex("BATTLES",menuCamBtns.menu.GetCurrentWeapon().handling_leftuses)));
				menuCamBtns.menu.LockBottomButtons();
			
				SocketServerLink.GetServer().OnTuningBuyed -= OnWeaponHandleBuyed;
				InputEnabled(true);
			}
	}
}
