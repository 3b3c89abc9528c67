using UnityEngine;

// App-wide settings and the state passed between scenes.
public static class SniperArena
{
	public enum BattleMode
	{
		Coop,
		SquadWar,
		SquadTournament
	}

	// Names must stay "MapNN": the level bundle name is built from the digits.
	public enum GameNames
	{
		Map01,
		Map02,
		Map03,
		Map04,
		Map05,
		Map06,
		Map07,
		Map08,
		Map09
	}

	public enum InputType
	{
		mouse,
		touch,
		Android
	}

	public enum BoosterTypes
	{
		location
	}

	public static InputType inputType = InputType.mouse;
	public static GameNames gametoload = GameNames.Map01;
	// Sent to the server as is; 2 and 3 are the squad modes.
	public static int battle_mode;
	public static bool APP_DEBUGMODE;

	// Gives every renderer in the tree its own material again, as bundle objects need.
	public static void ResetShader(GameObject go)
	{
		foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
		{
			Material material = renderer.material;
			if (material != null)
			{
				renderer.material = material;
			}
		}
	}

	// The same for a prefab: the shared materials are set again, no copies are made.
	public static void ResetShaderPrefab(GameObject go)
	{
		foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
		{
			Material material = renderer.sharedMaterial;
			if (material != null)
			{
				renderer.sharedMaterial = material;
			}
		}
	}
}
