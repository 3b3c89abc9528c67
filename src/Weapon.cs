using UnityEngine;

// One weapon the player owns.
public class Weapon
{
	// Weapon index 0-16.
	public int type;
	public string name = string.Empty;
	public int camo_type;
	public float ir_bonus;
	public int handling_type { get; set; }
	public int handling_leftuses { get; set; }
	public Texture noCamoTexture { get; set; }
	public BundleOptions bundleOptions = new BundleOptions();
	public WeaponAttributes attributes = new WeaponAttributes();
	public WeaponAttributes baseAttributes = new WeaponAttributes();

	// Name of the active camo tuning; its textures carry this name.
	public string CamoName
	{
		get
		{
			Tunings.Tuning camo = Tunings.GetTuning(Tunings.TuningGroups.WeaponCamo, type, camo_type);
			return camo != null ? camo.name : string.Empty;
		}
	}
}
