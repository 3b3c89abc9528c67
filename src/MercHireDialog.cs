/*
 * Drives a dialog that either hires the mercenary in PlayerProfile or prolongs an existing
 * contract. For a hire, Start runs MinTimeCheck, which then lets GetMyMercs check the contract
 * limit. SetProlongContract instead requests the merc's profile and continues in
 * OnPlayerProfileReceived. Update recomputes total_cost every frame, and OnHireMerc checks it
 * against the crystal balance before sending the request.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using UnityEngine;

public class MercHireDialog : DialogBasic
{
	[SerializeField]
	private tk2dUIItem m_BackButton;

	[SerializeField]
	private tk2dCameraAnchor m_Anchor;

	public tk2dTextMesh header;

	public tk2dUIItem button;

	public GameObject buttonInactive;

	public tk2dTextMesh buttonText;

	public tk2dTextMesh pointsText;

	public tk2dTextMesh costText;

	public tk2dUIToggleButton cupOptionTrigger;

	public tk2dTextMesh commissionText;

	public GameObject contentGO;

	public GameObject loadingGO;

	public tk2dTextMesh timeoutText;

	public tk2dTextMesh noSquadText;

	public int contract_id;

	public int contract_merc_id;

	/// <summary>
	/// Set only by SetProlongContract; when true, the squad cup commission is charged even with the
	/// toggle off.
	/// </summary>
	private bool is_cup_enabled;

	private int points;

	private int total_cost;

	private Action onProlongOk;

	private NumberFormatInfo numberFormatInfo;

	private void Awake()
	{
		m_BackButton.gameObject.SetActive(true);
		// += keeps any handlers already on the back button.
		m_BackButton.OnClick += delegate
		{
			Hide();
			m_BackButton.gameObject.SetActive(false);
		};
		button.OnClick += OnHireMerc;
		SocketServerLink.Instance.OnGetMyMercs += OnGetMyMercs;
		cupOptionTrigger.OnToggle += OnToggle;
	}

	private void OnToggle(tk2dUIToggleButton obj)
	{
		// Any toggle clears the no-squad warning shown by OnHireMerc and brings back the
		// commission text.
		noSquadText.gameObject.SetActive(false);
		commissionText.gameObject.SetActive(true);
	}

	private void OnDestroy()
	{
		// Only SetProlongContract subscribes to profile replies, and it also sets contract_id, so
		// the unsubscribe is tied to a nonzero ID.
		if (contract_id != 0)
		{
			SocketServerLink.Instance.OnPlayerProfileReceived -= OnPlayerProfileReceived;
		}
		SocketServerLink.Instance.OnGetMyMercs -= OnGetMyMercs;
		cupOptionTrigger.OnToggle -= OnToggle;
	}

	private void OnGetMyMercs(ReadOnlyCollection<Contract> contracts)
	{
		loadingGO.SetActive(false);
		contentGO.SetActive(true);
		button.gameObject.SetActive(true);
		foreach (Contract contract in contracts)
		{
			if (contract.result == 0 && !MercContractBtnControl.my_active_mercs.Contains(contract.merc_id))
			{
				MercContractBtnControl.my_active_mercs.Add(contract.merc_id);
			}
		}
		MaxContractsCheck();
	}

	private void GetMyMercs()
	{
		// The server is asked only when no timeout text is shown, the user is an employer and no
		// active mercs are known locally; the loading view covers the content until OnGetMyMercs
		// replies.
		if (!timeoutText.gameObject.activeSelf && SAUser.is_employer && MercContractBtnControl.my_active_mercs.Count == 0)
		{
			contentGO.SetActive(false);
			button.gameObject.SetActive(false);
			loadingGO.SetActive(true);
			SocketServerLink.Instance.MercGetMercs();
		}
		else
		{
			MaxContractsCheck();
		}
	}

	public void SetProlongContract(int contractID, int mercID, bool squadCupOpt, Action prolongHandler)
	{
		contract_id = contractID;
		contract_merc_id = mercID;
		is_cup_enabled = squadCupOpt;
		onProlongOk = prolongHandler;
		header.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_PROLONG_HEADER"));
		buttonText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_PROLONG_BUTTON"));
		// Subscribing before the request lets the reply reach OnPlayerProfileReceived, and the
		// loading view stays up until then.
		SocketServerLink.Instance.OnPlayerProfileReceived += OnPlayerProfileReceived;
		SocketServerLink.Instance.GetPlayerProfile(contract_merc_id);
		contentGO.SetActive(false);
		loadingGO.SetActive(true);
	}

	private void OnPlayerProfileReceived()
	{
		if (PlayerProfile.is_merc_active)
		{
			MinTimeCheck(PlayerProfile.merc_league);
		}
		else
		{
			MercIsOut();
		}
		if (is_cup_enabled)
		{
			cupOptionTrigger.IsOn = true;
		}
		else
		{
			cupOptionTrigger.IsOn = false;
		}
		cupOptionTrigger.uiItem.gameObject.SetActive(false);
	}

	private void SetHireContract()
	{
		MinTimeCheck(PlayerProfile.merc_league);
		points = ServerData.merc_leagues[PlayerProfile.merc_league].points;
		pointsText.text = points.ToString("n", numberFormatInfo);
		header.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_HEADER"));
		buttonText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_BUTTON"));
		if (SAUser.squad_id != 0)
		{
			cupOptionTrigger.uiItem.gameObject.SetActive(true);
		}
		else
		{
			cupOptionTrigger.uiItem.gameObject.SetActive(false);
		}
		cupOptionTrigger.IsOn = false;
	}

	public override void Start()
	{
		base.Start();
		m_Anchor.AnchorCamera = dialogCamera.GetComponent<Camera>();
		// A copy of the invariant format with a space as group separator and no decimals, so
		// 1234567 prints as "1 234 567".
		numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		numberFormatInfo.NumberGroupSeparator = " ";
		numberFormatInfo.NumberDecimalDigits = 0;
		// A nonzero contract_id, as set by SetProlongContract, selects the prolong path, whose
		// time check runs when the profile reply arrives.
		if (contract_id == 0)
		{
			SetHireContract();
		}
	}

	private void MercIsOut()
	{
		loadingGO.SetActive(false);
		button.gameObject.SetActive(false);
		timeoutText.gameObject.SetActive(true);
		timeoutText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_IS_OUT_MESSAGE"));
	}

	private void MaxContractsCheck()
	{
		if (MercContractBtnControl.my_active_mercs.Count < ServerData.MAX_CONTRACTS_PER_EMPLOYER)
		{
			contentGO.SetActive(true);
			button.gameObject.SetActive(true);
			timeoutText.gameObject.SetActive(false);
		}
		else
		{
			contentGO.SetActive(false);
			button.gameObject.SetActive(false);
			timeoutText.gameObject.SetActive(true);
			timeoutText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_MAX_CONTRACTS_MESSAGE"));
		}
	}

	private void MinTimeCheck(int league_index)
	{
		loadingGO.SetActive(false);
		int unixTime = Util.GetUTCUnixTimeSecsLikeInt();
		// weekStart is the latest weekly recalculation moment, shifted from Unix-week boundaries
		// by RATING_RECALC_DAY days and RESTART_TIME_UTC hours. With both 0 and unixTime
		// 1,000,000: 1,000,000 % 604,800 = 395,200, so weekStart is 604,800, nextRecalc 1,209,600
		// and hoursLeft floor(209,600 / 3600) = 58.
		int weekStart = unixTime - (unixTime - 86400 * ServerData.RATING_RECALC_DAY - ServerData.RESTART_TIME_UTC * 3600) % 604800;
		int nextRecalc = weekStart + 604800;
		double secondsLeft = nextRecalc - unixTime;
		double hoursLeft = Math.Floor(secondsLeft / 60.0 / 60.0);
		// Integer division happens before the conversion, so the result is whole minutes:
		// 1,000,000 % 3600 = 2,800 seconds gives 46.
		double minutesPastHour = unixTime % 3600 / 60;
		// Hiring is refused when fewer hours remain than the league's min_time, and otherwise
		// outside the last MERC_FISHING_TIME minutes of each hour. Only after both checks pass is
		// the content shown.
		if (ServerData.merc_leagues[league_index].min_time > hoursLeft)
		{
			contentGO.SetActive(false);
			button.gameObject.SetActive(false);
			timeoutText.gameObject.SetActive(true);
			timeoutText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_TIMEOUT_MESSAGE"));
		}
		else if (minutesPastHour < 60 - ServerData.MERC_FISHING_TIME)
		{
			contentGO.SetActive(false);
			button.gameObject.SetActive(false);
			timeoutText.gameObject.SetActive(true);
			timeoutText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_TIMEOUT_MESSAGE_2"));
		}
		else
		{
			contentGO.SetActive(true);
			button.gameObject.SetActive(true);
			timeoutText.gameObject.SetActive(false);
			if (contract_id == 0)
			{
				GetMyMercs();
			}
		}
	}

	public void OnCalcTotalPrice()
	{
		// commission is a percentage added to the league cost, and the squad cup, rank gap and
		// auto prolong cases each add their ServerData share.
		int commission = 0;
		commissionText.text = string.Empty;
		if (cupOptionTrigger.IsOn || is_cup_enabled)
		{
			commission += ServerData.MERC_SQUAD_CUP;
		}
		// The rank commission applies only when the merc's title index is above the player's, and
		// it scales with the gap: a gap of 2 adds 2 × MERC_RANK_DIFF.
		if (Title.GetImageIndex(PlayerProfile.rankpoints) > Title.GetImageIndex(Rankpoints.Value))
		{
			commission += ServerData.MERC_RANK_DIFF * (Title.GetImageIndex(PlayerProfile.rankpoints) - Title.GetImageIndex(Rankpoints.Value));
			commissionText.text += Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_LOWRANK_COMMISSION"));
		}
		if (contract_id != 0)
		{
			commission += ServerData.MERC_AUTO_PROLONG;
		}
		int leagueCost = ServerData.merc_leagues[PlayerProfile.merc_league].cost;
		// Integer arithmetic rounds down: cost 1000 with commission 15 gives 1000 × 115 / 100 =
		// 1150.
		total_cost = leagueCost * (100 + commission) / 100;
		costText.text = total_cost.ToString("n", numberFormatInfo);
	}

	private void OnHireMerc()
	{
		if (cupOptionTrigger.IsOn && PlayerProfile.squad_id == 0)
		{
			commissionText.gameObject.SetActive(false);
			noSquadText.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_IS_NO_SQUAD_MESSAGE"));
			noSquadText.gameObject.SetActive(true);
		}
		else if (Money.Cry >= total_cost)
		{
			// A nonzero contract_id sends a prolong request, runs the caller's handler and records
			// the contract. Otherwise the user is marked as an employer and the merc is added to
			// the local active list right after the hire request.
			if (contract_id != 0)
			{
				SocketServerLink.Instance.MercProlongContract(contract_id);
				if (onProlongOk != null)
				{
					onProlongOk();
				}
				MercContractBtnControl.prolonged_contracts.Add(contract_id);
			}
			else
			{
				if (!SAUser.is_employer)
				{
					SAUser.is_employer = true;
				}
				SocketServerLink.Instance.MercHire(PlayerProfile.user_id, cupOptionTrigger.IsOn);
				MercContractBtnControl.my_active_mercs.Add(PlayerProfile.user_id);
			}
			SetHided();
		}
		else
		{
			MenuNotEnoughMoney.Instance.NotEnoughCrystals();
			Hide();
		}
	}

	protected override void Update()
	{
		base.Update();
		// The price is recomputed every frame, so toggle changes show at once.
		OnCalcTotalPrice();
	}

	public override void Show()
	{
		base.Show();
	}

	public override void SetShowed()
	{
		m_BackButton.gameObject.SetActive(true);
		base.SetShowed();
	}
}
