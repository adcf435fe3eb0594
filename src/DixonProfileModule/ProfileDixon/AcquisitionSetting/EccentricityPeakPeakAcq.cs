/*
 * Supplies fixed acquisition constants for an eccentricity peak-peak measurement by overriding
 * properties of the distance-statistics base setting. Only the DC path, block length, measuring
 * range and measurement filter are set here, so every other member keeps the base value.
 */
using PelraVia.GeneratedCode;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    /// <summary>
    /// Eccentricity peak-peak setting: same as the min/max setting except for the 400 Hz DC
    /// low-pass cutoff.
    /// </summary>
    public class EccentricityPeakPeakAcq : AbstractDistStatAcquisitionSetting
    {
        /// <summary>
        /// DC-removal cutoff of 5000, matching the min/max setting.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval => 5000;

        protected override FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;

        protected override short FilterOrderDC => 3;

        protected override short FilterRippleDC => 0;

        protected override short FilterDampingDC => 0;

        protected override float LowerCutOffFrequencyDC => 0f;

        protected override float UpperCutOffFrequencyDC => 400f;

        protected override Decimation DecimationrateDC => Decimation.FREQ_2000HZ;

        protected override short InputGainDc => 1;

        protected override short InputOffsetDc => 0;

        /// <summary>
        /// BlockLen is a ushort, so any replacement value must stay at or below 65535.
        /// </summary>
        public override ushort BlockLen => 1000;

        public override float MeasureFreqRangeMin => 0.0f;

        /// <summary>
        /// Together with MeasureFreqRangeMin this gives a 0 to 10 Hz measuring range.
        /// </summary>
        public override float MeasureFreqRangeMax => 10.0f;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_HIGHPASS;

        /// <summary>
        /// The measurement filter uses order 4, while the DC filter above uses order 3.
        /// </summary>
        protected override short MeasurementFilterOrder => 4;

        protected override short MeasurementFilterRipple => 0;

        protected override short MeasurementFilterDamping => 0;
    }

}
