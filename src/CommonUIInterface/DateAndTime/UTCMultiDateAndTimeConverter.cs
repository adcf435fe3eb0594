/*
 * Builds a DateTime from the first six bound values, in the order year, month, day, hour, minute
 * and second, and formats it as given through ToCurrentCultureDateTime, with no local-time
 * conversion. Fewer than six values return "-". There is no try/catch, so parts that cannot be
 * converted or are out of range throw out of Convert.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CommonUIInterface.DateAndTime
{
    /// <summary>
    /// Display DateTime built from its parts in current culture
    /// </summary>
    public class UTCMultiDateAndTimeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Count() < 6)
            {
                return "-";
            }

            // Convert.ToInt32 turns null into 0, and the DateTime constructor then throws
            // ArgumentOutOfRangeException for year 0.
            int year = System.Convert.ToInt32(values[0]);
            int month = System.Convert.ToInt32(values[1]);
            int day = System.Convert.ToInt32(values[2]);
            int hour = System.Convert.ToInt32(values[3]);
            int minute = System.Convert.ToInt32(values[4]);
            int second = System.Convert.ToInt32(values[5]);

            // The result has Unspecified kind and is printed exactly as its parts give it.
            return DateAndTimeFormater.ToCurrentCultureDateTime(new DateTime(year, month, day, hour, minute, second), DateTimeFormatEnum.DateAndTime);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
