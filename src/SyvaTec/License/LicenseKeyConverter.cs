/*
 * Formats license keys for display and normalizes them back when they are bound.
 */
using System;
using System.Windows.Data;
using System.Text.RegularExpressions;
using System.Linq;

namespace SyvaTec.License
{
    public class LicenseKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            // Strips everything but hex digits, keeps the first 44 and adds a space after each
            // fourth one: "ab-cd12345" gives "abcd 1234 5".
            return string.Join("", Regex.Replace(value.ToString(), "[^a-fA-F0-9]+", "").Take(44).Select((c, i) => c.ToString() + (i % 4 == 3 ? " " : "")));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return string.Empty;

            // Removes the inserted spaces and any other non-hex text, then uppercases, with no
            // 44-character cap.
            return Regex.Replace(value.ToString(), "[^a-fA-F0-9]+", "").ToUpper();
        }
    }
}
