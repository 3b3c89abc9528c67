using UnityEngine;

/// <summary>
/// A row of the player rating and contract lists, also the pinned row with the player's own place.
/// MenuRatingPersonal fills the fields, then Setup applies the row's state.
/// </summary>
public class RatingPlayerRow : MonoBehaviour
{
	public tk2dTextMesh posemesh;
	public tk2dTextMesh nickname;
	public tk2dTextMesh rankpoints;
	public tk2dTextMesh cupValue;
	public tk2dTextMesh contracts;
	public tk2dTextMesh costValue;

	public tk2dSprite rankicon;
	public tk2dSprite flagicon;
	public tk2dSprite avatar;
	public tk2dSprite cupIcon;
	public tk2dSprite statusIсon;
	public tk2dSprite veteran;

	public GameObject cup;
	public GameObject cost;
	public GameObject costIcon;
	public GameObject progress;
	public GameObject timeBtn;
	public tk2dSlicedSprite progressBar;

	public Color firstPlaceColor = new Color(1f, 180f / 255f, 0f);
	public Color myselfColor = new Color(74f / 255f, 196f / 255f, 0f);

	public bool isFirstPlace = false;
	public bool ismyself = false;
	public bool foundonserver = true;
	public bool cup_option = false;

	public int user_id;
	// Contract rows: points done and needed, the contract and its mercenary.
	public int points_progress;
	public int points_goal;
	public int contract_id;
	public int contract_merc_id;
	// Contract rows: the time worked and the name; holding the time or progress button shows the
	// time or the points in place of the name.
	public string contractWorkTime;
	public string swap_name;

	bool buttonsHooked;

	public void Setup()
	{
		// Not in the server's list: the pinned row shows the player's own data.
		if (!foundonserver)
		{
			posemesh.text = Localization.GetTranslationForWord(Localization.GetWord("RATING_NOTFOUND"));
			posemesh.maxChars = posemesh.text.Length;
			posemesh.Commit();
			nickname.text = SAUser.GetFullName("");
			rankpoints.text = Rankpoints.Value.ToString();
			if (SAUser.flag_id >= 0 && SAUser.flag_id < ServerData.flagInfo.Length)
			{
				flagicon.SetSprite(ServerData.flagInfo[SAUser.flag_id].name);
			}
		}

		if (isFirstPlace || ismyself)
		{
			Color highlight = ismyself ? myselfColor : firstPlaceColor;
			posemesh.color = highlight;
			nickname.color = highlight;
			rankpoints.color = highlight;
		}

		if (cup_option)
		{
			cup.SetActive(true);
		}

		HookButtons();
	}

	void HookButtons()
	{
		if (buttonsHooked)
		{
			return;
		}
		buttonsHooked = true;
		tk2dUIItem timeItem = timeBtn != null ? timeBtn.GetComponent<tk2dUIItem>() : null;
		if (timeItem != null)
		{
			timeItem.OnDown += () => { nickname.text = contractWorkTime; };
			timeItem.OnRelease += RestoreName;
		}
		tk2dUIItem progressItem = progress != null ? progress.GetComponent<tk2dUIItem>() : null;
		if (progressItem != null)
		{
			progressItem.OnDown += () => { nickname.text = points_progress + "/" + points_goal; };
			progressItem.OnRelease += RestoreName;
		}
	}

	void RestoreName()
	{
		nickname.text = swap_name;
	}
}
