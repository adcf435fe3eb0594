/*
 * Converters that read a widget's status tree, where StatusNodeElement nodes are looked up by
 * child name and hold numeric or text value elements, and turn it into colors, flags, visibility
 * values and shortened lists. FieldsWidgetEnumColorConverter finds the enum entry matching a
 * status value and hands that entry's "Color" text to a converter set from outside. The other
 * converters test for a priority of 1, compare a number with a threshold taken from the binding
 * parameter, or keep only part of any generic sequence, with the element type found at run time
 * through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using GenericUIModule.ViewModels;
using CommonUIInterfaces.I18n;

namespace GenericUIModule.Views.Converter
{
    public class FieldsWidgetEnumColorConverter : IMultiValueConverter
    {
        
        /// <summary>
        /// Receives the "Color" text of the matching enum entry; while it is unset, Convert returns
        /// null even on a match.
        /// </summary>
        public IValueConverter ColorConverter { get; set; }
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] must be a status node with a numeric "Value" child and an "Enum" node
            // child; if any of these is missing the result is null.
            if (!(values[0] is StatusNodeElement status ))
            {
                return null;
            }
            if (!(status["Value"] is NumericStatusValueElement valueOfStatus ))
            {
                return null;
            }

            if (!(status["Enum"] is StatusNodeElement statusEnum))
            {
                return null;
            }

            // Only node children that carry both a numeric "Value" and a text "Color" are
            // considered; the first whose value equals the status value wins, so later duplicates
            // are never reached.
            foreach (var element in statusEnum.Childern.OfType<StatusNodeElement>())
            {
                if (element["Value"] is NumericStatusValueElement valueOfStatusEnum &&
                    element["Color"] is TextStatusValueElement color)
                {
                    if (valueOfStatusEnum.Value == valueOfStatus.Value)
                    {
                        // Target type, parameter and culture are passed as null, so the inner
                        // converter works from the color text alone.
                        return ColorConverter?.Convert(color.Value, null, null, null);
                    }
                }
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// True when any status node in the bound sequence has a numeric "UIPriority" child equal to 1;
    /// other input yields false.
    /// </summary>
    class HasPrio1Widget: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var widgetStati = value as IEnumerable<AbstractStatusElement>;
            if (!(value is IEnumerable<AbstractStatusElement>))
            {
                return false;
            }
            return widgetStati.OfType<StatusNodeElement>().Any(x => 
            {
                // TrimStart drops the leading dot, so the path looked up is "UIPriority". Nodes
                // without that child or with a non-numeric one count as not matching.
                if (!(x.GetElementByPath(".UIPriority".TrimStart(new char[] { '.' })) is NumericStatusValueElement element))
                {
                    return false;
                }

                return element.Value == 1;
            }
            );


        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

    /// <summary>
    /// Returns a bool for a numeric value and a recognised parameter, and Visibility.Visible
    /// otherwise, so the target must accept both kinds of result.
    /// </summary>
    public class NumericalComparerConverter : IValueConverter
    {
        /// <summary>
        /// Exact runtime types accepted as numbers; IsNumeric does not look at base types or
        /// nullable wrappers.
        /// </summary>
        private static readonly HashSet<Type> m_numTypes = new HashSet<Type>
        {
            typeof(Int32),
            typeof(double),
            typeof(Decimal),
            typeof(Int64),
            typeof(Int16),
            typeof(SByte),
            typeof(Byte),
            typeof(UInt64),
            typeof(UInt16),
            typeof(UInt32),
            typeof(Single)
        };

        public static bool IsNumeric<T>(T myType)
        {
            var result = false;

            if (myType != null)
            {
                result = m_numTypes.Contains(myType.GetType());
            }

            return result;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Int32 maxValue;
            if (NumericalComparerConverter.IsNumeric(value) == false)
            {
                return Visibility.Visible;
            }

            var stepsize = parameter as string;

            // The parameter is read as a sign followed by a digit: "<5" gives true for 3 and false
            // for 7. Only the character right after the sign is read, so "<12" compares with 1.
            switch (stepsize[0])
            {
                case '<':
                    maxValue = System.Convert.ToInt32(stepsize[1].ToString());
                    // Convert.ToInt32 rounds a double to the nearest integer, with ties to even,
                    // so 4.6 counts as 5.
                    return (System.Convert.ToInt32(value) < maxValue);
                case '>':
                    maxValue = System.Convert.ToInt32(stepsize[1].ToString());
                    return (System.Convert.ToInt32(value) > maxValue);
                default:
                    return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Drops the first four items of any sequence that implements IEnumerable&lt;T&gt;; ConvertBack
    /// hands the value back unchanged.
    /// </summary>
    class Skip4Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // The element type comes from the first IEnumerable<T> interface the runtime type
                // reports. A string is IEnumerable<char>, so strings lose their first four
                // characters as well.
                var interfaceType = value.GetType().GetInterfaces().FirstOrDefault(
                    t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                    .GenericTypeArguments[0];

                // The static Skip<T> is closed over the found type and invoked by name, so
                // renaming that method breaks this lookup.
                return typeof(Skip4Converter)
                    .GetMethod("Skip")
                    .MakeGenericMethod(interfaceType)
                    .Invoke(null, new object[] { value });
            }
            catch
            {
                // A null value, or one with no IEnumerable<T> interface, throws inside the try,
                // and the input is returned unchanged.
                return value;
            }
        }
        public static IEnumerable<T> Skip<T>(IEnumerable<T> input)
        {
            return input.Skip(4);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Same reflection path as Skip4Converter, but keeps only the first four items; the result is a
    /// lazy sequence over the bound collection.
    /// </summary>
    class Take4Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var interfaceType = value.GetType().GetInterfaces().FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>)).GenericTypeArguments[0];

                return typeof(Take4Converter)
                    .GetMethod("Take")
                    .MakeGenericMethod(interfaceType)
                    .Invoke(null, new object[] { value });
            }
            catch
            {
                return value;
            }
        }

        public static IEnumerable<T> Take<T>(IEnumerable<T> input)
        {
            return input.Take(4);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
