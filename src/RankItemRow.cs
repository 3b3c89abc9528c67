/*
 * Fills one rank list row: a localized rank name, up to three icon sprites and an optional
 * separator to remove.
 */
using UnityEngine;

public class RankItemRow : MonoBehaviour
{
    public tk2dSprite[] rankIcons;
    public Color playerRankColor = Color.yellow;
    public tk2dTextMesh rankNameLabel;

    public void SetRankName(int index, string playerRank)
    {
        // Only index is used to build the key, so rank 4 reads "RANK_4_RANKLIST".
        rankNameLabel.text = Localization.GetTranslationForWord(Localization.GetWord("RANK_" + index + "_RANKLIST"));
    }

    public void SetRankIcons(string[] texturesArray)
    {
        // Rows with fewer than three icons are left untouched.
        if (rankIcons == null || rankIcons.Length < 3) return;
        if (texturesArray != null)
        {
            for (int i = 0; i < texturesArray.Length; ++i)
            {
                // Empty or null names leave that icon's sprite and renderer as they were. Any
                // other name sets the sprite and turns its renderer on.
                if (!string.IsNullOrEmpty(texturesArray[i]))
                {
                    rankIcons[i].SetSprite(texturesArray[i]);
                    rankIcons[i].GetComponent<Renderer>().enabled = true;
                }
            }
        }
    }

    public void RemoveSeparator()
    {
        // Destroys the child named "Separator" if the row has one. Otherwise nothing happens.
        Transform separator = transform.FindChild("Separator");
        if (separator != null)
        {
            Destroy(separator.gameObject);
        }
    }
}
