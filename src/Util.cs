using System;
using System.Globalization;

// Time and number helpers.
public static class Util
{
	private static readonly DateTime m_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static long GetUTCUnixTimeMSecs()
	{
		return (long)(DateTime.UtcNow - m_Epoch).TotalMilliseconds;
	}

	public static long GetUTCUnixTimeSecs()
	{
		return (long)(DateTime.UtcNow - m_Epoch).TotalSeconds;
	}

	public static int GetUTCUnixTimeSecsLikeInt()
	{
		return (int)GetUTCUnixTimeSecs();
	}

	// Unix seconds at the start of the current UTC day.
	public static int GetUTCUnixTimeSecsLikeIntDay()
	{
		return (int)(DateTime.UtcNow.Date - m_Epoch).TotalSeconds;
	}

	// Whole numbers with a space between thousands, e.g. 12345 -> "12 345".
	public static IFormatProvider GetNumberFormat()
	{
		NumberFormatInfo format = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
		format.NumberGroupSeparator = " ";
		format.NumberDecimalDigits = 0;
		return format;
	}
}
