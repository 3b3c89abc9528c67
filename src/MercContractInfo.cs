/*
 * Shows the player's active mercenary contract: employer name, rank and avatar, a title and
 * message for squad-cup or profile contracts, a progress bar and a countdown. Start reads
 * ServerData once and subscribes to the server's contract-info event. That event announces a new,
 * non-prolonged contract with a dialog and refreshes the panel. Update refreshes the timer only
 * while a contract is active. Holding the points button shows the exact progress numbers, and the
 * profile button opens the employer's profile.
 */
using UnityEngine;
using System;
using System.Globalization;

public class MercContractInfo : MonoBehaviour {
	public GameObject block;
	public tk2dTextMesh timer;
	
	public tk2dUIItem profileBtn;
	public tk2dTextMesh employerName;
	public tk2dSprite employerRank;
	public tk2dSprite employerAvatar;
	
	public tk2dTextMesh title;
	public tk2dTextMesh message;
	public tk2dSprite cupIcon;
	public tk2dSprite profileIcon;
	
	public tk2dSlicedSprite progressBar;
	
	public tk2dUIItem pointsBtn;
	public GameObject pointsGO;
	public tk2dTextMesh progressPoints;
	  
	public GameObject borderX;
	public tk2dSlicedSprite bkgd;
	private float borderX_oldPos;
	/// <summary>
	/// Full bar width, read in Start before any resize; progress fractions scale from it.
	/// </summary>
	private float progressWidth;
	
	void Start() {	
		progressWidth = progressBar.dimensions.x;
		pointsGO.SetActive(false);
		// With no contract the block stays hidden until OnMercContractInfo shows it.
		block.SetActive(ServerData.HasActiveContract());
		if(ServerData.HasActiveContract()) {
			OnActiveContract();
		}
		
		if(pointsBtn != null) {
			pointsBtn.OnDown += OnDown;
			pointsBtn.OnRelease += OnRelease;
		}

		if(profileBtn != null) {
			profileBtn.OnClick += OnProfileBtn;			
		}
	  
		// Events:
		SocketServerLink.Instance.OnMercContractInfo += OnMercContractInfo;
	}
	
	void OnDestroy() {
		SocketServerLink.Instance.OnMercContractInfo -= OnMercContractInfo;
	}
	
	void OnMercContractInfo() {
		// NEW_CONTRACT
		if(ServerData.HasActiveContract() && !ServerData.ProlongedContract()) {
			MessageGirl02Dialog dlg = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
			dlg.SetHeader( Localization.GetTranslationForWord(Localization.GetWord("MERC_NEW_CONTRACT_HEADER")) );
			dlg.SetMessage( Localization.GetTranslationForWord(Localization.GetWord("MERC_NEW_CONTRACT_TEXT")) );
			dlg.Show();
			
			OnActiveContract();
			block.SetActive(true);
		}
	}
	
	void OnProfileBtn() {
		// Sets the static player id that the profile menu reads, then navigates to that menu.
		ProfileMenuElement.player = ServerData.contract.employer_id;
		MenuNavigator nav = FindObjectOfType(typeof(MenuNavigator)) as MenuNavigator;
		MenuElements elem = GameObject.Find("ProfileMenu").GetComponent<MenuElements>();
		nav.SetNextmenu(elem);
	}
	
	void OnDown() {
		pointsGO.SetActive(true);
	}
	
	void OnRelease() {
		pointsGO.SetActive(false);
	}
	
	void OnActiveContract() {
		employerName.text = ServerData.contract.employer_name;
		employerRank.SetSprite(Title.GetImageName(ServerData.contract.employer_rankpoints));
		int id = ServerData.contract.employer_avatar_id;
		// A goose value above 0 overrides the avatar; otherwise avatar_id indexes Shop.avatars.
		employerAvatar.spriteId	= employerAvatar.GetSpriteIdByName(ServerData.contract.employer_goose > 0 ? "Goose" : Shop.avatars[id].name);
		
		cupIcon.gameObject.SetActive(ServerData.contract.squad_cup);
		profileIcon.gameObject.SetActive(!ServerData.contract.squad_cup);
		
		if(ServerData.contract.squad_cup) {
			title.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_CONTRACT_INFO_TITLE_2"));
			message.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_CONTRACT_INFO_MESSAGE_2"));
		}
		else {
			title.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_CONTRACT_INFO_TITLE_1"));
			message.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_CONTRACT_INFO_MESSAGE_1"));
		}
		
		float width = progressWidth;
		// Float division keeps partial progress fractional; for example, 49 of 50 gives 0.98.
		float percent = (float)ServerData.contract.progress / (float)ServerData.contract.goal;
		
		// Values between 0.98 and 1 are capped at 0.98, so only reaching the goal draws a full
		// bar; for example, 99/100 draws at 0.98.
		if( percent > 0.98f && percent < 1.0f ) {
			percent = 0.98f;
		}
		
		progressBar.dimensions = new Vector2(width * percent, progressBar.dimensions.y);
		
		// Invariant culture cloned with a space as group separator and no decimals, so 12345
		// formats as "12 345".
		numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		numberFormatInfo.NumberGroupSeparator = " ";
		numberFormatInfo.NumberDecimalDigits = 0;
		
		progressPoints.text = ServerData.contract.progress.ToString("n", numberFormatInfo) + "/ " + ServerData.contract.goal.ToString("n", numberFormatInfo);
	}
	
	NumberFormatInfo numberFormatInfo;	
	float oldtime;
	void SetTimer()
	{
		// Recomputes at most once per whole second of game time.
		if(oldtime != Mathf.Ceil(Time.time))
		{
			oldtime = Mathf.Ceil(Time.time);

        	// League max_time is multiplied by 3600, so it is taken as hours and converted to
        	// seconds.
        	int requiredLeftTime = ServerData.merc_leagues[ServerData.mercenary.league].max_time * 60*60;
			
			// time to league expires
        	int endTime = (requiredLeftTime + Util.GetUTCUnixTimeSecsLikeIntDay());
			// Seconds left to the league deadline: the Day value minus now, plus requiredLeftTime.
			double diff = ((Util.GetUTCUnixTimeSecsLikeIntDay() - Util.GetUTCUnixTimeSecsLikeInt()) + (double)requiredLeftTime);
			
			// time to new mercenary
			int utc_date = Util.GetUTCUnixTimeSecsLikeInt();
			
			// Snaps the current time back to the latest weekly boundary, shifted by
			// RATING_RECALC_DAY days and RESTART_TIME_UTC hours; 604800 is 7 × 86400 seconds.
			int UTC_date_week = utc_date - ((utc_date - (3600 * 24 * ServerData.RATING_RECALC_DAY) - ServerData.RESTART_TIME_UTC * 3600) % 604800);

			int needWeekTime = UTC_date_week + 604800;
			double secondDiff = needWeekTime - Util.GetUTCUnixTimeSecsLikeInt();
			
			// The countdown follows whichever comes first, the league deadline or the next weekly
			// boundary.
			if(secondDiff < diff)
			{
				diff = secondDiff;
				endTime = needWeekTime;
			}
			
			// calc timer
            double day_left = Math.Floor(diff/60/60/24);			diff -= day_left * 60*60*24;
            double hour_left = Math.Floor(diff/60/60);
			
			// Display
			if(day_left > 0)
			{
				timer.text = string.Format( Localization.GetTranslationForWord(Localization.GetWord("DAY_HOURS")), day_left, hour_left);
			}
			else
			{
	            // Under a day, minutes and seconds come from endTime directly; for example, 3725 s
	            // left shows 1:02:05.
	            int dif = endTime  - Util.GetUTCUnixTimeSecsLikeInt();
	            int minutes = ((dif % 3600) / 60);
	            int seconds = (dif % 60);
				
				timer.text = string.Empty + hour_left + ":" + string.Format("{0:00}", minutes) + ":" + string.Format("{0:00}", seconds);
			}
		}
	}
	
	private void SetBorder() {
			if(borderX_oldPos != borderX.transform.localPosition.x) {
				borderX_oldPos = borderX.transform.localPosition.x;
				bkgd.dimensions = new Vector2(borderX.transform.localPosition.x, bkgd.dimensions.y);
			}
	}
	
	void Update() {
		if(ServerData.HasActiveContract())
			SetTimer();
	}
}
