/*
 * Static time helpers for timed free packs. They read the local clock as DateTime ticks, format
 * the time left until a target tick, and pick today's or this week's pack index from the current
 * calendar. Both ID methods share one calendar, taken from the current culture and cached on first
 * use.
 */
using UnityEngine;
using System;

public class FreePack
{
    private static System.Globalization.Calendar cal = null;

    public static long ticks
    {
        get
        {
            return System.DateTime.Now.Ticks;
        }
    }
    public static long nextDay
    {
        get
        {
            // Builds today's local midnight and adds one day, so the result is the tick at which
            // tomorrow starts.
            return new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day, 0, 0, 0, DateTime.Now.Kind).AddDays(1d).Ticks;
        }
    }
    public static long CalcFutureTicks(long seconds)
    {
        return System.DateTime.Now.AddSeconds(seconds).Ticks;
    }

    public static string PrintDeltaTime(long targetTick)
    {
        TimeSpan t = (new System.DateTime(targetTick)).Subtract(System.DateTime.Now);
        string p = string.Empty;

        // TotalHours includes whole days, so 26 hours left prints as "26h ...". For example, 3725
        // seconds left gives "1h 2m 5s". A target that has already passed falls through to the
        // expired text.
        if (t.TotalHours >= 1)
        {
            p += ((int)t.TotalHours).ToString() + "h ";
            p += t.Minutes.ToString() + "m ";
            p += t.Seconds.ToString() + "s";
        }
        else if (t.Minutes > 0)
        {
            p += t.Minutes.ToString() + "m ";
            p += t.Seconds.ToString() + "s";
        }
        else if (t.Seconds > 0)
        {
            p += t.Seconds.ToString() + "s";
        }
        else
        {
            p += LanguageManager.GetWord("txt_time_expired");
        }

        return p;
    }

    public static int getWeekFreePackID()
    {
        if (cal == null)
        {
          cal = System.Globalization.DateTimeFormatInfo.CurrentInfo.Calendar;
        }

        int week = cal.GetWeekOfYear(System.DateTime.Now, System.Globalization.CalendarWeekRule.FirstDay, System.DayOfWeek.Sunday);
        // Results run from 0 to 5; week 13 gives pack 1.
        int pack = week % 6;
        return pack;
    }

    public static int getDayFreePackID()
    {
        if (cal == null)
        {
            cal = System.Globalization.DateTimeFormatInfo.CurrentInfo.Calendar;
        }

        int day = cal.GetDayOfMonth(System.DateTime.Now);
        // Values 0 to 3 are returned as they are, and 4 becomes 5. So day 9 returns 5 and day 10
        // returns 0.
        int pack = day % 5;

        // pula o 4 para entrar no primeiro com bonus duplo
        if (pack == 4) { pack = 5; }

        return pack;
    }

    public static string remainTimeToNextPack()
    {
        string returnString;
        System.DateTime now = System.DateTime.Now;
        // Counts down to midnight from the current clock. At 13:20:45 this gives 10, 39 and 14,
        // printed as "10h 39m 14s".
        long hours = 24 - (now.Hour + 1);
        long minutes = 60 - (now.Minute + 1);
        long seconds = 60 - (now.Second + 1);
        returnString = hours.ToString("00") + "h " + minutes.ToString("00") + "m " + seconds.ToString("00") + "s";
        return returnString;
    }

}
