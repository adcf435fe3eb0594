/*
 * WPF value converter that shows a license key as hex digits in groups of four, and turns edited
 * text back into bare uppercase hex digits.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace SeldaRen.License
{
    public class LicenseKeyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // Non-hex characters are stripped, the first 44 digits are kept, and a space follows
            // every fourth one, so "ab-cd12ef" becomes "abcd 12ef " with a trailing space.
            return string.Join(
                "",
                Regex.Replace(value.ToString(), "[^a-fA-F0-9]+", "")
                    .Take(44)
                    .Select((c, i) => c + ((i % 4 == 3) ? " " : "")));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // The same filter removes the grouping spaces; unlike Convert, this has no 44-digit
            // limit.
            return Regex.Replace(value.ToString(), "[^a-fA-F0-9]+", "").ToUpper();
        }
    }
}
