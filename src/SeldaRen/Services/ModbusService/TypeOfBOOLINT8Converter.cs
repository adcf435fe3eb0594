using System;
using System.Globalization;
using System.Windows.Data;

namespace SeldaRen.Services.ModbusService
{
    /// <summary>
    /// True for a Modbus element that sits at a bit position of its register (a boolean or an
    /// 8-bit value), false for any other.
    /// </summary>
    public class TypeOfBOOLINT8Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IBitPositioning;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
