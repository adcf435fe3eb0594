
/*
 * Supplies the acquisition and measurement constants for one channel type by overriding
 * ZalmevanAbstractVibDynAcquisitionSetting; the base Set methods write these values into the
 * device structures and the Check methods throw on the first mismatch. The AC settings match the
 * base defaults (fourth-order highpass up to 3125 Hz at 8000 Hz decimation) except for a lower
 * cutoff of 0 instead of 5 Hz. The DC path is an order-0 lowpass up to 1 Hz at 100 Hz rather than
 * the base fourth-order 10 Hz at 8000 Hz.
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
    public class RelativeShaftVibrationAcq: ZalmevanAbstractVibDynAcquisitionSetting
    {
        #region Overrides of ZalmevanAbstractVibDynAcquisitionSetting

        /// <summary>
        /// Set at 1 Hz instead of the base 10 Hz; written to Cutofffrequencydc and compared exactly
        /// on check.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval => 1.0f;

        /// <inheritdoc />
        protected override FilterType FilterTypeAC => FilterType.BUTT_HIGHPASS;

        /// <inheritdoc />
        protected override short FilterOrderAC => 4;

        /// <inheritdoc />
        protected override short FilterRippleAC => 0;

        /// <inheritdoc />
        protected override short FilterDampingAC => 0;

        /// <inheritdoc />
        protected override float LowerCutOffFrequencyAC => 0.0f;

        /// <inheritdoc />
        protected override float UpperCutOffFrequencyAC => 3125.0f;

        /// <inheritdoc />
        protected override Decimation DecimationrateAC => Decimation.FREQ_8000HZ;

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
        protected override float UpperCutOffFrequencyDC => 1;

        /// <inheritdoc />
        protected override Decimation DecimationrateDC => Decimation.FREQ_100HZ;

        protected override short InputGainAc => 1;
        protected override short InputOffsetAc => 0;
        protected override short InputGainDc => 1;
        protected override short InputOffsetDc => 0;

        /// <summary>
        /// 16000 is twice the figure in the AC decimation name; the 0.5 to 2000 Hz measurement
        /// range stays below the 3125 Hz AC upper cutoff.
        /// </summary>
        public override ushort BlockLen => 16000;
        public override float MeasureFreqRangeMin => 0.5f;
        public override float MeasureFreqRangeMax => 2000.0f;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;
        protected override short MeasurementFilterOrder => 4;
        protected override short MeasurementFilterRipple => 0;
        protected override short MeasurementFilterDamping => 0;

        #endregion Overrides of ZalmevanAbstractVibDynAcquisitionSetting
    }
}
