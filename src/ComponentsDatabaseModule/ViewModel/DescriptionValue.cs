/*
 * Turns a ComponentTypesSelect value into display text for WPF binding, one way only. It takes the
 * enum member name, then that member's Description attribute, then uses that text as a key into a
 * localised resource dictionary.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;

namespace ComponentsDatabaseModule.ViewModel
{
    public class DescriptionValue : IValueConverter
    {
        /// <summary>
        /// Resolved when the converter is built, so the service locator must be set up before XAML
        /// creates it.
        /// </summary>
        private Ii18nManager _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var type = typeof(ComponentTypesSelect);
            var name = Enum.GetName(type,value);
            var attr = (DescriptionAttribute)Attribute.GetCustomAttribute(type.GetField(name), typeof(DescriptionAttribute));

            return this._i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[attr.Description] as string;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
