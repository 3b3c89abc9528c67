/*
 * Builds the scrolling leaderboard screens for players, friends, squads, flag cups and mercenaries
 * in a tk2d UI, and keeps a pinned row for the current user's own entry. Start subscribes one
 * server-event handler, chosen by the type and area fields, and OnDestroy removes that same
 * handler. When the object is enabled, Update calls On, which either keeps the rows built within
 * the last minute or clears the list with Reset and starts a coroutine that waits half a second
 * and sends the matching request. The reply reaches the subscribed handler, which builds one row
 * per entry, fills the pinned row, sizes the scroll area and clears the inprocess guard. Update
 * then shows the pinned row only while the user's own row in the list is below a fixed height.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using System.Globalization;

public class MenuRatingPersonal : MonoBehaviour
{
	/// <summary>
	/// Together with type, selects which server event Start subscribes to, which request GetRating
	/// sends and which handler builds the rows, so both must be set before Start runs.
	/// </summary>
	public Areas area;
	public Type type;

	public GameObject loadinggo;
	public GameObject contentgo;
	public tk2dUIScrollableArea scroll;
	public float angle;
	public Transform spiner;
	public GameObject ratingrowprefab;
	public GameObject cupratingrowprefab;
	public GameObject squadratingrowprefab;
	/// <summary>
	/// Pinned player row kept outside the scroll list; the player and mercenary handlers copy the
	/// user's own entry into it, or mark it as not found.
	/// </summary>
	public RatingPlayerRow myrating;
	public RatingCupRow myratingcup;
	public RatingSquadRow myratingsquad;
	/// <summary>
	/// Set by the player and mercenary handlers to the user's own entry once it is matched; a
	/// non-null value lets Update toggle the pinned player row.
	/// </summary>
	ISFSObject myrateobj;
	/// <summary>
	/// Same role as myrateobj, for the flag cup list.
	/// </summary>
	CupRating myratecupobj;
	/// <summary>
	/// Same role as myrateobj, for the squad lists.
	/// </summary>
	Squad myratesquadobj;
	/// <summary>
	/// The list row that holds the user's own entry; Update reads its height to decide whether the
	/// pinned row is shown.
	/// </summary>
	GameObject myrowinlistgo;

	public enum Areas
	{
		week,
		alltime,
		league,
		region,
		flag,
		find,
		weekRoyal,
		tournament,
		mercLeague1,
		mercLeague2,
		mercLeague3,
		mercLeague4,
		mercTop100,
		myMercs,
		contracts,
		findOpen
	}

	public enum Type
	{
		personal,
		friends,
		squad,
		mercenary
	}

	/// <summary>
	/// White at 20% alpha, used to fade a cup icon when the cup count is positive, while a negative
	/// count keeps the icon at full colour.
	/// </summary>
	Color colorTransparency = new Color(1f, 1f, 1f, 0.2f);

	/// <summary>
	/// Set when a request starts and cleared when a handler finishes or the object is disabled;
	/// while set, GetRating, CupGetRatings and GetMyMercCache send nothing, so only one request is
	/// in flight at a time.
	/// </summary>
	bool inprocess;
	tk2dCamera guicamera;

	public tk2dSlicedSprite lineTop;
	public tk2dUIMask mask;

	// Find Squad
	public tk2dUITextInput searchtext;
	public tk2dUIItem searchbtn;

	// Cup
	public tk2dTextMesh cupOneText;
	public tk2dTextMesh cupOneEliteText;
	public tk2dTextMesh topSniperText;
	public tk2dTextMesh cupThreeText;
	public tk2dTextMesh cupTwoText;
	public tk2dTextMesh cupTwoEliteText;
	public tk2dTextMesh cupFourText;
	public tk2dTextMesh cupFiveText;
	
	void Start()
	{
		guicamera = tk2dCamera.Instance;
		// The top line is stretched to twice the distance from the camera's right edge minus 272;
		// for example, xMax 640 gives (640 - 272) * 2 = 736.
		float lineWidth = (guicamera.ScreenExtents.xMax - 272) * 2;
		lineTop.dimensions = new Vector2(lineWidth, lineTop.dimensions.y);

		// Exactly one handler is attached for each type and area pair listed here; OnDestroy
		// removes the same pair, so any case added here must also be added there.
		if (type == Type.personal)
		{
			switch (area)
			{
			case Areas.week:
				SocketServerLink.Instance.OnGetWeekRatings += OnGetRatings;
				break;
			case Areas.alltime:
				SocketServerLink.Instance.OnGetAllTimeRatings += OnGetRatings;
				break;
			case Areas.league:
				SocketServerLink.Instance.OnGetLeagueRatings += OnGetRatings;
				break;
			case Areas.region:
				SocketServerLink.Instance.OnGetRegionRatings += OnGetRatings;
				break;
			case Areas.flag:
				SocketServerLink.Instance.OnGetCupRatings += OnCupGetRatings;
				break;
			case Areas.weekRoyal:
				SocketServerLink.Instance.OnGetChampionRatings += OnGetRatings;
				break;
			}
		}

		if (type == Type.friends)
		{
			switch (area)
			{
			case Areas.week:
				SocketServerLink.Instance.OnGetFriendsWeekRatings += OnGetRatings;
				break;
			case Areas.alltime:
				SocketServerLink.Instance.OnGetFriendsAllTimeRatings += OnGetRatings;
				break;
			}
		}

		if (type == Type.squad)
		{
			switch (area)
			{
			case Areas.week:
				SocketServerLink.Instance.OnSquadRatingsWeek += OnGetRatingsSquad;
				break;
			case Areas.alltime:
				SocketServerLink.Instance.OnSquadRatingsAllTime += OnGetRatingsSquad;
				break;
			case Areas.find:
				SocketServerLink.Instance.OnSquadSearchOk += OnSquadSearch;
				break;
			case Areas.findOpen:
				SocketServerLink.Instance.OnSquadSearchOk += OnSquadSearch;
				break;
			case Areas.weekRoyal:
				SocketServerLink.Instance.OnSquadRatingsChampion += OnGetRatingsSquad;
				break;
			case Areas.tournament:
				SocketServerLink.Instance.OnSquadRatingsTournament += OnGetRatingsSquad;
				break;
			}
		}

		if (type == Type.mercenary)
		{
			switch (area)
			{
			case Areas.mercLeague1:
				// All four league areas share OnGetMercRatings and the same handler; which league
				// arrives depends only on the argument GetRating passes to MercGetRating.
				SocketServerLink.Instance.OnGetMercRatings += OnGetMercenaryRatings;
				break;
			case Areas.mercLeague2:
				SocketServerLink.Instance.OnGetMercRatings += OnGetMercenaryRatings;
				break;
			case Areas.mercLeague3:
				SocketServerLink.Instance.OnGetMercRatings += OnGetMercenaryRatings;
				break;
			case Areas.mercLeague4:
				SocketServerLink.Instance.OnGetMercRatings += OnGetMercenaryRatings;
				break;
			case Areas.mercTop100:
				SocketServerLink.Instance.OnGetMercRatings += OnGetTopMercRatings;
				break;
			case Areas.myMercs:
				SocketServerLink.Instance.OnGetMyMercs += OnGetMercenaryContracts;
				break;
			case Areas.contracts:
				SocketServerLink.Instance.OnGetMercsContracts += OnGetMercenaryContracts;
				break;
			}
		}

		// Only the find area wires the search button; findOpen sends its search through the normal
		// On path.
		if (type == Type.squad && area == Areas.find)
		{
			searchbtn.OnClick += OnClickSearch;
		}
	}

	/// <summary>
	/// Clears the current list and requests again; GetRating reads searchtext.Text at the moment
	/// the request is sent, after its half-second wait.
	/// </summary>
	public void OnClickSearch()
	{
		Reset();
		StartCoroutine("GetRating");
	}

	/// <summary>
	/// Empties the scroll content and forgets the user's matched entry, so Update stops toggling
	/// the pinned rows and the next handler can match a fresh own row. The children are gathered
	/// into a list first and then destroyed one by one.
	/// </summary>
	public void Reset()
	{
		List<GameObject> children = new List<GameObject>();
		foreach(Transform child in scroll.contentContainer.transform) children.Add(child.gameObject);
		children.ForEach(child => Destroy(child));
		
		myrateobj = null;
		myratecupobj = null;
		myratesquadobj = null;
		myrowinlistgo = null;
		loadinggo.SetActive(true);
		contentgo.SetActive(false);
	}

	/// <summary>
	/// Builds the squad leaderboard from a list already sorted by the server; positions come from
	/// list order, so index 0 is shown as 1 and marked first place.
	/// </summary>
	private void OnGetRatingsSquad(List<Squad> squads)
	{
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
		
		for (int i = 0, sz = squads.Count; i < sz; ++i)
		{
			Squad squad = squads[i];
			GameObject go = Instantiate(squadratingrowprefab);
			go.transform.parent = scroll.contentContainer.transform;
			// Rows are stacked downward 110 units apart; row 3 sits at y = -330.
			go.transform.localPosition = new Vector3(0, i * 110 * -1, 0);
			RatingSquadRow row = go.GetComponent<RatingSquadRow>();
			
			row.posemesh.text = (i + 1).ToString();
			row.squadName.text = squads[i].name;
			
			// The emblem sprite is looked up by the emblem's name in the shop table, so emblem_id
			// must be a valid index into Shop.emblems.
			row.squadIcon.spriteId = row.squadIcon.GetSpriteIdByName(Shop.emblems[squads[i].emblem_id].name);
			
			bool isTournament = false;
			// In the tournament area the row and pinned row switch to tournament icons, and the
			// cup count comes from cup_4 in place of cup_2.
			if (area == Areas.tournament)
			{
				isTournament = true;
				row.cupIcon.SetSprite("Cup_4");
				row.membersIcon.SetSprite("CrossedSwords");
				row.rankIcon.SetSprite("star_mmr");
				row.rankIcon.scale = new Vector3(0.85f, 0.85f, 1f);
				myratingsquad.membersIcon.SetSprite("CrossedSwords");
				myratingsquad.rankIcon.SetSprite("star_mmr");
				myratingsquad.rankIcon.scale = new Vector3(0.85f, 0.85f, 1f);
			}
			int curCup = isTournament ? squad.cup_4 : squad.cup_2;
			// A zero count hides the cup badge. Otherwise the badge shows the absolute value, so
			// -3 and 3 both read "x3", and a positive count fades the icon with colorTransparency.
			if (curCup != 0)
			{
				row.cup.gameObject.SetActive(true);
				row.cupValue.text = "x" + Mathf.Abs(curCup);
				if (curCup > 0)
				{
					row.cupIcon.color = colorTransparency;
				}
			}
			row.wins.text = squads[i].wins.ToString();
			row.members.text = squads[i].members.Count + "/" + squads[i].max_members;
			row.rank.text = squads[i].rankpoints.ToString();
			row.squad_id = squads[i].id;

			if (i == 0)
			{
				row.isFirstPlace = true;
			}

			// The pinned squad row is only visible when the user belongs to a squad; this runs
			// again for every row with the same result.
			myratingsquad.gameObject.SetActive((SAUser.squad != null));

			// Only the first row whose id matches the user's squad is taken, because
			// myratesquadobj stays set after the first match.
			if (SAUser.squad != null && squads[i].id == SAUser.squad.id && myratesquadobj == null)
			{
				myrowinlistgo = go;
				myratesquadobj = squad;
				
				myratingsquad.posemesh.text = (i + 1).ToString();
				myratingsquad.squadName.text = squads[i].name;
				
				myratingsquad.squadIcon.spriteId = row.squadIcon.GetSpriteIdByName(Shop.emblems[squads[i].emblem_id].name);
				
				if (curCup != 0)
				{
					myratingsquad.cup.gameObject.SetActive(true);
					myratingsquad.cupValue.text = "x" + Mathf.Abs(curCup);
					if (curCup > 0)
					{
						myratingsquad.cupIcon.color = colorTransparency;
					}
				}
				myratingsquad.wins.text = squads[i].wins.ToString();
				myratingsquad.members.text = squads[i].members.Count + "/" + squads[i].max_members;
				myratingsquad.rank.text = squads[i].rankpoints.ToString();

				row.ismyself = true;
			}
			
			// Destroy takes effect at the end of the frame, so the Setup call below still runs on
			// a row removed here.
			if (i == 100 || (i == sz - 1 && myratesquadobj != null))
			{
				Destroy(go);
			}
			
			if ((row != null))
			{
				row.Setup();
			}
		}

		// The extra 112.2 units added to the measured length give room for a last row, about one
		// row spacing, past the measured content.
		scroll.ContentLength = scroll.MeasureContentLength() + 112.2f;

		// When the user's squad is not in the list, the pinned row is set up as not found with
		// position 0, and hidden for the week area when cup_2 is nonzero, for weekRoyal when cup_2
		// is zero and for tournament when cup_4 is zero.
		if (myratesquadobj == null)
		{
			myratingsquad.foundonserver = false;
			myratingsquad.Setup();
			myratingsquad.posemesh.text = "0";
			if (SAUser.squad != null)
			{
				if ((area == Areas.week && SAUser.squad.cup_2 != 0)
					|| (area == Areas.weekRoyal && SAUser.squad.cup_2 == 0)
					|| (area == Areas.tournament && SAUser.squad.cup_4 == 0))
				{
					myratingsquad.gameObject.SetActive(false);
				}
			}
		}

		if (type == Type.squad && area == Areas.week)
		{
			cupTwoText.text = ServerData.CUP_2_COUNT.ToString();
		}

		if (type == Type.squad && area == Areas.weekRoyal)
		{
			cupTwoEliteText.text = ServerData.CUP_2_ELITE_COUNT.ToString();
		}

		if (type == Type.squad && area == Areas.tournament)
		{
			// Without a squad, the user's own fourth cup value is used; zero selects the normal
			// cup count and any other value selects the elite count.
			int curCup = SAUser.squad != null ? SAUser.squad.cup_4 : SAUser.cups[3];
			if (curCup == 0)
			{
				cupFourText.text = ServerData.CUP_4_COUNT.ToString();
			}
			else
			{
				cupFourText.text = ServerData.CUP_4_ELITE_COUNT.ToString();
			}
		}

		inprocess = false;
	}

	/// <summary>
	/// Fills the squad search results; the pinned squad row is always hidden here, and rows are
	/// numbered by their order in the results.
	/// </summary>
	private void OnSquadSearch(List<Squad> squads)
	{
		// Both find and findOpen subscribe to the same search event, so a hidden instance returns
		// here and leaves its list untouched.
		if (!gameObject.active)
		{
			return;
		}
		
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
		
		for (int i = 0, sz = squads.Count; i < sz; ++i)
		{
			Squad squad = squads[i];
			GameObject go = Instantiate(squadratingrowprefab);
			go.transform.parent = scroll.contentContainer.transform;
			go.transform.localPosition = new Vector3(0, i * 110 * -1, 0);
			RatingSquadRow row = go.GetComponent<RatingSquadRow>();
			
			row.posemesh.text = (i + 1).ToString();
			row.squadName.text = squads[i].name;
			
			// The status label is only shown for squads whose status is 1, but its text is filled
			// for every row.
			row.squadStatus.gameObject.SetActive((squads[i].status == 1));
			row.squadStatus.text = Localization.GetTranslationForWord(Localization.GetWord(squads[i].GetStatusText()));
			
			row.squadIcon.spriteId = row.squadIcon.GetSpriteIdByName(Shop.emblems[squads[i].emblem_id].name);
			
			int curCup = squad.cup_2;
			if (curCup != 0)
			{
				row.cup.gameObject.SetActive(true);
				row.cupValue.text = "x" + Mathf.Abs(curCup);
				if (curCup > 0)
				{
					row.cupIcon.color = colorTransparency;
				}
			}
			row.wins.text = squads[i].wins.ToString();
			row.members.text = squads[i].members.Count + "/" + squads[i].max_members;
			row.rank.text = squads[i].rankpoints.ToString();
			row.squad_id = squads[i].id;

			if (i == 0)
			{
				row.isFirstPlace = true;
			}
			
			myratingsquad.gameObject.SetActive(false);
			
			if ((row != null))
			{
				row.Setup();
			}
		}
		
		scroll.ContentLength = scroll.MeasureContentLength() + 112.2f;

		inprocess = false;
	}
	
	/// <summary>
	/// Builds the flag cup leaderboard; each entry is a flag id with up to two cup counts, and the
	/// user's own entry is the first one whose flag matches SAUser.flag_id.
	/// </summary>
	private void OnCupGetRatings(List<CupRating> listCupRating)
	{
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
		
		for (int i = 0, sz = listCupRating.Count; i < sz; ++i)
		{
			CupRating cuprating = listCupRating[i];
			int flagId = cuprating.flag_id;
			GameObject go = Instantiate(cupratingrowprefab);
			go.transform.parent = scroll.contentContainer.transform;
			go.transform.localPosition = new Vector3(0, i * 110 * -1, 0);
			RatingCupRow row = go.GetComponent<RatingCupRow>();

			row.posemesh.text = (i + 1).ToString();
			// flag_id indexes ServerData.flagInfo for both the sprite and the translated name, so
			// it must be a valid index.
			row.flagicon.SetSprite(ServerData.flagInfo[flagId].name);
			row.flagname.text = Localization.GetTranslationForWord(Localization.GetWord(ServerData.flagInfo[flagId].name)).ToUpper();
			int[] cups = cuprating.cups;
			// Each of the two cup badges is shown only when its array slot exists and holds a
			// positive count; a short or empty array simply shows no badge.
			if (cups.Length > 0 && cups[0] > 0)
			{
				row.cup1.gameObject.SetActive(true);
				row.cup1Value.text = "x" + Mathf.Abs(cups[0]);
			}
			if (cups.Length > 1 && cups[1] > 0)
			{
				row.cup2.gameObject.SetActive(true);
				row.cup2Value.text = "x" + Mathf.Abs(cups[1]);
			}
			row.rankpoints.text = cuprating.rankpoints.ToString();

			if (i == 0)
			{
				row.isFirstPlace = true;
			}
			
			if(flagId == SAUser.flag_id && myratecupobj == null)
			{
				myrowinlistgo = go;
				myratecupobj = cuprating;
				
				myratingcup.posemesh.text = (i + 1).ToString();
				myratingcup.flagicon.SetSprite(ServerData.flagInfo[flagId].name);
				myratingcup.flagname.text = Localization.GetTranslationForWord(Localization.GetWord(ServerData.flagInfo[flagId].name)).ToUpper();
				if (cups.Length > 0 && cups[0] > 0)
				{
					myratingcup.cup1.gameObject.SetActive(true);
					myratingcup.cup1Value.text = "x" + Mathf.Abs(cups[0]);
				}
				if (cups.Length > 1 && cups[1] > 0)
				{
					myratingcup.cup2.gameObject.SetActive(true);
					myratingcup.cup2Value.text = "x" + Mathf.Abs(cups[1]);
				}
				myratingcup.rankpoints.text = cuprating.rankpoints.ToString();

				row.ismyself = true;
			}
			
			if ((row != null))
			{
				row.Setup();
			}
		}

		scroll.ContentLength = scroll.MeasureContentLength() + 112.2f;
		
		// If the user's flag is absent, the pinned cup row is set up as not found with its default
		// contents.
		if (myratecupobj == null)
		{
			myratingcup.foundonserver = false;
			myratingcup.Setup();
		}
		
		inprocess = false;
	}
	
	/// <summary>
	/// Builds the player leaderboards for the personal and friends areas. Positions come from the
	/// "position" field of each entry rather than from the index, and the user's entry is the first
	/// one whose database id matches SAUser.USER_DB_ID.
	/// </summary>
	private void OnGetRatings(ISFSArray ratingarray)
	{
		// Cleared before the loop so a matched entry from an earlier reply does not stop the match
		// in this one.
		myrateobj = null;
		
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
		
		for (int i = 0, sz = ratingarray.Size(); i < sz; ++i)
		{
			ISFSObject data = ratingarray.GetSFSObject(i);
			GameObject go = Instantiate(ratingrowprefab);
			go.transform.parent = scroll.contentContainer.transform;
			go.transform.localPosition = new Vector3(0, i * 110 * -1, 0);
			RatingPlayerRow row = go.GetComponent<RatingPlayerRow>();

			row.posemesh.text = data.GetInt("position").ToString();
			row.rankicon.SetSprite(Title.GetImageName(data.GetLong("rpi")));
			row.flagicon.SetSprite(ServerData.flagInfo[data.GetInt("flag")].name);
			bool isMerc = data.GetBool("i_m");
			int mercLeague = data.GetInt("ml");
			string nickname = data.GetUtfString("nickname").ToUpper();
			string team = data.GetUtfString("squad_name").ToUpper();
			// A non-empty squad name is put in front in brackets, so squad "WOLF" and nickname
			// "ANNA" give "[WOLF] ANNA".
			if (team != string.Empty)
			{
				nickname = "[" + team + "] " + nickname;
			}
			// For mercenaries a coloured tag with a number is put in front of the name; the number
			// is 4 minus the league, so league 1 shows 3. Inline styling is turned on so the
			// colour codes in the tag are read as styling and not shown as text.
			if (isMerc)
			{
				int contrats = 4 - mercLeague;
				row.nickname.inlineStyling = true;
				nickname = "^CE13E2DFF[" + Localization.GetTranslationForWord(Localization.GetWord("MERC_TAG_2")) + contrats.ToString() + "] ^CffffffFF" + nickname;
			}

			row.nickname.text = nickname;

			int avatarid = data.GetInt("avatar_id");
			int goose = data.GetInt("goose");
			// A positive goose value replaces the avatar with the "Goose" sprite; otherwise
			// avatar_id indexes Shop.avatars.
			row.avatar.spriteId = row.avatar.GetSpriteIdByName(goose > 0 ? "Goose" :Shop.avatars[avatarid].name);
			row.rankicon.SetSprite(Title.GetImageName(data.GetLong("rpi")));

			int cup1 = data.GetInt("cup_1");
			int cup3 = data.GetInt("cup_3");
			int cup3count = data.GetInt("cup_3_counter");
			int cup5 = data.GetInt("cup_5");
			GameObject newCup = null;

			// A medal is drawn when the cup_3 counter is positive, and a count of 5 or more
			// switches it to the crest sprite.
			bool drawMedal = cup3count > 0;

            // The cup badge appears when cup_1 is nonzero or cup_3 is negative; with cup_1 = 0 and
            // cup_3 = 2 no badge is shown at all.
            if (cup1 != 0 || cup3 < 0)
            {
                row.cup.gameObject.SetActive(true);
				// A nonzero cup_5 adds a copy of the medal sprite, re-skinned as "Cup_5" and
				// parented to the cup badge. It moves 60 units left when the medal is drawn too,
				// so the two icons do not overlap; goose rows get neither.
				if (cup5 != 0 && goose == 0)
				{
					newCup = (GameObject)Instantiate(row.veteran.gameObject, row.veteran.transform.position, row.veteran.transform.rotation, row.cup.transform);
					newCup.GetComponent<tk2dSprite>().SetSprite("Cup_5");
					if (drawMedal && goose == 0)
					{
						newCup.transform.localPosition = new Vector3(newCup.transform.localPosition.x - 60, newCup.transform.localPosition.y, newCup.transform.localPosition.z);
					}
					newCup.SetActive(true);
				}
				row.veteran.gameObject.SetActive(drawMedal && goose == 0);
				if (cup3count > 0)
				{
					row.veteran.GetComponent<tk2dSprite>().SetSprite(cup3count >= 5 ? "medal_Crest" : "medal_of_epic");
				}
                if (data.GetUtfString("nickname") == "SAMPLEHERO" && cup3 != 0) 
                {
                    row.cupIcon.SetSprite("Cup_3_1");
                    row.cupValue.gameObject.SetActive(false);
                }
                else if (cup3 < 0) 
                {
                    row.cupIcon.SetSprite("Cup_3");
                    row.cupValue.gameObject.SetActive(false);
                }
				else
				{
					row.cupValue.text = "x" + Mathf.Abs(cup1);
					if (cup1 > 0)
					{
						row.cupIcon.color = colorTransparency;
					}
				}
            }
			row.rankpoints.text = data.GetLong("rp").ToString();

			if (i == 0)
			{
				row.isFirstPlace = true;
			}
			
			// The database id arrives as a long and is cast to int for the row.
			row.user_id = (int)data.GetLong("userdbid");
			
			if (data.GetLong("userdbid") == SAUser.USER_DB_ID && myrateobj == null)
			{
				myrowinlistgo = go;
				myrateobj = data;

				myrating.posemesh.text = data.GetInt("position").ToString();
				myrating.rankicon.SetSprite(Title.GetImageName(data.GetLong("rpi")));
				myrating.avatar.spriteId = myrating.avatar.GetSpriteIdByName(goose > 0 ? "Goose" :Shop.avatars[avatarid].name);
				myrating.flagicon.SetSprite(ServerData.flagInfo[data.GetInt("flag")].name);
				myrating.nickname.text = nickname;
				myrating.rankpoints.text = data.GetLong("rp").ToString();

				// The pinned row repeats the badge logic from the list row, but only when it has a
				// cup object assigned.
				if (cup1 != 0 || cup3 < 0)
				{
					if (myrating.cup != null)
					{
						myrating.cup.gameObject.SetActive(true);
						if (cup5 != 0 && goose == 0)
						{
							newCup = (GameObject)Instantiate(myrating.veteran.gameObject, myrating.veteran.transform.position, myrating.veteran.transform.rotation, myrating.cup.transform);
							newCup.GetComponent<tk2dSprite>().SetSprite("Cup_5");
							if (drawMedal && goose == 0)
							{
								newCup.transform.localPosition = new Vector3(newCup.transform.localPosition.x - 60, newCup.transform.localPosition.y, newCup.transform.localPosition.z);
							}
							newCup.SetActive(true);
						}
						myrating.veteran.gameObject.SetActive(drawMedal && goose == 0);
						if (cup3count > 0)
						{
							myrating.veteran.GetComponent<tk2dSprite>().SetSprite(cup3count >= 5 ? "medal_Crest" : "medal_of_epic");
						}
						if (row.user_id == 112908)
						{
							myrating.cupIcon.SetSprite("Cup_3_1");
							myrating.cupValue.gameObject.SetActive(false);
						}
						else if (cup3 < 0) 
						{
							myrating.cupIcon.SetSprite("Cup_3");
							myrating.cupValue.gameObject.SetActive(false);
						}
						else
						{
							myrating.cupValue.text = "x" + Mathf.Abs(cup1);
							if (cup1 > 0)
							{
								myrating.cupIcon.color = colorTransparency;
							}
						}
					}
				}

				row.ismyself = true;
			}
			
			// Index 100 is removed from the list, and the final entry once the own entry has been
			// matched. The pinned row has already copied its data by this point, so it is unaffected.
			if (i == 100 || (i == sz - 1 && myrateobj != null))
			{
				Destroy(go);
			}
			
			if ((row != null))
			{
				row.Setup();
			}
		}

		scroll.ContentLength = scroll.MeasureContentLength() + 112.2f;
		
		// When the user is not in the list, the pinned row shows zeros, and it is hidden in the
		// week area when the user's first cup is nonzero and in weekRoyal when it is zero.
		if (myrateobj == null)
		{
			myrating.foundonserver = false;
			myrating.Setup();
			myrating.posemesh.text = "0";
			myrating.rankpoints.text = "0";
			if ((type == Type.personal && area == Areas.week && SAUser.cups[0] != 0)
				|| (type == Type.personal && area == Areas.weekRoyal && SAUser.cups[0] == 0))
			{
				myrating.gameObject.SetActive(false);
			}
		}

		if (type == Type.personal && area == Areas.week)
		{
			cupOneText.text = ServerData.CUP_1_COUNT.ToString();
		}

		// The royal week header shows the elite count of the third cup once the user holds a third
		// cup, and the normal count otherwise.
		if (type == Type.personal && area == Areas.weekRoyal)
		{
			if (SAUser.cups[2] == 0)
			{
				cupThreeText.text = ServerData.CUP_3_COUNT.ToString();
			}
			else
			{
				cupThreeText.text = ServerData.CUP_3_ELITE_COUNT.ToString();
			}
			cupOneEliteText.text = ServerData.CUP_1_ELITE_COUNT.ToString();
		}

		inprocess = false;
	}

	/// <summary>
	/// Builds one mercenary league list. The position is the index plus one, and the right column
	/// shows the average time per completed contract in place of rank points.
	/// </summary>
	private void OnGetMercenaryRatings(ISFSArray ratingarray)
	{
		// All mercenary areas share OnGetMercRatings, so hidden instances return here without
		// building rows.
		if (!gameObject.active)
		{
			return;
		}

		myrateobj = null;
		
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
		
		for (int i = 0, sz = ratingarray.Size(); i < sz; ++i)
		{
			ISFSObject data = ratingarray.GetSFSObject(i);
			GameObject go = Instantiate(ratingrowprefab);
			go.transform.parent = scroll.contentContainer.transform;
			go.transform.localPosition = new Vector3(0, i * 110 * -1, 0);
			RatingPlayerRow row = go.GetComponent<RatingPlayerRow>();

			int pos = i + 1;
			row.posemesh.text = pos.ToString();
			row.rankicon.SetSprite(Title.GetImageName(data.GetLong("rp")));
			row.flagicon.SetSprite(ServerData.flagInfo[data.GetInt("flag_id")].name);
			string nickname = data.GetUtfString("name").ToUpper();
			string team = data.GetUtfString("squad_name").ToUpper();
			if (team != string.Empty)
			{
				nickname = "[" + team + "] " + nickname;
			}
			bool isMercUser = data.GetBool("is_active");
			if (isMercUser)
			{
				int contrats = 4 - data.GetInt("league");
				row.nickname.inlineStyling = true;
				nickname = "^CE13E2DFF[" + Localization.GetTranslationForWord(Localization.GetWord("MERC_TAG_2")) + contrats.ToString() + "] ^CffffffFF" + nickname;
			}
			row.nickname.text = nickname;
			int avatarid = data.GetInt("avatar_id");
			int goose = data.GetInt("goose");
			row.avatar.spriteId = row.avatar.GetSpriteIdByName(goose > 0 ? "Goose" :Shop.avatars[avatarid].name);
			row.contracts.gameObject.SetActive(true);
			// Shows completed contracts against the league limit, for example "3/5"; the league
			// value must be a valid index into ServerData.merc_leagues.
			row.contracts.text = data.GetInt("week_contracts_completed").ToString() + "/" + ServerData.merc_leagues[data.GetInt("league")].max_contracts;
			
			int h = 0;
			int m = 0;
			int s = 0;
			float t = 0f;
			// Divides total contract time by completed contracts and reads the result t as
			// minutes: t = 125.5 gives h = 2, m = 5, s = round(0.5 * 60) = 30, shown as
			// "02:05:30". With zero completed the division is skipped and the text is "---".
			if (data.GetInt("week_contracts_completed") != 0)
			{
				t = (float)data.GetInt("week_contracts_time") / (float)data.GetInt("week_contracts_completed");
				h = (int)(t / 60f);
				m = (int)(t%60f);
				s = Mathf.RoundToInt(t%1f*60f);		
			}
			// Any average under one minute also gives h = 0 and m = 0 and so shows "---".
			if (h == 0 && m == 0)
			{
				row.rankpoints.text = "---";
			}
			else
			{
				row.rankpoints.text = string.Format("{0:00}",h) + ":" + string.Format("{0:00}",m) + ":" + string.Format("{0:00}",s);
			}

			if (i == 0)
			{
				row.isFirstPlace = true;
			}
			
			row.user_id = data.GetInt("user_id");
			
			// The user's own entry is only looked for, and the 101st row only removed, while the
			// user is a mercenary or has an active contract; otherwise every row stays and the
			// pinned row is hidden below.
			if (ServerData.IsMercenary() || ServerData.HasActiveContract())
			{
				if (row.user_id == SAUser.USER_DB_ID && myrateobj == null)
				{
					myrowinlistgo = go;
					myrateobj = data;
					
					myrating.posemesh.text = pos.ToString();
					myrating.rankicon.SetSprite(Title.GetImageName(data.GetLong("rp")));
					myrating.avatar.spriteId = myrating.avatar.GetSpriteIdByName(goose > 0 ? "Goose" :Shop.avatars[avatarid].name);
					myrating.flagicon.SetSprite(ServerData.flagInfo[data.GetInt("flag_id")].name);
					myrating.nickname.text = nickname;
					myrating.contracts.text = row.contracts.text;
					myrating.rankpoints.text = row.rankpoints.text;

					row.ismyself = true;
				}
				
				if (i == 100)
				{
					Destroy(go);
				}
			}
			
			if ((row != null))
			{
				row.Setup();

				// Players who have reached the league's contract limit get their name faded to
				// alpha 77/255.
				if (data.GetInt("week_contracts_completed") >= ServerData.merc_leagues[data.GetInt("league")].max_contracts)
				{
					Color greyColor = new Color(1f, 1f, 1f, 77.0f / 255.0f);
					row.nickname.color = greyColor;
				}
			}
		}
		
		scroll.ContentLength = scroll.MeasureContentLength() + 112.2f;
		
		if (myrateobj == null)
		{
			myrating.gameObject.SetActive(false);
		}

		inprocess = false;
	}

	/// <summary>
	/// Builds the top mercenary list, which has the same layout as a league list, except that the
	/// contracts column shows only the completed count and inactive mercenaries have their name
	/// faded.
	/// </summary>
	private void OnGetTopMercRatings(ISFSArray ratingarray)
	{
		if (!gameObject.active)
		{
			return;
		}
		
		myrateobj = null;
		
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
		
		for (int i = 0, sz = ratingarray.Size(); i < sz; ++i)
		{
			ISFSObject data = ratingarray.GetSFSObject(i);
			GameObject go = Instantiate(ratingrowprefab);
			go.transform.parent = scroll.contentContainer.transform;
			go.transform.localPosition = new Vector3(0, i * 110 * -1, 0);
			RatingPlayerRow row = go.GetComponent<RatingPlayerRow>();

			int pos = i + 1;
			row.posemesh.text = pos.ToString();
			row.rankicon.SetSprite(Title.GetImageName(data.GetLong("rp")));
			row.flagicon.SetSprite(ServerData.flagInfo[data.GetInt("flag_id")].name);
			int avatarid = data.GetInt("avatar_id");
			int goose = data.GetInt("goose");
			row.avatar.spriteId = row.avatar.GetSpriteIdByName(goose > 0 ? "Goose" :Shop.avatars[avatarid].name);
			string nickname = data.GetUtfString("name").ToUpper();
			string team = data.GetUtfString("squad_name").ToUpper();
			if (team != string.Empty)
			{
				nickname = "[" + team + "] " + nickname;
			}
			bool isMercUser = data.GetBool("is_active");
			if (isMercUser)
			{
				int contrats = 4 - data.GetInt("league");
				row.nickname.inlineStyling = true;
				nickname = "^CE13E2DFF[" + Localization.GetTranslationForWord(Localization.GetWord("MERC_TAG_2")) + contrats.ToString() + "] ^CffffffFF" + nickname;
			}
			row.nickname.text = nickname;
			row.contracts.gameObject.SetActive(true);
			row.contracts.text = data.GetInt("week_contracts_completed").ToString();
			int h = 0;
			int m = 0;
			int s = 0;
			float t = 0f;
			if (data.GetInt("week_contracts_completed") != 0)
			{
				t = (float)data.GetInt("week_contracts_time") / (float)data.GetInt("week_contracts_completed");
				h = (int)(t / 60f);
				m = (int)(t%60f);
				s = Mathf.RoundToInt(t%1f*60f);		
			}
			if (h == 0 && m == 0)
			{
				row.rankpoints.text = "---";
			}
			else
			{
				row.rankpoints.text = string.Format("{0:00}",h) + ":" + string.Format("{0:00}",m) + ":" + string.Format("{0:00}",s);
			}

			if (i == 0)
			{
				row.isFirstPlace = true;
			}
			
			row.user_id = data.GetInt("user_id");
			
			if (ServerData.IsMercenary() || ServerData.HasActiveContract())
			{
				if (row.user_id == SAUser.USER_DB_ID && myrateobj == null)
				{
					myrowinlistgo = go;
					myrateobj = data;
					
					myrating.posemesh.text = pos.ToString();
					myrating.rankicon.SetSprite(Title.GetImageName(data.GetLong("rp")));
					myrating.avatar.spriteId = myrating.avatar.GetSpriteIdByName(goose > 0 ? "Goose" :Shop.avatars[avatarid].name);
					myrating.flagicon.SetSprite(ServerData.flagInfo[data.GetInt("flag_id")].name);
					myrating.nickname.text = nickname;
					myrating.contracts.text = row.contracts.text;
					myrating.rankpoints.text = row.rankpoints.text;

					row.ismyself = true;
				}
				
				if (i == 100)
				{
					Destroy(go);
				}
			}
			
			if ((row != null))
			{
				row.Setup();

				if (!isMercUser)
				{
					Color greyColor = new Color(1f, 1f, 1f, 77.0f / 255.0f);
					row.nickname.color = greyColor;
				}
			}
		}
		
		scroll.ContentLength = scroll.MeasureContentLength() + 112.2f;
		
		if (myrateobj == null)
		{
			myrating.gameObject.SetActive(false);
		}

		// The cup header count for this list is updated after the rows are built.
		if (type == Type.mercenary && area == Areas.mercTop100)
		{
			cupFiveText.text = ServerData.CUP_5_COUNT.ToString();
		}
		
		inprocess = false;
	}

	/// <summary>
	/// Cleared by OnEnable; Update calls On while it is false, so a freshly enabled screen loads on
	/// its first frame.
	/// </summary>
	bool on;

	void OnEnable()
	{
		on = false;
	}

	/// <summary>
	/// Time of the last request in Unix milliseconds, used for the one-minute cache in On; Update
	/// sets it to 0 to force a reload.
	/// </summary>
	long lastTimeOn;

	/// <summary>
	/// Marks the screen as loaded and either reuses the current rows or starts a new request. A
	/// call within 60000 ms of the last request keeps the existing list; for example, a request 30
	/// s ago means no new request. The myMercs area still rebuilds its rows from the local contract
	/// cache.
	/// </summary>
	public void On()
	{
		on = true;
		long now = Util.GetUTCUnixTimeMSecs();

		if (lastTimeOn > now - 60000L)			// a minute for cached request
		{	
			loadinggo.SetActive(false);
			contentgo.SetActive(true);
			if (type == Type.mercenary && area == Areas.myMercs)
			{
				Reset();
				GetMyMercCache();
			}
			return;
		}
		// The timestamp is recorded before the request is sent, so a failed or slow reply still
		// counts toward the one-minute window.
		lastTimeOn = now;
		Reset();
		
		// The flag area uses its own coroutine and request; every other area goes through
		// GetRating.
		if (area != Areas.flag)
		{
			StartCoroutine(GetRating());
		}
		else
		{
			StartCoroutine(CupGetRatings());
		}
	}

	void OnDisable()
	{
		if (area != Areas.flag)
		{
			StopCoroutine("GetRating");
		}
		else
		{
			StopCoroutine("CupGetRatings");
		}
		// Clearing the guard here lets the next On send a request even if the reply to the last
		// one never arrived.
		inprocess = false;
	}

	/// <summary>
	/// Shows the spinner, waits half a second, then asks the server for the flag cup list;
	/// OnCupGetRatings handles the reply and clears inprocess.
	/// </summary>
	IEnumerator CupGetRatings()
	{
		if (!inprocess)
		{
			inprocess = true;
			
			loadinggo.SetActive(true);
			contentgo.SetActive(false);

			yield return new WaitForSeconds(0.5f);

			if (area == Areas.flag)
			{
				SocketServerLink.Instance.CupGetRatings();
			}
		}
	}

	/// <summary>
	/// Rebuilds the user's own mercenary rows from the locally held contracts without a server
	/// round trip; OnGetMercenaryContracts clears inprocess when it finishes.
	/// </summary>
	void GetMyMercCache()
	{
		if (!inprocess)
		{
			inprocess = true;
			
			loadinggo.SetActive(true);
			contentgo.SetActive(false);

			OnGetMercenaryContracts(Contracts.GetContracts());
		}
	}
	
	/// <summary>
	/// Shows the spinner, waits half a second, then sends the request for the current type and
	/// area, together with an analytics screen name for most areas. The reply reaches the handler
	/// subscribed in Start, which clears inprocess. A type and area pair with no case sends nothing
	/// and leaves inprocess set until the object is disabled.
	/// </summary>
	IEnumerator GetRating()
	{
		if (!inprocess)
		{
			inprocess = true;
			
			loadinggo.SetActive(true);
			contentgo.SetActive(false);

			yield return new WaitForSeconds(0.5f);

			if (type == Type.personal)
			{
				switch (area)
				{
				case Areas.week:
					GA.LogScreen("Ratings Personal Week");
					SocketServerLink.Instance.GetRatings(2);
					break;
				case Areas.alltime:
					GA.LogScreen("Ratings Personal All Time");
					SocketServerLink.Instance.GetRatings(3);
					break;
				case Areas.league:
					GA.LogScreen("Ratings Personal League");
					SocketServerLink.Instance.GetRatings(4);
					break;
				case Areas.region:
					GA.LogScreen("Ratings Personal Region");
					SocketServerLink.Instance.GetRatings(5);
					break;
				case Areas.weekRoyal:
					GA.LogScreen("Ratings Personal Royal");
					SocketServerLink.Instance.GetRatings(6);
					break;
				}
			}
			
			if (type == Type.friends)
			{
				switch (area)
				{
				case Areas.week:
					GA.LogScreen("Ratings Friends Week");
					SocketServerLink.Instance.FriendsGetRatings(2);
					break;
				case Areas.alltime:
					GA.LogScreen("Ratings Friends All Time");
					SocketServerLink.Instance.FriendsGetRatings(3);
					break;
				}
			}
			
			if (type == Type.squad)
			{
				switch (area)
				{
				case Areas.week:
					GA.LogScreen("Ratings Squad Week");
					SocketServerLink.Instance.SquadGetRatings(2);
					break;
				case Areas.alltime:
					GA.LogScreen("Ratings Squad All Time");
					SocketServerLink.Instance.SquadGetRatings(3);
					break;
				case Areas.find:
					GA.LogScreen("Ratings Find Squad");
					SocketServerLink.Instance.SquadSearch(searchtext.Text, true);
					break;
				case Areas.findOpen:
					GA.LogScreen("Ratings Find Open Squad");
					SocketServerLink.Instance.SquadSearch(searchtext.Text, false);
					break;
				case Areas.weekRoyal:
					GA.LogScreen("Ratings Squad Royal");
					SocketServerLink.Instance.SquadGetRatings(4);
					break;
				case Areas.tournament:
					GA.LogScreen("Ratings Squad Tournament");
					SocketServerLink.Instance.SquadGetRatings(5);
					break;
				}
			}

			if (type == Type.mercenary)
			{
				switch (area)
				{
				case Areas.mercLeague1:
					// League areas 1 to 4 map to arguments 0 to 3, and the top list uses -1.
					SocketServerLink.Instance.MercGetRating(0);
					break;
				case Areas.mercLeague2:
					SocketServerLink.Instance.MercGetRating(1);
					break;
				case Areas.mercLeague3:
					SocketServerLink.Instance.MercGetRating(2);
					break;
				case Areas.mercLeague4:
					SocketServerLink.Instance.MercGetRating(3);
					break;
				case Areas.mercTop100:
					SocketServerLink.Instance.MercGetRating(-1);
					break;
				case Areas.myMercs:
					SocketServerLink.Instance.MercGetMercs();
					break;
				case Areas.contracts:
					SocketServerLink.Instance.MercGetContracts();
					break;
				}
			}
		}
	}

	void Update()
	{
		// Turns the loading spinner at angle degrees per second around the z axis.
		spiner.Rotate(new Vector3(0, 0, angle*Time.deltaTime));

		// While the user's own row is in the list, the matching pinned row is hidden when that row
		// is above y = -530 in world space and shown when it is below, so the user's entry is not
		// shown twice. Squad type uses the squad row, the flag area uses the cup row and all
		// others use the player row.
		if (myrateobj != null || myratecupobj != null || myratesquadobj != null)
		{
			if (myrowinlistgo != null)
			{
				if (myrowinlistgo.transform.position.y > -530)
				{
					if (type == Type.squad)
					{
						myratingsquad.gameObject.SetActive(false);
					}
					else if (area != Areas.flag)
					{
						myrating.gameObject.SetActive(false);
					}
					else
					{
						myratingcup.gameObject.SetActive(false);
					}
				}
				else
				{
					if (type == Type.squad)
					{
						myratingsquad.gameObject.SetActive(true);
					}
					else if (area != Areas.flag)
					{
						myrating.gameObject.SetActive(true);
					}
					else
					{
						myratingcup.gameObject.SetActive(true);
					}
				}
			}
		}

		// A change to the friends list after the last request clears the cache and the loaded
		// flag, so On sends a fresh request on this same frame.
		if (type == Type.friends && SAUser.friends_updated > lastTimeOn)
		{
			lastTimeOn = 0;
			on = false;
		}

		if (!on)
		{
			On();
		}
	}

	/// <summary>
	/// Removes exactly the handler that Start added for this type and area, so the socket link
	/// holds no reference to a destroyed component.
	/// </summary>
	void OnDestroy()
	{
		if (type == Type.personal)
		{
			switch (area)
			{
			case Areas.week:
				SocketServerLink.Instance.OnGetWeekRatings -= OnGetRatings;
				break;
			case Areas.alltime:
				SocketServerLink.Instance.OnGetAllTimeRatings -= OnGetRatings;
				break;
			case Areas.league:
				SocketServerLink.Instance.OnGetLeagueRatings -= OnGetRatings;
				break;
			case Areas.region:
				SocketServerLink.Instance.OnGetRegionRatings -= OnGetRatings;
				break;
			case Areas.flag:
				SocketServerLink.Instance.OnGetCupRatings -= OnCupGetRatings;
				break;
			case Areas.weekRoyal:
				SocketServerLink.Instance.OnGetChampionRatings -= OnGetRatings;
				break;
			}
		}

		if (type == Type.friends)
		{
			switch (area)
			{
			case Areas.week:
				SocketServerLink.Instance.OnGetFriendsWeekRatings -= OnGetRatings;
				break;
			case Areas.alltime:
				SocketServerLink.Instance.OnGetFriendsAllTimeRatings -= OnGetRatings;
				break;
			}
		}

		if (type == Type.squad)
		{
			switch (area)
			{
			case Areas.week:
				SocketServerLink.Instance.OnSquadRatingsWeek -= OnGetRatingsSquad;
				break;
			case Areas.alltime:
				SocketServerLink.Instance.OnSquadRatingsAllTime -= OnGetRatingsSquad;
				break;
			case Areas.find:
				SocketServerLink.Instance.OnSquadSearchOk -= OnSquadSearch;
				break;
			case Areas.findOpen:
				SocketServerLink.Instance.OnSquadSearchOk -= OnSquadSearch;
				break;
			case Areas.weekRoyal:
				SocketServerLink.Instance.OnSquadRatingsChampion -= OnGetRatingsSquad;
				break;
			case Areas.tournament:
				SocketServerLink.Instance.OnSquadRatingsTournament -= OnGetRatingsSquad;
				break;
			}
		}

		if (type == Type.mercenary)
		{
			switch (area)
			{
			case Areas.mercLeague1:
				SocketServerLink.Instance.OnGetMercRatings -= OnGetMercenaryRatings;
				break;
			case Areas.mercLeague2:
				SocketServerLink.Instance.OnGetMercRatings -= OnGetMercenaryRatings;
				break;
			case Areas.mercLeague3:
				SocketServerLink.Instance.OnGetMercRatings -= OnGetMercenaryRatings;
				break;
			case Areas.mercLeague4:
				SocketServerLink.Instance.OnGetMercRatings -= OnGetMercenaryRatings;
				break;
			case Areas.mercTop100:
				SocketServerLink.Instance.OnGetMercRatings -= OnGetTopMercRatings;
				break;
			case Areas.myMercs:
				SocketServerLink.Instance.OnGetMyMercs -= OnGetMercenaryContracts;
				break;
			case Areas.contracts:
				SocketServerLink.Instance.OnGetMercsContracts -= OnGetMercenaryContracts;
				break;
			}
		}
	}

	/// <summary>
	/// Builds contract rows for the myMercs and contracts areas, and for the local cache. The
	/// user's own entry is never matched here, so the pinned row is always hidden at the end.
	/// </summary>
	private void OnGetMercenaryContracts(System.Collections.ObjectModel.ReadOnlyCollection<Contract> contracts)
	{
		myrateobj = null;
		
		loadinggo.SetActive(false);
		contentgo.SetActive(true);
		
		for (int i = 0, sz = contracts.Count; i < sz; ++i)
		{
			Contract contract = contracts[i];
			GameObject go = Instantiate(ratingrowprefab);
			go.transform.parent = scroll.contentContainer.transform;
			go.transform.localPosition = new Vector3(0, i * 110 * -1, 0);
			RatingPlayerRow row = go.GetComponent<RatingPlayerRow>();

			row.statusIсon.gameObject.SetActive(true);
			row.rankpoints.text = string.Empty;
			// The status icon has four colour states: a negative result, a result of 0, a result
			// of 1, and any larger result.
			if (contract.result < 0)
			{
				row.statusIсon.color = new Color(225f/255f, 62f/255f, 45f/255f);
			}
			else if (contract.result == 0)
			{
				row.statusIсon.color = new Color(74f/255f, 196f/255f, 0f);
			}
			else if (contract.result == 1)
			{
				row.statusIсon.color = Color.gray;
			}
			else
			{
				row.statusIсon.color = new Color(254f/255f, 179f/255f, 0f);
			}
			row.posemesh.color = Color.gray;
			// The contract start is Unix seconds: it is added to the 1970 UTC epoch, converted to
			// local time and formatted as day, month and time in the culture of the current
			// language, then upper-cased.
			System.DateTime startTime = new System.DateTime(1970,1,1,0,0,0,0,System.DateTimeKind.Utc);
			startTime = startTime.AddSeconds(contract.start).ToLocalTime();
			row.posemesh.text = string.Format(System.Globalization.CultureInfo.CreateSpecificCulture(Localization.currentLanguage.ToString()), "{0:dd MMM HH:mm}", startTime).ToUpper();
			int cost = 0;
			int pay = contract.cost * (100 + contract.commission) / 100;
			// goal is used as a divisor; a zero goal makes progress infinite or NaN rather than
			// throwing, since the division is in float.
			float progress = (float)contract.progress / (float)contract.goal;
			string nickname = contract.employer_name.ToUpper();
			// A mercenary, or a user with an active contract, sees the payment column; anyone else
			// sees a progress bar and the contract ids the row needs.
			if (ServerData.IsMercenary() || ServerData.HasActiveContract())
			{
				row.cost.gameObject.SetActive(true);
				// For result -1 the cost shown is scaled by progress and truncated: cost 200 at 30
				// of 60 points shows 100. Any other result shows the full cost.
				if (contract.result == -1)
				{
					cost = (int)(progress * contract.cost);
				}
				else
				{
					cost = contract.cost;
				}
				row.costValue.text = cost.ToString();
				// Finished contracts with an end time show their duration in seconds split into
				// hours, minutes and seconds: 3725 s gives "01:02:05". A duration under one minute
				// shows "---".
				if (contract.result != 0 && contract.end != 0)
				{
					int h = 0;
					int m = 0;
					int s = 0;
					h = (contract.end - contract.start) / 60 / 60;
					m = (contract.end - contract.start) / 60 % 60;
					s = (contract.end - contract.start) % 60;
					if (h == 0 && m == 0)
					{
						row.contractWorkTime = "---";
					}
					else
					{
						row.contractWorkTime = string.Format("{0:00}",h) + ":" + string.Format("{0:00}",m) + ":" + string.Format("{0:00}",s);
					}
					row.timeBtn.gameObject.SetActive(true);
				}
			}
			else
			{
				row.progress.gameObject.SetActive(true);
				float value = row.progressBar.dimensions.x;
				// Progress between 0.98 and 1 is capped at 0.98, so only a fully met goal fills
				// the bar; with a bar 300 wide, progress 0.99 gives width 294.
				if (progress > 0.98f && progress < 1f)
				{
					progress = 0.98f;
				}
				row.progressBar.dimensions = new Vector2(value * progress, row.progressBar.dimensions.y);
				row.points_progress = contract.progress;
				row.points_goal = contract.goal;
				row.contract_id = contract.id;
				row.contract_merc_id = contract.merc_id;
				row.cup_option = contract.squad_cup;
			}
			if (contract.squad_cup)
			{
				row.cup.SetActive(true);
				row.cupValue.text = string.Empty;
				row.cupIcon.SetSprite("Cup_2");
			}
			row.rankicon.SetSprite(Title.GetImageName(contract.employer_rankpoints));
			row.flagicon.SetSprite(ServerData.flagInfo[contract.employer_flag_id].name);
			row.nickname.text = nickname;
			row.swap_name = nickname;
			int avatarid = contract.employer_avatar_id;
			int goose = contract.employer_goose;
			row.avatar.spriteId = row.avatar.GetSpriteIdByName(goose > 0 ? "Goose" :Shop.avatars[avatarid].name);
			
			// The row's user id is the employer for a mercenary viewer and the mercenary for
			// anyone else, matching the person named in the row from that viewer's side.
			if (ServerData.IsMercenary() || ServerData.HasActiveContract())
			{
				row.user_id = contract.employer_id;
			}
			else
			{
				row.user_id = contract.merc_id;
			}
			// Result -2 replaces the cost or progress with a faded cancelled label and hides the
			// contracts count and cost icon, whatever was set above.
			if (contract.result == -2)
			{
				row.contracts.gameObject.SetActive(false);
				row.cost.gameObject.SetActive(true);
				row.progress.gameObject.SetActive(false);
				row.costValue.text = Localization.GetTranslationForWord(Localization.GetWord("MERC_CONTRACT_CANCEL"));
				row.costValue.color = new Color(1, 1, 1, 77.0f / 255.0f);
				row.costIcon.gameObject.SetActive(false);
			}
			if ((row != null))
			{
				row.Setup();
			}
		}
		
		scroll.ContentLength = scroll.MeasureContentLength() + 112.2f;
		
		if (myrateobj == null)
		{
			myrating.gameObject.SetActive(false);
		}
		
		inprocess = false;
	}
}
