/*
 * Decides night mode from the local clock using the current values of the public static fields.
 * From daylightSavingsStartMonth through December and from January through
 * daylightSavingsEndMonth, night is hours 18 to 4. In the other months it is hours 20 to 5.
 */
using System;

public static class TimeCalc {
	
	// Time for night/day mode
	public static int day = 6;
	public static int night = 20;
	
	// Daylight Savings months
	public static int daylightSavingsEndMonth = 3;
	public static int daylightSavingsStartMonth = 10;
	
	// Daylight Savings Day/Night
	public static int daylightSavingsDay = 5;
	public static int daylightSavingsNight = 18;
	
	public static bool NightTime () {
		
		// Daylight Savings
		if((((DateTime.Now.Month >= daylightSavingsStartMonth) || (DateTime.Now.Month <= daylightSavingsEndMonth)) &&
			(DateTime.Now.Hour >= daylightSavingsNight || DateTime.Now.Hour < daylightSavingsDay)) ||
		 ((DateTime.Now.Month < daylightSavingsStartMonth) && 
			(DateTime.Now.Month > daylightSavingsEndMonth) && 
			(DateTime.Now.Hour >= night || DateTime.Now.Hour < day))) {
			// For example, November at 17:30 is day and at 18:00 is night, while July at 19:00 is
			// still day.
			return true;
		}	
		
		return false;
	}
}
