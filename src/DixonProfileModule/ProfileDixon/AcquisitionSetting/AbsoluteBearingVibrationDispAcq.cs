/*
 * Supplies fixed filter, decimation, gain, block-length and measurement-band constants for one
 * vibration acquisition by overriding members of DixonAbstractVibDynAcquisitionSetting. Every
 * member returns a literal, so the class holds no state and gives the same values on each read.
 * The AC path is a fourth-order Butterworth low-pass with its upper cutoff at 3125 Hz under the
 * 8000 Hz decimation setting. The measurement band runs from 0.5 Hz to 2000 Hz through a
 * third-order band-pass, inside that AC cutoff.
 */
using PelraVia.GeneratedCode;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    public class AbsoluteBearingVibrationDispAcq : DixonAbstractVibDynAcquisitionSetting
    {
        #region AC Acquisition Setting

        protected override float CutOffFrequencyDcRemoval => 0.2f;

        protected override FilterType FilterTypeAC => FilterType.BUTT_LOWPASS;

        protected override short FilterOrderAC => 4;

        /// <summary>
        /// Ripple is 0 here and in every filter of this class, as a Butterworth response has no
        /// passband ripple.
        /// </summary>
        protected override short FilterRippleAC => 0;

        protected override short FilterDampingAC => 0;

        protected override float LowerCutOffFrequencyAC => 0;

        public override float UpperCutOffFrequencyAC => 3125;

        public override Decimation DecimationrateAC => Decimation.FREQ_8000HZ;

        #endregion

        #region DC Acquisition Setting

        protected override FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;

        protected override short FilterOrderDC => 0;

        protected override short FilterRippleDC => 0;

        protected override short FilterDampingDC => 0;

        protected override float LowerCutOffFrequencyDC => 0;

        protected override float UpperCutOffFrequencyDC => 1;

        protected override Decimation DecimationrateDC => Decimation.FREQ_100HZ;

        #endregion

        protected override short InputGainAc => 1;

        protected override short InputOffsetAc => 0;

        protected override short InputGainDc => 1;

        protected override short InputOffsetDc => 0;

        public override ushort BlockLen => 16000;

        #region Measurement Setting

        public override float MeasureFreqRangeMin => 0.5f;

        public override float MeasureFreqRangeMax => 2000f;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;

        protected override short MeasurementFilterOrder => 3;

        protected override short MeasurementFilterRipple => 0;

        protected override short MeasurementFilterDamping => 0;

        #endregion

    }
}
