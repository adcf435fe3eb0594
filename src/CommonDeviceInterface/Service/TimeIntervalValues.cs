/*
 * Interval choices stored as uint, each with a display label. The hourly members hold their length
 * in seconds.
 */
using CommonDAVFramework.Attributes;

namespace CommonDeviceInterface.Service
{
    [EnumItemDisplayName(TimeIntervalValues.DAILY, "lblDaily")]
    [EnumItemDisplayName(TimeIntervalValues.ONE_HOUR, "lblHourly")]
    [EnumItemDisplayName(TimeIntervalValues.TWO_HOURS, "lblEvery2Hours")]
    [EnumItemDisplayName(TimeIntervalValues.THREE_HOURS, "lblEvery3Hours")]
    [EnumItemDisplayName(TimeIntervalValues.FOUR_HOURS, "lblEvery4Hours")]
    [EnumItemDisplayName(TimeIntervalValues.SIX_HOURS, "lblEvery6Hours")]
    [EnumItemDisplayName(TimeIntervalValues.EIGHT_HOURS, "lblEvery8Hours")]
    [EnumItemDisplayName(TimeIntervalValues.TWELVE_HOURS, "lblEvery12Hours")]
    public enum TimeIntervalValues : uint
    {
        /// <summary>
        /// DAILY is 0 rather than a count of seconds, and it is also the enum's default value.
        /// </summary>
        DAILY = 0,
        /// <summary>
        /// 3600 seconds is one hour; the later members scale from it, so 43200 is twelve hours.
        /// </summary>
        ONE_HOUR = 3600,
        TWO_HOURS = 7200,
        THREE_HOURS = 10800,
        FOUR_HOURS = 14400,
        SIX_HOURS = 21600,
        EIGHT_HOURS = 28800,
        TWELVE_HOURS = 43200,
    }
}
