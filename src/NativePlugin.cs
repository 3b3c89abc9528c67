// The store platform the app is built for.
public static class NativePlugin
{
	// "android" (Google Play), "ios" or "amazon".
	public static string platform = "android";

	public static bool IsGoogle()
	{
		return platform == "android";
	}

	public static bool IsIOS()
	{
		return platform == "ios";
	}

	public static bool IsAmazon()
	{
		return platform == "amazon";
	}

	// Upper-case name used in localization keys, e.g. "ANDROID".
	public static string GetPlatformName()
	{
		return platform.ToUpperInvariant();
	}
}
