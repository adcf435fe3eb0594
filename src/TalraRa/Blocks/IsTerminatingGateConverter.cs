/*
 * WPF value converter that reports whether a bound object is an output gate, a marker gate or a
 * timer gate (any subclass of AbstractTimerGate counts), returning false for anything else,
 * including null. It works one way only; ConvertBack throws NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TalraRa.Blocks
{
    public class IsTerminatingGateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is OutputGate)
            {
                return true;
            }
            if (value is MarkerGate)
            {
                return true;
            }
            if (value is AbstractTimerGate)
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
