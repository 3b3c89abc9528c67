// A country flag; name is the sprite name and the localization key.
public class FlagInfo
{
	public string name = string.Empty;
}
