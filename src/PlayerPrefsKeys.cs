// PlayerPrefs keys.
public static class PlayerPrefsKeys
{
	/// <summary>
	/// Changing a value makes data saved under the old key unreadable.
	/// </summary>
	public const string AGREEMENT = "agreement";
	public const string LAST_VERSION = "last_version";
}
