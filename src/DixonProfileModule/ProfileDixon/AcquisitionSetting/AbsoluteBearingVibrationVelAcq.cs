/*
 * Returns constant acquisition and measurement settings for a vibration channel as overrides of
 * DixonAbstractVibDynAcquisitionSetting, and nothing is computed or stored. The AC path uses a
 * third-order Butterworth low-pass at 3000 Hz with the 8000 Hz decimation setting. The measurement
 * band runs from 5 Hz to 3000 Hz, so it ends exactly at the AC low-pass cutoff.
 */
using PelraVia.GeneratedCode;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    public class AbsoluteBearingVibrationVelAcq : DixonAbstractVibDynAcquisitionSetting
    {
        #region AC Acquisition Setting

        /// <summary>
        /// This DC-removal cutoff is higher than the 0.2 used by the displacement classes, but it
        /// still lies below the 5 Hz bottom of this class's measurement band.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval => 1;

        protected override FilterType FilterTypeAC => FilterType.BUTT_LOWPASS;

        protected override short FilterOrderAC => 3;

        protected override short FilterRippleAC => 0;

        protected override short FilterDampingAC => 0;

        protected override float LowerCutOffFrequencyAC => 0;

        public override float UpperCutOffFrequencyAC => 3000;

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

        public override float MeasureFreqRangeMin => 5;

        public override float MeasureFreqRangeMax => 3000;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;

        protected override short MeasurementFilterOrder => 3;

        protected override short MeasurementFilterRipple => 0;

        protected override short MeasurementFilterDamping => 0;

        #endregion

    }
}
