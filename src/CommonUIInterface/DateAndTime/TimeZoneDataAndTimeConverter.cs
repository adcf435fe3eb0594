/*
 * Multi-binding converter that shows a UTC moment in a named system time zone through
 * ToTimeZoneDateTime. It accepts two layouts: seven values (zone id, year, month, day, hour,
 * minute, second), or two values (zone id and a DateTime). A null array, any other shape and any
 * exception all return "-".
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CommonUIInterface.DateAndTime
{
    public class TimeZoneDataAndTimeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if(values == null)
            {
                return "-";
            }

            try
            {
                DateTime dateTimeUTC;
                string timeZoneId;

                // A null second value makes ToString throw, and the catch below turns that into
                // "-".
                if (values.Count() == 7
                && int.TryParse(values[1].ToString(), out int year))
                {
                    //https://docs.microsoft.com/en-us/windows-server/administration/windows-commands/tzutil
                    timeZoneId = values[0] as string;

                    //DateTime UTC comes from server
                    int month = System.Convert.ToInt32(values[2]);
                    int day = System.Convert.ToInt32(values[3]);
                    int hour = System.Convert.ToInt32(values[4]);
                    int minute = System.Convert.ToInt32(values[5]);
                    int second = System.Convert.ToInt32(values[6]);

                    // Utc kind makes ConvertTime read the parts as UTC rather than local time.
                    dateTimeUTC = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
                }
                else if (values.Count() == 2 && values[1] is DateTime)
                {
                    //https://docs.microsoft.com/en-us/windows-server/administration/windows-commands/tzutil
                    timeZoneId = values[0] as string;

                    //DateTime UTC from local time and day light switch
                    dateTimeUTC = (DateTime)values[1];
                }
                else
                {
                    return "-";
                }

                // If values[0] is not a string, timeZoneId is null, and the formatter then falls
                // back to the unconverted value in the current culture.
                return DateAndTimeFormater.ToTimeZoneDateTime(dateTimeUTC, timeZoneId, DateTimeFormatEnum.DateAndTime);
            }
            catch
            {

            }

            return "-";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
