/*
 * Shows a profile's battle statistics, places and cups, and handles taps on the cup icons. Awake
 * wires every cup button to a localized description dialog. OnEnable copies the numbers from
 * PlayerProfile into the text meshes, then OnGooseUpdate picks which medal renderer is visible.
 * Start lines the labels up in two columns sized to the GUI camera. On the viewer's own profile,
 * the shame cup offers a paid removal: OnClickGoose stores the price, and UnGooseRequest pays it
 * and rebuilds the profile menu.
 */
using UnityEngine;

public class ProfileStatisticMenu : MonoBehaviour 
{
    public tk2dTextMesh battles;
    public tk2dTextMesh wins;
    public tk2dTextMesh kills;
    public tk2dTextMesh shots;
    public tk2dTextMesh accuracy;

    public tk2dTextMesh battlesText;
    public tk2dTextMesh winsText;
    public tk2dTextMesh killsText;
    public tk2dTextMesh shotsText;
    public tk2dTextMesh accuracyText;
    public tk2dTextMesh achievements;
    public GameObject achievementsText;
    public tk2dTextMesh current_place;
    public tk2dTextMesh best_place;
    public tk2dTextMesh world_cup;
    public tk2dTextMesh squad_cup;
    public tk2dTextMesh champions_cup;
    public tk2dTextMesh champions_cup_counter;
    public tk2dTextMesh tournament_cup;
    public tk2dTextMesh profile_views;
    public tk2dTextMesh merc_cup;
    public tk2dTextMesh merc_cup_value;
    public tk2dUIItem merc_cup_btn;
    public tk2dTextMesh shame_cup;
    public tk2dTextMesh shame_cup_value;
    public tk2dUIItem shame_cup_btn;

    public tk2dTextMesh current_placeText;
    public tk2dTextMesh best_placeText;
    public tk2dTextMesh world_cupText;
    public tk2dTextMesh squad_cupText;
    public tk2dTextMesh champions_cupText;
    public tk2dTextMesh profile_viewsText;

    /// <summary>
    /// Fraction of the usable screen width that sets how far the two label columns sit from centre.
    /// </summary>
    public float Multiplier;

    public tk2dUIItem world_cup_btn;
    public tk2dUIItem squad_cup_btn;
    public tk2dUIItem champions_cup_btn;
    public tk2dUIItem tournament_cup_btn;

    public Renderer MedalOfEpic;
    public Renderer MedalOfEpicDisabled;

    void Awake()
    {
        world_cup_btn.OnClick += OnClickCup1;
        squad_cup_btn.OnClick += OnClickCup2;
        // The champions cup description has a separate variant when the local user's goose count
        // is above zero.
        champions_cup_btn.OnClick += () => { 
            if(SAUser.goose > 0)
                OnClickCup("CHAMPIONS_CUP_AND_GOOSE_DESCRIPTION"); 
            else
                OnClickCup("CHAMPIONS_CUP_DESCRIPTION"); 
        };
        tournament_cup_btn.OnClick += OnClickCup4;
        merc_cup_btn.OnClick += () => { OnClickCup("MERC_CUP_DESCRIPTION"); };
        // Only on the viewer's own profile does the shame cup open the paid removal dialog. On any
        // other profile it only describes the cup.
        shame_cup_btn.OnClick += () => { 
            if (ProfileMenuElement.player == SAUser.USER_DB_ID) 
                OnClickGoose(); 
            else 
                OnClickCup("SHAME_CUP_DESCRIPTION");
        };
    }
    void OnEnable()
    {
        battles.text = PlayerProfile.battles.ToString();
        wins.text = PlayerProfile.wins.ToString();
        kills.text = PlayerProfile.kills.ToString() + " / " + PlayerProfile.headkills.ToString();
        shots.text = PlayerProfile.shots.ToString() + " / " + PlayerProfile.hits.ToString();
        // Integer kills-per-shot percentage, left at 0 when there are no shots so the division
        // never sees zero. For example, 30 kills from 120 shots gives 25. PlayerProfile.Accuracy
        // is truncated to an int before display.
        int accur = 0;
        if (PlayerProfile.shots > 0)
            accur = (PlayerProfile.kills * 100) / PlayerProfile.shots;
        accuracy.text = ((int)PlayerProfile.Accuracy).ToString() + "% / " + accur.ToString() + "%";

        // The localized counter pattern receives the profile's achievement count and the total
        // number of stages reported by the local user's achievements.
        achievements.text = string.Format(Localization.GetTranslationForWord(Localization.GetWord("ACHIVEMENT_COUNTER")), PlayerProfile.achievements, SAUser.achievements.GetTotalNumberOfStages(0).ToString());

        current_place.text = PlayerProfile.rating_pos.ToString();
        best_place.text = PlayerProfile.best_rating_pos.ToString();
        world_cup.text = PlayerProfile.cup_1.ToString();
        squad_cup.text = PlayerProfile.cup_2.ToString() + "/" + PlayerProfile.cup_4.ToString();
        // Uses the same condition as OnGooseUpdate: on the viewer's own profile, with a goose
        // count and a nonzero champions counter, the counter gets an extra tk2d color code.
        bool drawzero = ProfileMenuElement.player == SAUser.USER_DB_ID && SAUser.goose > 0 && PlayerProfile.cup_3_counter > 0;
        // Text starting with ^C is tk2d inline color markup, so the cup count and counter can
        // carry their own colors.
        champions_cup.text = "^CFFB400FF" + PlayerProfile.cup_3.ToString() + "/" + (drawzero ? "^C818181FF":string.Empty) + PlayerProfile.cup_3_counter.ToString();
        merc_cup_value.text = PlayerProfile.merc_cup.ToString();
        // The shame cup appears only when the shown profile has a goose count above zero.
        shame_cup.gameObject.SetActive(PlayerProfile.goose > 0);
        shame_cup_value.text = PlayerProfile.goose.ToString();
        profile_views.text = PlayerProfile.profile_views.ToString();

        // Five or more champions cups switch the medal sprite to the crest.
        if (PlayerProfile.cup_3_counter >= 5)
            MedalOfEpic.GetComponent<tk2dSprite>().SetSprite("medal_Crest");
        else
            MedalOfEpic.GetComponent<tk2dSprite>().SetSprite("medal_of_epic");

        OnGooseUpdate();
    }

    /// <summary>
    /// Shows the disabled medal instead of the normal one when the viewer is on their own profile,
    /// has a goose count and holds at least one champions cup. Otherwise the normal medal is shown.
    /// </summary>
    void OnGooseUpdate()
    {
        if (ProfileMenuElement.player == SAUser.USER_DB_ID && SAUser.goose > 0 && PlayerProfile.cup_3_counter > 0)
        {
            MedalOfEpicDisabled.enabled = true;
            MedalOfEpic.enabled = false;
        }
        else
        {
            MedalOfEpicDisabled.enabled = false;
            MedalOfEpic.enabled = true;
        }
    }

    void Start()
    {
        tk2dCamera cam = GameObject.FindGameObjectWithTag("GuiCamera").GetComponent<tk2dCamera>();
        // With W = xMax*2 - 96, left labels sit at -x - W/4 and right ones at -x + W/4, with cups
        // 100 further right. For xMax 480 and Multiplier 0.5, x = 216, giving -432, 0 and 100.
        float x = ((cam.ScreenExtents.xMax * 2.0f - 96.0f) * Multiplier) / 2.0f;
        battlesText.transform.localPosition = new Vector3(-x - ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f), battlesText.transform.localPosition.y, battlesText.transform.localPosition.z);
        winsText.transform.localPosition = new Vector3(-x - ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f), winsText.transform.localPosition.y, winsText.transform.localPosition.z);
        killsText.transform.localPosition = new Vector3(-x - ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f), killsText.transform.localPosition.y, killsText.transform.localPosition.z);
        shotsText.transform.localPosition = new Vector3(-x - ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f), shotsText.transform.localPosition.y, shotsText.transform.localPosition.z);
        accuracyText.transform.localPosition = new Vector3(-x - ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f), accuracyText.transform.localPosition.y, accuracyText.transform.localPosition.z);

        current_placeText.transform.localPosition = new Vector3(-x + ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f), current_placeText.transform.localPosition.y, current_placeText.transform.localPosition.z);
        best_placeText.transform.localPosition = new Vector3(-x + ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f), best_placeText.transform.localPosition.y, best_placeText.transform.localPosition.z);
        world_cupText.transform.localPosition = new Vector3(-x + ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f) + 100.0f, world_cupText.transform.localPosition.y, world_cupText.transform.localPosition.z);
        squad_cupText.transform.localPosition = new Vector3(-x + ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f) + 100.0f, squad_cupText.transform.localPosition.y, squad_cupText.transform.localPosition.z);
        champions_cupText.transform.localPosition = new Vector3(-x + ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f) + 100.0f, champions_cupText.transform.localPosition.y, champions_cupText.transform.localPosition.z);
        merc_cup.transform.localPosition = new Vector3(-x + ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f) + 100.0f, merc_cup.transform.localPosition.y, merc_cup.transform.localPosition.z);
        shame_cup.transform.localPosition = new Vector3(-x + ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f) + 100.0f, shame_cup.transform.localPosition.y, shame_cup.transform.localPosition.z);
        profile_viewsText.transform.localPosition = new Vector3(-x + ((cam.ScreenExtents.xMax * 2.0f - 96.0f) / 4.0f), profile_viewsText.transform.localPosition.y, profile_viewsText.transform.localPosition.z);
    }

    /// <summary>
    /// Every cup description uses the same dialog and header. Only the message key changes.
    /// </summary>
    void OnClickCup(string message)
    {
        MessageGirl02Dialog dialog = DialogCamera.Instance.CreateDailog<MessageGirl02Dialog>();
        dialog.SetHeader(Localization.GetTranslationForWord(Localization.GetWord("OTHER_DELIVERY_HEADER")));
        dialog.SetMessage(Localization.GetTranslationForWord(Localization.GetWord(message)));
        dialog.Show();
    }

    void OnClickCup1()
    {
        OnClickCup("WORLD_CUP_DESCRIPTION");
    }

    void OnClickCup2()
    {
        OnClickCup("SQUAD_CUP_DESCRIPTION");
    }

    void OnClickCup4()
    {
        OnClickCup("TOURNAMENT_CUP_DESCRIPTION");
    }

    /// <summary>
    /// Kept as a field because the dialog's confirm callback runs later and charges this amount.
    /// </summary>
    int unbanCost = 0;

    void OnClickGoose()
    {
        // The price scales with the goose count: three geese cost three times GOOSE_REMOVE_COST.
        unbanCost = SAUser.goose * ServerData.GOOSE_REMOVE_COST;
        YesNoDialog dialog = DialogCamera.Instance.CreateDailog<YesNoDialog>("UnGooseDialog");
        dialog.resources = true;
        // The cancel button's LocalizationTextMesh is turned off and its label is written directly
        // with the wait text.
        LocalizationTextMesh cancelText = dialog.cancelbutton.GetComponentInChildren<LocalizationTextMesh>();
        cancelText.enabled = false;
        tk2dTextMesh cancelTextMesh = dialog.cancelbutton.GetComponentInChildren<tk2dTextMesh>();
        cancelTextMesh.text = Localization.GetTranslationForWord(Localization.GetWord("UNBAN_WAIT_BUTTON"));
        dialog.crystalsValue.text = unbanCost.ToString();
        dialog.Init(
            Localization.GetTranslationForWord(Localization.GetWord("SHAME_CUP_MESSAGE_HEADER"))
            , Localization.GetTranslationForWord(Localization.GetWord("SHAME_CUP_MESSAGE_DESCRIPTION"))
            , () => { UnGooseRequest(); }
            , null
        );
        dialog.Show();
    }

    void UnGooseRequest()
    {
        // The server call and the zeroing of both goose counters happen only after the crystals
        // are paid. Init on the profile menu then redraws the page with the cleared count.
        if (Money.Pay(unbanCost, Money.MoneyTypes.Crystals))
        {
            SocketServerLink.Instance.UnGoose();
            SAUser.goose = 0;
            PlayerProfile.goose = 0;
            ProfileMenuElement profileMenu = GameObject.Find("ProfileMenuElement").GetComponent<ProfileMenuElement>();
            profileMenu.Init();
        }
        else
        {
            MenuNotEnoughMoney.Instance.NotEnoughCrystals();
        }
    }
}
