using System;
using System.Globalization;
using System.Windows.Data;

namespace GenericUIModule.ViewModels
{
    /// <summary>
    /// Shows a status element as text: a value element gives its value formatted for the culture,
    /// any other element (a node, a command) an empty text.
    /// </summary>
    public class StatusValueTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object elementValue = null;
            if (value is AbstractStatusElement)
            {
                elementValue = value.GetType().GetProperty("Value")?.GetValue(value);
            }

            return System.Convert.ToString(elementValue, culture) ?? string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
