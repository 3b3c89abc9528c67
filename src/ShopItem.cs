// An avatar or emblem of the shop; name is its sprite name.
public class ShopItem
{
	public string name = string.Empty;
}
