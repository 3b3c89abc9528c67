/*
 * Drives a tabbed rating menu in Unity. Each tab button shows one rating panel or content object,
 * hides the rest and colours its own label. Reward tables and league texts are filled from
 * ServerData and SAUser, and the countdown timers refresh once per second. When joinMercBtn is
 * assigned, it also runs the mercenary join, quit and black-mark flow through SocketServerLink,
 * whose OnMercStatusOk event refreshes labels and shows a popup. Start and OnDestroy pair the
 * event subscriptions, and the static setSquad flag lets other code open the region tab on the
 * object named "Squad" at its next enable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class MenuRatingPersonalControl : MonoBehaviour {
	/// <summary>
	/// Rating panels; OnRatingClick keeps at most one of them active. The merc tabs reuse
	/// weekRoyalrating and alltimerating.
	/// </summary>
	public MenuRatingPersonal weekRating;
	public MenuRatingPersonal weekRoyalrating;
	public MenuRatingPersonal alltimerating;
	public MenuRatingPersonal leaguerating;
	public MenuRatingPersonal regionrating;
	public MenuRatingPersonal flagrating;
	public MenuRatingPersonal TournamentRating;
	
	/// <summary>
	/// Shown as a plain GameObject by the merc league tab, which passes no rating panel.
	/// </summary>
	public GameObject mercLeagueTabs;
	
	public tk2dUIItem weekbtn;
	public tk2dUIItem weekRoyalbtn;
	public tk2dUIItem alltimebtn;
	public tk2dUIItem leaguebtn;
	public tk2dUIItem regionbtn;
	public tk2dUIItem flagbtn;
	public tk2dUIItem TournamentBtn;
	public tk2dUIItem joinMercBtn;
	/// <summary>
	/// Looked up again on every OnMercStatusOk rather than once in Start.
	/// </summary>
	tk2dTextMesh joinMercBtnLabel;
	public tk2dUIItem mercLeagueTabsBtn;
	tk2dTextMesh mercLeagueTabsBtnLabel;
	public tk2dUIItem MyMercsBtn;
	public tk2dUIItem MyContractsBtn;
	public tk2dUIItem FishingMercsBtn;
	public GameObject FishingMercsContent;
	

	
	public tk2dTextMesh TournamentTimer;
	public tk2dTextMesh weektimer;
	public tk2dTextMesh weekRoyaltimer;
	public tk2dTextMesh leaguetimer;
	
	/// <summary>
	/// downColor marks the selected tab's labels; releaseColor is applied to every other tab label
	/// on each click.
	/// </summary>
	public Color downColor;
	public Color releaseColor;
	
	public Transform border;
	
	/// <summary>
	/// Overwritten in Start from the camera's screen extents, so an Inspector value does not
	/// survive.
	/// </summary>
	public float borderX;
	public GameObject leftPos;
	public GameObject rigtPos;
	
	private tk2dCamera guicamera;
	
	
	public GameObject Content;
	public GameObject HeaderName;
	
	/// <summary>
	/// Holds the last whole-second ceiling of Time.time, so Update's timer work runs once per
	/// second rather than every frame.
	/// </summary>
	private float oldtime;
	
	/// <summary>
	/// Only x and y are used: x shifts the left anchor and y shifts the right anchor.
	/// </summary>
	public Vector3 posCorrection;
	
	public tk2dSprite regionFlag;
	public tk2dTextMesh leagueName;
	public GameObject previousLeague;
	public tk2dTextMesh previousLeagueName;
	public tk2dTextMesh previousLeagueScore;
	public GameObject nextLeague;
	public tk2dTextMesh nextLeagueName;
	public tk2dTextMesh nextLeagueScore;
	
	/// <summary>
	/// Filled in parallel with reward lists by index, so each array needs at least as many entries
	/// as its list has rewards.
	/// </summary>
	public tk2dTextMesh[] ratingPosition;
	public tk2dTextMesh[] ratingReward;
	public tk2dTextMesh[] ratingPositionRoyal;
	public tk2dTextMesh[] ratingRewardRoyal;
	public tk2dTextMesh[] ratingPositionTournament;
	public tk2dTextMesh[] ratingRewardTournament;
	/// <summary>
	/// Built in UpdateRatingName before any league scores are formatted.
	/// </summary>
	private NumberFormatInfo numberFormatInfo;

	/// <summary>
	/// Shared across all instances. OnEnable on the "Squad" object consumes it, and while it is
	/// true OnRatingClick accepts a null panel without showing or highlighting anything.
	/// </summary>
	public static bool setSquad = false;
	/// <summary>
	/// Replaced in ShowPopup by a scene search, so an Inspector assignment is overwritten.
	/// </summary>
	public NicknameDialogControl nickControll;

	void Start() {
		guicamera = tk2dCamera.Instance;

		// Anchors sit symmetrically 272 units in from the right screen edge. Example: xMax 600
		// gives borderX 328, left anchor at -328 + posCorrection.x and right at 328 +
		// posCorrection.y.
		borderX = guicamera.ScreenExtents.xMax - 272;
		leftPos.transform.localPosition = new Vector3(-borderX+posCorrection.x, leftPos.transform.localPosition.y, leftPos.transform.localPosition.z);
		rigtPos.transform.localPosition = new Vector3(borderX+posCorrection.y, rigtPos.transform.localPosition.y, rigtPos.transform.localPosition.z);
			
		
		// weekbtn is subscribed without a null check. OnRatingClick also walks its children
		// unconditionally, so it must always be assigned.
		weekbtn.OnClick += OnWeekClick;
		if(weekRoyalbtn != null)
		weekRoyalbtn.OnClick += OnWeekRoyalClick;
		if(alltimebtn != null)
		alltimebtn.OnClick += OnAllTimeClick;
		if(leaguebtn != null)
		leaguebtn.OnClick += OnLeagueClick;
		if(regionbtn != null)
		regionbtn.OnClick += OnRegionClick;
		if(flagbtn != null)
		flagbtn.OnClick += OnFlagClick;
		if(TournamentBtn != null)
		TournamentBtn.OnClick += OnTournamentClick;
		if(mercLeagueTabsBtn != null)
		mercLeagueTabsBtn.OnClick += OnMercLeagueTabsClick;	
		if(MyMercsBtn != null)
		MyMercsBtn.OnClick += OnMyMercsClick;
		if(FishingMercsBtn != null)
		FishingMercsBtn.OnClick += OnFishingMercsClick;
		if(MyContractsBtn != null)
		MyContractsBtn.OnClick += OnMyContractsClick;
		
		// Both handlers go on the same event, so a status confirmation runs OnMercStatusOk and
		// then ShowPopup in subscription order. OnDestroy removes them under the same condition.
		if(joinMercBtn != null) {
			joinMercBtn.OnClick += OnClickMercBtn;
			SocketServerLink.Instance.OnMercStatusOk += OnMercStatusOk;
			SocketServerLink.Instance.OnMercStatusOk += ShowPopup;
		}
	}

	void OnEnable()
	{
		// Reward and league texts are rebuilt on every enable, so values changed while the menu
		// was hidden show up.
		if ((leaguebtn != null && leagueName != null) || name == "Squad") {
			UpdateRatingName();
		}

		// The flag is cleared before OnRatingClick runs, so that call takes the normal path and
		// shows regionrating.
		if(setSquad && name == "Squad") {
			setSquad = false;
			OnRatingClick(regionrating, regionbtn, null);
		}
		// This runs after UpdateRatingName, so for mercenaries or contract holders the merc text
		// overrides the previousLeague name and visibility set there.
		if(joinMercBtn != null)
			OnMercStatusOk();
	}

	void OnWeekClick() {
		OnRatingClick(weekRating, weekbtn, null);
	}

	void OnWeekRoyalClick() {
		OnRatingClick(weekRoyalrating, weekRoyalbtn, null);
	}

	void OnAllTimeClick() {
		OnRatingClick(alltimerating, alltimebtn, null);
	}

	void OnLeagueClick() {
		OnRatingClick(leaguerating, leaguebtn, null);
	}

	void OnRegionClick() {
		OnRatingClick(regionrating, regionbtn, null);
	}

	void OnFlagClick() {
		OnRatingClick(flagrating, flagbtn, null);
	}

	/// <summary>
	/// Public entry point that opens the flag tab exactly as its button does.
	/// </summary>
	public void SquadSearch() {
		OnRatingClick(flagrating, flagbtn, null);
	}
	
	public void OnTournamentClick() {
		OnRatingClick(TournamentRating, TournamentBtn, null);
	}

	/// <summary>
	/// Passing no rating panel hides every panel and shows the GameObject instead.
	/// </summary>
	public void OnMercLeagueTabsClick() {
		OnRatingClick(null, mercLeagueTabsBtn, mercLeagueTabs);
	}
	
	public void OnMyMercsClick() {
		OnRatingClick(weekRoyalrating, MyMercsBtn, null);
	}
	
	public void OnFishingMercsClick() {
		OnRatingClick(null, FishingMercsBtn, FishingMercsContent);
	}
	
	public void OnMyContractsClick() {
		OnRatingClick(alltimerating, MyContractsBtn, null);
	}

	/// <summary>
	/// Employers and users whose first cup count is zero get an explanatory message and stop here.
	/// Everyone else gets the confirmation dialog.
	/// </summary>
	void OnClickMercBtn() {
		if(SAUser.is_employer) {
			MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
			dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")));
			dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_IS_EMPLOYER_DIALOG")));
			dialog.Show();
			return;
		}
		if(SAUser.cups[0] == 0) {
			MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
			dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")));
			dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_NO_CUP_DIALOG")));
			dialog.Show();
			return;
		}

		OnMercDialogs();
	}

	/// <summary>
	/// Picks one confirmation: quit for a current mercenary, a paid black-mark removal if one is
	/// set, otherwise join. Each callback captures the dialog so it can hide it.
	/// </summary>
	private void OnMercDialogs() {
		var dialog = DialogCamera.Instance.CreateDailog<YesNoDialog>();
		if(ServerData.IsMercenary()) {
			dialog.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")),
				        Localization.GetTranslationForWord(Localization.GetWord("MERC_QUIT_DIALOG")),
			            () => ChangeMercStatus(dialog),
			            null
			);
		} else if(ServerData.HasBlackMark()) {
			// Switches the dialog to show the crystal price of removing the mark.
			dialog.resources = true;
			dialog.crystalsValue.text = ServerData.MERC_BLACK_MARK_REMOVE.ToString();
			dialog.Init(Localization.GetTranslationForWord(Localization.GetWord("MERC_BLACK_MARK_HEADER")),
				        Localization.GetTranslationForWord(Localization.GetWord("MERC_BLACK_MARK_DIALOG")),
			            () => RemoveBlackMark(dialog),
			            null
			);
		} else {
			dialog.Init(Localization.GetTranslationForWord(Localization.GetWord("OTHER_CAMO_HEADER")),
				        Localization.GetTranslationForWord(Localization.GetWord("MERC_JOIN_DIALOG")),
			            () => ChangeMercStatus(dialog),
			            null
			);
		}
		dialog.Show();
	}

	/// <summary>
	/// On successful payment the button is hidden and a join request is sent. The button comes back
	/// when the server's OnMercStatusOk fires. A failed payment only shows the not-enough-crystals
	/// screen.
	/// </summary>
	private void RemoveBlackMark(YesNoDialog dialog) {
		dialog.SetHided();
		if(Money.Pay(ServerData.MERC_BLACK_MARK_REMOVE, Money.MoneyTypes.Crystals)) {
			joinMercBtn.gameObject.SetActive(false);
			SocketServerLink.Instance.MercStatus(true);
		} else {
			MenuNotEnoughMoney.Instance.NotEnoughCrystals();
		}
	}

	/// <summary>
	/// Selects the week tab, then asks for the opposite of the current status. The button is hidden
	/// until the server confirms, and OnMercStatusOk shows it again.
	/// </summary>
	private void ChangeMercStatus(YesNoDialog dialog) {
		dialog.SetHided();
		OnWeekClick();
		if(ServerData.IsMercenary()) {
			SocketServerLink.Instance.MercStatus(false);
		} else {
			SocketServerLink.Instance.MercStatus(true);
		}
		joinMercBtn.gameObject.SetActive (false);
	}

	/// <summary>
	/// Runs after OnMercStatusOk on each status confirmation. It refreshes nickname data on the
	/// scene's NicknameDialogControl, then shows a join popup or one of two quit popups, depending
	/// on whether the user holds an active contract.
	/// </summary>
	private void ShowPopup() {
		nickControll = FindObjectOfType<NicknameDialogControl> ();
		nickControll.SetupNickData ();
		if(ServerData.IsMercenary()) {
			MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
			dialog.header.scale = new Vector3(1.1f, 1.1f, 1f);
			dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_JOIN_POPUP_HEADER")));
			dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_JOIN_POPUP_TEXT")));
			dialog.Show();
		} else if(ServerData.HasActiveContract()) {
			MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
			dialog.header.scale = new Vector3(1.1f, 1.1f, 1f);
			dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_QUIT_POPUP_HEADER")));
			dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_QUIT_POPUP_TEXT_2")));
			dialog.Show();
		} else {
			MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
			dialog.header.scale = new Vector3(1.1f, 1.1f, 1f);
			dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_QUIT_POPUP_HEADER")));
			dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_QUIT_POPUP_TEXT_1")));
			dialog.Show();
		}
	}
	
	/// <summary>
	/// Rebuilds the merc button and tab state from ServerData. It runs on each enable and on every
	/// status confirmation.
	/// </summary>
	void OnMercStatusOk() {
		joinMercBtn.gameObject.SetActive(true);
		joinMercBtnLabel = joinMercBtn.GetComponentInChildren<tk2dTextMesh>();
		mercLeagueTabsBtnLabel = mercLeagueTabsBtn.GetComponentInChildren<tk2dTextMesh>();
		// Mercenaries get a red quit label, see only My Contracts among the merc tabs, and the
		// league tabs object, if present in the scene, refreshes its requirements.
		if(ServerData.IsMercenary()) {
			mercLeagueTabsBtnLabel.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_LEAGUES_LABEL_2"));
			joinMercBtnLabel.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_QUIT_BUTTON"));
			joinMercBtnLabel.color = new Color(225f/255f, 62f/255f, 45f/255f);
			
			FishingMercsBtn.gameObject.SetActive(false);
			MyMercsBtn.gameObject.SetActive(false);
			MyContractsBtn.gameObject.SetActive (true);
			if(GameObject.Find("Merc_LeagueTabs") != null) {
				MercLeagueTabs mercLeagueTab = GameObject.Find("Merc_LeagueTabs").GetComponent<MercLeagueTabs>();
				mercLeagueTab.MercLeagueRequirements();
			}
		} else {
			if(ServerData.HasActiveContract()) {
				mercLeagueTabsBtnLabel.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_LEAGUES_LABEL_2"));
			} else {
				mercLeagueTabsBtnLabel.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_LEAGUES_LABEL_2"));
			}
			
			if(ServerData.HasBlackMark()) {
				joinMercBtnLabel.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_BLACK_MARK_BUTTON"));
			} else {
				joinMercBtnLabel.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_JOIN_BUTTON"));
			}
			// Gray marks the cases that OnClickMercBtn or OnMercDialogs turn into a message or a
			// payment rather than a plain join.
			if (SAUser.is_employer || ServerData.HasBlackMark()) {
				joinMercBtnLabel.color = Color.gray;
			} else {
				joinMercBtnLabel.color = new Color(255f/255f, 180f/255f, 0f/255f);
			}
			// Without a mercenary status, an active contract swaps Fishing and My Mercs for My
			// Contracts.
			FishingMercsBtn.gameObject.SetActive(!ServerData.HasActiveContract());
			MyMercsBtn.gameObject.SetActive(!ServerData.HasActiveContract());
			MyContractsBtn.gameObject.SetActive (ServerData.HasActiveContract());
		}
		
		//Set Previous League
		if(ServerData.IsMercenary() || ServerData.HasActiveContract()) {
			// Reuses the previous-league slot to show this week's merc progress.
			previousLeague.SetActive (true);
			
			int minutes = 0, seconds = 0, sixtieths = 0;
			float time = 0f;
			// The average time per completed contract; the zero check avoids dividing by zero.
			// Example: 190 s over 2 contracts is 95 s, giving minutes 1 and seconds 35.
			if (ServerData.mercenary.week_contracts_completed != 0) {
				time = (float)ServerData.mercenary.week_contracts_time / (float)ServerData.mercenary.week_contracts_completed;
				minutes = (int)(time / 60);
				seconds = (int)(time % 60);
				// The third field is the fraction of a second in sixtieths. Example: 125.5 s gives 02:05:30.
				sixtieths = Mathf.RoundToInt(time % 1 * 60);
			}

			string averageTime;
			// Averages under one second, including weeks with no completed contracts, show "---"
			// instead of a time.
			if(minutes == 0 && seconds == 0) { averageTime = Localization.GetTranslationForWord(Localization.GetWord("MERC_WEEK_AVERAGE_TIME_TEXT")) + " ---"; }
			else { averageTime = Localization.GetTranslationForWord(Localization.GetWord("MERC_WEEK_AVERAGE_TIME_TEXT")) + " " + string.Format("{0:00}", minutes) + ":" + string.Format ("{0:00}", seconds) + ":" + string.Format ("{0:00}", sixtieths); }
			// The second line shows completed contracts over the maximum allowed by the user's
			// current merc league.
			string toCompleteContracts = averageTime + "\n" + Localization.GetTranslationForWordIndex("MERC_WEEK_CONTRACTS_TEXT") + " " + ServerData.mercenary.week_contracts_completed + "/" + ServerData.merc_leagues[ServerData.mercenary.league].max_contracts;
			previousLeagueName.text = toCompleteContracts;
		} else {
			previousLeague.SetActive (false);
		}
	}
	
	/// <summary>
	/// Deactivates current unless it is the panel about to be shown, which is left untouched. A
	/// null slot is skipped.
	/// </summary>
	void HideContent(MenuRatingPersonal newContent, MenuRatingPersonal current) {
		if (newContent == current)
			return;
		if (current != null) {
			current.gameObject.SetActive(false);
		}
	}

	void HideContent(GameObject newContent, GameObject current) {
		if (newContent == current)
			return;
		if (current != null) {
			current.SetActive(false);
		}
	}
	
	/// <summary>
	/// Hides every panel and content object except the requested ones, activates the requested one,
	/// and resets all tab labels to releaseColor before colouring only activeBtn's labels.
	/// </summary>
	void OnRatingClick(MenuRatingPersonal activeRating, tk2dUIItem activeBtn, GameObject activeObj) {
		HideContent(activeRating, weekRating);
		HideContent(activeRating, weekRoyalrating);
		HideContent(activeRating, alltimerating);
		HideContent(activeRating, leaguerating);
		HideContent(activeRating, regionrating);
		HideContent(activeRating, flagrating);
		HideContent(activeRating, TournamentRating);
		
		HideContent(activeObj, mercLeagueTabs);
		HideContent(activeObj, FishingMercsContent);
		// A content object takes priority over a panel. Otherwise activeRating must be non-null,
		// except while setSquad is set, when nothing is shown.
		if(activeObj != null) {
			activeObj.SetActive(true);
		}else if(setSquad && activeRating == null) {
		}else {
			activeRating.gameObject.SetActive(true);
		}
		
		foreach (Transform tr in weekbtn.transform) {
			var txt = tr.GetComponent<tk2dTextMesh>();
			if (txt != null) {
				txt.color = releaseColor;
			}
		}
		if(MyContractsBtn != null) {
			foreach (Transform tr in MyContractsBtn.transform) {
				var txt = tr.GetComponent<tk2dTextMesh>();
				if (txt != null) {
					txt.color = releaseColor;
				}
			}
		}
		if(MyMercsBtn != null) {
			foreach (Transform tr in MyMercsBtn.transform) {
				var txt = tr.GetComponent<tk2dTextMesh>();
				if (txt != null) {
					txt.color = releaseColor;
				}
			}
		}

		if(FishingMercsBtn != null) {
			foreach (Transform tr in FishingMercsBtn.transform) {
				var txt = tr.GetComponent<tk2dTextMesh>();
				if (txt != null) {
					txt.color = releaseColor;
				}
			}
		}
		if(mercLeagueTabsBtn != null) {
			foreach (Transform tr in mercLeagueTabsBtn.transform) {
				var txt = tr.GetComponent<tk2dTextMesh>();
				if (txt != null) {
					txt.color = releaseColor;
				}
			}
		}
		if(TournamentBtn != null) {
			foreach (Transform tr in TournamentBtn.transform) {
				var txt = tr.GetComponent<tk2dTextMesh>();
				if (txt != null) {
					txt.color = releaseColor;
				}
			}
		}
		if(weekRoyalbtn != null) {
			foreach (Transform tr in weekRoyalbtn.transform) {
				var txt = tr.GetComponent<tk2dTextMesh>();
				if (txt != null) {
					txt.color = releaseColor;
				}
			}
		}
		if(alltimebtn != null) {
			foreach (Transform tr in alltimebtn.transform) {
				var txt = tr.GetComponent<tk2dTextMesh>();
				if (txt != null) {
					txt.color = releaseColor;
				}
			}
		}
		if(leaguebtn != null) {
			foreach (Transform tr in leaguebtn.transform) {
				var txt = tr.GetComponent<tk2dTextMesh>();
				if (txt != null) {
					txt.color = releaseColor;
				}
			}
		}
		if(regionbtn != null) {
			foreach (Transform tr in regionbtn.transform) {
				var txt = tr.GetComponent<tk2dTextMesh>();
				if (txt != null) {
					txt.color = releaseColor;
				}
			}
		}
		if(flagbtn != null) {
			foreach (Transform tr in flagbtn.transform) {
				var txt = tr.GetComponent<tk2dTextMesh>();
				if (txt != null) {
					txt.color = releaseColor;
				}
			}	
		}


		
		// activeBtn's labels are recoloured whenever this runs outside setSquad's no-panel case,
		// so a button is then required.
		if(!setSquad || activeRating != null) {
			foreach (Transform tr in activeBtn.transform) {
				var txt = tr.GetComponent<tk2dTextMesh>();
				if (txt != null) {
					txt.color = downColor;
				}
			}
		}
		
		
		// Plays on every call, including the one OnEnable makes for the Squad object.
		Sounds.gameMenu.PlaySound("click_button");
	}
	
	public void UpdateRatingName() {
		if (regionFlag != null) {
			// The region flag sprite is looked up by the user's region id in ServerData.flagInfo.
			regionFlag.SetSprite(ServerData.flagInfo[SAUser.flag_region_id].name);
		}

		// The invariant culture's format is cloned so that it can be modified. With the "n"
		// format, a space separator and no decimals, 1234567 prints as "1 234 567".
		numberFormatInfo =  (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		numberFormatInfo.NumberGroupSeparator = " ";
		numberFormatInfo.NumberDecimalDigits = 0;

		List<RatingReward> rating_rewards;
		// The Squad object uses squad rewards: index 0 for the standard table and 1 for the royal
		// one. The tournament table depends on whether the fourth cup count, from the squad or the
		// user, is zero.
		if (name == "Squad") {
			rating_rewards = ServerData.squad_rewards[0];
			var rewardsRoyal = ServerData.squad_rewards[1];
			List<RatingReward> rewardsTournament;
			int cup4 = SAUser.squad != null ? SAUser.squad.cup_4 : SAUser.cups[3];
			if (cup4 == 0) {
				rewardsTournament = ServerData.tournament_rewards[0];
			} else {
				rewardsTournament = ServerData.tournament_rewards[1];
			}
			// The loop runs over the royal list's count but also indexes the tournament list. Both
			// lists and all four arrays need at least that many entries.
			for(int i = 0, cnt = rewardsRoyal.Count; i < cnt; ++i) {
				ratingPositionRoyal[i].text = rewardsRoyal[i].place.ToString();
				ratingRewardRoyal[i].text = rewardsRoyal[i].reward.ToString();
				ratingPositionTournament[i].text = rewardsTournament[i].place.ToString();
				ratingRewardTournament[i].text = rewardsTournament[i].reward.ToString();
			}
		} else {
			// Other objects take the reward table for the user's league.
			rating_rewards = ServerData.rating_rewards[SAUser.league];
		}
		for(int i = 0, cnt = rating_rewards.Count; i < cnt; ++i) {
			ratingPosition[i].text = rating_rewards[i].place.ToString();
			ratingReward[i].text = rating_rewards[i].reward.ToString();
		}

		if (leaguebtn != null && leagueName != null) {
			// Leagues run 0 to 3, with 3 as the premier league. The lowest league has no previous
			// slot and the top league has no next slot.
			previousLeague.SetActive(SAUser.league != 0);
			nextLeague.SetActive(SAUser.league != 3);
			
			// Previous shows the points threshold of the current league with "<" and next shows
			// the threshold of the league above with ">". Example: league 2 shows
			// LEAGUE_2_RANKPOINTS and LEAGUE_3_RANKPOINTS. A value outside 0 to 3 leaves the texts
			// unchanged.
			if(SAUser.league == 3) {
				leagueName.text = Localization.GetTranslationForWord(Localization.GetWord("PREMIER_LEAGUE"));
				
				previousLeagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_1"));
				previousLeagueScore.text = ServerData.LEAGUE_3_RANKPOINTS.ToString("n", numberFormatInfo) + " <";
				nextLeague.SetActive (false);
				
			} else if(SAUser.league == 2) {
				leagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_1"));
				
				previousLeagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_2"));
				previousLeagueScore.text = ServerData.LEAGUE_2_RANKPOINTS.ToString("n", numberFormatInfo) + " <";
				
				nextLeagueName.text = Localization.GetTranslationForWord(Localization.GetWord("PREMIER_LEAGUE"));
				nextLeagueScore.text = "> " + ServerData.LEAGUE_3_RANKPOINTS.ToString("n", numberFormatInfo);
				
			} else if(SAUser.league == 1) {
				leagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_2"));
				
				previousLeagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_3"));
				previousLeagueScore.text = ServerData.LEAGUE_1_RANKPOINTS.ToString("n", numberFormatInfo) + " <";
				
				nextLeagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_1"));
				nextLeagueScore.text = "> " + ServerData.LEAGUE_2_RANKPOINTS.ToString("n", numberFormatInfo);
				
			} else if(SAUser.league == 0) {
				leagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_3"));
				
				previousLeague.SetActive (false);
				
				nextLeagueName.text = Localization.GetTranslationForWord(Localization.GetWord("LEAGUE_2"));
				nextLeagueScore.text = "> " + ServerData.LEAGUE_1_RANKPOINTS.ToString("n", numberFormatInfo);
			}
		}
	}
	
	void Update() {
		if (Mathf.Ceil(Time.time) != oldtime) {
			oldtime = Mathf.Ceil(Time.time);
			int now = Util.GetUTCUnixTimeSecsLikeInt();
			// Finds the most recent weekly boundary, placed RATING_RECALC_DAY days plus
			// RESTART_TIME_UTC hours after the Unix epoch, by subtracting the time elapsed since
			// it modulo one week. The restart is one week after that boundary.
			int rating_recalc = now - (now - ServerData.RATING_RECALC_DAY * 3600 * 24 - ServerData.RESTART_TIME_UTC * 3600) % (3600 * 24 * 7);
			int restart_rating = rating_recalc + 7*24*3600;
			// Example: 190800 s after a boundary leaves 414000 s, which gives 4 days and 19 hours.
			double time = restart_rating - now;
			double tm_d = Math.Floor(time/60.0/60.0/24);
			time -= 60.0 * 60.0 * 24.0 * tm_d;
			double tm_h = Math.Floor(time/60.0/60.0);
			
			// The localized DAY_HOURS template receives days as argument 0 and hours as argument
			// 1.
			string shortTimeRestart = String.Format(Localization.GetTranslationForWord(Localization.GetWord("DAY_HOURS")), tm_d, tm_h);
			
			if (weektimer != null) {
				weektimer.text = shortTimeRestart;
			}
			// Each timer is written only if its tab button exists.
			if (weekRoyalbtn != null && weekRoyaltimer != null) {
				weekRoyaltimer.text = shortTimeRestart;
			}
			if (leaguebtn != null && leaguetimer != null) {
				leaguetimer.text = shortTimeRestart;
			}
			if (TournamentBtn != null && TournamentTimer != null) {
				if (ServerData.t_season_end != 0) {
					// Local milliseconds corrected by the server time offset; the season end is
					// compared in milliseconds, then converted to seconds.
					long timestamp = Util.GetUTCUnixTimeMSecs() - War.server_time_delta;
					int time_to_end = (int)((ServerData.t_season_end - timestamp) / 1000);
					int left_days = time_to_end / 60 / 60 / 24;
					int left_hours = time_to_end / 60 / 60 - left_days * 24;
					// With a whole number of days plus under an hour left, the label reads "<"
					// days and 1 hour instead of showing zero hours. Example: 88200 s gives "< 1
					// day 1 hour".
					if (left_hours == 0) {
						TournamentTimer.text = "< " + String.Format(Localization.GetTranslationForWord(Localization.GetWord("DAY_HOURS")), left_days, 1);
					} else {
						TournamentTimer.text = String.Format(Localization.GetTranslationForWord(Localization.GetWord("DAY_HOURS")), left_days, left_hours);
					}
				} else {
					// A season end of zero is treated as no running season.
					TournamentTimer.text = "N/A";
				}
			}
		}
	}

	/// <summary>
	/// Mirrors Start's condition, so the handlers added there are removed and the server event no
	/// longer calls this destroyed component.
	/// </summary>
	void OnDestroy() {
		if(joinMercBtn != null) {
			SocketServerLink.Instance.OnMercStatusOk -= OnMercStatusOk;
			SocketServerLink.Instance.OnMercStatusOk -= ShowPopup;
		}
	}
}
