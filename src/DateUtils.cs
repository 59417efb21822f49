/*
 * Converts DateTime values to and from fixed text patterns under the invariant culture, so output
 * does not vary with the device locale; the safe patterns drop slashes, colons and spaces.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class DateUtils
{
	private static string format = "yyyy/MM/dd HH:mm:ss";
	private static string safe_format = "yyyyMMdd-HH-mm-ss";
	private static string safe_date_format = "yyyy-MM-dd";

	public static string to_string(DateTime datetime)
	{
		return datetime.ToString(format, DateTimeFormatInfo.InvariantInfo);
	}
	
	public static DateTime from_string(string datetime_string) {
		// ParseExact throws FormatException unless the text matches the pattern exactly, including
		// two-digit, 24-hour time parts.
		return DateTime.ParseExact(datetime_string, format, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None);
	}

	public static string to_safe_string(System.DateTime datetime)
	{
		return datetime.ToString(safe_format, DateTimeFormatInfo.InvariantInfo);
	}

	public static DateTime from_safe_string(string datetime_string) 
	{
		// Takes only text written in the hyphenated pattern; the slash-and-colon form is rejected.
		return DateTime.ParseExact(datetime_string, safe_format, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None);
	}

	public static string to_safe_date_string(System.DateTime datetime)
	{
		return datetime.ToString(safe_date_format, DateTimeFormatInfo.InvariantInfo);
	}
}
