using System.Collections.Generic;

// The shop's avatars and squad emblems, indexed by id.
public static class Shop
{
	public static List<ShopItem> avatars = new List<ShopItem>();
	public static List<ShopItem> emblems = new List<ShopItem>();
}
