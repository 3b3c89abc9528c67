using System.Collections.Generic;
using UnityEngine;

// Weapon and helmet tunings (camos, handles, aero) and the textures downloaded for them.
public static class Tunings
{
	public enum TuningGroups
	{
		HelmetAero,
		WeaponCamo,
		WeaponHandling
	}

	public class Tuning
	{
		public TuningGroups tuningGroup;
		public int itemType;
		public int tuningType;
		public string name = string.Empty;
		public string special = string.Empty;
		public Money.MoneyTypes moneytype;
		public int price;
		public int rankpoints_required;
		public int tuning_required;
		public int max_uses;
	}

	public class BundleOptions
	{
		public List<Texture2D> tex2D { get; set; }

		public BundleOptions()
		{
			tex2D = new List<Texture2D>();
		}
	}

	public class TuningBundle
	{
		public TuningGroups tuningGroup;
		public int itemType;
		public BundleOptions bundleOptions = new BundleOptions();
	}

	public static List<Tuning> tunings = new List<Tuning>();
	public static List<TuningBundle> tuningsbundle = new List<TuningBundle>();

	public static Tuning GetTuning(TuningGroups group, int itemType, int tuningType)
	{
		foreach (Tuning tuning in tunings)
		{
			if (tuning.tuningGroup == group && tuning.itemType == itemType && tuning.tuningType == tuningType)
			{
				return tuning;
			}
		}
		return null;
	}

	// One bundle holds every texture of a group for an item (they are told apart by name), so the
	// tuning type does not pick a different bundle. A bundle not seen yet is added empty for the
	// download to fill.
	public static BundleOptions GetTuningBundle(TuningGroups group, int itemType, int tuningType = 0)
	{
		foreach (TuningBundle bundle in tuningsbundle)
		{
			if (bundle.tuningGroup == group && bundle.itemType == itemType)
			{
				return bundle.bundleOptions;
			}
		}
		TuningBundle added = new TuningBundle();
		added.tuningGroup = group;
		added.itemType = itemType;
		tuningsbundle.Add(added);
		return added.bundleOptions;
	}
}
