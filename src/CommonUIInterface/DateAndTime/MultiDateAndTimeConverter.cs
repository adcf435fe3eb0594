/*
 * Multi-binding converter that builds a DateTime from the first six bound values, in the order
 * year, month, day, hour, minute and second, and shows it through ToDisplayDateTime. Any values
 * beyond the sixth are ignored. It returns "-" when there are fewer than six values or the year
 * does not parse. If building the DateTime fails, it logs every value with its type and also
 * returns "-".
 */
using log4net;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CommonUIInterface.DateAndTime
{
    /// <summary>
    /// Display DateTime in current culture
    /// </summary>
    public class MultiDateAndTimeConverter : IMultiValueConverter
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The year is parsed from its string form, so null or unset bound values return "-"
            // quietly, without reaching the logging path.
            if (values == null || values.Count() < 6
                || !int.TryParse(values[0]?.ToString(), out int year))
            {
                return "-";
            }

            try
            {
                int month = System.Convert.ToInt32(values[1]);
                int day = System.Convert.ToInt32(values[2]);
                int hour = System.Convert.ToInt32(values[3]);
                int minute = System.Convert.ToInt32(values[4]);
                int second = System.Convert.ToInt32(values[5]);

                // The DateTime has Unspecified kind, which ToDisplayDateTime's ToLocalTime treats
                // as UTC.
                return DateAndTimeFormater.ToDisplayDateTime(new DateTime(year, month, day, hour, minute, second), DateTimeFormatEnum.DateAndTime);
            }
            catch (Exception ex)
            {
                var valuesList = "";
                for (int i = 0; i < values.Length; i++)
                {
                    // Each value is logged with its runtime type because Convert.ToInt32 accepts
                    // several types, and the type helps explain which part failed.
                    valuesList += $" values[{i}]={values[i]} ({values[i]?.GetType()?.ToString()})   ";
                }

                Log.Error("MultiDateAndTimeConverter can not convert: " + valuesList, ex);
            }

            return "-";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The converter is one-way, and binding back throws.
            throw new NotImplementedException();
        }
    }
}
