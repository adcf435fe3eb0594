/*
 * Swaps the preview's English no-matches search message for the localized text from the module's
 * dictionary and passes every other value through unchanged.
 */
using CommonAdministrativeInterface.Reporting;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using System;
using System.Globalization;
using System.Windows.Data;

namespace ReportingModule.Reports
{
  public class KeyToLocalizedTextConverter : IValueConverter
  {
    Ii18nManager _i18nManager = null;
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
      // The match is exact and case-sensitive; a null value gives null here and is returned as it
      // is.
      if (value?.ToString() == "Finished searching throughout the document. No matches were found.")
      {
        return _i18nManager.GetResourceDictionary("ReportingModule")["lblSearchNoMatches"] as string;
      }
      return value;
    }

    /// <summary>
    /// Only one-way bindings can use this converter.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
