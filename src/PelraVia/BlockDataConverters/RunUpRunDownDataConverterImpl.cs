using PelraVia.GeneratedCode;
using CommonServiceLocator;
using CommonUIInterface.UIConverter;
using CommonUIInterfaces.I18n;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PelraVia.BlockDataConverters
{
    /// <summary>
    /// Converter which handles the block data 'RudData' ('generic - Run up and Run down data')
    /// Returns a List of points (as part of the generic UI stuff..)
    /// Uses multivalue binding: first value: the block data, second: the  unit (DriveUnit). Targetype must be of Collectoion of Point.
    /// </summary>
    [Export(typeof(IRudDataConverter))]
    public class RunUpRunDownDataConverterImpl : IRudDataConverter, IMultiValueConverter
    {
        /// <summary>
        /// Stays null when no locator service is available, and Convert then dereferences it for
        /// every sample.
        /// </summary>
        private readonly Ii18nManager _i18nManager;

        public RunUpRunDownDataConverterImpl()
        {
            // The locator throws when no container is set up, so the exception is swallowed to
            // allow construction without a GUI.
            try
            {
                this._i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            }
            catch
            {
                // ohne GUI
            }
        }

        /// <summary>
        /// Returns a list of Points based on the incoming block data 'RudData' ('generic - Run up and Run down data').
        /// Uses the generic UI stuff of "WpfUiExtensions\Charting\UiChart.xaml"
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var result = new List<Point>();

            // Every invalid input returns an empty list rather than throwing, so the chart shows
            // nothing.
            if (values == null) return result;
            // Exactly two bound values are required: block data first, unit second.
            if (values.Length != 2) return result;
            var blkData = values[0] as RudData;
            if (blkData == null) return result;
            // A zero scale would divide by zero below, so such blocks give no points.
            if (blkData._Header.Scale == 0.00) return result;

            var unit = values[1];

            // ignore all samples with "0" speed
            foreach (var sample in blkData.Rudsample.Where(x => x.Speed > 0).OrderBy(x => x.Speed))
            {
                // Raw values are divided by the header scale, e.g. raw 1500 with scale 10 gives
                // 150 before unit conversion.
                double value = sample.Value / blkData._Header.Scale;
                // The unit value is passed unchecked to the i18n manager, and the result is cast
                // to double.
                var convertedValue = (double)this._i18nManager.ConvertValue(value, unit);
                // Speed is the X axis; sorting by speed above keeps the points left to right, and
                // samples at zero speed or below are dropped.
                result.Add(new Point(sample.Speed, convertedValue));
            }

            return result;
        }

        /// <summary>
        /// Binding is one-way only.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
