/*
 * WPF value converter that delegates to an IEnumItemDisplayNameConverter, resolved from the common
 * service locator when the converter is constructed. If resolution fails, the exception is
 * swallowed, and the binding Convert and ConvertBack then return the value unchanged.
 */
using CommonDAVFramework.Helper;
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace CommonDAVFramework.View
{
    public class EnumItemDisplayNameConverter : IValueConverter
    {
        private IEnumItemDisplayNameConverter impl;

        /// <summary>
        /// Forwarded to the resolved implementation, so it needs one to be present.
        /// </summary>
        public string ModuleId
        {
            get
            {
                return impl.ModuleId;
            }
            set
            {
                impl.ModuleId = value;
            }
        }

        public EnumItemDisplayNameConverter()
        {
            try
            {
                impl = CommonServiceLocator.ServiceLocator.Current.GetInstance<IEnumItemDisplayNameConverter>();
            }
            catch { }
        }

        /// <summary>
        /// Shortcut for code: passes null target type, parameter and culture, and casts the result
        /// to string, giving null for non-string results. Unlike the binding overloads, it relies
        /// on a resolved implementation.
        /// </summary>
        public string Convert(object value)
        {
            return impl.Convert(value, null, null, null) as string;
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
