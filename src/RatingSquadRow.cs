using UnityEngine;

/// <summary>
/// A row of the squad rating and search lists, also the pinned row with the player's squad.
/// MenuRatingPersonal fills the fields, then Setup applies the row's state.
/// </summary>
public class RatingSquadRow : MonoBehaviour
{
	public tk2dTextMesh posemesh;
	public tk2dTextMesh squadName;
	public tk2dTextMesh wins;
	public tk2dTextMesh members;
	public tk2dTextMesh rank;
	public tk2dTextMesh cupValue;
	public tk2dTextMesh squadStatus;

	public tk2dSprite squadIcon;
	public tk2dSprite cupIcon;
	public tk2dSprite membersIcon;
	public tk2dSprite rankIcon;

	public GameObject cup;

	public Color firstPlaceColor = new Color(1f, 180f / 255f, 0f);
	public Color myselfColor = new Color(74f / 255f, 196f / 255f, 0f);

	public int squad_id;
	public bool isFirstPlace = false;
	public bool ismyself = false;
	public bool foundonserver = true;

	public void Setup()
	{
		// Not in the server's list: the pinned row shows the player's own squad.
		if (!foundonserver)
		{
			posemesh.text = Localization.GetTranslationForWord(Localization.GetWord("RATING_NOTFOUND"));
			posemesh.maxChars = posemesh.text.Length;
			posemesh.Commit();
			Squad squad = SAUser.squad;
			if (squad != null)
			{
				squad_id = squad.id;
				squadName.text = squad.name;
				wins.text = squad.wins.ToString();
				members.text = squad.members.Count + "/" + squad.max_members;
				rank.text = squad.rankpoints.ToString();
				if (squad.emblem_id >= 0 && squad.emblem_id < Shop.emblems.Count)
				{
					squadIcon.spriteId = squadIcon.GetSpriteIdByName(Shop.emblems[squad.emblem_id].name);
				}
			}
		}

		if (isFirstPlace || ismyself)
		{
			Color highlight = ismyself ? myselfColor : firstPlaceColor;
			posemesh.color = highlight;
			squadName.color = highlight;
			rank.color = highlight;
		}
	}
}
