using System;
using System.Globalization;
using System.Windows.Data;

namespace JalbeVex.Blocks
{
    /// <summary>
    ///     Prüft, ob das Gatter ein abschließendes Gatter (Ausgang, Marker oder Timer) ist
    /// </summary>
    public class IsTerminatingGateConverter : IValueConverter
    {
        /// <summary>
        /// True only for gates that end a chain, meaning outputs, markers and timers. Any other
        /// value, null included, gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is OutputGate || value is MarkerGate || value is AbstractTimerGate;
        }

        /// <summary>
        /// One-way only. Bindings that use this converter must not write back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
