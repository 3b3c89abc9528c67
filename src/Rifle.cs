using System;

/// <summary>
/// One rifle's animation setup as kept in Storage.RiflesArray (looked up by name).
/// </summary>
[Serializable]
public class Rifle
{
	public enum Type
	{
		auto,
		bolt
	}

	public string name;
	public int ammoCount;
	public float shootDelay;
	public float reloadDelay;
	public float zoomDelay;
	// An auto rifle ejects a case on each shot.
	public Type type;
}
