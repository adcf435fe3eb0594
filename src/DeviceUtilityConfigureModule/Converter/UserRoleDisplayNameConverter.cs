using System;
using System.Globalization;
using CommonDAVFramework.Helper;
using PelraVia.GeneratedCode;

namespace DeviceUtilityConfigureModule.Converter
{
    /// <summary>
    /// Turns a user role as a card reports it (a byte of UserRoleType) into its translated name; a
    /// byte that is no role stays its number.
    /// </summary>
    public class UserRoleDisplayNameConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            UserRoleType role = (UserRoleType)System.Convert.ToByte(value);
            return PropertyHelper.GetLocalizedString(PropertyHelper.GetEnumItemDisplayName(role), "PelraVia");
        }
    }
}
