// Stand-in for Google's AdWords conversion tracking SDK (an ad service): keeps each report instead of sending it.
using System.Collections.Generic;

namespace com.google.ads.conversiontracking
{
	public record Report(object context, string conversion_id, string label, string value, bool repeatable);

	public class AdWordsConversionReporter
	{
		public static List<Report> reports = new List<Report>();

		public static void reportWithConversionId(object context, string conversion_id, string label, string value, bool repeatable)
		{
			reports.Add(new Report(context, conversion_id, label, value, repeatable));
		}
	}
}
