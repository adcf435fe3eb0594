/*
 * Supplies the displacement settings for absolute bearing vibration as constant overrides. It uses
 * a 0.2 Hz DC removal, a fourth-order high-pass AC path ending at 3125 Hz with FREQ_8000HZ
 * decimation, a 1 Hz low-pass DC path at FREQ_100HZ, and a third-order band-pass measurement
 * filter over 0.5 to 2000 Hz. ZalmevanAbsoluteBearingVibrationMeasurementViewModel returns a new
 * instance for each displacement evaluation (0P, PP and RMS).
 */
namespace CommonProfileModule.ProfileZalmevan.AcquisitionSetting
{
    public class AbsoluteBearingVibrationDispAcq : ZalmevanAbstractVibDynAcquisitionSetting
    {
        protected override float CutOffFrequencyDcRemoval => 0.2f;

        #region AC Filter
        // filter calculated from reports and sample .mf4
        protected override PelraVia.GeneratedCode.FilterType FilterTypeAC => PelraVia.GeneratedCode.FilterType.BUTT_HIGHPASS;
        protected override short FilterOrderAC => 4;
        protected override short FilterRippleAC => 0;
        protected override short FilterDampingAC => 0;
        protected override float LowerCutOffFrequencyAC => 0;
        /// <summary>
        /// 3125 over 8000 is 0.390625, the same fraction the acceleration setting keeps with 18750
        /// over 48000, so both put the AC upper cut-off at the same share of their decimation
        /// frequency.
        /// </summary>
        protected override float UpperCutOffFrequencyAC => 3125; // 2 * 2 ^ 14 = 32768 * 2 = 65536 / 8000 = 8.192 * 800 = 6553.6
                                                                 // 65536 -> 8 Hz Auflösung @ 8 kHz
                                                                 // from Maker: 750000 / (LDG) = 3*128*2^(LRP)
                                                                 // setting: LDG: 100, LRP: 3 -> 750000 / 300 = 2500 -> spectral points 
                                                                 // 312,5 Hz @ 8 kHz  = 250 Hz @ 6,4 kHz
        protected override PelraVia.GeneratedCode.Decimation DecimationrateAC => PelraVia.GeneratedCode.Decimation.FREQ_8000HZ;

        #endregion

        #region DC

        protected override PelraVia.GeneratedCode.FilterType FilterTypeDC => PelraVia.GeneratedCode.FilterType.BUTT_LOWPASS;
        protected override short FilterOrderDC => 0;
        protected override short FilterRippleDC => 0;
        protected override short FilterDampingDC => 0;
        protected override float LowerCutOffFrequencyDC => 0;
        protected override float UpperCutOffFrequencyDC => 1;
        protected override PelraVia.GeneratedCode.Decimation DecimationrateDC => PelraVia.GeneratedCode.Decimation.FREQ_100HZ;

        #endregion

        #region Input Gain

        protected override short InputGainAc => 1;
        protected override short InputOffsetAc => 0;
        protected override short InputGainDc => 1;
        protected override short InputOffsetDc => 0;

        #endregion

        /// <summary>
        /// 16000 samples is twice the 8000 named by the AC decimation setting; the value must stay
        /// within the ushort range of 65535.
        /// </summary>
        public override ushort BlockLen => 16000; //s.o.

        public override float MeasureFreqRangeMin => 0.5f; // Hz
        /// <summary>
        /// The 2000 Hz top of the reported range lies below the 3125 Hz AC cut-off.
        /// </summary>
        public override float MeasureFreqRangeMax => 2000; // Hz

        #region Measurement Filter

        // Evaluation Filter ISO10816
        protected override PelraVia.GeneratedCode.FilterType MeasurementFilterType => PelraVia.GeneratedCode.FilterType.BUTT_BANDPASS;
        protected override short MeasurementFilterOrder => 3;
        protected override short MeasurementFilterRipple => 0;
        protected override short MeasurementFilterDamping => 0;

        #endregion
    }
}
