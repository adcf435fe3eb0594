/*
 * WPF binding converters that turn measurement data and device values into chart series, labels
 * and text. Three of them wrap a TimeData's samples and sample rate into a SampleStruct; the
 * spectrum and phase variants pass it to the ICalculation service. Results leave as tuple
 * sequences for single bindings or as WaveformArray objects for multi bindings, where a second
 * bound value names the unit handed to Ii18nManager. Each converter fetches its services from the
 * ServiceLocator once, in its constructor, and reuses them for every conversion. The two remaining
 * converters format a hardware revision and pick a numeric format string from the span between two
 * bound values.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using BsonParser;
using CommonCalculationInterface;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using GenericUIModule.Chart;

namespace GenericUIModule.Views.Converter
{
    /// <summary>
    /// Serves both single and multi bindings: a single binding gets (frequency, magnitude) tuples,
    /// a multi binding gets a WaveformArray whose values are converted to the unit in the second
    /// binding.
    /// </summary>
    public class FrequencyDataConverter : IValueConverter, IMultiValueConverter
    {
        private ICalculation calculation;
        private Ii18nManager i18nManager;

        public FrequencyDataConverter()
        {
            try
            {
                // Lookup failures are swallowed, so the field stays null and the failure only
                // surfaces when Convert first uses the service.
                this.calculation = ServiceLocator.Current.GetInstance<ICalculation>();
                this.i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            }
            catch { }
        }
        /// <summary>
        /// Anything that is not a TimeData, including null, yields null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var tData = value as TimeData;
            if (tData != null)
            {
                var compStruct = new SampleStruct()
                {
                    samples = tData.Samples,
                    samplingRate = tData.SampleFreq
                };

                var spectrum = calculation.CalcFrequencySpectrum(compStruct);

                // Clears the entry at index 0, which sits at frequency 0 on the axis built below.
                // The array returned by the calculation is changed in place.
                spectrum.samples[0] = 0;

                // Index i maps to i * frequencyStep / 1000, so with a step of 50 the fifth entry
                // (i = 4) lands at 0.2. The Select is lazy and runs only when the chart enumerates
                // it.
                return spectrum.samples.Select((x, i) => Tuple.Create(i * spectrum.frequencyStep / 1000, x));
            }

            return null;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// values[0] is the TimeData and values[1] the unit; a missing or non-string unit leaves
        /// unit null, and it is still passed to ConvertValues.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TimeData tData = null;
            string unit = null;

            if (values.Length >= 1)
            {
                tData = values[0] as TimeData;
            }

            if (values.Length>= 2)
            {
                unit = values[1] as string;
            }

            if (tData != null)
            {
                var compStruct = new SampleStruct()
                {
                    samples = tData.Samples,
                    samplingRate = tData.SampleFreq
                };

                var spectrum = calculation.CalcFrequencySpectrum(compStruct);

                spectrum.samples[0] = 0;

                // SampleFrequency holds the reciprocal of the spectrum's frequency step, so the
                // waveform's spacing between points equals one frequency bin. TimeOffset 0 starts
                // the series at the first bin.
                return new WaveformArray
                {
                    TimeOffset = 0,
                    SampleFrequency = 1 / spectrum.frequencyStep,
                    Values = i18nManager.ConvertValues(spectrum.samples, unit),
                };
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class HwRevisionConverter : IMultiValueConverter
    {
        /// <summary>
        /// The optional parameters let code call this with only the value array. Only va[0] is
        /// formatted, but all of the first four values must be set.
        /// </summary>
        public object Convert(
            object[] va, 
            Type targetType = null, 
            object parameter = null, 
            System.Globalization.CultureInfo culture = null)
        {
            // A missing or unset binding value shows "-" instead of a revision.
            if (va.Length < 4 ||
                va[0] == DependencyProperty.UnsetValue ||
                va[1] == DependencyProperty.UnsetValue ||
                va[2] == DependencyProperty.UnsetValue ||
                va[3] == DependencyProperty.UnsetValue)
            {
                return "-";
            }

            int aux;

            // A negative integer marks a beta: -3 becomes "Rev. 03 Beta". The "00" format pads to
            // at least two digits, so 123 prints in full.
            if (int.TryParse(va[0].ToString(),out aux) && aux < 0)
            {
                aux = Math.Abs(aux);
                return $"Rev. {aux:00} Beta";
            }

            // TryParse leaves aux at 0 when the text is not an integer, so such input prints "Rev.
            // 00"; 12 prints "Rev. 12".
            return $"Rev. {aux:00}";
        }
        
        public object[] ConvertBack(object a, Type[] ty, object e, System.Globalization.CultureInfo ci)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Returns a format string whose precision grows as the gap between two bound numbers shrinks;
    /// an optional third value is a unit that both numbers are converted to first.
    /// </summary>
    public class LabelConverter : IMultiValueConverter
    {
        private Ii18nManager i18nManager;

        public LabelConverter()
        {
            try
            {
                this.i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            }
            catch { }
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any count other than two or three throws, which the binding engine reports at run
            // time.
            if (values.Length != 2 && values.Length != 3)
            {
                throw new ArgumentException("Wrong input count. Must be two or three!");
            }

            // A non-numeric first or second value yields the integer 0 rather than a format
            // string.
            if (!Check(values[0]))
            {
                return 0;
            }

            if (!Check(values[1]))
            {
                return 0;
            }

            double val1 = 0;
            double val2 = 0;

            // With a unit, both numbers pass through the i18n conversion and the results are cast
            // back to double.
            if (values.Length == 3)
            {
                val1 = (double)i18nManager.ConvertValue(System.Convert.ToDouble(values[0]),values[2]);
                val2 = (double)i18nManager.ConvertValue(System.Convert.ToDouble(values[1]),values[2]);
            }
            else
            {
                val1 = System.Convert.ToDouble(values[0]);
                val2 = System.Convert.ToDouble(values[1]);
            }

            // Examples for the span: 0 and 25 give 25 and "{0:N0}"; 0 and 5 give "{0:N1}"; 0 and
            // 0.5 give "{0:N2}"; 0 and 0.05 give "{0:N3}". The comparisons are strict, so a span
            // of exactly 10 falls to "{0:N1}".
            var tmp = Math.Abs(val2 - val1);

            if (tmp > 10)
            {
                return "{0:N0}";
            }

            if (tmp > 1)
            {
                return "{0:N1}";
            }

            if (tmp > 0.1)
            {
                return "{0:N2}";
            }

            return "{0:N3}";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Accepts only the boxed primitive integer and floating types listed; decimal, strings and
        /// null all return false.
        /// </summary>
        private bool Check(object toTest)
        {
            if (toTest is double)
            {
                return true;
            }

            if (toTest is float)
            {
                return true;
            }

            if (toTest is long)
            {
                return true;
            }

            if (toTest is ulong)
            {
                return true;
            }

            if (toTest is int)
            {
                return true;
            }

            if (toTest is uint)
            {
                return true;
            }

            if (toTest is short)
            {
                return true;
            }

            if (toTest is ushort)
            {
                return true;
            }

            if (toTest is byte)
            {
                return true;
            }

            if (toTest is sbyte)
            {
                return true;
            }

            return false;
        }
    }

    public class PhaseDataConverter : IValueConverter
    {
        private ICalculation calculation;

        public PhaseDataConverter()
        {
            try
            {
                this.calculation = ServiceLocator.Current.GetInstance<ICalculation>();
            }
            catch { }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var tData = value as TimeData;
            if (tData != null)
            {
                var compStruct = new SampleStruct()
                {
                    samples = tData.Samples,
                    samplingRate = tData.SampleFreq
                };

                // Same path as the frequency converter, but through CalcPhase and with no unit
                // conversion of the values.
                var phase = calculation.CalcPhase(compStruct);

                // Clears index 0 of the phase result in place, as the spectrum converters do.
                phase.samples[0] = 0;

                return new WaveformArray
                {
                    TimeOffset = 0,
                    SampleFrequency = 1 / phase.frequencyStep,
                    Values = phase.samples,
                };
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Shows raw samples over time: tuples with milliseconds for single bindings, a unit-converted
    /// WaveformArray for multi bindings.
    /// </summary>
    public class TimeDataConverter : IValueConverter, IMultiValueConverter
    {
        private Ii18nManager i18nManager;

        public TimeDataConverter()
        {
            try
            {
                this.i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            }
            catch { }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var tData = value as TimeData;
            if (tData != null)
            {
                // The x value is the sample index times the period in milliseconds; at 2000
                // samples per second the period is 0.0005 s, so index 3 sits at 1.5.
                var samplePeriod = 1.0 / tData.SampleFreq;
                return tData.Samples.Select((x, i) => Tuple.Create(i * samplePeriod*1000, x));
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TimeData tData = null;
            string unit = null;

            if (values.Length >= 1)
            {
                tData = values[0] as TimeData;
            }

            if (values.Length >= 2)
            {
                unit = values[1] as string;
            }

            if (tData != null)
            {
                // Unlike the spectrum path, the TimeData's own sample rate is passed through
                // unchanged.
                return new WaveformArray
                {
                    TimeOffset = 0,
                    SampleFrequency = tData.SampleFreq,
                    Values = i18nManager.ConvertValues(tData.Samples, unit),
                };
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
