using UnityEngine;

/// <summary>
/// The mercenary league tabs; each league's label lists what the league asks for.
/// </summary>
public class MercLeagueTabs : MonoBehaviour
{
	// One label per league, in league order.
	public tk2dTextMesh[] requirements;
	public Color currentLeagueColor = new Color(1f, 180f / 255f, 0f);
	public Color otherLeagueColor = new Color(1f, 1f, 1f);

	/// <summary>
	/// Writes each league's contract count and time limit (hours) and marks the player's league.
	/// </summary>
	public void MercLeagueRequirements()
	{
		int myLeague = ServerData.mercenary != null ? ServerData.mercenary.league : -1;
		for (int i = 0; i < requirements.Length && i < ServerData.merc_leagues.Length; i++)
		{
			MercLeague league = ServerData.merc_leagues[i];
			requirements[i].text = Localization.GetTranslationForWordIndex("MERC_WEEK_CONTRACTS_TEXT") + " " + league.max_contracts
				+ "\n" + string.Format("{0:00}:00:00", league.max_time);
			requirements[i].maxChars = requirements[i].text.Length;
			requirements[i].color = i == myLeague ? currentLeagueColor : otherLeagueColor;
			requirements[i].Commit();
		}
	}
}
