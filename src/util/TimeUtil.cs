    /*
     * Formats a remaining duration as a localized day, hour or minute string. It picks the largest
     * unit whose threshold is met and rounds to the nearest unit.
     */
    using System;
    using Canis.utils.localization;
    
    namespace iron.util
    {
        public static class TimeUtil
        {
            public static string MsToFriendlyTimeRemaining(long timeInMs, int daysThreshold, int hoursThreshold, int hourSubdivisionIncrement = 60)
            {
                TimeSpan timeSpan = TimeSpan.FromMilliseconds(timeInMs);

                if(timeSpan.Days >= daysThreshold)
                {
                    // Half a day or more rounds up, so 2 days 13 hours shows 3 days.
                    bool roundUp = (timeSpan.TotalDays - timeSpan.Days) >= 0.5;
                    return L.LT("lobby.timerdisplay.daysformat", roundUp ? timeSpan.Days + 1 : timeSpan.Days);
                }
                else if(timeSpan.Hours >= hoursThreshold)
                {
                    // Hours is the 0 to 23 component, not the total. From 23 hours 30 minutes
                    // upward the result reads one day, not 24 hours.
                    bool roundUp = (timeSpan.TotalHours - Math.Floor(timeSpan.TotalHours)) >= 0.5;
                    //Avoid 24 hours rounding up
                    if(timeSpan.Hours == 23 && roundUp)
                    {
                        return L.LT("lobby.timerdisplay.daysformat", 1);
                    }

                    // With the default increment of 60, the Minutes component never reaches it and
                    // the hours are always rounded. With 30, 2 hours 40 minutes shows 2 hours plus
                    // 30 mins.
                    if(timeSpan.Minutes < hourSubdivisionIncrement)
                    {
                        return L.LT("lobby.timerdisplay.hoursformat", roundUp ? timeSpan.Hours + 1 : timeSpan.Hours);
                    }
                    else
                    {
                        return L.LT("lobby.timerdisplay.hoursformat", timeSpan.Hours) + " " + L.LT("lobby.timerdisplay.minsformat", hourSubdivisionIncrement);
                    }

                }
                else
                {
                    // Seconds round the minutes: 4 min 40 s shows 5 minutes, 59 min 30 s shows 1
                    // hour, and anything under a minute shows 1 minute.
                    bool roundUp = (timeSpan.TotalMinutes - Math.Floor(timeSpan.TotalMinutes)) >= 0.5;
                    //Avoid 60 minutes rounding up
                    if(timeSpan.Minutes == 59 && roundUp)
                    {
                        return L.LT("lobby.timerdisplay.hoursformat", 1);
                    }

                    return L.LT("lobby.timerdisplay.minsformat", roundUp || timeSpan.Minutes == 0 ? timeSpan.Minutes + 1 : timeSpan.Minutes);
                }
            }
        }
    }
