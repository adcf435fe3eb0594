/*
 * Supplies the low-frequency displacement settings as constant overrides, with the same AC values
 * as AbsoluteBearingVibrationAccLFAcq: a fourth-order high-pass ending at 800 Hz, FREQ_3000HZ
 * decimation and a 1 to 600 Hz measurement band. It is the only setting in this group whose DC
 * path uses FREQ_10HZ decimation instead of FREQ_100HZ.
 */
namespace CommonProfileModule.ProfileZalmevan.AcquisitionSetting
{
    public class AbsoluteBearingVibrationDispLFAcq : ZalmevanAbstractVibDynAcquisitionSetting
    {
        protected override float CutOffFrequencyDcRemoval => 0.2f;

        #region AC Filter
        protected override PelraVia.GeneratedCode.FilterType FilterTypeAC => PelraVia.GeneratedCode.FilterType.BUTT_HIGHPASS;
        protected override short FilterOrderAC => 4;
        protected override short FilterRippleAC => 0;
        protected override short FilterDampingAC => 0;
        protected override float LowerCutOffFrequencyAC => 0;
        protected override float UpperCutOffFrequencyAC => 800;
        protected override PelraVia.GeneratedCode.Decimation DecimationrateAC => PelraVia.GeneratedCode.Decimation.FREQ_3000HZ;
        #endregion

        #region DC

        protected override PelraVia.GeneratedCode.FilterType FilterTypeDC => PelraVia.GeneratedCode.FilterType.BUTT_LOWPASS;
        protected override short FilterOrderDC => 0;
        protected override short FilterRippleDC => 0;
        protected override short FilterDampingDC => 0;
        protected override float LowerCutOffFrequencyDC => 0;
        protected override float UpperCutOffFrequencyDC => 1;
        /// <summary>
        /// This is a tenth of the FREQ_100HZ the other settings use for the DC path, while the 1 Hz
        /// DC cut-off stays the same.
        /// </summary>
        protected override PelraVia.GeneratedCode.Decimation DecimationrateDC => PelraVia.GeneratedCode.Decimation.FREQ_10HZ;

        #endregion

        #region Input Gain
        protected override short InputGainAc => 1;
        protected override short InputOffsetAc => 0;
        protected override short InputGainDc => 1;
        protected override short InputOffsetDc => 0;
        #endregion

        // ISO10816-7
        public override ushort BlockLen => 16384; // (sampling 1600Hz, 10s)

        public override float MeasureFreqRangeMin => 1.0f; // Hz // 1,67 Hz/lines (sp/s) = (10 s)
        public override float MeasureFreqRangeMax => 600; // Hz

        #region Measurement Filter
        // Evaluation Filter ISO10816-7
        protected override PelraVia.GeneratedCode.FilterType MeasurementFilterType => PelraVia.GeneratedCode.FilterType.BUTT_BANDPASS;
        protected override short MeasurementFilterOrder => 4;
        protected override short MeasurementFilterRipple => 0;
        protected override short MeasurementFilterDamping => 0;

        #endregion
    }
}
