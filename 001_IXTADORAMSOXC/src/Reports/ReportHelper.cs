/*
 * Turns a TimeSpan into short localized text for reports.
 */
using System;
using IXTADOR.AM.SOXC;

namespace IXTADOR.AM.SOXC.Reports
{
	public class ReportHelper
	{
		/// <summary>
		/// Exact totals choose fixed words: 60 minutes gives Hourly, 24 hours Daily, 7 days Weekly
		/// and 30 days Monthly. Otherwise 45 minutes gives Minutes with 45, 90 minutes gives Hours
		/// with 1.5, 8 days gives Days with 8, and 31 days falls through to span.ToString(),
		/// "31.00:00:00".
		/// </summary>
		public static string TimeSpanToFriendlyString(TimeSpan span)
		{
			string str="";

			if (span.TotalMinutes <= 60)
			{
				if (span.TotalMinutes == 60)
				{
					str = SOXPlugin.Message.GetString("Message.Hourly");
					return str;
				}
				else
				{
					str = SOXPlugin.Message.GetString("Message.Minutes");
					return string.Format(str, span.TotalMinutes);
				}
			}
			else if (span.TotalHours <= 24)
			{
				if (span.TotalHours == 24)
				{
					str = SOXPlugin.Message.GetString("Message.Daily");
					return str;
				}
				else
				{
					str = SOXPlugin.Message.GetString("Message.Hours");
					return string.Format(str, span.TotalHours);
				}
			}
			else if (span.TotalDays <= 30)
			{
				if (span.TotalDays == 7)
				{
					str = SOXPlugin.Message.GetString("Message.Weekly");
					return str;
				}
				else if (span.TotalDays == 30)
				{
					str = SOXPlugin.Message.GetString("Message.Monthly");
					return str;
				}
				else
				{
					str = SOXPlugin.Message.GetString("Message.Days");
					return string.Format(str, span.TotalDays);
				}
			}
			else
				return span.ToString();

		}
	}
}
