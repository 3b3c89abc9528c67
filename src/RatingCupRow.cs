/*
 * Draws one row of a rating table: position, flag, name and rank points, sized to the GUI camera's
 * width. Setup applies first-place colors and, when the player was not found on the server, fills
 * the row from the local user's own data. OnEnable lays the row out and resizes its backgrounds.
 * The row subscribes to Localization.OnRefresh in Start and unsubscribes in OnDestroy, so the
 * not-found text follows language changes.
 */
using UnityEngine;

public class RatingCupRow : MonoBehaviour {
    public tk2dTextMesh posemesh;
    public tk2dSprite flagicon;
    public tk2dTextMesh flagname;
    public tk2dTextMesh rankpoints;

    /// <summary>
    /// False makes Setup and OnRefreshLocalization show the not-found text and the local user's own
    /// name, points and flag.
    /// </summary>
    public bool foundonserver = true;
    public bool isFirstPlace = false;
    public Color goodcolor;

    public GameObject fill;

    public int user_id;

    public GameObject cup1;
    public tk2dSprite cup1Icon;
    public tk2dTextMesh cup1Value;

    public GameObject cup2;
    public tk2dSprite cup2Icon;
    public tk2dTextMesh cup2Value;

    public tk2dSlicedSprite border;
    public float borderX = 0.0f;
    public Transform playerData;
    public GameObject BlackBG;

    public bool ismyself = false;
    
    tk2dCamera guicamera;

    void Start()
    {
        Localization.OnRefresh += OnRefreshLocalization;
    }

    public void Setup()
    {
        guicamera = tk2dCamera.Instance;
        // Half the row width is the screen's right extent minus 272. For xMax 480, borderX is 208
        // and the border is 416 wide.
        borderX = guicamera.ScreenExtents.xMax - 272.0f;
        border.dimensions = new Vector2((borderX) * 2, border.dimensions.y);
        if (isFirstPlace)
        {
            flagname.color = goodcolor;
            rankpoints.color = goodcolor;
            posemesh.color = goodcolor;
        }

        if (!foundonserver)
        {
            posemesh.text = Localization.GetTranslationForWord(Localization.GetWord("RATING_NOTFOUND"));
            // maxChars is raised to the text's length before Commit, so the whole translated
            // string fits in the mesh.
            posemesh.maxChars = posemesh.text.Length;
            posemesh.Commit();

            flagname.text = SAUser.GetFullName("");
            rankpoints.text = Rankpoints.Value.ToString();
            flagicon.SetSprite(ServerData.flagInfo[SAUser.flag_id].name);
        }

        if (ismyself)
        {
            fill.SetActive(true);
        }
    }

    void OnEnable()
    {
        guicamera = tk2dCamera.Instance;

        borderX = guicamera.ScreenExtents.xMax - 272.0f;

        // Rank points sit 65 units inside the right edge and the player data 65 inside the left:
        // ±143 for borderX 208.
        rankpoints.transform.localPosition = new Vector3(((borderX) - 65.0f), rankpoints.transform.localPosition.y, rankpoints.transform.localPosition.z);
        playerData.localPosition = new Vector3(-(borderX) + 65.0f, playerData.localPosition.y, playerData.localPosition.z);

        border.dimensions = new Vector2((borderX) * 2, border.dimensions.y);

        // A row already showing fill also gets the black background, so the two are always turned
        // on together.
        if (ismyself || fill.activeInHierarchy)
        {
            BlackBG.SetActive(true);
            fill.SetActive(true);
        }

        BlackBG.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2((borderX) * 2, BlackBG.GetComponent<tk2dSlicedSprite>().dimensions.y);
        fill.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2((borderX) * 2, fill.GetComponent<tk2dSlicedSprite>().dimensions.y);
    }

    public void OnRefreshLocalization()
    {
        if (!foundonserver)
        {
            posemesh.text = Localization.GetTranslationForWord(Localization.GetWord("RATING_NOTFOUND"));
            posemesh.maxChars = posemesh.text.Length;
            posemesh.Commit();
        }
    }

    void OnDestroy()
    {
        // Unsubscribing stops the static event from calling into this row after it is destroyed.
        Localization.OnRefresh -= OnRefreshLocalization;
    }
}
