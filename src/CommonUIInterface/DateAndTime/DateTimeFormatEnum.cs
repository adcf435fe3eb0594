/*
 * Three-way choice between date only, time only, or date and time together.
 */
namespace CommonUIInterface.DateAndTime
{
    public enum DateTimeFormatEnum
    {
        DateOnly,
        TimeOnly,
        DateAndTime
    }
}
