// Word forms for counts.
namespace ToadSocial
{
	public static class Words
	{
		// forms: for 1, for 2-4, for 5 and more (11-14 take the last), e.g. day / days / days.
		public static string GetNumEnding(int n, string[] forms)
		{
			n = n < 0 ? -n : n;
			int lastTwo = n % 100;
			if (lastTwo >= 11 && lastTwo <= 14)
			{
				return forms[2];
			}
			int last = n % 10;
			if (last == 1)
			{
				return forms[0];
			}
			if (last >= 2 && last <= 4)
			{
				return forms[1];
			}
			return forms[2];
		}
	}
}
