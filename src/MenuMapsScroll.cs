/*
 * Runs a vertically scrolling, wrap-around carousel of map cards for one battle mode, and fills
 * side panels (daily quest, territory bids or tournament check-in) from the card read as centred.
 * Start measures card spacing, scale and tint from the first two prefabs in maps and subscribes to
 * server events for the mode. InitMaps then builds elements as two copies of the card list, clones
 * them under mapsParent and destroys the prefabs. Each frame Update moves mapsParent to offset and
 * sizes and darkens cards by their distance from center. Outside tournament mode, MoveMaps turns
 * drag input into offset changes and eases to a card after release, and PoseChange moves cards
 * from one end of the list to the other so the list stays ordered top to bottom. Coroutines
 * download missing icons and, for squad modes, ask the server for fresh data when the
 * server-corrected clock reads second 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ToadSocial;
using UnityEngine;

public class MenuMapsScroll : MonoBehaviour
{
    /// <summary>
    /// idle: nothing to do; moving: a finger or mouse button is dragging the list; gotoelement:
    /// released, offset is easing onto a card before returning to idle.
    /// </summary>
    public enum States
    {
        idle,
        moving,
        gotoelement
    }

    /// <summary>
    /// Selects which panels InitMaps, PoseChange and the server subscriptions serve; Coop, SquadWar
    /// and SquadTournament get their own branches, and every other value takes the plain map-list
    /// branch.
    /// </summary>
    public SniperArena.BattleMode type;
    public MenuMapsScroll.States state;
    public Transform mapsParent;
    public Transform center;
    public string firstmapname = "MapFirst";
    /// <summary>
    /// Card prefabs; Start reads maps[0] and maps[1] for spacing, scale and tint, so at least two
    /// are needed, and InitMaps destroys them and empties the list.
    /// </summary>
    public List<Transform> maps;
    /// <summary>
    /// Local y given to mapsParent each frame; raising it by one card spacing shifts the next card
    /// up into the centre.
    /// </summary>
    public float offset;
    public Vector2 sensitivity = Vector2.one;
    /// <summary>
    /// Per-frame drag amount, already multiplied by all sensitivity factors; only y is applied to
    /// offset.
    /// </summary>
    public Vector2 input = Vector2.zero;

    /// <summary>
    /// Clones actually shown, kept ordered top to bottom; the card read as centred is
    /// elements[Count / 2 - 1], e.g. index 4 of 10.
    /// </summary>
    private List<Transform> elements;
    /// <summary>
    /// Vertical distance between two neighbouring cards, taken from the first two prefabs; every
    /// snap, wrap and scale calculation is measured in this unit.
    /// </summary>
    private float mapsoffest_y;
    private Vector3 notselectedscale;
    private int centerPose;
    /// <summary>
    /// Offset at the last snap, always a whole multiple of mapsoffest_y; MoveMaps wraps cards when
    /// offset drifts one spacing away from it.
    /// </summary>
    private float oldoffset;
    private int elementscount;
    private Color notselectedcolor;
    private Color selectedcolor;
    /// <summary>
    /// Screen movement of the pointer since the previous frame, sign-flipped so dragging up raises
    /// offset.
    /// </summary>
    private Vector2 deltaPosition;
    private tk2dUITouch scrollTouch;
    private UITouch scrollTouchUnity;
    /// <summary>
    /// Finger id of the drag that began on this scroll area; -1 means no drag is in progress.
    /// </summary>
    private int scrollFingerId = -1;
    /// <summary>
    /// Pointer position of the previous frame; Vector2.zero marks that no sample exists yet, so the
    /// first frame of a drag produces no jump.
    /// </summary>
    private Vector2 positionTouchOnScreen;
    private Vector2 screenSize;
    /// <summary>
    /// Resolution range over which the screen factor in SetAddSensetivityViaScreen falls from 1 at
    /// the small size toward its floor at the large size.
    /// </summary>
    private Vector2 minScreenSize = new Vector2(800f, 400f);
    private Vector2 maxScreenSize = new Vector2(2560f, 1600f);
    private Vector2 addSensitivityViaScreen;
    private Vector2 addSensitivity;
    /// <summary>
    /// Lower bound for addSensitivityViaScreen, so large screens still scroll at 0.39 of the
    /// small-screen rate.
    /// </summary>
    private Vector2 addToAddSensitivityViaScreen;
    /// <summary>
    /// SmoothDamp velocity for snapping after release; velo2 is kept apart for easing toward
    /// lastplayedid so the two motions do not share momentum.
    /// </summary>
    private float velo;
    private float velo2;
    /// <summary>
    /// Passed to SmoothDamp as the smooth time after being multiplied by Time.deltaTime, so the
    /// easing duration depends on frame time.
    /// </summary>
    public float speedtothesameelement = 3f;
    public tk2dTextMesh questDescription;
    public Transform questRewardGroup;
    public tk2dTextMesh questProgress;
    public tk2dTextMesh questHeader;
    public tk2dTextMesh attack_hold;
    public tk2dTextMesh bid_squad;
    public GameObject betButton;
    public GameObject betMaxButton;
    public tk2dTextMesh warBet;
    public tk2dTextMesh warMaxBet;
    public tk2dTextMesh bidPlayerText;
    public tk2dTextMesh bidPlayerValue;

    /// <summary>
    /// Bid dialog opened by OnBidMaxUp; the delayed coroutine and the click handler both read it
    /// later, together with territory_id.
    /// </summary>
    private TerritoryBidDialog dialog;
    private int territory_id;
    /// <summary>
    /// Next tournament match as HHMM in UTC (e.g. 1430), chosen by SetRegistration and sent by
    /// OnCheckIn; static, so all instances share it.
    /// </summary>
    public static int match_time;
   
    public GameObject checkInButton;
    public tk2dTextMesh checkInMessage;
    public tk2dTextMesh checkInMatchTime;
    public tk2dTextMesh signUpText;
    public tk2dTextMesh signUpPlayer;
    public GameObject payFineButton;

    /// <summary>
    /// Map index the list eases toward in MoveMaps; -1 means no target, and any drag sets it back
    /// to -1.
    /// </summary>
    public static int lastplayedid = -1;
    /// <summary>
    /// Index of the last centred card, written by PoseChange; static, so it survives this object
    /// and is used by the next OnEnable; -1 until a first wrap happens.
    /// </summary>
    public static int lastSelectedMapIndex = -1;
    /// <summary>
    /// Guards that keep a second download coroutine from starting while one runs; OnDisable clears
    /// both.
    /// </summary>
    private bool isTerritoryIconsLoading;
    private bool isMapIconsLoading;

    /// <summary>
    /// maps[i] is given the name map_order[i] in the default branch of InitMaps, so that branch
    /// needs exactly as many prefabs as names here.
    /// </summary>
    private string[] map_order = new string[] { "Map04", "Map01", "Map05", "Map03", "Map02" };

    /// <summary>
    /// Records which finger began on the scroll area, so MoveMaps follows that finger only.
    /// </summary>
    private void OnScrollAreaDown(tk2dUIItem item)
    {
        scrollTouch = item.Touch;
        scrollFingerId = scrollTouch.fingerId;
    }

    /// <summary>
    /// Ends the drag; on its next frame MoveMaps sees the -1 and switches a moving list to
    /// gotoelement.
    /// </summary>
    private void OnScrollAreaUp()
    {
        scrollFingerId = -1;
    }

    /// <summary>
    /// Bid updates, bid success, outbid and bid errors all rebuild the war panel from current
    /// War.territories data.
    /// </summary>
    private void OnBidsUpdate()
    {
        if (type == SniperArena.BattleMode.SquadWar)
        {
            SetWarBid();
        }
    }

    private void OnBidUp()
    {
        if (elements.Count <= 20)
        {
            return;
        }
        MenuMapElement[] centred = elements[elements.Count / 2 - 1].transform.GetComponentsInChildren<MenuMapElement>();
        if (centred.Length <= 0)
        {
            return;
        }
    }

    /// <summary>
    /// Opens a bid dialog for the centred territory, prefilled with the smaller of the player's
    /// crystals and the territory's bid_up value, and sends the entered bid on confirm.
    /// </summary>
    private void OnBidMaxUp()
    {
        if (elements.Count <= 20)
        {
            return;
        }
        MenuMapElement[] centred = elements[elements.Count / 2 - 1].transform.GetComponentsInChildren<MenuMapElement>();
        if (centred.Length <= 0)
        {
            return;
        }
        // territory_id and dialog are kept in fields because both the coroutine and the click
        // handler below run after this method returns.
        territory_id = centred[0].territory_id;
        dialog = DialogCamera.Instance.CreateDailog<TerritoryBidDialog>();
        dialog.crystalsMin = centred[0].min_bid;
        dialog.crystalsMinText.text = centred[0].min_bid.ToString() + " - " + Localization.GetTranslationForWord(Localization.GetWord("TERRITORY_MIN_BID"));
        dialog.crystalsText.text = War.territories[territory_id].bid_up.ToString() + " - " + Localization.GetTranslationForWord(Localization.GetWord("TERRITORY_BID"));
        dialog.Show();

        // Prefilling waits in a coroutine only when the player can afford the minimum bid;
        // otherwise the input stays empty.
        if(Money.Cry >= centred[0].min_bid)
            StartCoroutine("WarTerritoryBid");        

        // CheckEnteredNumber 0 leaves the dialog open; -1 shows the not-enough-crystals notice;
        // any other value sends the typed amount. The dialog closes in both non-zero cases.
        dialog.button.OnClick += delegate
        {
            if (dialog.CheckEnteredNumber() == 0) return;
            if (dialog.CheckEnteredNumber() == -1)
                MenuNotEnoughMoney.Instance.NotEnoughCrystals();
            else
                SocketServerLink.Instance.WarBidUp(territory_id, int.Parse(dialog.crystalsInput.Text));

            dialog.Hide();
        };
    }

    /// <summary>
    /// Waits 0.2 s after the dialog is shown before filling and focusing the input, e.g. with 300
    /// crystals and bid_up 500 the field shows 300.
    /// </summary>
    private IEnumerator WarTerritoryBid()
    {
        yield return new WaitForSeconds(0.2f);
        dialog.crystalsInput.Text = Math.Min(Money.Cry, War.territories[territory_id].bid_up).ToString();
        dialog.crystalsInput.inputLabel.gameObject.SetActive(true);
        dialog.crystalsInput.emptyDisplayLabel.gameObject.SetActive(false);
        dialog.crystalsInput.SetFocus();
        StopCoroutine("WarTerritoryBid");

        yield break;
    }

    private void OnBidError()
    {
        OnBidsUpdate();
    }

    /// <summary>
    /// Subscriptions are made per mode here and removed by OnDestroy under the same conditions, so
    /// the two lists must stay in step.
    /// </summary>
    private void Start()
    {
        this.offset = 0f;
        base.GetComponent<tk2dUIItem>().OnDownUIItem += new Action<tk2dUIItem>(this.OnScrollAreaDown);
        base.GetComponent<tk2dUIItem>().OnUp += new Action(this.OnScrollAreaUp);
        this.addSensitivity = new Vector2(2.2f, 2.2f);
        this.addToAddSensitivityViaScreen = new Vector2(0.39f, 0.39f);
        this.addSensitivityViaScreen = Vector2.one;
        this.screenSize = tk2dCamera.Instance.TargetResolution;
        // Prefab measurements are taken before InitMaps, which destroys maps; e.g. prefabs at y 0
        // and -100 give mapsoffest_y 100.
        this.notselectedscale = this.maps[1].localScale;
        this.mapsoffest_y = Mathf.Abs(this.maps[0].localPosition.y - this.maps[1].localPosition.y);
        // maps[0] is taken as the look of the selected card and maps[1] as an unselected one;
        // SetupScales blends between them.
        this.selectedcolor = this.maps[0].GetComponent<MenuMapElement>().darkerFull.color;
        this.notselectedcolor = this.maps[1].GetComponent<MenuMapElement>().darkerFull.color;
        if (type == SniperArena.BattleMode.SquadWar)
        {
            SocketServerLink.Instance.OnBidsUpdate += OnBidsUpdate;
            SocketServerLink.Instance.OnBidOk += OnBidsUpdate;
            SocketServerLink.Instance.OnBidError += OnBidError;
            SocketServerLink.Instance.OnBidOutbid += OnBidsUpdate;
            betButton.GetComponent<tk2dUIItem>().OnClick += OnBidUp;
            betMaxButton.GetComponent<tk2dUIItem>().OnClick += OnBidMaxUp;
        }
        if (type == SniperArena.BattleMode.SquadTournament)
        {
            SocketServerLink.Instance.OnTournamentInfoOk += OnTournamentInfoOk;
            checkInButton.GetComponent<tk2dUIItem>().OnClick += OnCheckIn;
            payFineButton.GetComponent<tk2dUIItem>().OnClick += OnTournamentBlock;
        }
        // InitMaps must run after mapsoffest_y is known, because it uses that spacing to place
        // every clone.
        this.InitMaps();
        if (type == SniperArena.BattleMode.SquadWar && SAUser.squad_id != 0)
        {
            SocketServerLink.Instance.WarGetBids();
        }
        if (type == SniperArena.BattleMode.SquadTournament && SAUser.squad_id != 0)
        {
            SocketServerLink.Instance.TournamentGetInfo();
        }

    }

    /// <summary>
    /// Unity calls this before Start on the first enable, when mapsoffest_y is still 0 and Start
    /// afterwards resets offset to 0; on later enables it sets up easing back to the last centred
    /// map.
    /// </summary>
    private void OnEnable()
    {
        if (type == SniperArena.BattleMode.SquadWar || type == SniperArena.BattleMode.SquadTournament)
        {
            base.StartCoroutine("Tick");
            UnityEngine.Debug.Log("MMS Enable");
        }
        if (type == SniperArena.BattleMode.Coop)
        {
            StartCoroutine("DownloadMapIcons");            
        }
        if (type != SniperArena.BattleMode.SquadTournament)
        {
            // Nudges offset almost one card away so that MoveMaps visibly eases back to the target
            // set below.
            offset = offset + (mapsoffest_y - 20f);
            if (lastSelectedMapIndex == -1)
            {
                // lastplayedid k makes MoveMaps ease offset to k * mapsoffest_y, which centres the
                // card with index k; e.g. k 2 with spacing 100 gives 200.
                lastplayedid = 0;
            }
            else
            {
                lastplayedid = lastSelectedMapIndex;
            }
        }
    }

    /// <summary>
    /// Clearing the flags lets the downloads start again on the next enable, since a coroutine
    /// stopped here would never reset them itself.
    /// </summary>
    private void OnDisable()
    {
        isMapIconsLoading = false;
        isTerritoryIconsLoading = false;

        if (type == SniperArena.BattleMode.SquadWar || type == SniperArena.BattleMode.SquadTournament)
        {
            StopCoroutine("Tick");
            UnityEngine.Debug.Log("MMS Disable");
        }
    }

    /// <summary>
    /// SocketServerLink is a shared singleton, so handlers left attached would keep calling into
    /// this destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        if (type == SniperArena.BattleMode.SquadWar)
        {
            SocketServerLink.Instance.OnBidsUpdate -= OnBidsUpdate;
            SocketServerLink.Instance.OnBidOk -= OnBidsUpdate;
            SocketServerLink.Instance.OnBidError -= OnBidError;
            SocketServerLink.Instance.OnBidOutbid -= OnBidsUpdate;
        }
        if (type == SniperArena.BattleMode.SquadTournament)
        {
            SocketServerLink.Instance.OnTournamentInfoOk -= OnTournamentInfoOk;
        }

    }

    /// <summary>
    /// Attaches a sprite built from a cached texture (a map icon by name, or a territory icon by id
    /// when mapName is empty) next to the card's placeholder image. If the texture is not in memory
    /// yet it returns with image_ok still false, and CheckMapImages calls it again on a later
    /// frame.
    /// </summary>
    private void CreateMapImage(MenuMapElement e, string mapName = "", int territory_id = 0)
    {
        // map_name is stored even when no texture is found, so CheckMapImages can retry with the
        // same name.
        e.map_name = mapName;

        Texture2D mapTexture;
        if (mapName != string.Empty)
        {
            if (!ServerData.map_icons.ContainsKey(mapName)) return;
            mapTexture = ServerData.map_icons[mapName];
        }
        else
        {
            if (!War.territories.ContainsKey(territory_id)) return;
            mapTexture = War.territories[territory_id].territory_icon;
        }

        if (mapTexture != null)
        {
            // The sprite covers the whole texture, with its anchor at the texture centre so it
            // lines up with the placeholder's position.
            GameObject im = tk2dSprite.CreateFromTexture(mapTexture, tk2dSpriteCollectionSize.ForTk2dCamera(), new Rect(0, 0, mapTexture.width, mapTexture.height), new Vector2(mapTexture.width / 2, mapTexture.height / 2));
            im.transform.parent = e.image.transform.parent;
            im.transform.localPosition = e.image.transform.localPosition;
            // Tournament art is scaled evenly; other icons are stretched taller (2.55 against
            // 2.14) to fill the card.
            if (mapName == "Maptournament")
            {
                im.transform.localScale = new Vector3(2.14f, 2.14f);
            }
            else
            {
                im.transform.localScale = new Vector3(2.14f, 2.55f);
            }
            im.layer = LayerMask.NameToLayer("GUI");
            e.image_ok = true;
        }
    }

    /// <summary>
    /// Fills each prefab for the mode, builds elements as two rotated copies of the prefab list,
    /// clones those under mapsParent in a column, then destroys the prefabs and fills the side
    /// panel for the starting centre.
    /// </summary>
    private void InitMaps()
    {
        if (type == SniperArena.BattleMode.SquadTournament)
        {
            foreach (Transform t in maps)
            {
                MenuMapElement e = t.GetComponent<MenuMapElement>();

                CreateMapImage(e, "Maptournament");
            }

            elements = new List<Transform>();
            // Order per copy is maps[1..n-1] then maps[0]; e.g. with five prefabs elements is m1
            // m2 m3 m4 m0 m1 m2 m3 m4 m0, and index 4, the one read as centred, is m0.
            for (int c = 1; c <= 2; c++)
            {
                for (int i = 1, max = maps.Count; i < max; i++)
                {
                    elements.Add(maps[i]);
                }

                elements.Add(maps[0]);
            }
        }
        else if (type == SniperArena.BattleMode.SquadWar)
        {
            for (int i = 0; i < maps.Count; i++)
            {
                MenuMapElement e = maps[i].GetComponent<MenuMapElement>();
                // Territories are read from War.territories with keys i + 1, so prefab i shows
                // territory i + 1 and that data must already be loaded when Start runs.
                e.nameMesh.text = Localization.GetTranslationForWord(Localization.GetWord("SQUAD_WAR_" + War.territories[i + 1].name.ToString()));
                e.territory_id = i + 1;
                // The icon id is the number after the first character of the territory name.
                e.t_image_id = int.Parse(War.territories[i + 1].name.Substring(1));
                CreateMapImage(e, string.Empty, e.t_image_id);
                e.squadControl.text = War.territories[i + 1].owner_squad_name.ToString();
                e.squadControlTime.text = War.territories[i + 1].days_owned.ToString() + " " + Words.GetNumEnding(War.territories[i + 1].days_owned, new String[] { Localization.GetTranslationForWord(Localization.GetWord("TIME_DAY")), Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS2")), Localization.GetTranslationForWord(Localization.GetWord("TIME_DAYS5")) }) + " ";
                e.income.text = War.territories[i + 1].income.ToString();
                e.prime_time = War.territories[i + 1].prime_time;
                e.min_bid = War.territories[i + 1].min_bid;
                e.attacker_squad_id = War.territories[i + 1].attacker_squad_id;
                e.lockButton.gameObject.SetActive(true);
                e.cupsReqLabel.text = Localization.GetTranslationForWord(Localization.GetWord("BTN_REQUIRED"));
                // Cup range text: max 0 shows "0", max 100 or more shows "min+", e.g. "250+",
                // otherwise "min - max", e.g. "20 - 60".
                if (War.territories[i + 1].max_cups == 0)
                {
                    e.cupsReqValue.text = "0";
                }
                else if (War.territories[i + 1].max_cups >= 100)
                {
                    e.cupsReqValue.text = string.Empty + War.territories[i + 1].min_cups + "+";
                }
                else
                {
                    e.cupsReqValue.text = string.Empty + War.territories[i + 1].min_cups + " - " + War.territories[i + 1].max_cups;
                }
            }

            elements = new List<Transform>();
            for (int c = 1; c <= 2; c++)
            {
                for (int i = 1, max = maps.Count; i < max; i++)
                {
                    elements.Add(maps[i]);
                }

                elements.Add(maps[0]);
            }
        }
        else
        {
            // Default branch for Coop and the other team modes: each prefab gets the map named by
            // map_order, its stamina cost and minimum level.
            for (int i = 0; i < maps.Count; i++)
            {
                MenuMapElement e = maps[i].GetComponent<MenuMapElement>();

                CreateMapImage(e, map_order[i]);

                e.requiredStamina = ServerData.GetStaminaCost(map_order[i]);
                e.requiredLevel = ServerData.GetMinLevel(map_order[i]);
                // Every mode except Coop also enforces the team minimum level, e.g. map level 3
                // with team minimum 5 gives 5.
                if (type != SniperArena.BattleMode.Coop)
                {
                    e.requiredLevel = Math.Max(e.requiredLevel, ServerData.TEAM_MIN_USER_LEVEL);
                }

            }
            // Written out for exactly five prefabs, in the same rotated order as the loops of the
            // other branches.
            elements = new List<Transform>();
            elements.Add(maps[1]);
            elements.Add(maps[2]);
            elements.Add(maps[3]);
            elements.Add(maps[4]);
            elements.Add(maps[0]);
            elements.Add(maps[1]);
            elements.Add(maps[2]);
            elements.Add(maps[3]);
            elements.Add(maps[4]);
            elements.Add(maps[0]);
        }

        // index is set on the prefabs before cloning; PoseChange later reads index from the clones
        // in elements to record lastSelectedMapIndex.
        for (int i = 0, max = maps.Count; i < max; i++)
        {
            MenuMapElement e = maps[i].GetComponent<MenuMapElement>();
            e.index = i;
        }
        for (int i = 0,max = elements.Count; i < max; i++)
        {
            // The clone replaces the prefab reference in place, so both copies of a prefab become
            // separate objects.
            elements[i] = Instantiate(elements[i]);
            elements[i].name = elements[i].name.Replace("(Clone)", string.Empty);
            elements[i].parent = this.mapsParent;
            // Cards are spaced mapsoffest_y apart going down, shifted so index maps.Count - 1 sits
            // at y 0; e.g. five prefabs and spacing 100 put index 0 at 400, index 4 at 0 and index
            // 9 at -500.
            elements[i].localPosition = new Vector3(this.maps[0].localPosition.x, i * this.mapsoffest_y * -1f + this.mapsoffest_y * (maps.Count - 1), this.maps[0].localPosition.z);
            // centerPose becomes the index of a clone named firstmapname; MoveMaps compares the
            // nearest card's index with it to pick the direction of the snap.
            if (elements[i].name == this.firstmapname && this.centerPose == 0)
            {
                this.centerPose = i;
            }
        }
        // elementscount is cached because PoseChange rotates the list in place using this length.
        this.elementscount = elements.Count;
        // After this the prefabs are gone and maps is empty, so later code works only through
        // elements.
        foreach (Transform t in maps)
        {
            Destroy(t.gameObject);
        }
        maps.Clear();
        state = States.idle;

        if (type == SniperArena.BattleMode.Coop)
        {
            SetDailyQuests();
        }
        else
        if (type == SniperArena.BattleMode.SquadWar)
        {
            SetWarBid();
        }
        else
        if (type == SniperArena.BattleMode.SquadTournament)
        {
            SetRegistration();
        }
    }

    /// <summary>
    /// Retries icon creation each frame for clones whose textures were not yet downloaded; cards
    /// with a territory_id above zero use the territory icon, the rest the map icon.
    /// </summary>
    private void CheckMapImages()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            MenuMapElement e = elements[i].GetComponent<MenuMapElement>();
            if (e.image_ok) continue;
            if (e.territory_id > 0)
            {
                CreateMapImage(e, string.Empty, e.t_image_id);
            }
            else
            {
                CreateMapImage(e, e.map_name);
            }
        }
    }

    /// <summary>
    /// Order per frame: retry icons, place mapsParent at the current offset, rescale cards, then
    /// compute the offset for the next frame.
    /// </summary>
    private void Update()
    {
        CheckMapImages();
        GA.LogScreen("Map Select");
        mapsParent.localPosition = new Vector3(mapsParent.localPosition.x, offset, mapsParent.localPosition.z);
        this.SetupScales();

        // In tournament mode the list is never scrolled and stays where InitMaps placed it.
        if (type != SniperArena.BattleMode.SquadTournament)
        {
            MoveMaps();
        }
    }
    
    /// <summary>
    /// Converts drag input and snapping into changes of offset, wrapping cards with PoseChange
    /// whenever offset moves a full spacing from oldoffset.
    /// </summary>
    private void MoveMaps()
    {
        // Wraps and snaps once offset is at least one spacing away; e.g. spacing 100, oldoffset 0,
        // offset 130 wraps one card and both become 100.
        if (Mathf.Abs(this.offset - this.oldoffset) >= this.mapsoffest_y)
        {
            this.PoseChange();
            this.offset = (this.oldoffset = Mathf.Round(this.offset / this.mapsoffest_y) * this.mapsoffest_y);
        }
        // After release, finds the card nearest center in world space; with equal distances the
        // later card in the list wins because of <=.
        if (this.state == MenuMapsScroll.States.gotoelement)
        {
            int index = -1;
            float dist = 999999f;
            foreach (Transform t in this.elements)
            {
                float tmpdist = Vector2.Distance(new Vector2(t.position.x, t.position.y), new Vector2(this.center.position.x, this.center.position.y));
                // dist starts at 999999, so it stays there only if elements is empty; that case
                // restores oldoffset and goes idle.
                if (tmpdist <= dist)
                {
                    dist = tmpdist;
                    index = this.elements.IndexOf(t);
                }
            }
            if (index == -1)
            {
                this.state = States.idle;
                if (SniperArena.APP_DEBUGMODE)
                {
                    UnityEngine.Debug.LogWarning("Map not found in elements");
                }
            }
            if (dist == 999999f)
            {
                this.offset = this.oldoffset;
                this.state = States.idle;
            }
            // A nearest card above centerPose pulls offset one spacing plus 10 below oldoffset,
            // one below pulls it one spacing plus 10 above, otherwise back to oldoffset; the wrap
            // check above then snaps when the full spacing is reached.
            if (index < this.centerPose)
            {
                this.offset = Mathf.SmoothDamp(this.offset, this.oldoffset - this.mapsoffest_y - 10f, ref this.velo, this.speedtothesameelement * Time.deltaTime);
            }
            else
            if (index > this.centerPose)
            {
                this.offset = Mathf.SmoothDamp(this.offset, this.oldoffset + this.mapsoffest_y + 10f, ref this.velo, this.speedtothesameelement * Time.deltaTime);
            }
            else
            {
                this.offset = Mathf.SmoothDamp(this.offset, this.oldoffset, ref this.velo, this.speedtothesameelement * Time.deltaTime);
            }
            // Within 10 units of oldoffset the snap completes: offset is rounded to a whole
            // spacing and the state returns to idle.
            if (Mathf.Abs(Mathf.Abs(this.offset) - Mathf.Abs(this.oldoffset)) <= 10f)
            {
                this.offset = (this.oldoffset = Mathf.Round(this.offset / this.mapsoffest_y) * this.mapsoffest_y);
                this.state = States.idle;
            }
        }
        // A drag in progress cancels any pending lastplayedid easing and keeps the state in
        // moving.
        if (this.scrollFingerId != -1)
        {
            lastplayedid = -1;
            this.state = States.moving;
            if (SniperArena.inputType == SniperArena.InputType.mouse)
            {
                Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                this.SetAddSensetivityViaScreen();
                // Delta is old position minus new, then negated, so it equals new minus old; e.g.
                // the pointer moving from y 200 to 230 gives deltaPosition.y 30 before
                // sensitivities.
                if (this.positionTouchOnScreen != Vector2.zero)
                {
                    this.deltaPosition = this.positionTouchOnScreen - mousePosition;
                    this.deltaPosition.x = this.deltaPosition.x * -1f;
                    this.deltaPosition.y = this.deltaPosition.y * -1f;
                    // input = delta * sensitivity * 2.2 * screen factor; e.g. delta 30,
                    // sensitivity 1, screen factor 0.5 gives 33.
                    this.input.x = this.deltaPosition.x * this.sensitivity.x * this.addSensitivity.x * this.addSensitivityViaScreen.x;
                    this.input.y = this.deltaPosition.y * this.sensitivity.y * this.addSensitivity.y * this.addSensitivityViaScreen.y;
                }
                this.positionTouchOnScreen = mousePosition;
            }
            else if (SniperArena.inputType == SniperArena.InputType.touch)
            {
                // Looks up the touch whose finger id began the drag, so other fingers do not move
                // the list.
                foreach (UITouch t in TouchManager.Instance.touches)
                {
                    if (this.scrollFingerId == t.fingerId)
                    {
                        this.scrollTouchUnity = t;
                        break;
                    }
                }
                this.SetAddSensetivityViaScreen();
                if (this.positionTouchOnScreen != Vector2.zero)
                {
                    this.deltaPosition = this.positionTouchOnScreen - this.scrollTouchUnity.position;
                    this.deltaPosition.x = this.deltaPosition.x * -1f;
                    this.deltaPosition.y = this.deltaPosition.y * -1f;
                    this.input.x = this.deltaPosition.x * this.sensitivity.x * this.addSensitivity.x * this.addSensitivityViaScreen.x;
                    this.input.y = this.deltaPosition.y * this.sensitivity.y * this.addSensitivity.y * this.addSensitivityViaScreen.y;
                }
                this.positionTouchOnScreen = this.scrollTouchUnity.position;
            }
        }
        else
        if (this.state != States.idle)
        {
            // Runs once after release: clears the pointer sample and input so no stale delta is
            // applied, and starts snapping.
            this.positionTouchOnScreen = Vector2.zero;
            this.input.x = 0f;
            this.input.y = 0f;
            this.state = States.gotoelement;
        }
        // A frame step larger than 0.8 of a spacing (80 with spacing 100) is dropped, so one frame
        // never moves offset past the wrap threshold.
        if (Mathf.Abs(this.input.y) > this.mapsoffest_y / 1.25f)
        {
            this.input.y = 0f;
        }
        // While lastplayedid is set, offset eases to that map's position instead of taking drag
        // input; e.g. lastplayedid 3 and spacing 100 target 300.
        if (lastplayedid != -1)
        {
            float poseforplayed = this.mapsoffest_y * lastplayedid;
            this.offset = Mathf.SmoothDamp(this.offset, poseforplayed, ref this.velo2, this.speedtothesameelement * Time.deltaTime);
            // Approximately lets the easing land exactly on the target instead of creeping toward
            // it.
            if (Mathf.Approximately(poseforplayed, this.offset))
            {
                this.offset = poseforplayed;
            }
        }
        else
        {
            offset = offset + input.y;
        }
    }

    /// <summary>
    /// Rotates elements by as many cards as offset moved from oldoffset, moving each card that
    /// leaves one end by the full column height to the other end, so the column is endless and the
    /// list stays top to bottom. It then records the centred map and refreshes the side panel.
    /// </summary>
    private void PoseChange()
    {
        // Number of whole spacings moved; e.g. offset 130 from 0 with spacing 100 gives 1, and 260
        // gives 3.
        int howmanytimes = (int)Mathf.Round(Mathf.Abs(this.offset - this.oldoffset) / this.mapsoffest_y);
        // A positive change has moved the column up, so the top card goes to the bottom: its y
        // drops by spacing × count (1000 for ten cards of 100) and the list rotates left by one.
        if (this.offset - this.oldoffset > 0f)
        {
            for (int j = 0; j < howmanytimes; j++)
            {
                this.elements[0].localPosition = new Vector3(this.elements[0].localPosition.x, this.elements[0].localPosition.y - this.mapsoffest_y * this.elementscount, this.elements[0].localPosition.z);
                Transform tmpfirst = this.elements[0];
                for (int k = 0; k < this.elementscount - 1; k++)
                {
                    this.elements[k] = this.elements[k + 1];
                }
                this.elements[this.elementscount - 1] = tmpfirst;
            }
        }
        else
        {
            // A negative change does the reverse: the bottom card rises by the full column height
            // and the list rotates right by one.
            for (int i = 0; i < howmanytimes; i++)
            {
                this.elements[this.elementscount - 1].localPosition = new Vector3(this.elements[this.elementscount - 1].localPosition.x, this.elements[this.elementscount - 1].localPosition.y + this.mapsoffest_y * this.elementscount, this.elements[this.elementscount - 1].localPosition.z);
                Transform tmpfirst = this.elements[this.elementscount - 1];
                for (int k = this.elementscount - 1; k > 0; k--)
                {
                    this.elements[k] = this.elements[k - 1];
                }
                this.elements[0] = tmpfirst;
            }
        }

        if (elements.Count > 0)
        {
            // After rotation the card at Count / 2 - 1 is the centred one; its index is what the
            // next OnEnable eases back to.
            MenuMapElement e = elements[elements.Count / 2 - 1].GetComponentInChildren<MenuMapElement>();
            lastSelectedMapIndex = e.index;
        }
        
        if (type == SniperArena.BattleMode.Coop)
        {
            SetDailyQuests();
        }
        else
        if (type == SniperArena.BattleMode.SquadWar)
        {
            SetWarBid();
        }
        else
        if (type == SniperArena.BattleMode.SquadTournament)
        {
            SetRegistration();
        }
    }

    /// <summary>
    /// Shows a yes/no dialog offering to pay ServerData.TOURNAMENT_BLOCK_REMOVE crystals; the
    /// cancel button is relabelled after its localization component is turned off so the new text
    /// is not replaced.
    /// </summary>
    private void OnTournamentBlock()
    {
        YesNoDialog dlg = DialogCamera.Instance.CreateDailog<YesNoDialog>();
        dlg.resources = true;
        dlg.cancelbutton.GetComponentInChildren<LocalizationTextMesh>().enabled = false;
        dlg.cancelbutton.GetComponentInChildren<tk2dTextMesh>().text = Localization.GetTranslationForWord(Localization.GetWord("UNBAN_WAIT_BUTTON"));
        dlg.crystalsValue.text = ServerData.TOURNAMENT_BLOCK_REMOVE.ToString();
        dlg.Init(string.Empty, Localization.GetTranslationForWord(Localization.GetWord("TOURNAMENT_ABSENCE_DIALOG")), () => OnPayFine(), null );
        dlg.Show();
    }

    /// <summary>
    /// Registers for the tournament only when the crystal payment succeeds; otherwise shows the
    /// not-enough-crystals notice and sends nothing.
    /// </summary>
    private void OnPayFine()
    {
        if (Money.Pay(ServerData.TOURNAMENT_BLOCK_REMOVE, Money.MoneyTypes.Crystals))
        {
            OnCheckIn();
        }
        else
        {
            MenuNotEnoughMoney.Instance.NotEnoughCrystals();
        }
    }
    /// <summary>
    /// Sends the match chosen by the last SetRegistration; match_time is 0 when the schedule was
    /// empty.
    /// </summary>
    private void OnCheckIn()
    {
        if (type == SniperArena.BattleMode.SquadTournament)
        {
            SocketServerLink.Instance.TournamentRegister(match_time);
        }
    }

    private void OnTournamentInfoOk()
    {
        if (type == SniperArena.BattleMode.SquadTournament)
        {
            SetRegistration();
        }
    }

    /// <summary>
    /// Picks the next scheduled match and sets the check-in and pay-fine buttons and four labels
    /// from the squad and Tournament state.
    /// </summary>
    private void SetRegistration()
    {
        // Applies the server time difference to the local clock; only hour, minute and second are
        // read, and the DateTime origin lies a whole number of days before the Unix epoch, so
        // these equal UTC values.
        long now_msec = Util.GetUTCUnixTimeMSecs() - War.server_time_delta;
        DateTime now = new DateTime(now_msec * TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
        int hourNow = now.Hour;           //utc           
        int minuteNow = now.Minute;

        match_time = 0;
        foreach (int val in ServerData.tournament_schedule)
        {
            // Schedule entries are HHMM numbers; e.g. 1430 splits into hour 14 and minute 30.
            int h = val / 100;
            int m = val % 100;
            // The first entry later today is taken: the same hour with a later minute, or a later
            // hour.
            if (h == hourNow && m > minuteNow)
            {
                match_time = val;
                break;
            }
            else if (h > hourNow)
            {
                match_time = val;
                break;
            }
        }
        // When no entry is later today, the first entry in the list is used as the next day's
        // match; the picks are the soonest only if the schedule is in ascending order.
        if (match_time == 0 && ServerData.tournament_schedule.Count > 0)
        {
            match_time = ServerData.tournament_schedule[0];
        }

        SquadMember you = SAUser.squad_id != 0 ? SAUser.squad.FindMember((int)SAUser.USER_DB_ID) : null;

        // Check-in needs a squad member of sufficient status, no running battle, no registration
        // and an active season, and either a last enemy result or no battles at all.
        this.checkInButton.SetActive(you != null
            && you.status >= ServerData.TERRITORY_BID_MIN_STATUS
            && (Tournament.last_enemy_result != 0 || Tournament.t_battles == 0 )
            && SAUser.squad_id != 0
            && Tournament.instance_id == 0
            && Tournament.registration == 0
            && Tournament.season_end != 0
            );

        // Uses the opposite of the check-in result test (no last enemy result while battles exist)
        // with the same other conditions, so at most one of the two buttons is visible.
        this.payFineButton.SetActive(you != null
            && you.status >= ServerData.TERRITORY_BID_MIN_STATUS
            && Tournament.last_enemy_result == 0
            && Tournament.t_battles != 0
            && SAUser.squad_id != 0
            && Tournament.instance_id == 0
            && Tournament.registration == 0
            && Tournament.season_end != 0
            );

        // Label branches go from no squad, to no season, to not registered, to registered and
        // waiting, to battle started or ended; the first match wins.
        if (SAUser.squad_id == 0)
        {
            this.checkInMessage.text = Localization.GetTranslationForWord(Localization.GetWord("NO_TOURNAMENT"));
            this.checkInMatchTime.text = string.Empty;
            this.signUpText.text = string.Empty;
            this.signUpPlayer.text = string.Empty;
        }
        else
        if (Tournament.season_end == 0)
        {
            this.checkInMessage.text = string.Empty;
            this.checkInMatchTime.text = string.Empty;
            this.signUpText.text = string.Empty;
            this.signUpPlayer.text = string.Empty;
        }
        else
        if (Tournament.registration == 0)
        {
            this.checkInMessage.text = Localization.GetTranslationForWord(Localization.GetWord("NOT_JOINED_TOURNAMENT"));
            this.checkInMatchTime.text = string.Empty;
            this.signUpText.text = string.Empty;
            this.signUpPlayer.text = string.Empty;
        }
        else
        if (Tournament.registration > 0 && Tournament.instance_id == 0)
        {
            this.signUpText.text = Localization.GetTranslationForWord(Localization.GetWord("JOINED_BY_WHO"));
            this.signUpPlayer.text = Tournament.reg_user_name;
            this.checkInMessage.text = Localization.GetTranslationForWord(Localization.GetWord("JOINED_TOURNAMENT"));
            int mh = 0;
            int mm = 0;

            System.TimeZone zone = System.TimeZone.CurrentTimeZone;
            // Converts the UTC registration time to local time using the whole hours of the
            // current zone offset.
            int offsetHours = zone.GetUtcOffset(DateTime.Now).Hours;
            // registration holds the match as HHMM; e.g. 2330 with offset +3 gives hour 26, which
            // the wrap below turns into 2, shown as " 2:30".
            int t_hour = Tournament.registration / 100;
            int t_min = Tournament.registration % 100;
            mh = t_hour + offsetHours;
            mm = t_min;

            // Keeps the hour within 0–23 after adding the offset in either direction.
            if (mh < 0)
            {
                mh = 24 + mh;
            }
            if (mh >= 24)
            {
                mh = mh - 24;
            }
            // 12-hour format is used only for English or Spanish systems whose offset is −11..−3
            // or +8..+10; e.g. 15:05 shows " 3:05 PM", 0:40 shows " 12:40 AM" and 12:00 shows "
            // 12:00 PM".
            if (Application.systemLanguage == SystemLanguage.English || Application.systemLanguage == SystemLanguage.Spanish)
            {
                if ((offsetHours >= -11 && offsetHours <= -3) || (offsetHours >= 8 && offsetHours <= 10))
                {
                    if (mh == 12)
                    {
                        checkInMatchTime.text = " " + mh + ":" + string.Format("{0:00}", mm) + " PM";
                    }
                    else
                        if (mh > 12)
                        {
                            mh = mh - 12;
                            checkInMatchTime.text = " " + mh + ":" + string.Format("{0:00}", mm) + " PM";
                        }
                        else
                            if (mh == 0)
                            {
                                mh = 12;
                                checkInMatchTime.text = " " + mh + ":" + string.Format("{0:00}", mm) + " AM";
                            }
                            else
                            {
                                checkInMatchTime.text = " " + mh + ":" + string.Format("{0:00}", mm) + " AM";
                            }

                }
                else
                {
                    checkInMatchTime.text = " " + mh + ":" + string.Format("{0:00}", mm);
                }
            }
            else
            {
                checkInMatchTime.text = " " + mh + ":" + string.Format("{0:00}", mm);
            }
        }
        else
        if (Tournament.registration > 0 && Tournament.instance_id != 0)
        {
            if (Tournament.winner > 0)
            {
                this.checkInMessage.text = Localization.GetTranslationForWord(Localization.GetWord("BATTLE_ENDED"));
                this.checkInMatchTime.text = string.Empty;
                this.signUpText.text = string.Empty;
                this.signUpPlayer.text = string.Empty;
            }
            else
            {
                this.checkInMessage.text = Localization.GetTranslationForWord(Localization.GetWord("BATTLE_BEGUN"));
                this.checkInMatchTime.text = string.Empty;
                this.signUpText.text = string.Empty;
                this.signUpPlayer.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Fills the war panel for the centred territory: minimum and top bid, who holds or attacks it,
    /// and whether the player may open the bid dialog.
    /// </summary>
    public void SetWarBid()
    {
        // Returns while the list is missing or holds 12 or fewer cards, so no panel text is set in
        // that case.
        if ((this.elements == null) || (this.elements.Count <= 12))
        {
            return;
        }
        // elements[Count / 2 - 1] is the centred card; its first MenuMapElement supplies the
        // territory id and minimum bid.
        MenuMapElement[] centred = this.elements[this.elements.Count / 2 - 1].transform.GetComponentsInChildren<MenuMapElement>();
        if (centred.Length <= 0)
        {
            return;
        }
        this.warBet.text = centred[0].min_bid.ToString();
        this.warMaxBet.text = War.territories[centred[0].territory_id].bid_up.ToString();
        if (centred[0].territory_id > 0)
        {
            int attack_id = War.territories[centred[0].territory_id].attacker_squad_id;
            int defence_id = War.territories[centred[0].territory_id].owner_squad_id;

            // Exactly one of play and lock is shown: play once an attacking squad is set, lock
            // while none is.
            centred[0].playButton.gameObject.SetActive(attack_id != 0);
            centred[0].lockButton.gameObject.SetActive(attack_id == 0);

            attack_hold.text = Localization.GetTranslationForWord(Localization.GetWord("ATTACK_HOLD"));
            int bid_id = War.territories[centred[0].territory_id].bid_squad_id;

            if (attack_id != 0)
            {
                attack_hold.text = Localization.GetTranslationForWord(Localization.GetWord("HOLDS_ATTACK"));
                bid_squad.text = War.territories[centred[0].territory_id].attacker_squad_name;
                this.bidPlayerText.text = string.Empty;
                this.bidPlayerValue.text = string.Empty;
            }
            else
            if (SAUser.squad_id == 0)
            {
                attack_hold.text = Localization.GetTranslationForWord(Localization.GetWord("NO_SQUAD_WAR"));
                bid_squad.text = string.Empty;
                this.bidPlayerText.text = string.Empty;
                this.bidPlayerValue.text = string.Empty;
            }
            else
            if (bid_id == 0)
            {
                bid_squad.text = Localization.GetTranslationForWord(Localization.GetWord("NO_ONE"));
                this.bidPlayerText.text = string.Empty;
                this.bidPlayerValue.text = string.Empty;
            }
            else
            if (SAUser.squad_id == bid_id)
            {
                bid_squad.text = Localization.GetTranslationForWord(Localization.GetWord("YOUR_SQUAD"));
                this.bidPlayerText.text = Localization.GetTranslationForWord(Localization.GetWord("MAKE_BET_BY_WHO"));
                this.bidPlayerValue.text = War.territories[centred[0].territory_id].bid_user_name;
            }
            else
            {
                bid_squad.text = War.territories[centred[0].territory_id].bid_squad_name;
                this.bidPlayerText.text = Localization.GetTranslationForWord(Localization.GetWord("MAKE_BET_BY_WHO"));
                this.bidPlayerValue.text = War.territories[centred[0].territory_id].bid_user_name;
            }
            SquadMember you = SAUser.squad_id != 0 ? SAUser.squad.FindMember((int)SAUser.USER_DB_ID) : null;
            // The bid dialog button needs a member of sufficient status in a squad that is not
            // already the top bidder, no attacker yet, no alliance with the owner, and a squad cup
            // value whose absolute size lies within min_cups..max_cups; e.g. 250 cups fits
            // 200..300.
            betMaxButton.SetActive(you != null
                && you.status >= ServerData.TERRITORY_BID_MIN_STATUS
                && SAUser.squad_id != bid_id
                && attack_id == 0
                && SAUser.squad_id != 0
                && !SAUser.squad.IsInAllianceWith(defence_id)
                && Math.Abs(SAUser.squad.cup_2) >= War.territories[centred[0].territory_id].min_cups
                && !(Math.Abs(SAUser.squad.cup_2) > War.territories[centred[0].territory_id].max_cups)
                );
            
        }
    }

    /// <summary>
    /// Hides all four quest widgets first, so an early return leaves the panel empty, then shows
    /// the quest for the centred map or a completion message.
    /// </summary>
    public void SetDailyQuests()
    {
        this.questHeader.gameObject.SetActive(false);
        this.questDescription.gameObject.SetActive(false);
        this.questRewardGroup.gameObject.SetActive(false);
        this.questProgress.gameObject.SetActive(false);
        // Returns while the list is missing or holds four or fewer cards.
        if ((this.elements == null) || (this.elements.Count <= 4))
        {
            return;
        }
        // Uses the map of the first LoadGameButton on the centred card; a card without one falls
        // back to Map04.
        LoadGameButton[] centredButtons = this.elements[this.elements.Count / 2 - 1].transform.GetComponentsInChildren<LoadGameButton>();
        DailyQuest quest;
        if (centredButtons.Length > 0)
        {
            String str = centredButtons[0].map.ToString();
            quest = ServerData.GetActiveQuestForMap(str);
        }
        else
        {
            quest = ServerData.GetActiveQuestForMap("Map04");
        }

        this.questHeader.gameObject.SetActive(true);
        // With no active quest for this map, checks all five maps: none active means every daily
        // task is done, otherwise only this map's task is done.
        if (quest == null)
        {
            DailyQuest q1 = ServerData.GetActiveQuestForMap("Map01");
            DailyQuest q2 = ServerData.GetActiveQuestForMap("Map02");
            DailyQuest q3 = ServerData.GetActiveQuestForMap("Map03");
            DailyQuest q4 = ServerData.GetActiveQuestForMap("Map04");
            DailyQuest q5 = ServerData.GetActiveQuestForMap("Map05");
            if (q1 == null && q2 == null && q3 == null && q4 == null && q5 == null)
            {
                this.questHeader.text = Localization.GetTranslationForWord(Localization.GetWord("DAILY_ALL_TASKS_COMPLETE"));
            }
            else
            {
                this.questHeader.text = Localization.GetTranslationForWord(Localization.GetWord("DAILY_MAP_TASKS_COMPLETE_HEADER"));
                this.questDescription.gameObject.SetActive(true);
                this.questDescription.text = Localization.GetTranslationForWord(Localization.GetWord("DAILY_MAP_TASKS_COMPLETE"));
            }
        }
        else
        {
            this.questHeader.text = Localization.GetTranslationForWord(Localization.GetWord("CHALLENGE_OF_THE_DAY"));
            this.questDescription.gameObject.SetActive(true);
            this.questRewardGroup.gameObject.SetActive(true);
            this.questDescription.text = quest.name + "   " + quest.progress.ToString() + "/" + quest.amount.ToString();
            // The reward group holds one child per reward type, named after it; the child matching
            // the quest shows the amount.
            this.questRewardGroup.FindChild(quest.reward_type).GetComponent<RewardPair>().Show(quest.reward_amount);
        }
    }

    /// <summary>
    /// Blends each card from full size at the centre toward the unselected scale one spacing away,
    /// and fades in the dark overlay with distance.
    /// </summary>
    private void SetupScales()
    {
        // Only the x difference is used, for both x and y; e.g. unselected scale 0.8 and distance
        // factor 0.5 give scale 0.9 on both axes.
        Vector2 scalediff = new Vector2(1f - this.notselectedscale.x, 1f - this.notselectedscale.y);
        for (int i = 0; i < this.elementscount; i++)
        {
            float distmulti = this.GetPercentOffsetFromCenter(this.elements[i]);
            this.elements[i].localScale = new Vector3(1f - scalediff.x * distmulti, 1f - scalediff.x * distmulti, this.elements[i].localScale.z);
            // The overlay keeps the selected card's RGB and uses the unselected alpha times the
            // distance factor, so the centred card has no overlay and cards one spacing away or
            // more get the full unselected alpha.
            this.elements[i].GetComponent<MenuMapElement>().darkerFull.color = new Color(this.selectedcolor.r, this.selectedcolor.g, this.selectedcolor.b, this.notselectedcolor.a * (distmulti));
        }
    }
    /// <summary>
    /// World distance from center divided by mapsoffest_y, clamped to 0..1; e.g. 50 units with
    /// spacing 100 gives 0.5.
    /// </summary>
    private float GetPercentOffsetFromCenter(Transform element)
    {
        float dist = Vector2.Distance(new Vector2(element.position.x, element.position.y), new Vector2(this.center.position.x, this.center.position.y)) / this.mapsoffest_y;
        if (dist > 1f)
        {
            dist = 1f;
        }
        if (dist < 0f)
        {
            dist = 0f;
        }
        return dist;
    }

    /// <summary>
    /// Same distance ratio but with a floor of 0.75 and no upper clamp.
    /// </summary>
    private float GetPercentOffsetFromCenterForEasyGoto(Transform element)
    {
        float dist = Vector2.Distance(new Vector2(element.position.x, element.position.y), new Vector2(this.center.position.x, this.center.position.y)) / this.mapsoffest_y;
        if (dist < 0.75f)
        {
            dist = 0.75f;
        }
        return dist;
    }

    /// <summary>
    /// Scales drag sensitivity down on larger target resolutions: 1 at 800×400 or below, falling
    /// linearly toward 0 at 2560×1600, never below 0.39.
    /// </summary>
    public void SetAddSensetivityViaScreen()
    {
        // E.g. width 1680 gives (1680 − 2560) / (800 − 2560) = 0.5; width 2560 gives 0, raised to
        // 0.39 below.
        this.addSensitivityViaScreen.x = (this.screenSize.x - this.maxScreenSize.x) / (this.minScreenSize.x - this.maxScreenSize.x);
        this.addSensitivityViaScreen.y = (this.screenSize.y - this.maxScreenSize.y) / (this.minScreenSize.y - this.maxScreenSize.y);
        if (this.addSensitivityViaScreen.x > 1f)
        {
            this.addSensitivityViaScreen.x = 1f;
        }
        if (this.addSensitivityViaScreen.y > 1f)
        {
            this.addSensitivityViaScreen.y = 1f;
        }
        if (this.addSensitivityViaScreen.x < this.addToAddSensitivityViaScreen.x)
        {
            this.addSensitivityViaScreen.x = this.addToAddSensitivityViaScreen.x;
        }
        if (this.addSensitivityViaScreen.y < this.addToAddSensitivityViaScreen.y)
        {
            this.addSensitivityViaScreen.y = this.addToAddSensitivityViaScreen.y;
        }
    }

    /// <summary>
    /// Downloads missing map icons one at a time in map_order, then territory and tournament icons;
    /// CheckMapImages picks up the textures once they are cached.
    /// </summary>
    IEnumerator DownloadMapIcons()
    {
        if (isMapIconsLoading) yield break;

        isMapIconsLoading = true;

        int map_icon = 0;
        for(int i = 0; i < map_order.Length; i ++)
        {
            // map_icon advances in step with i, so this reads map_order[i].
            string map_name = map_order[map_icon];
            if (!ServerData.map_icons.ContainsKey(map_name))
            {
                MapIconDownloader.Instance.Download(map_name);

                // Waits each frame until the downloader reports idle, so only one icon is
                // requested at a time.
                while (MapIconDownloader.Instance.IsLoading())
                {
                    yield return null;
                }
            }
            map_icon ++;
        }
        // Continues with territory icons inside the same coroutine, so each download waits for the
        // previous one.
        yield return DownloadTerritoryIcons();

        isMapIconsLoading = true;
        yield break;
    }

    /// <summary>
    /// Downloads each territory icon that is still null, reading territories under keys 1..Count,
    /// so War.territories must use consecutive keys from 1.
    /// </summary>
    IEnumerator DownloadTerritoryIcons()
    {
        if (isTerritoryIconsLoading) yield break;

        isTerritoryIconsLoading = true;

        int territory_icon = 1;
        for(int i = 0; i < War.territories.Count; i ++)
        {
            // territory_icon runs from 1 while i runs from 0, matching the keys InitMaps reads.
            WarTerritory t = War.territories[territory_icon];
            if (t.territory_icon == null)
            {
                TerritoryIconDownloader.Instance.Download(t);
                while (TerritoryIconDownloader.Instance.IsLoading())
                {
                    yield return null;
                }
            }
            territory_icon ++;
        }

        yield return DownloadTournamentIcon();

        isTerritoryIconsLoading = false;
        yield break;
    }

    /// <summary>
    /// Requests the shared tournament icon if it is not cached and polls the downloader every 0.03
    /// s until it is idle.
    /// </summary>
    IEnumerator DownloadTournamentIcon()
    {
        if (!ServerData.map_icons.ContainsKey("Maptournament"))
        {
            MapIconDownloader.Instance.Download("Maptournament");

            while (MapIconDownloader.Instance.IsLoading())
            {
                yield return new WaitForSeconds(0.03f);
            }
        }
    }

    /// <summary>
    /// Runs once per second by starting a fresh copy of itself after each wait;
    /// StopCoroutine("Tick") in OnDisable ends the copy currently waiting.
    /// </summary>
    IEnumerator Tick()
    {
        // Server-corrected time, as in SetRegistration; only the second is used here.
        long now_msec = Util.GetUTCUnixTimeMSecs() - War.server_time_delta;
        DateTime now = new DateTime(now_msec * TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
        int secondNow = now.Second;

        // Requests fresh data only on ticks that land on second 1, so at most about once a minute
        // instead of every second.
        if (secondNow == 1 && SAUser.squad_id != 0 && type == SniperArena.BattleMode.SquadWar)
        {
            SocketServerLink.Instance.WarGetBids();
        }

        if (secondNow == 1 && SAUser.squad_id != 0 && type == SniperArena.BattleMode.SquadTournament)
        {
            SocketServerLink.Instance.TournamentGetInfo();
        }

        yield return new WaitForSeconds(1f);
        // Starting by name is what lets OnDisable stop the chain with StopCoroutine("Tick").
        base.StartCoroutine("Tick");
    }
}
