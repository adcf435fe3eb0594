/*
 * Single-value converter that formats DateTime values through ToCurrentCultureDateTime, as given
 * and with no time zone conversion. Any other value, including null, is returned unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CommonUIInterface.DateAndTime
{
    /// <summary>
    /// Display DateTime in current culture
    /// </summary>
    public class UTCDateAndTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && value is DateTime)
            {
                return DateAndTimeFormater.ToCurrentCultureDateTime((DateTime)value, DateTimeFormatEnum.DateAndTime);
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way, and binding back throws.
            throw new NotImplementedException();
        }
    }
}
