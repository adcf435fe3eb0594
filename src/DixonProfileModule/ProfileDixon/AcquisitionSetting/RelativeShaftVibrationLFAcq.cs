/*
 * A low-frequency variant of the relative shaft vibration constants. The AC path uses a
 * fourth-order Butterworth lowpass from 0 to 800 Hz at 3000 Hz decimation. The DC path uses an
 * order-0 lowpass up to 1 Hz at 100 Hz. The DC-removal cutoff is 0.2, gains are 1 and offsets are
 * 0. Blocks hold 15000 samples, the measurement range is 0.5 to 600 Hz, and the measurement filter
 * is a fourth-order highpass.
 */
using PelraVia.GeneratedCode;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    public class RelativeShaftVibrationLFAcq : DixonAbstractVibDynAcquisitionSetting
    {
        protected override float CutOffFrequencyDcRemoval => 0.2f;

        protected override FilterType FilterTypeAC => FilterType.BUTT_LOWPASS;

        protected override short FilterOrderAC => 4;

        protected override short FilterRippleAC => 0;

        protected override short FilterDampingAC => 0;

        protected override float LowerCutOffFrequencyAC => 0.0f;
        /// <summary>
        /// Here 800 Hz lies below half of the 3000 Hz rate, which is 1500 Hz; both values are
        /// public overrides as in the base.
        /// </summary>
        public override float UpperCutOffFrequencyAC => 800f;
        public override Decimation DecimationrateAC => Decimation.FREQ_3000HZ;


        protected override FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;

        protected override short FilterOrderDC => 0;

        protected override short FilterRippleDC => 0;

        protected override short FilterDampingDC => 0;

        protected override float LowerCutOffFrequencyDC => 0f;

        protected override float UpperCutOffFrequencyDC => 1f;

        protected override Decimation DecimationrateDC => Decimation.FREQ_100HZ;

        protected override short InputGainAc => 1;

        protected override short InputOffsetAc => 0;

        protected override short InputGainDc => 1;

        protected override short InputOffsetDc => 0;

        public override ushort BlockLen => 15000;

        public override float MeasureFreqRangeMin => 0.5f;

        /// <summary>
        /// The measurement range of 0.5 to 600 Hz lies inside the AC band of 0 to 800 Hz.
        /// </summary>
        public override float MeasureFreqRangeMax => 600f;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_HIGHPASS;

        protected override short MeasurementFilterOrder => 4;

        protected override short MeasurementFilterRipple => 0;

        protected override short MeasurementFilterDamping => 0;


    }

}
