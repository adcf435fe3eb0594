
/*
 * Supplies acquisition and measurement constants by overriding
 * ZalmevanAbstractVibDynAcquisitionSetting, so that its Set methods write, and its Check methods
 * verify, these exact values. Against RelativeShaftVibrationAcq every AC figure is lower: the
 * fourth-order highpass ends at 800 Hz instead of 3125 Hz, and decimation is 3000 Hz instead of
 * 8000 Hz. The DC path keeps its order-0 lowpass up to 1 Hz at 100 Hz.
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
    public class RelativeShaftVibrationLFAcq: ZalmevanAbstractVibDynAcquisitionSetting
    {

        #region Overrides of ZalmevanAbstractVibDynAcquisitionSetting

        /// <summary>
        /// 0.2 Hz, against 1 Hz in RelativeShaftVibrationAcq and 10 Hz in the base;
        /// CheckAcquisition requires the stored Cutofffrequencydc to equal it exactly.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval => 0.2f;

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
        protected override float UpperCutOffFrequencyAC => 800.0f;

        /// <inheritdoc />
        protected override Decimation DecimationrateAC => Decimation.FREQ_3000HZ;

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
        /// 15000 is five times the figure in the AC decimation name; the 0.5 to 600 Hz measurement
        /// range lies inside the 800 Hz AC upper cutoff.
        /// </summary>
        public override ushort BlockLen => 15000;
        public override float MeasureFreqRangeMin => 0.5f;
        public override float MeasureFreqRangeMax => 600.0f;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;
        protected override short MeasurementFilterOrder => 4;
        protected override short MeasurementFilterRipple => 0;
        protected override short MeasurementFilterDamping => 0;

        #endregion Overrides of ZalmevanAbstractVibDynAcquisitionSetting
    }
}
