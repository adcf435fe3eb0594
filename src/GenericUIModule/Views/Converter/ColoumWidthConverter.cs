using System;
using System.Linq;
using System.Windows.Data;

namespace GenericUIModule.Views.Converter
{
    /// <summary>
    /// Converts an observer values to a specific coloumm size.
    /// The coloum size is equal or greater than the size of the value.
    /// If the size of the value is smaller as an coloum than the value color size is returned.
    /// </summary>
    public class ColoumWidthConverter : IValueConverter
    {
        /// <summary>
        /// Defines a specifig margin to observer values
        /// </summary>
        public double ColumnMargin
        {
            get { return _columnMargin; }
            set { _columnMargin = value; }
        }

        private double _columnMargin;

        public double ColumnWidth
        {
            get { return _columnWidth; }
            set { _columnWidth = value; }
        }

        private double _columnWidth;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double size = System.Convert.ToDouble(value);
            double columnSize = ColumnWidth;

            // The width grows in steps of ColumnWidth + ColumnMargin until it covers the value;
            // width 100, margin 10 and value 250 give 100, 210, 320. The guard also keeps the loop
            // finite. When it fails, ColumnWidth is returned as is.
            if (_columnWidth > 5 && ColumnMargin > 1)
            {
                while (size > columnSize)
                {
                    columnSize = columnSize + ColumnWidth + ColumnMargin;
                }
            }

            return columnSize;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// If a control gets some text and you want to shorten this text - use this converter
    /// </summary>
    public class CutterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int paramInt;
            if (value != null && parameter != null && value is string &&
                int.TryParse(
                    parameter.ToString(),
                    System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out paramInt))
            {
                string returnValue = value.ToString();
                // Output is the first paramInt characters plus "...", so "abcdef" with 3 gives
                // "abc...". Non-strings, a missing parameter or an unparsable one return the value
                // unchanged.
                if (returnValue.Length > paramInt)
                {
                    return returnValue.Substring(0, paramInt) + "...";
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
