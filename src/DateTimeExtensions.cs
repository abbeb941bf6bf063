/*
 * Returns midnight of the next Monday strictly after dt: a Wednesday gives the Monday five days
 * later, and a Monday gives the following week's Monday.
 */
using System;

	public static class DateTimeExtensions {
		public static DateTime StartNextWeek(this DateTime dt) {
			int daysToGoBack = (int) dt.DayOfWeek - 1;
			if(daysToGoBack < 0) {
				daysToGoBack += 7;
			}
			daysToGoBack = (daysToGoBack - 7);
			if(daysToGoBack > -1) {
				daysToGoBack -= 7;
			}
			return dt.AddDays(-1 * daysToGoBack).Date;
		}
	}
