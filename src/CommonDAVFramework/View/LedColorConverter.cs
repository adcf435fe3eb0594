/*
 * Value converter to Brush that forwards to an ILedColorConverter from the service locator. If
 * none can be resolved, the exception is swallowed and the binding methods return their input
 * unchanged.
 */
using CommonDAVFramework.Helper;
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace CommonDAVFramework.View
{
    /// <summary>
    /// The attribute declares object-to-Brush conversion for tools; it does not restrict what the
    /// delegate returns.
    /// </summary>
    [ValueConversion(typeof(object), typeof(Brush))]
    public class LedColorConverter : IValueConverter
    {
        private ILedColorConverter impl;

        public LedColorConverter()
        {
            try
            {
                impl = CommonServiceLocator.ServiceLocator.Current.GetInstance<ILedColorConverter>();
            }
            catch { }
        }

        /// <summary>
        /// Shortcut for code with null target type, parameter and culture. Non-Brush results become
        /// null through the as cast, and it relies on a resolved implementation.
        /// </summary>
        public Brush Convert(object value)
        {
            return impl.Convert(value, null, null, null) as Brush;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (this.impl != null)
            {
                return this.impl.Convert(value, targetType, parameter, culture);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (this.impl != null)
            {
                return this.impl.ConvertBack(value, targetType, parameter, culture);
            }
            return value;
        }
    }
}
