using System.Globalization;
using UnityEngine;

public static class StringUtils
{
	/// <summary>
	/// 1234567 gives "1,234,567".
	/// </summary>
	public static string AddCommasToNumber(long number)
	{
		return number.ToString("#,0", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// With the given number of decimal places: 1234.5f and 1 give "1,234.5".
	/// </summary>
	public static string AddCommasToNumber(float number, int decimalPlaces = 0)
	{
		return number.ToString("#,0" + (decimalPlaces > 0 ? "." + new string('0', decimalPlaces) : string.Empty), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// "RRGGBB" or "RRGGBBAA", with or without a leading '#'; white when it cannot be read.
	/// </summary>
	public static Color GetColorFromHexString(string hex)
	{
		if (string.IsNullOrEmpty(hex))
		{
			return Color.white;
		}
		hex = hex.TrimStart('#');
		uint value;
		if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
		{
			return Color.white;
		}
		if (hex.Length == 6)
		{
			value = (value << 8) | 0xFF;
		}
		return new Color(((value >> 24) & 0xFF) / 255f, ((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f);
	}

	/// <summary>
	/// A fraction as a whole percentage: 0.456f gives "46%".
	/// </summary>
	public static string Percent(float fraction)
	{
		return Mathf.RoundToInt(fraction * 100f) + "%";
	}
}
