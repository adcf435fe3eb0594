/*
 * WPF converter that turns a LogChannelType value into display text. Channel values become short
 * labels such as 1A, the combined and various channels use localized texts from the SyvaTec
 * dictionary, and anything else falls back to a dash or to the value's text. Converting back is
 * not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using CommonServiceLocator;
using CommonUIInterface.Extensions;
using CommonUIInterfaces.I18n;
 
namespace SyvaTec.Services.SystemLog.SystemLogExtensionExtended.Converter
{
    public class ChannelToDisplayNameConverter : IValueConverter
    {
        /// <summary>
        /// Lazy, so the i18n manager is resolved from the service locator on the first localized
        /// lookup rather than when the type is first used.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> dict;
        
        static ChannelToDisplayNameConverter()
        {
            dict = new Lazy<ResourceDictionary>(() => ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("SyvaTec"));
        }
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value outside the enum, such as a number with no named member, shows as a dash;
            // Enum.IsDefined throws for null or for a value of an unrelated type.
            if (!Enum.IsDefined(typeof(LogChannelType), value))
            {
                return "-";
            }

            switch ((LogChannelType)value)
            {
                case LogChannelType.NA:
                    return "-";
                case LogChannelType.ChannelCombined:
                    return dict.Value["lblChannelOKCombined"];
                case LogChannelType.ChannelVarious:
                    return dict.Value["lblVarious"];
                case LogChannelType.Channel1A:
                    return "1A";
                case LogChannelType.Channel1B:
                    return "1B";
                case LogChannelType.Channel2A:
                    return "2A";
                case LogChannelType.Channel2B:
                    return "2B";
                case LogChannelType.Channel3A:
                    return "3A";
                case LogChannelType.Channel3B:
                    return "3B";
                case LogChannelType.Channel4A:
                    return "4A";
                case LogChannelType.Channel4B:
                    return "4B";
                // Reached by defined members that have no case here; they show their enum name.
                default:
                    return value.ToString();
            }
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // will not be needed in this application
            throw new NotSupportedException();
        }
    }
}
