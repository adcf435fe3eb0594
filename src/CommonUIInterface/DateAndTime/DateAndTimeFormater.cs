/*
 * Static helpers that turn DateTime values into display strings. GetFormatString maps
 * DateTimeFormatEnum to the standard patterns "d", "T" and "G". The culture comes from a lazily
 * resolved Ii18nManager, or InvariantCulture when that cannot be resolved. The ToDisplay methods
 * convert to local time first and show DateTime.MinValue as "---". ToCurrentCultureDateTime
 * formats the value as given. ToTimeZoneDateTime converts the value into a named system time zone
 * and, on any failure, falls back to ToCurrentCultureDateTime.
 */
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using System;
using System.Globalization;

namespace CommonUIInterface.DateAndTime
{
    public class DateAndTimeFormater
    {
        private const string DateOnlyFormat = "d";
        private const string TimeOnlyFormat = "T";
        private const string DateAndTimeFormat = "G";

        /// <summary>
        /// Caches the resolved manager. If resolving fails, the field stays null and the lookup is
        /// tried again on every later access.
        /// </summary>
        static private CommonUIInterfaces.I18n.Ii18nManager _i18nManager = null;
        static private CommonUIInterfaces.I18n.Ii18nManager I18nManager
        {
            get
            {
                if(_i18nManager == null)
                {
                    try
                    {
                        _i18nManager = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
                    }
                    catch
                    {
                        // ignore
                    }
                }

                return _i18nManager;
            }
        }
        
        /// <summary>
        /// Unknown enum values fall through to the default case and get "G", which is the short
        /// date plus the long time.
        /// </summary>
        static private string GetFormatString(DateTimeFormatEnum dateTimeFormatEnum)
        {
            switch (dateTimeFormatEnum)
            {
                case DateTimeFormatEnum.DateOnly:
                    return DateOnlyFormat;

                case DateTimeFormatEnum.TimeOnly:
                    return TimeOnlyFormat;

                case DateTimeFormatEnum.DateAndTime:
                default:
                    return DateAndTimeFormat;
            }
        }

        static public string CurrentDisplayDateTime(DateTimeFormatEnum format = DateTimeFormatEnum.DateAndTime)
        {
            return ToDisplayDateTime(DateTime.UtcNow, format);
        }

        static public string ToDisplayDateTime(DateTime dateTimeUTC, DateTimeFormatEnum format = DateTimeFormatEnum.DateAndTime)
        {
            // DateTime.MinValue is treated as "no value" and shown as "---" instead of a formatted
            // date.
            if(dateTimeUTC == DateTime.MinValue)
            {
                return "---";
            }

            var dateTimeFormat = GetFormatString(format);

            if (I18nManager != null)
            {
                // ToLocalTime treats an Unspecified-kind value as UTC and leaves a Local-kind
                // value as it is, so callers should pass UTC or Unspecified values.
                return dateTimeUTC.ToLocalTime().ToString(dateTimeFormat, I18nManager.CurrentCultureInfo);
            }

            return dateTimeUTC.ToLocalTime().ToString(dateTimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Convert given DateTime for current culture
        /// </summary>
        static public string ToCurrentCultureDateTime(DateTime dateTimeUTC, DateTimeFormatEnum format = DateTimeFormatEnum.DateAndTime)
        {
            // There is no local-time conversion and no MinValue check here, so MinValue is printed
            // as a real date.
            var dateTimeFormat = GetFormatString(format);

            if (I18nManager != null)
            {
                return dateTimeUTC.ToString(dateTimeFormat, I18nManager.CurrentCultureInfo);
            }

            return dateTimeUTC.ToString(dateTimeFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Convert UTC time to given timeZoneId and format
        /// </summary>
        static public string ToTimeZoneDateTime(DateTime dateTimeUTC, string timeZoneId, DateTimeFormatEnum format = DateTimeFormatEnum.DateAndTime)
        {
            try
            {

                TimeZoneInfo timeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
                // ConvertTime takes the source zone from the value's Kind and treats Unspecified
                // as local time, so a UTC reading must arrive with Utc kind.
                var convertedDate = TimeZoneInfo.ConvertTime(dateTimeUTC, timeZone);
                var dateTimeFormat = GetFormatString(format);

                if (I18nManager != null)
                {
                    return convertedDate.ToString(dateTimeFormat, I18nManager.CurrentCultureInfo);
                }

                return convertedDate.ToString(dateTimeFormat, CultureInfo.InvariantCulture);
            }
            catch
            {
                //Use default convertion
                return ToCurrentCultureDateTime(dateTimeUTC, format);
            }
        }

        static public string ToDisplayTimeWithMilliseconds(DateTime dateTimeUTC)
        {
            if (dateTimeUTC == DateTime.MinValue)
            {
                return "---";
            }

            // The default is a 24-hour clock with a comma before milliseconds, for example
            // 14:05:09,123.
            var format = "HH:mm:ss,fff";

            if (I18nManager != null)
            {
                // Only the exact culture name "en" switches to the 12-hour clock, giving for
                // example 02:05:09,123 PM. A name such as "en-US" keeps the 24-hour pattern.
                if(I18nManager?.CurrentCultureInfo?.Name == "en")
                {
                    format = "hh:mm:ss,fff tt";
                }

                return dateTimeUTC.ToLocalTime().ToString(format, I18nManager.CurrentCultureInfo);
            }

            return dateTimeUTC.ToLocalTime().ToString(format, CultureInfo.InvariantCulture);
        }
        static public string ToDisplayDateTimeWithMilliseconds(DateTime dateTimeUTC)
        {
            if (dateTimeUTC == DateTime.MinValue)
            {
                return "---";
            }

            // The default is day.month.year with a 24-hour clock. Only the exact names "en" and
            // "zh-Hans" get other orders, namely month/day/year and year/month/day, each with a
            // 12-hour clock and an AM/PM designator.
            var format = "dd.MM.yyyy HH:mm:ss,fff";

            if (I18nManager != null)
            {
                switch (I18nManager?.CurrentCultureInfo?.Name)
                {
                    case "en":
                        format = "M/d/yyyy hh:mm:ss,fff tt";
                        break;
                    case "zh-Hans":
                        format = "yyyy/M/d hh:mm:ss,fff tt";
                        break;
                }

                return dateTimeUTC.ToLocalTime().ToString(format, I18nManager.CurrentCultureInfo);
            }

            return dateTimeUTC.ToLocalTime().ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
