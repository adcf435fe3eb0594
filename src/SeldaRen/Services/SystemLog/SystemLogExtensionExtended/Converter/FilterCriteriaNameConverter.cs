/*
 * One-way WPF value converter that shows the clause of a DevExpress filter item as a localized
 * name. Twelve clause types each map to a label in the SeldaRen resource dictionary. Any other
 * clause falls back to the item's Name.
 */
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpf.Grid.FilterCriteriaControl;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SeldaRen.Services.SystemLog.SystemLogExtensionExtended.Converter
{
    public class FilterCriteriaNameConverter : IValueConverter
    {
        private readonly ResourceDictionary dict;

        public FilterCriteriaNameConverter()
        {
            // Resolved eagerly in each instance's constructor, unlike the lazy shared dictionary
            // in ChannelToDisplayNameConverter. The service locator must therefore be ready before
            // the converter is created.
            dict = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("SeldaRen");
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FilterItem fitem = new FilterItem();
            // The bound value must be a FilterItem. Any other type fails this cast with an
            // InvalidCastException, and a null value fails when its ClauseType is read.
            fitem = (FilterItem)value;
            switch (fitem.ClauseType)
            {
                case ClauseType.Equals:
                    return dict["lblFilterCriteriaEquals"];
                case ClauseType.DoesNotEqual:
                    return dict["lblFilterCriteriaNotEquals"];
                case ClauseType.Greater:
                    return dict["lblFilterCriteriaGreater"];
                case ClauseType.GreaterOrEqual:
                    return dict["lblFilterCriteriaGreaterOrEqual"];
                case ClauseType.Less:
                    return dict["lblFilterCriteriaLess"];
                case ClauseType.LessOrEqual:
                    return dict["lblFilterCriteriaLessOrEqual"];
                case ClauseType.Contains:
                    return dict["lblFilterCriteriaContains"];
                case ClauseType.DoesNotContain:
                    return dict["lblFilterCriteriaDoesNotContain"];
                case ClauseType.BeginsWith:
                    return dict["lblFilterCriteriaBeginsWith"];
                case ClauseType.EndsWith:
                    return dict["lblFilterCriteriaEndsWith"];
                case ClauseType.Like:
                    return dict["lblFilterCriteriaLike"];
                case ClauseType.NotLike:
                    return dict["lblFilterCriteriaNotLike"];
                default:
                    // Clause types without a label of their own show the item's Name unchanged.
                    return fitem.Name;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Display only; converting back is not supported.
            throw new NotSupportedException();
        }
    }
}
