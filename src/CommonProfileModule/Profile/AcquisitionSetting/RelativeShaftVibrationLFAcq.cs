/*
 * Low-frequency variant of the VibDyn settings. It differs from RelativeShaftVibrationAcq only in
 * the DC-removal cutoff, the AC upper cutoff, the AC decimation, the block length and the upper
 * measurement frequency, and all other values match. The same inherited Set and Check methods use
 * it, so a stored profile must carry exactly these values to pass CheckAcquisition.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;

namespace CommonProfileModule.Profile.AcquisitionSetting
{
    public class RelativeShaftVibrationLFAcq : AbstractVibDynAcquisitionSetting
    {
        /// <summary>
        /// The 0.2 Hz DC-removal cutoff is a fifth of the 1 Hz in the standard variant. The exact
        /// != in CheckAcquisition holds because both the written and the expected value come from
        /// this property.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval => 0.2f;

        #region AC
        protected override FilterType FilterTypeAC => FilterType.BUTT_HIGHPASS;
        protected override short FilterOrderAC => 4;
        protected override short FilterRippleAC => 0;
        protected override short FilterDampingAC => 0;
        protected override float LowerCutOffFrequencyAC => 0;
        /// <summary>
        /// Upper AC cutoff of 800 Hz against 3125 Hz in the standard variant. It pairs with the
        /// 3000 Hz AC decimation on the next line instead of 8000 Hz.
        /// </summary>
        protected override float UpperCutOffFrequencyAC => 800f;
        protected override Decimation DecimationrateAC => Decimation.FREQ_3000HZ;
        #endregion

        #region DC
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

        /// <summary>
        /// 15000-sample block, with a measurement range of 0.5 to 600 Hz against 0.5 to 2000 Hz in
        /// the standard variant.
        /// </summary>
        public override ushort BlockLen => 15000;
        public override float MeasureFreqRangeMin => 0.5f;
        public override float MeasureFreqRangeMax => 600f;
        protected override FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;
        protected override short MeasurementFilterOrder => 4;
        protected override short MeasurementFilterRipple => 0;
        protected override short MeasurementFilterDamping => 0;
    }
}
