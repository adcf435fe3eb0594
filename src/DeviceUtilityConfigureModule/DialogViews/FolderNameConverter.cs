/*
 * Converts a file path into the name of the folder that holds it: for "C:\cfg\site\a.xml",
 * GetDirectoryName gives "C:\cfg\site", splitting on the separator gives "C:", "cfg" and "site",
 * and "site" is returned. Non-string values, blank strings and paths that fail conversion are
 * returned unchanged, and failures are logged.
 */
using log4net;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Data;

namespace DeviceUtilityConfigureModule.DialogViews
{
    public class FolderNameConverter : IValueConverter
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string configFile)
            {
                if (!string.IsNullOrWhiteSpace(configFile))
                {
                    try
                    {
                        // For a root path such as "C:\", GetDirectoryName returns null, so Split
                        // throws; the catch logs it and the original value is returned.
                        return Path.GetDirectoryName(configFile).Split(Path.DirectorySeparatorChar).LastOrDefault();
                    }
                    catch (Exception e)
                    {
                        Log.Error($"{e.Message}: value: {configFile}", e);
                    }
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The conversion works in one direction only.
            throw new NotImplementedException();
        }
    }
}
