/*
 * One-way WPF value converter that shows a LogChannelType as text. NA and undefined values show a
 * dash, the combined and various channels use localized labels from the SeldaRen resource
 * dictionary, and channels 1A to 4B show their short names.
 */
using CommonServiceLocator;
using CommonUIInterface.Extensions;
using CommonUIInterfaces.I18n;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended.Converter
{
    /// <summary>
    /// Convert LogChannelType to channel name
    /// </summary>
    public class ChannelToDisplayNameConverter : IValueConverter
    {
        /// <summary>
        /// Shared by all instances and resolved only on the first conversion that needs a localized
        /// label, so creating the converter does not touch the service locator.
        /// </summary>
        private static readonly Lazy<ResourceDictionary> dict = new Lazy<ResourceDictionary>(() => ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("SeldaRen"));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a defined member shows a dash instead of reaching the cast
            // below.
            if (!Enum.IsDefined(typeof(LogChannelType), value))
                return "-";

            var ct = (LogChannelType)value;
            switch (ct)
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
                default:
                    // A defined member without its own case shows its enum name.
                    return value.ToString();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display only; converting back is not supported.
            throw new NotSupportedException();
        }
    }
}
