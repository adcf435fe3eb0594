using CommonDAVFramework.Attributes;
using CommonDAVFramework.View;
using CommonUIInterface.GlobalResources;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Reflection;
using System.Windows.Media;

namespace DAVFrameworkImplModule
{
    /// <summary>
    /// Exported as ILedColorConverter for CommonDAVFramework's LedColorConverter: an enum value becomes the brush
    /// its field's LedColorAttribute names, either a resource key of the global dictionary or a
    /// LedColorEnum colour; null when the field has none. Other values pass through unchanged.
    /// </summary>
    [Export(typeof(ILedColorConverter))]
    public class LedColorConverterImpl : ILedColorConverter
    {
        #region Methods

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Enum e)
            {
                Type enumType = e.GetType();
                if (!cache.TryGetValue(enumType, out Dictionary<object, Brush> brushes))
                {
                    brushes = new Dictionary<object, Brush>();
                    cache[enumType] = brushes;
                }

                if (!brushes.TryGetValue(e, out Brush brush))
                {
                    brush = GetBrush(enumType.GetField(e.ToString())?.GetCustomAttribute<LedColorAttribute>());
                    brushes[e] = brush;
                }

                return brush;
            }
            else
            {
                return value;
            }
        }

        private Brush GetBrush(LedColorAttribute ledColor)
        {
            if (ledColor == null)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(ledColor.LedBrush))
            {
                return grd[ledColor.LedBrush] as Brush;
            }

            // The colour names match those of Brushes, e.g. RED is Brushes.Red.
            return typeof(Brushes).GetProperty(ledColor.Color.ToString(), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)?.GetValue(null) as Brush;
        }

        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        private readonly Dictionary<Type, Dictionary<object, Brush>> cache = new Dictionary<Type, Dictionary<object, Brush>>();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion Methods
    }
}
