/*
 * Limits a bound status sequence to the count given by a second bound value, for lists that should
 * show only their first entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using CommonUIInterfaces.I18n;
using GenericUIModule.ViewModels;

namespace GenericUIModule.Views.Converter
{
	/// <summary>
	/// Testkonverter
	/// </summary>
	public class ListConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
			// The count must arrive as a boxed double; an int or a string here falls through to
			// null.
			if (values.Length == 2 && values[0] is double && values[1] is IEnumerable<AbstractStatusElement>)
			{
				// The cast truncates toward zero, so 3.7 keeps three items and a negative count
				// keeps none.
				double count = (double) values[0];
				return ((IEnumerable<AbstractStatusElement>) values[1]).Take((int)count);

			}

			return null;
		}

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
