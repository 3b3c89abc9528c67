/*
 * Holds the five action buttons of the weapon service menu and shows one at a time, sliding them
 * sideways. ShowButton first fills the chosen button's contents from the current handle on
 * MenuWeaponService. It then either snaps that button into place or starts a two-phase slide.
 * Update runs that slide as a small state machine: hiding moves the active button off to the right
 * and deactivates it, showing moves the new button to the rest position, and then the state
 * returns to idle.
 */
using UnityEngine;

public class MenuWeaponServiceButtons : MonoBehaviour {
	public MenuWeaponServiceButton installed;
	public MenuWeaponServiceButton upgrade;
	public MenuWeaponServiceButton required;
	public MenuWeaponServiceButton requiredTuning;
	public MenuWeaponServiceButton requiredCup;
	
	enum States {
		idle,
		hiding,
		showing
	}
	
	public float speed = 3;
	
	/// <summary>
	/// SmoothDamp velocities, with index 1 for the hiding button and index 0 for the showing one.
	/// They carry over between animations.
	/// </summary>
	float [] velo = new float[2];
	float leftSpace = 2f;
	float blockWidth = 386f;
	float constOffset = 75f;
	
	private States state = States.idle;
	
	/// <summary>
	/// The button currently at rest. It is null until the first ShowButton.
	/// </summary>
	private MenuWeaponServiceButton activeButton;
	private MenuWeaponServiceButton btnForShow;
	/// <summary>
	/// Shared rest position, taken from the upgrade button in Start.
	/// </summary>
	private Vector3 buttonsStartPos;
	
	[HideInInspector]
	public MenuWeaponService menu;
	
	void Awake() {
		if(menu == null) {
			menu = transform.parent.GetComponent<MenuWeaponService>();
		}
	}
	
	// Use this for initialization
	void Start () {
		// Pins the group leftSpace units inside the camera's right screen edge.
		transform.localPosition = new Vector3(tk2dCamera.Instance.ScreenExtents.xMax - leftSpace, transform.localPosition.y, transform.localPosition.z);
		buttonsStartPos = upgrade.transform.localPosition;
	}
	// Update is called once per frame
	void Update () {
		if(state == States.hiding) {
			// With nothing to hide, go straight to showing.
			if(activeButton == null) {
				state = States.showing;
			} else {
				// Off-screen x is the start x plus blockWidth, leftSpace and constOffset; for
				// example, 0 + 386 + 2 + 75 = 463. The smooth time is speed times the frame time,
				// so a larger speed gives a slower slide.
				activeButton.transform.localPosition =
					new Vector3(Mathf.SmoothDamp( activeButton.transform.localPosition.x,
												buttonsStartPos.x + blockWidth + leftSpace + constOffset,
												ref velo[1],
												speed * Time.deltaTime ),
								activeButton.transform.localPosition.y,
								activeButton.transform.localPosition.z);
				// SmoothDamp only approaches its target, so within 1 unit the button snaps there
				// exactly and the phase ends.
				if(Mathf.Abs(activeButton.transform.localPosition.x - (buttonsStartPos.x + blockWidth + leftSpace + constOffset ) ) <= 1) {
					activeButton.transform.localPosition = new Vector3(buttonsStartPos.x + blockWidth + leftSpace + constOffset,
																		activeButton.transform.localPosition.y,
																		activeButton.transform.localPosition.z);
					activeButton.gameObject.SetActive(false);
					activeButton = null;
					state = States.showing;
				}
			}
		}
		
		if(state == States.showing) {
			btnForShow.transform.localPosition = 
				new Vector3(Mathf.SmoothDamp( btnForShow.transform.localPosition.x,
											buttonsStartPos.x,
											ref velo[0],
											speed * Time.deltaTime ),
							btnForShow.transform.localPosition.y,
							btnForShow.transform.localPosition.z);
			if(Mathf.Abs(btnForShow.transform.localPosition.x - buttonsStartPos.x) <= 1) {
				btnForShow.transform.localPosition = new Vector3(buttonsStartPos.x,
																btnForShow.transform.localPosition.y,
																btnForShow.transform.localPosition.z);
				// The button just shown becomes the one to hide on the next swap.
				activeButton = btnForShow;
				btnForShow = null;
				state = States.idle;
			}
		}
	}
	
	/// <summary>
	/// Refreshes a button's contents like ShowButton does, but without moving or hiding the others.
	/// The setter is called on the field for that type, such as upgrade or required, not on btn,
	/// and btn is activated afterwards.
	/// </summary>
	public void SetButtonText(MenuWeaponServiceButton btn, string requiredbtntext) {
		if( menu == null ) {
			menu = transform.parent.GetComponent<MenuWeaponService>();
		}
		
		
		switch(btn.buttonType) {
			case MenuWeaponServiceButton.ButtonType.upgrade:
				// A pending gift keeps the free install, as in ShowButton.
				if(menu.item == MenuWeaponService.Items.handle)
					upgrade.SetCost(ServerData.GetTuningReward(menu.GetCurrentHandle().tuningGroup, menu.GetCurrentHandle().tuningType) == 0 ? menu.GetCurrentHandle().price : 0);
			break;
			
			case MenuWeaponServiceButton.ButtonType.required:
				if(menu.item == MenuWeaponService.Items.handle)
					required.SetRequired(menu.GetCurrentHandle().rankpoints_required, requiredbtntext);
			break;
			
			case MenuWeaponServiceButton.ButtonType.requiredTuning:
				requiredTuning.SetRequiredTuning(menu.GetCurrentHandle().tuning_required);
			break;
			
			case MenuWeaponServiceButton.ButtonType.installed:
				if(menu.item == MenuWeaponService.Items.handle)
					installed.SetRemains(requiredbtntext);
			break;
		}
		
		btn.gameObject.SetActive(true);
	}
	
	public void ShowButton(MenuWeaponServiceButton btn, string requiredbtntext) {
		if( menu == null ) {
			menu = transform.parent.GetComponent<MenuWeaponService>();
		}
		
		// The setters find their ValueBlock with GetComponentInChildren, which skips inactive objects.
		btn.gameObject.SetActive(true);
		// requiredCup has no contents to fill.
		switch(btn.buttonType) {
			case MenuWeaponServiceButton.ButtonType.upgrade:
				if(menu.item == MenuWeaponService.Items.handle) {
					// gift ?
					Tunings.Tuning a_tuning = menu.GetCurrentHandle();
					int tuning_reward = ServerData.GetTuningReward(a_tuning.tuningGroup, a_tuning.tuningType);
					upgrade.SetCost(tuning_reward == 0 ? a_tuning.price : 0);
				}
			break;
			
			case MenuWeaponServiceButton.ButtonType.requiredCup:
			break;
			
			case MenuWeaponServiceButton.ButtonType.required:
				if(menu.item == MenuWeaponService.Items.handle)
					required.SetRequired(menu.GetCurrentHandle().rankpoints_required, requiredbtntext);
			break;
			
			case MenuWeaponServiceButton.ButtonType.requiredTuning:
				requiredTuning.SetRequiredTuning(menu.GetCurrentHandle().tuning_required);
			break;
			
			case MenuWeaponServiceButton.ButtonType.installed:
				if(menu.item == MenuWeaponService.Items.handle)
					installed.SetRemains(requiredbtntext);
			break;
		}
		
		
		// For a different button with one already visible, the old one is put back at rest, the
		// new one is placed off-screen, and hiding starts. With none visible, the new button
		// appears at once.
		if(btn != activeButton) {
			
			btnForShow = btn;
			
			// OffButtons also deactivates btn and the active button, which is why both are
			// reactivated below.
			OffButtons();
			
			if(activeButton != null) {
				activeButton.gameObject.SetActive(true);
				activeButton.transform.localPosition = new Vector3(buttonsStartPos.x,
																	activeButton.transform.localPosition.y,
																	activeButton.transform.localPosition.z);
																
				btnForShow.transform.localPosition = new Vector3(buttonsStartPos.x + blockWidth + leftSpace + constOffset,   buttonsStartPos.y, buttonsStartPos.z);
				btnForShow.gameObject.SetActive(true);
				
				state = States.hiding;
			} else {
				activeButton = btn;
				OffButtons();
				btn.gameObject.SetActive(true);
				btn.transform.localPosition = new Vector3(buttonsStartPos.x, buttonsStartPos.y, buttonsStartPos.z);
				state = States.idle;
			}
		} else {
			// Same button: snap it to rest and stop any slide in progress.
			OffButtons();
			btn.transform.localPosition = new Vector3(buttonsStartPos.x, buttonsStartPos.y, buttonsStartPos.z);
			btn.gameObject.SetActive(true);
			state = States.idle;
		}
	}
	
	/// <summary>
	/// Parks all five buttons at the off-screen x and deactivates them, keeping each button's own y
	/// and z.
	/// </summary>
	void OffButtons() {
		installed.transform.localPosition = new Vector3(buttonsStartPos.x + blockWidth + leftSpace + constOffset,  installed.transform.localPosition.y, installed.transform.localPosition.z);
		installed.gameObject.SetActive(false);
		
		upgrade.transform.localPosition = new Vector3(buttonsStartPos.x + blockWidth + leftSpace + constOffset,  upgrade.transform.localPosition.y, upgrade.transform.localPosition.z);
		upgrade.gameObject.SetActive(false);
		
		required.transform.localPosition = new Vector3(buttonsStartPos.x + blockWidth + leftSpace + constOffset,  required.transform.localPosition.y, required.transform.localPosition.z);
		required.gameObject.SetActive(false);
		
		requiredTuning.transform.localPosition = new Vector3(buttonsStartPos.x + blockWidth + leftSpace + constOffset,  requiredTuning.transform.localPosition.y, requiredTuning.transform.localPosition.z);
		requiredTuning.gameObject.SetActive(false);
		
		requiredCup.transform.localPosition = new Vector3(buttonsStartPos.x + blockWidth + leftSpace + constOffset,  requiredCup.transform.localPosition.y, requiredCup.transform.localPosition.z);
		requiredCup.gameObject.SetActive(false);
	}
}
