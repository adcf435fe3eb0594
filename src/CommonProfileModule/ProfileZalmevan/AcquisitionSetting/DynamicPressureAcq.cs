
/*
 * Supplies the fixed acquisition and measurement constants for one channel type by overriding the
 * property defaults of ZalmevanAbstractVibDynAcquisitionSetting. The base SetAcquisition and
 * SetMeasurement write these values, and the matching Check methods throw on any difference, so
 * each value here is both what gets configured and what is verified. Compared with the base
 * defaults, the AC path uses a third-order highpass up to 18750 Hz at the 48000 Hz decimation, and
 * the DC path uses an order-0 lowpass up to 5 Hz at 100 Hz.
 */
#pragma warning disable 618
#pragma warning disable 1591

#pragma warning restore 1591
#pragma warning restore 618

using WendyProfileModule;
using WendyProfileModule.Common;
using PelraVia.GeneratedCode;

namespace CommonProfileModule.ProfileZalmevan.AcquisitionSetting
{
    public class DynamicPressureAcq : ZalmevanAbstractVibDynAcquisitionSetting
    {
        #region Overrides of ZalmevanAbstractVibDynAcquisitionSetting

        /// <summary>
        /// Replaces the base default of 10 Hz; SetAcquisition stores 0.5 in Cutofffrequencydc and
        /// CheckAcquisition expects exactly 0.5.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval => 0.5f;

        /// <inheritdoc />
        protected override FilterType FilterTypeAC => FilterType.BUTT_HIGHPASS;

        /// <inheritdoc />
        protected override short FilterOrderAC => 3;

        /// <inheritdoc />
        protected override short FilterRippleAC => 0;

        /// <inheritdoc />
        protected override short FilterDampingAC => 0;

        /// <inheritdoc />
        protected override float LowerCutOffFrequencyAC => 0.0f;

        /// <inheritdoc />
        protected override float UpperCutOffFrequencyAC => 18750.0f;

        /// <inheritdoc />
        protected override Decimation DecimationrateAC => Decimation.FREQ_48000HZ;

        /// <inheritdoc />
        protected override FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;

        /// <inheritdoc />
        protected override short FilterOrderDC => 0;

        /// <inheritdoc />
        protected override short FilterRippleDC => 0;

        /// <inheritdoc />
        protected override short FilterDampingDC => 0;

        /// <inheritdoc />
        protected override float LowerCutOffFrequencyDC => 0;

        /// <inheritdoc />
        protected override float UpperCutOffFrequencyDC => 5;

        /// <inheritdoc />
        protected override Decimation DecimationrateDC => Decimation.FREQ_100HZ;

        protected override short InputGainAc => 1;
        protected override short InputOffsetAc => 0;
        protected override short InputGainDc => 1;
        protected override short InputOffsetDc => 0;

        /// <summary>
        /// 48000 is once the figure in the AC decimation name, and the upper measurement limit
        /// equals UpperCutOffFrequencyAC.
        /// </summary>
        public override ushort BlockLen => 48000;
        public override float MeasureFreqRangeMin => 1;
        public override float MeasureFreqRangeMax => 18750;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;
        protected override short MeasurementFilterOrder => 3;
        protected override short MeasurementFilterRipple => 0;
        protected override short MeasurementFilterDamping => 0;

        #endregion Overrides of ZalmevanAbstractVibDynAcquisitionSetting
    }
}
