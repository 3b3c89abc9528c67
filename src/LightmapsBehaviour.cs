using UnityEngine;

/// <summary>
/// Switches the level's baked look off for the thermal scope and back on, restoring the ambient
/// light it replaced.
/// </summary>
public class LightmapsBehaviour : MonoBehaviour
{
	public bool lightmapsEnabled = true;

	private Color savedAmbient;

	public void DisableLightmaps(Color ambient)
	{
		if (lightmapsEnabled)
		{
			savedAmbient = RenderSettings.ambientLight;
		}
		RenderSettings.ambientLight = ambient;
		lightmapsEnabled = false;
	}

	public void EnableLightmaps()
	{
		if (!lightmapsEnabled)
		{
			RenderSettings.ambientLight = savedAmbient;
			lightmapsEnabled = true;
		}
	}
}
