using System;
using UnityEngine;

/// <summary>
/// The sniper scope: the zoom limits and sway noise that WeaponsSetupForGame copies from the active
/// weapon, and whether the player is looking through the scope.
/// </summary>
public class GameScopeControl : MonoBehaviour
{
	[Serializable]
	public class MinMax
	{
		public float min;
		public float max;
	}

	[Serializable]
	public class NoiseParams
	{
		public Vector2 radius;
		public float speed;
		public float rotateSpeed;
	}

	public Camera mainCamera;

	public MinMax zoomFOVLimits = new MinMax();
	public MinMax zoomTextLimits = new MinMax();
	public NoiseParams noiseParams = new NoiseParams();
	public double FOVSpeed;

	private bool zoomed = false;

	public bool InScope()
	{
		return zoomed;
	}

	// Called by the zoom input when the player enters or leaves the scope view.
	public void SetScope(bool inScope)
	{
		zoomed = inScope;
	}
}
