using System;
using System.Linq;
using System.Windows.Data;

namespace GenericUIModule.Views.Converter
{
    /// <summary>
    /// With this converter it is posible to check equals state of all bound values
    /// </summary>
    public class EqualsConverter : IMultiValueConverter
    {
        /// <summary>
        /// Each value is compared via its own Equals against the first, so a boxed 1 and 1.0 count
        /// as different. An empty array gives true.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return values.All(x => object.Equals(x, values.FirstOrDefault()));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
