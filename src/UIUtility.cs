/*
 * Formats with invariant N0, so thousands separators are always commas.
 */
using System.Globalization;

public static class UIUtility
{
	// 1234567 -> "1,234,567"
	public static string ToStringWithComma(long value)
	{
		return value.ToString("N0", CultureInfo.InvariantCulture);
	}
}
