/*
 * WPF converter that maps a DevExpress FilterItem to a localized name for its clause type, read
 * from the SyvaTec resource dictionary. Clause types without a case fall back to the item's own
 * Name. Converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpf.Grid.FilterCriteriaControl;
 
namespace SyvaTec.Services.SystemLog.SystemLogExtensionExtended.Converter
{
    
    public class FilterCriteriaNameConverter : IValueConverter
    {
        /// <summary>
        /// Resolved once per converter instance, so the service locator must be set up before the
        /// converter is created, for example before XAML instantiates it.
        /// </summary>
        private readonly ResourceDictionary dict;

        public FilterCriteriaNameConverter()
        {
            this.dict = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("SyvaTec");
        }
            
            
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            
            FilterItem test = new FilterItem();
            // A non-null value of any other type throws InvalidCastException, and a null value
            // also throws.
            test = (FilterItem)value; 
            switch (test.ClauseType)
            {
                // Twelve clause types get localized labels, each keyed as lblFilterCriteria plus
                // the clause name, except that DoesNotEqual uses NotEquals.
                case ClauseType.Equals:
                {
                    // The ResourceDictionary indexer returns null for a missing key, so an absent
                    // entry shows as empty text rather than failing.
                    return dict["lblFilterCriteriaEquals"];
                }
                case ClauseType.DoesNotEqual:
                {
                    return dict["lblFilterCriteriaNotEquals"];
                }
                case ClauseType.Greater:
                {
                    return dict["lblFilterCriteriaGreater"];
                }
                case ClauseType.GreaterOrEqual:
                {
                    return dict["lblFilterCriteriaGreaterOrEqual"];
                }
                case ClauseType.Less:
                {
                    return dict["lblFilterCriteriaLess"];
                }
                case ClauseType.LessOrEqual:
                {
                    return dict["lblFilterCriteriaLessOrEqual"];
                }
                case ClauseType.Contains:
                {
                    return dict["lblFilterCriteriaContains"];
                }
                case ClauseType.DoesNotContain:
                {
                    return dict["lblFilterCriteriaDoesNotContain"];
                }
                case ClauseType.BeginsWith:
                {
                    return dict["lblFilterCriteriaBeginsWith"];
                }
                case ClauseType.EndsWith:
                {
                    return dict["lblFilterCriteriaEndsWith"];
                }
                case ClauseType.Like:
                {
                    return dict["lblFilterCriteriaLike"];
                }
                case ClauseType.NotLike:
                {
                    return dict["lblFilterCriteriaNotLike"];
                }
                default: 
                {
                    // Any other clause type shows the item's Name.
                    return test.Name;
                }
            }
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // will not be needed in this application
            throw new NotSupportedException();
        }
    }
}
