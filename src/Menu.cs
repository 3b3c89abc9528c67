/*
 * Listens on the shared SocketServerLink singleton for server pushes and answers each with a
 * localized dialog. The pushes cover rewards, league changes, maintenance notices, promotions and
 * mercenary contract results. Start attaches every handler, starts a one-shot connection check and
 * then calls CheckRewards; OnDestroy detaches the same handlers so the singleton keeps no
 * callbacks into a destroyed menu. Reward pushes build their dialog through CreateBonusDialog, and
 * its get button leads to BonusClick, which hides the dialog and asks the server to check money.
 * Some mercenary events also refresh rating lists, but only lists that already hold entries, by
 * resetting them and requesting their data again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Instantiated once per reward dialog. Its root must carry a BonusDialog component, and
    /// BonusClick expects the get button to sit exactly two transform levels below that root.
    /// </summary>
    public GameObject bonusDialogPrefab;
    /// <summary>
    /// Rating lists refreshed by the Get*Rating methods. Each one is reset and re-requested only
    /// when its scroll content already has children, so a list that was never filled stays
    /// untouched.
    /// </summary>
    public MenuRatingPersonal personalLeague;
    public MenuRatingPersonal personalWeek;
    public MenuRatingPersonal personalRoyal;
    public MenuRatingPersonal squadWeek;
    public MenuRatingPersonal squadRoyal;
    public MenuRatingPersonal mercMyMercs;
    public MenuRatingPersonal mercMyContracts;

    private void Awake()
    {
        // Caps rendering at 30 frames per second; the setting is global to the application, not
        // limited to this component.
        Application.targetFrameRate = 30;
    }

    private void Start()
    {
        // Every subscription here has a matching removal in OnDestroy. A handler added here
        // without one would leave the singleton holding a delegate to this component after it is
        // destroyed.
        SocketServerLink.Instance.OnRatingReward += new SocketServer.OnLevelUpDgt(this.OnRatingReward);
        SocketServerLink.Instance.OnSquadReward += new SocketServer.OnLevelUpDgt(this.OnSquadReward);
        SocketServerLink.Instance.OnTournamentReward += new SocketServer.OnLevelUpDgt(this.OnTournamentReward);
        SocketServerLink.Instance.OnTerritoriesReward += new SocketServer.OnLevelUpDgt(this.OnTerritoriesReward);
        SocketServerLink.Instance.OnSpecialReward += new SocketServer.OnBoosterRewardDgt(this.OnSpecialReward);
        SocketServerLink.Instance.OnWarBidReturned += new SocketServer.OnLevelUpDgt(this.OnWarBidReturned);
        SocketServerLink.Instance.OnServerRestart += new SocketServer.OnIntIntDgt(this.OnServerRestart);
        SocketServerLink.Instance.OnChangeLeague += new SocketServer.OnIntDgt(this.OnChangeLeague);
        SocketServerLink.Instance.OnSquadChangeLeague += new SocketServer.OnIntDgt(this.OnSquadChangeLeague);
        SocketServerLink.Instance.OnGiftRewardDollars += new SocketServer.OnIntIntStringDgt(this.OnGiftRewardDollars);
        SocketServerLink.Instance.OnGiftRewardCrystals += new SocketServer.OnIntIntStringDgt(this.OnGiftRewardCrystals);
        SocketServerLink.Instance.OnCommanderPromotion += new SocketServer.OnSocketServerDgt(this.OnCommanderPromotion);
        SocketServerLink.Instance.OnVIPPromotion += new SocketServer.OnSocketServerDgt(this.OnVIPPromotion);
        // OnDailyReward is static, so this subscription binds no instance.
        SocketServerLink.Instance.OnDailyReward += new SocketServer.OnIntIntDgt(OnDailyReward);
        SocketServerLink.Instance.OnMercHireError += new SocketServer.OnIntDgt(this.OnMercHireError);
        SocketServerLink.Instance.OnMercHireOk += new Action<Contract>(this.OnMercHireOk);
        SocketServerLink.Instance.OnMercReward += new SocketServer.OnLevelUpDgt(this.OnMercReward);
        SocketServerLink.Instance.OnMercEmployerReward += new SocketServer.OnSocketServerDgt(this.OnMercEmployerReward);
        SocketServerLink.Instance.OnMercEmployerRefund += new SocketServer.OnLevelUpDgt(this.OnMercEmployerRefund);
        SocketServerLink.Instance.OnMercContractInfo += new SocketServer.OnSocketServerDgt(this.GetContractRating);
        // The connection check runs once: it waits 10 seconds and does not repeat.
        base.StartCoroutine(this.CheckConnection());
        // Stores the current language under the language_str preference key each time the menu
        // starts.
        PlayerPrefs.SetString("language_str", Localization.GetCurrentLanguage());
        // Comes after all subscriptions, so any reward events raised afterwards already find their
        // handlers attached.
        SocketServerLink.Instance.CheckRewards();
    }

    /// <summary>
    /// Raised by OnMercContractInfo. Refreshes the contract list only for a mercenary player whose
    /// list is already populated, resetting it before requesting contracts again.
    /// </summary>
    private void GetContractRating()
    {
        if (ServerData.IsMercenary() && this.mercMyContracts.scroll.contentContainer.transform.childCount != 0)
        {
            this.mercMyContracts.Reset();
            SocketServerLink.Instance.MercGetContracts();
        }
    }

    /// <summary>
    /// Reloads the hired-mercenaries list under the same populated-list rule. It is called after an
    /// employer reward and after a hire confirmation that arrives without a contract.
    /// </summary>
    private void GetMyMercsRating()
    {
        if (this.mercMyMercs.scroll.contentContainer.transform.childCount != 0)
        {
            this.mercMyMercs.Reset();
            SocketServerLink.Instance.MercGetMercs();
        }
    }

    /// <summary>
    /// The league list is always eligible. cups[0] decides which of the other two is refreshed,
    /// week when it is 0 and royal otherwise, so at most two GetRatings requests go out per call.
    /// </summary>
    private void GetPersonalRatings()
    {
        if (this.personalLeague.scroll.contentContainer.transform.childCount != 0)
        {
            this.personalLeague.Reset();
            SocketServerLink.Instance.GetRatings(4);
        }
        if (SAUser.cups[0] == 0 && this.personalWeek.scroll.contentContainer.transform.childCount != 0)
        {
            this.personalWeek.Reset();
            SocketServerLink.Instance.GetRatings(2);
        }
        if (SAUser.cups[0] != 0 && this.personalRoyal.scroll.contentContainer.transform.childCount != 0)
        {
            this.personalRoyal.Reset();
            SocketServerLink.Instance.GetRatings(6);
        }
    }

    /// <summary>
    /// Both squad lists require membership, so a squad_id of 0 skips them. The week and royal lists
    /// pass 2 and 4 to SquadGetRatings.
    /// </summary>
    private void GetSquadRatings()
    {
        if (SAUser.squad_id != 0 && this.squadWeek.scroll.contentContainer.transform.childCount != 0)
        {
            this.squadWeek.Reset();
            SocketServerLink.Instance.SquadGetRatings(2);
        }
        if (SAUser.squad_id != 0 && this.squadRoyal.scroll.contentContainer.transform.childCount != 0)
        {
            this.squadRoyal.Reset();
            SocketServerLink.Instance.SquadGetRatings(4);
        }
    }

    /// <summary>
    /// After 10 seconds, if the SmartFox connection is down, finds a ConnectionControl in the scene
    /// and asks it to reconnect. FindObjectOfType returns null when none exists, so the scene must
    /// contain one.
    /// </summary>
    private IEnumerator CheckConnection()
    {
        yield return new WaitForSeconds(10f);
        if (!SocketServer.smartFox.IsConnected)
        {
            ConnectionControl cc = (ConnectionControl)UnityEngine.Object.FindObjectOfType(typeof(ConnectionControl));
            cc.SocketConnect();
        }
    }

    /// <summary>
    /// Every handler built on CreateBonusDialog follows one pattern: set the amount, show the
    /// dialog, wire the get button to BonusClick, and give the share button a FacebookRankUpShare
    /// plus the sound handler.
    /// </summary>
    private void OnRatingReward(Money.MoneyTypes moneytype, int value)
    {
        BonusDialog dialog = this.CreateBonusDialog(Localization.GetTranslationForWord(Localization.GetWord("RATING_REWARD_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("RATING_REWARD_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("GET_BTN")), Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_SHARE")));
        dialog.SetBonusValue(moneytype, value);
        dialog.Show();
        dialog.getButton.OnClickUIItem += new Action<tk2dUIItem>(this.BonusClick);
        // Each dialog is a fresh prefab copy, so the share component is added anew for every
        // dialog shown.
        dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
        dialog.facebookButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnFacebookClick);
    }

    private void OnSquadReward(Money.MoneyTypes moneytype, int value)
    {
        BonusDialog dialog = this.CreateBonusDialog(Localization.GetTranslationForWord(Localization.GetWord("SQUAD_REWARD_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("SQUAD_REWARD_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("GET_BTN")), Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_SHARE")));
        dialog.SetBonusValue(moneytype, value);
        dialog.Show();
        dialog.getButton.OnClickUIItem += new Action<tk2dUIItem>(this.BonusClick);
        dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
        dialog.facebookButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnFacebookClick);
    }

    private void OnTournamentReward(Money.MoneyTypes moneytype, int value)
    {
        BonusDialog dialog = this.CreateBonusDialog(Localization.GetTranslationForWord(Localization.GetWord("TOURNAMENT_REWARD_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("TOURNAMENT_REWARD_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("GET_BTN")), Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_SHARE")));
        dialog.SetBonusValue(moneytype, value);
        dialog.Show();
        dialog.getButton.OnClickUIItem += new Action<tk2dUIItem>(this.BonusClick);
        dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
        dialog.facebookButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnFacebookClick);
    }

    private void OnTerritoriesReward(Money.MoneyTypes moneytype, int value)
    {
        BonusDialog dialog = this.CreateBonusDialog(Localization.GetTranslationForWord(Localization.GetWord("TERRITORIES_REWARD_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("TERRITORIES_REWARD_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("GET_BTN")), Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_SHARE")));
        dialog.SetBonusValue(moneytype, value);
        dialog.Show();
        dialog.getButton.OnClickUIItem += new Action<tk2dUIItem>(this.BonusClick);
        dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
        dialog.facebookButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnFacebookClick);
    }

    /// <summary>
    /// The moneytype argument is ignored and dollars are always credited. The header reuses the
    /// rating reward key, and the sender name is appended straight after the gift text with no
    /// separator.
    /// </summary>
    private void OnGiftRewardDollars(int moneytype, int value, string from)
    {
        BonusDialog dialog = this.CreateBonusDialog(Localization.GetTranslationForWord(Localization.GetWord("RATING_REWARD_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("GIFT_REWARD_TEXT")) + from, Localization.GetTranslationForWord(Localization.GetWord("GET_BTN")), Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_SHARE")));
        dialog.SetBonusValue(Money.MoneyTypes.Dollars, value);
        dialog.Show();
        dialog.getButton.OnClickUIItem += new Action<tk2dUIItem>(this.BonusClick);
        dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
        dialog.facebookButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnFacebookClick);
    }

    /// <summary>
    /// Same as the dollar gift handler, except the currency is fixed to crystals, again ignoring
    /// moneytype.
    /// </summary>
    private void OnGiftRewardCrystals(int moneytype, int value, string from)
    {
        BonusDialog dialog = this.CreateBonusDialog(Localization.GetTranslationForWord(Localization.GetWord("RATING_REWARD_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("GIFT_REWARD_TEXT")) + from, Localization.GetTranslationForWord(Localization.GetWord("GET_BTN")), Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_SHARE")));
        dialog.SetBonusValue(Money.MoneyTypes.Crystals, value);
        dialog.Show();
        dialog.getButton.OnClickUIItem += new Action<tk2dUIItem>(this.BonusClick);
        dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
        dialog.facebookButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnFacebookClick);
    }

    /// <summary>
    /// Code 1 gets its own message; any other code falls back to the generic hire-error text.
    /// </summary>
    private void OnMercHireError(int code)
    {
        MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_ERROR_HEADER")));
        if (code == 1)
        {
            dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_ERROR_2_TEXT")));
        }
        else
        {
            dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_ERROR_TEXT")));
        }
        dialog.Show();
        // Replaces the static active-mercenary list with a new empty one rather than clearing it,
        // so code still holding the old list keeps its entries. An already empty list is left as
        // it is.
        if (MercContractBtnControl.my_active_mercs.Count != 0)
        {
            MercContractBtnControl.my_active_mercs = new List<int>();
        }
    }

    private void OnMercHireOk(Contract contract)
    {
        MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_OK_HEADER")));
        dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_HIRE_OK_TEXT")));
        dialog.Show();
        // Plays the gem-spending sound on every confirmed hire.
        Sounds.gameMenu.PlaySound("waste_gems");
        // Only a null contract triggers a reload of the hired-mercenaries list; a non-null
        // contract leaves the lists alone here.
        if (contract == null)
        {
            this.GetMyMercsRating();
        }
    }

    private void OnMercReward(Money.MoneyTypes moneytype, int value)
    {
        BonusDialog dialog = this.CreateBonusDialog(Localization.GetTranslationForWord(Localization.GetWord("MERC_REWARD_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("MERC_REWARD_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("GET_BTN")), Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_SHARE")));
        dialog.SetBonusValue(moneytype, value);
        dialog.Show();
        dialog.getButton.OnClickUIItem += new Action<tk2dUIItem>(this.BonusClick);
        dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
        dialog.facebookButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnFacebookClick);
    }

    /// <summary>
    /// Shows a plain message instead of a bonus dialog and drops the active-mercenary ids. It then
    /// refreshes every populated mercenary, personal and squad list.
    /// </summary>
    private void OnMercEmployerReward()
    {
        MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("MERC_EMPLOYER_REWARD_HEADER")));
        dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("MERC_EMPLOYER_REWARD_TEXT")));
        dialog.Show();
        if (MercContractBtnControl.my_active_mercs.Count != 0)
        {
            MercContractBtnControl.my_active_mercs = new List<int>();
        }
        this.GetMyMercsRating();
        this.GetPersonalRatings();
        this.GetSquadRatings();
    }

    private void OnMercEmployerRefund(Money.MoneyTypes moneytype, int value)
    {
        BonusDialog dialog = this.CreateBonusDialog(Localization.GetTranslationForWord(Localization.GetWord("MERC_EMPLOYER_REFUND_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("MERC_EMPLOYER_REFUND_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("GET_BTN")), Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_SHARE")));
        dialog.SetBonusValue(moneytype, value);
        dialog.Show();
        dialog.getButton.OnClickUIItem += new Action<tk2dUIItem>(this.BonusClick);
        dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
        dialog.facebookButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnFacebookClick);
    }

    /// <summary>
    /// The league number picks the text key by suffix; for example, league 3 reads
    /// CHANGE_LEAGUE_DIALOG_TEXT_3. The header is the same for every league.
    /// </summary>
    private void OnChangeLeague(int league)
    {
        MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("CHANGE_LEAGUE_DIALOG_HEADER")));
        dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("CHANGE_LEAGUE_DIALOG_TEXT_" + league)));
        dialog.Show();
    }

    /// <summary>
    /// Unlike the personal league handler, both the header key and the text key carry the league
    /// suffix.
    /// </summary>
    private void OnSquadChangeLeague(int league)
    {
        MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("CHANGE_SQUAD_LEAGUE_DIALOG_HEADER_" + league)));
        dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("CHANGE_SQUAD_LEAGUE_DIALOG_TEXT_" + league)));
        dialog.Show();
    }

    /// <summary>
    /// t is the minute count placed between the two phrases, so t=15 with type 1 reads
    /// daily-starts-in, space, 15, space, daily-minutes. type picks generic, daily or weekly
    /// wording; any other type shows the header with no message set.
    /// </summary>
    private void OnServerRestart(int t, int type)
    {
        MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("SERVER_MAINTENANCE_HEADER")));
        switch (type)
        {
            case 0:
                dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("SERVER_MAINTENANCE_STARTS_IN")) + " " + t + " " + Localization.GetTranslationForWord(Localization.GetWord("SERVER_MAINTENANCE_MINUTES")));
                break;
            case 1:
                dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("SERVER_DAILY_MAINTENANCE_STARTS_IN")) + " " + t + " " + Localization.GetTranslationForWord(Localization.GetWord("SERVER_DAILY_MAINTENANCE_MINUTES")));
                break;
            case 2:
                dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("SERVER_WEEKLY_MAINTENANCE_STARTS_IN")) + " " + t + " " + Localization.GetTranslationForWord(Localization.GetWord("SERVER_WEEKLY_MAINTENANCE_MINUTES")));
                break;
        }
        dialog.Show();
    }

    private void OnSpecialReward(Money.MoneyTypes moneytype, long value)
    {
        string text;
        // Google is checked first, then iOS. Only when neither matches does the generic text
        // apply, and Amazon builds replace it with their own key.
        if (NativePlugin.IsGoogle())
        {
            text = "SPECIAL_REWARD_TEXT_GOOGLE_PLAY";
        }
        else if (NativePlugin.IsIOS())
        {
            text = "SPECIAL_REWARD_TEXT_APP_STORE";
        }
        else
        {
            text = "SPECIAL_REWARD_TEXT";
            if (NativePlugin.IsAmazon())
            {
                text = "SPECIAL_REWARD_TEXT_AMAZON";
            }
        }
        BonusDialog dialog = this.CreateBonusDialog(Localization.GetTranslationForWord(Localization.GetWord("SPECIAL_REWARD_HEADER")), Localization.GetTranslationForWord(Localization.GetWord(text)), Localization.GetTranslationForWord(Localization.GetWord("GET_BTN")), Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_SHARE")));
        // Boosters pack three counts into one long in six-digit groups. For example, 3000002000001
        // gives 1, 2 and 3 as the SetBoosterValue arguments. Other money types are cast to int
        // unchecked, so values beyond int range wrap.
        if (moneytype == Money.MoneyTypes.Boosters)
        {
            dialog.SetBoosterValue((int)(value % 1000000L), (int)(value / 1000000L % 1000000L), (int)(value / 1000000000000L));
        }
        else
        {
            dialog.SetBonusValue(moneytype, (int)value);
        }
        dialog.Show();
        dialog.getButton.OnClickUIItem += new Action<tk2dUIItem>(this.BonusClick);
        dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
        dialog.facebookButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnFacebookClick);
    }

    private void OnWarBidReturned(Money.MoneyTypes moneytype, int value)
    {
        BonusDialog dialog = this.CreateBonusDialog(Localization.GetTranslationForWord(Localization.GetWord("WAR_BID_RETURNED_HEADER")), Localization.GetTranslationForWord(Localization.GetWord("WAR_BID_RETURNED_TEXT")), Localization.GetTranslationForWord(Localization.GetWord("GET_BTN")), Localization.GetTranslationForWord(Localization.GetWord("FACEBOOK_SHARE")));
        dialog.SetBonusValue(moneytype, value);
        dialog.Show();
        dialog.getButton.OnClickUIItem += new Action<tk2dUIItem>(this.BonusClick);
        dialog.facebookButton.gameObject.AddComponent<FacebookRankUpShare>();
        dialog.facebookButton.OnClickUIItem += new Action<tk2dUIItem>(this.OnFacebookClick);
    }

    private void OnCommanderPromotion()
    {
        MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("COMMANDER_PROMOTION_HEADER")));
        dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("COMMANDER_PROMOTION_TEXT")));
        dialog.Show();
    }

    private void OnVIPPromotion()
    {
        MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("VIP_PROMOTION_HEADER")));
        // Appends the current vip_status after the text, separated by one space.
        dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord("VIP_PROMOTION_TEXT")) + " " + SAUser.vip_status);
        dialog.Show();
    }

    /// <summary>
    /// Looks up the reward matching both day and event type. When none matches, it logs and shows
    /// nothing; otherwise it shows every reward of that day, with the matched one passed as the
    /// received list.
    /// </summary>
    public static void OnDailyReward(int event_type, int day)
    {
        Debug.Log("OnDailyReward");
        DailyReward reward = ServerData.daily_rewards.Find((DailyReward a) => a.day == day && a.event_type == event_type);
        if (reward == null)
        {
            Debug.Log("Daily reward not found: " + event_type + " day: " + day);
        }
        else
        {
            DailyRewardDialog dialog = DialogCamera.Instance.CreateDailog<DailyRewardDialog>();
            dialog.setRewards(ServerData.daily_rewards.FindAll((DailyReward a) => a.day == day), new List<DailyReward> { reward });
            dialog.Show();
        }
    }

    /// <summary>
    /// Checks every incoming entry against ServerData.daily_rewards. A single unknown entry ends
    /// the call with no dialog, even if earlier entries matched, and an empty input list also shows
    /// nothing.
    /// </summary>
    public static void OnDailyRewards(List<DailyReward> rewards)
    {
        Debug.Log("OnDailyRewards");
        List<DailyReward> validRewards = new List<DailyReward>();
        foreach (DailyReward daily in rewards)
        {
            // Copied into locals so the lambda below captures this entry's values.
            int event_type = daily.event_type;
            int day = daily.day;
            DailyReward reward = ServerData.daily_rewards.Find((DailyReward a) => a.day == day && a.event_type == event_type);
            if (reward == null)
            {
                Debug.Log("Daily reward not found: " + event_type + " day: " + day);
                return;
            }
            validRewards.Add(reward);
        }
        if (validRewards.Count > 0)
        {
            DailyRewardDialog dialog = DialogCamera.Instance.CreateDailog<DailyRewardDialog>();
            // The full day list comes from the first valid reward's day. Received rewards from
            // other days are still passed in the second list.
            dialog.setRewards(ServerData.daily_rewards.FindAll((DailyReward a) => a.day == validRewards[0].day), validRewards);
            dialog.Show();
        }
    }

    /// <summary>
    /// Shows the rewards of SAUser.ret_day with nothing marked as received. The dialog opens even
    /// when that day has no rewards.
    /// </summary>
    public static void OnDailyRewards()
    {
        Debug.Log("OnDailyRewards");
        DailyRewardDialog dialog = DialogCamera.Instance.CreateDailog<DailyRewardDialog>();
        dialog.setRewards(ServerData.daily_rewards.FindAll((DailyReward a) => a.day == SAUser.ret_day), new List<DailyReward>());
        dialog.Show();
    }

    private void BonusClick(tk2dUIItem item)
    {
        // Walks two parents up from the clicked button to reach the dialog root. It hides the
        // dialog, then calls CheckMoney before playing the collect sound.
        BonusDialog dialog = item.transform.parent.parent.GetComponent<BonusDialog>();
        dialog.Hide();
        SocketServerLink.Instance.CheckMoney();
        Sounds.menu.PlaySound("get_gems");
    }

    /// <summary>
    /// Only plays the share sound; the FacebookRankUpShare component sits on the same button
    /// object.
    /// </summary>
    private void OnFacebookClick(tk2dUIItem item)
    {
        Sounds.gameMenu.PlaySound("share");
    }

    /// <summary>
    /// Each call makes a new prefab copy, parents it to the center point of the DialogCamera found
    /// by tag, zeroes its local position, and fills all four texts. Callers still set the amount
    /// and call Show.
    /// </summary>
    private BonusDialog CreateBonusDialog(string header, string subheader, string getbuttonText, string facebookButtonText)
    {
        GameObject go = UnityEngine.Object.Instantiate(this.bonusDialogPrefab);
        go.transform.parent = GameObject.FindGameObjectWithTag("DialogCamera").GetComponent<DialogCamera>().centerPosition;
        go.transform.localPosition = Vector3.zero;
        BonusDialog dialog = go.GetComponent<BonusDialog>();
        dialog.SetHeader(header);
        dialog.SetSubHeader(subheader);
        dialog.SetGetButtonText(getbuttonText);
        dialog.SetFacebookButtonText(facebookButtonText);
        return dialog;
    }

    /// <summary>
    /// Removing with a freshly built delegate matches the one added in Start, because C# delegate
    /// equality compares target and method.
    /// </summary>
    private void OnDestroy()
    {
        SocketServerLink.Instance.OnSquadReward -= new SocketServer.OnLevelUpDgt(this.OnSquadReward);
        SocketServerLink.Instance.OnTournamentReward -= new SocketServer.OnLevelUpDgt(this.OnTournamentReward);
        SocketServerLink.Instance.OnTerritoriesReward -= new SocketServer.OnLevelUpDgt(this.OnTerritoriesReward);
        SocketServerLink.Instance.OnRatingReward -= new SocketServer.OnLevelUpDgt(this.OnRatingReward);
        SocketServerLink.Instance.OnSpecialReward -= new SocketServer.OnBoosterRewardDgt(this.OnSpecialReward);
        SocketServerLink.Instance.OnWarBidReturned -= new SocketServer.OnLevelUpDgt(this.OnWarBidReturned);
        SocketServerLink.Instance.OnChangeLeague -= new SocketServer.OnIntDgt(this.OnChangeLeague);
        SocketServerLink.Instance.OnSquadChangeLeague -= new SocketServer.OnIntDgt(this.OnSquadChangeLeague);
        SocketServerLink.Instance.OnGiftRewardDollars -= new SocketServer.OnIntIntStringDgt(this.OnGiftRewardDollars);
        SocketServerLink.Instance.OnGiftRewardCrystals -= new SocketServer.OnIntIntStringDgt(this.OnGiftRewardCrystals);
        SocketServerLink.Instance.OnServerRestart -= new SocketServer.OnIntIntDgt(this.OnServerRestart);
        SocketServerLink.Instance.OnCommanderPromotion -= new SocketServer.OnSocketServerDgt(this.OnCommanderPromotion);
        SocketServerLink.Instance.OnVIPPromotion -= new SocketServer.OnSocketServerDgt(this.OnVIPPromotion);
        SocketServerLink.Instance.OnDailyReward -= new SocketServer.OnIntIntDgt(OnDailyReward);
        SocketServerLink.Instance.OnMercHireError -= new SocketServer.OnIntDgt(this.OnMercHireError);
        SocketServerLink.Instance.OnMercHireOk -= new Action<Contract>(this.OnMercHireOk);
        SocketServerLink.Instance.OnMercReward -= new SocketServer.OnLevelUpDgt(this.OnMercReward);
        SocketServerLink.Instance.OnMercEmployerReward -= new SocketServer.OnSocketServerDgt(this.OnMercEmployerReward);
        SocketServerLink.Instance.OnMercEmployerRefund -= new SocketServer.OnLevelUpDgt(this.OnMercEmployerRefund);
        SocketServerLink.Instance.OnMercContractInfo -= new SocketServer.OnSocketServerDgt(this.GetContractRating);
        base.StopCoroutine("CheckConnection");
    }

    public void GoToSquadMenu()
    {
        base.StartCoroutine("GoToSquadMenuC");
    }

    /// <summary>
    /// Waits 0.1 seconds, then points MenuSquad's static squad id and section at the player's own
    /// squad before requesting SquadMenu.
    /// </summary>
    private IEnumerator GoToSquadMenuC()
    {
        yield return new WaitForSeconds(0.1f);
        MenuSquad.squadID = SAUser.squad_id;
        MenuSquad.currentSection = MenuSquad.Sections.squad;
        MenuNavigateRequest.ShowMenu("SquadMenu");
    }

    public void GoToMapMenu()
    {
        base.StartCoroutine("GoToMapMenuC");
    }

    /// <summary>
    /// Waits half a second, then requests MapSelectMenu without setting any other state.
    /// </summary>
    private IEnumerator GoToMapMenuC()
    {
        yield return new WaitForSeconds(0.5f);
        MenuNavigateRequest.ShowMenu("MapSelectMenu");
    }
}
