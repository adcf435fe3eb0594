/*
 * Sets the fixed configuration of a dynamic pressure channel by overriding the getters of
 * DixonAbstractVibDynAcquisitionSetting. The base SetAcquisition writes these constants onto an
 * AcquisitionVibDyn, and CheckAcquisition verifies them. The measurement getters shape the filter
 * that SetMeasurement builds from caller cutoffs. The class holds no state, and every getter
 * returns a literal.
 */
using PelraVia.GeneratedCode;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    /// <summary>
    /// Dynamic pressure profile: wide AC band at FREQ_48000HZ with a 0.5 DC-removal cutoff.
    /// </summary>
    public class DynamicPressureAcq : DixonAbstractVibDynAcquisitionSetting
    {
        /// <summary>
        /// The base SetAcquisition writes this 0.5 into Cutofffrequencydc. The base
        /// CheckAcquisition accepts 0.5 or 5 there.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval
        {
            get { return 0.5f; }
        }

        protected override FilterType FilterTypeAC
        {
            get { return FilterType.BUTT_LOWPASS; }
        }

        protected override short FilterOrderAC
        {
            get { return 3; }
        }

        protected override short FilterRippleAC
        {
            get { return 0; }
        }

        protected override short FilterDampingAC
        {
            get { return 0; }
        }

        protected override float LowerCutOffFrequencyAC
        {
            get { return 0; }
        }

        public override float UpperCutOffFrequencyAC
        {
            // AC upper cutoff 18750 is 48000 × 0.390625, below the 24000 Nyquist limit of FREQ_48000HZ.
            // MeasureFreqRangeMax uses the same value.
            get { return 18750; }
        }

        /// <summary>
        /// FREQ_48000HZ sets both the 24000 Nyquist limit under the 18750 AC cutoff and the
        /// one-second duration of the 48000-sample BlockLen.
        /// </summary>
        public override Decimation DecimationrateAC
        {
            get { return Decimation.FREQ_48000HZ; }
        }

        protected override FilterType FilterTypeDC
        {
            get { return  FilterType.BUTT_LOWPASS; }
        }

        protected override short FilterOrderDC
        {
            get { return 0; }
        }

        protected override short FilterRippleDC
        {
            get { return 0; }
        }

        protected override short FilterDampingDC
        {
            get { return 0; }
        }

        protected override float LowerCutOffFrequencyDC
        {
            get { return 0; }
        }

        /// <summary>
        /// The DC lowpass at 5 is decimated to FREQ_100HZ, whose Nyquist limit is 50.
        /// </summary>
        protected override float UpperCutOffFrequencyDC
        {
            get { return 5; }
        }

        protected override Decimation DecimationrateDC
        {
            get { return Decimation.FREQ_100HZ; }
        }

        protected override short InputGainAc
        {
            get { return 1; }
        }

        protected override short InputOffsetAc
        {
            get { return 0; }
        }

        protected override short InputGainDc
        {
            get { return 1; }
        }

        protected override short InputOffsetDc
        {
            get { return 0; }
        }

        public override ushort BlockLen
        {
            // 48000 samples at FREQ_48000HZ is one second per block. ushort limits this value to 65535.
            get { return 48000; }
        }

        /// <summary>
        /// A 48000-sample block at 48000 gives 1 Hz line spacing. The lower bound of 1 is therefore
        /// the first spectral line above zero.
        /// </summary>
        public override float MeasureFreqRangeMin
        {
            get { return 1; }
        }

        public override float MeasureFreqRangeMax
        {
            get { return 18750; }
        }

        /// <summary>
        /// The measurement filter is a third-order Butterworth bandpass, matching the third-order
        /// AC lowpass. Its cutoffs come from the SetMeasurement caller.
        /// </summary>
        protected override FilterType MeasurementFilterType
        {
            get { return FilterType.BUTT_BANDPASS; }
        }

        protected override short MeasurementFilterOrder
        {
            get { return 3; }
        }

        protected override short MeasurementFilterRipple
        {
            get { return 0; }
        }

        protected override short MeasurementFilterDamping
        {
            get { return 0; }
        }
    }
}
