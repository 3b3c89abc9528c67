using System;
using UnityEngine;

public static partial class Scenes
{
	// A root sprite object of 100 x 100 units times the given scale, at the given position.
	public static GameObject Owner(float x, float y, float scaleX = 1f, float scaleY = 1f)
	{
		tk2dSprite sprite = Host.Prefab<tk2dSprite>("Owner");
		sprite.scale = new Vector3(scaleX, scaleY, 1f);
		sprite.transform.localPosition = new Vector3(x, y, 0f);
		return sprite.gameObject;
	}

	// A rank row with the given number of hidden icon slots.
	public static RankItemRow RankRow(int slots)
	{
		return Host.Prefab<RankItemRow>("Row", false, delegate(RankItemRow r)
		{
			r.rankIcons = new tk2dSprite[slots];
			for (int i = 0; i < slots; i++)
			{
				r.rankIcons[i] = new GameObject("Icon" + i).AddComponent<tk2dSprite>();
				r.rankIcons[i].transform.parent = r.transform;
				r.rankIcons[i].GetComponent<Renderer>().enabled = false;
			}
		});
	}

	// A full-width GUIAlign over a 300-wide sprite, a gray button in both states and a rank row.
	public static void RunUiHelpers()
	{
		Begin();
		GUIAlign full = Host.Prefab<GUIAlign>("Full");
		full.GetComponentInChildren<tk2dBaseSprite>().scale = new Vector3(3f, 1f, 1f);
		full.transform.localPosition = new Vector3(0f, 7f, 1f);
		GrayButton button = Host.Prefab<GrayButton>("Button");
		button.grayed = true;
		string grayed = button.sprite.CurrentSpriteName;
		button.grayed = false;
		RankItemRow row = RankRow(3);
		new GameObject("Separator").transform.parent = row.transform;
		row.SetRankName(4, "");
		row.SetRankIcons(new string[] { "rank_a", null, "rank_c" });
		row.RemoveSeparator();
		Frames(1);
		Console.WriteLine("GUIAlign over a 300-wide sprite: placed at " + full.transform.localPosition);
		Console.WriteLine("gray button: grayed " + grayed + ", active " + button.sprite.CurrentSpriteName);
		string icons = "";
		foreach (tk2dSprite icon in row.rankIcons)
		{
			icons += (icons.Length > 0 ? "," : "") + (icon.GetComponent<Renderer>().enabled ? icon.CurrentSpriteName : "-");
		}
		Console.WriteLine("rank row: " + Texts(row.gameObject) + "; icons " + icons + "; separator " + (row.transform.Find("Separator") != null ? "kept" : "removed"));
	}
}
