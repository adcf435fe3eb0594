using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace CommonUIInterface.UIConverter
{
    /// <summary>
    /// Visibility to bool: Visible gives true, Hidden and Collapsed false; back, true gives Visible
    /// and false Collapsed.
    /// </summary>
    public class VisibilityToEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility visibility && visibility == Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool enabled && enabled ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
