using System;
using System.Collections.Generic;
using System.Linq;
using BsonParser;

namespace SeldaRen.Services.SnapshotService.Profile.TimeZone
{
    /// <summary>
    /// Time zones for the snapshot service: the zones of this machine, and the table by which the
    /// card converts its UTC time into the zone's local time.
    /// </summary>
    public static class TimeZoneHelper
    {
        public static IEnumerable<TimeZoneInfo> GetTimezones()
        {
            return TimeZoneInfo.GetSystemTimeZones();
        }

        /// <summary>
        /// Writes the zone's offset from UTC in minutes (BaseOffset) and, with daylight saving time
        /// in use, each of its rules that has not ended yet (Rules.1, Rules.2, …): the years it
        /// applies to, the shift in minutes and the transitions into and out of daylight saving
        /// time. Without daylight saving time the table has no rules.
        /// </summary>
        public static void GetTimeZoneTable(BsonDocument bson, string path, TimeZoneInfo zone, bool useDst)
        {
            bson.SetElement(path + ".BaseOffset", (int)zone.BaseUtcOffset.TotalMinutes);

            if (!useDst || !zone.SupportsDaylightSavingTime)
            {
                return;
            }

            var rules = zone.GetAdjustmentRules().Where(x => x.DateEnd.Year >= DateTime.UtcNow.Year);
            int index = 1;
            foreach (var rule in rules)
            {
                string rulePath = path + ".Rules." + index;
                bson.SetElement(rulePath + ".StartYear", rule.DateStart.Year);
                bson.SetElement(rulePath + ".EndYear", rule.DateEnd.Year);
                bson.SetElement(rulePath + ".Delta", (int)rule.DaylightDelta.TotalMinutes);
                SetTransition(bson, rulePath + ".DstStart", rule.DaylightTransitionStart);
                SetTransition(bson, rulePath + ".DstEnd", rule.DaylightTransitionEnd);
                index++;
            }
        }

        /// <summary>
        /// A fixed transition names its day of the month, a floating one its week (1 to 5, 5 the
        /// last) and day of the week.
        /// </summary>
        private static void SetTransition(BsonDocument bson, string path, TimeZoneInfo.TransitionTime transition)
        {
            bson.SetElement(path + ".Fixed", transition.IsFixedDateRule);
            bson.SetElement(path + ".Month", transition.Month);
            if (transition.IsFixedDateRule)
            {
                bson.SetElement(path + ".Day", transition.Day);
            }
            else
            {
                bson.SetElement(path + ".Week", transition.Week);
                bson.SetElement(path + ".DayOfWeek", (int)transition.DayOfWeek);
            }

            bson.SetElement(path + ".Hour", transition.TimeOfDay.Hour);
            bson.SetElement(path + ".Minute", transition.TimeOfDay.Minute);
        }
    }
}
