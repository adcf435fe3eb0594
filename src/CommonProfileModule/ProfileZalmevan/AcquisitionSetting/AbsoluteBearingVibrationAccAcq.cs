/*
 * Supplies fixed acquisition parameters for absolute bearing vibration measured as acceleration,
 * as read-only overrides of ZalmevanAbstractVibDynAcquisitionSetting. The class holds no state, so
 * every instance returns the same values. The AC path is high-passed and decimated with
 * FREQ_48000HZ. The DC path is low-passed at 5 Hz and decimated with FREQ_100HZ. A third-order
 * band-pass measurement filter covers the 10 to 18750 Hz range.
 */
namespace CommonProfileModule.ProfileZalmevan.AcquisitionSetting
{
    public class AbsoluteBearingVibrationAccAcq : ZalmevanAbstractVibDynAcquisitionSetting
    {
        protected override float CutOffFrequencyDcRemoval => 5.0f;

        #region AC Filter
        // filter calculated from Dewesoft files
        protected override PelraVia.GeneratedCode.FilterType FilterTypeAC => PelraVia.GeneratedCode.FilterType.BUTT_HIGHPASS;
        protected override short FilterOrderAC => 3;
        protected override short FilterRippleAC => 0;
        protected override short FilterDampingAC => 0;
        protected override float LowerCutOffFrequencyAC => 0;
        /// <summary>
        /// Equal to MeasureFreqRangeMax, so the AC band and the reported range end at the same
        /// 18750 Hz. 18750 is 0.390625 of the 48000 named by the decimation setting, the same ratio
        /// the displacement setting uses with 3125 and 8000.
        /// </summary>
        protected override float UpperCutOffFrequencyAC => 18750;
        // 2 * 2 ^ 14 = 32768 * 2 = 65536 / 18750 = 3.49 * 20 = 69.8 / 2 / 2 / 2 / 2 / 2 / 2 / 2 / 2 = 0.54546
        // 65536 -> 0.54546 Hz Auflösung @ 18,75 kHz
        // from Maker: 750000 / (LDG) = 3*128*2^(LRP)
        // setting LDG = 48 LRP = 8 -> 6 * 256 = 1536 -> 488.2812... spectral points
        // 488,28125 Hz @ 18,75 kHz = 384 Hz @ 13,71428... kHz
        protected override PelraVia.GeneratedCode.Decimation DecimationrateAC => PelraVia.GeneratedCode.Decimation.FREQ_48000HZ;
        #endregion

        #region DC

        protected override PelraVia.GeneratedCode.FilterType FilterTypeDC => PelraVia.GeneratedCode.FilterType.BUTT_LOWPASS;
        protected override short FilterOrderDC => 0;
        protected override short FilterRippleDC => 0;
        protected override short FilterDampingDC => 0;
        protected override float LowerCutOffFrequencyDC => 0;
        protected override float UpperCutOffFrequencyDC => 5;
        protected override PelraVia.GeneratedCode.Decimation DecimationrateDC => PelraVia.GeneratedCode.Decimation.FREQ_100HZ;

        #endregion

        #region Input Gain

        protected override short InputGainAc => 1;
        protected override short InputOffsetAc => 0;
        protected override short InputGainDc => 1;
        protected override short InputOffsetDc => 0;

        #endregion

        /// <summary>
        /// BlockLen is a ushort, so any new value must stay at or below 65535; 48000 fits.
        /// </summary>
        public override ushort BlockLen => 48000;

        public override float MeasureFreqRangeMin => 10.0f; // Hz
        public override float MeasureFreqRangeMax => 18750; // Hz

        #region Measurement Filter

        // Evaluation Filter ISO10816-3/7919-3/10816-7
        protected override PelraVia.GeneratedCode.FilterType MeasurementFilterType => PelraVia.GeneratedCode.FilterType.BUTT_BANDPASS;
        protected override short MeasurementFilterOrder => 3;
        protected override short MeasurementFilterRipple => 0;
        protected override short MeasurementFilterDamping => 0;

        #endregion
    }
}
