/*
 * Serializable rank entry with three texture names hidden from the Inspector and a column count
 * defaulting to three.
 */
using System;

[Serializable]
public class RankItem
{
    public static readonly bool USE_DEFAULT_TITLES = true;
    [UnityEngine.HideInInspector]
    public string[] textureNames = new string[3];
    public int columns = 3;

    public RankItem()
    {
        if (textureNames == null)
        {
            textureNames = new string[3];
        }
    }
}
