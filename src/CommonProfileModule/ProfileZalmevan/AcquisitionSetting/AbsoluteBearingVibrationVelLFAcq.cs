/*
 * Low-frequency velocity preset: each member overrides the shared acquisition setting with a fixed
 * constant, so the class holds no state and needs no call order. Its AC, DC and measurement filter
 * values match the other LF presets; it differs from them in its 0.5 Hz lower measuring limit and
 * its block length.
 */
namespace CommonProfileModule.ProfileZalmevan.AcquisitionSetting
{
    public class AbsoluteBearingVibrationVelLFAcq : ZalmevanAbstractVibDynAcquisitionSetting
    {
        // filter calculated from reports and sample .mf4
        protected override float CutOffFrequencyDcRemoval => 0.2f; // Umstellung auf 0,2 Hz, da die Geschwindigkeitsmessung (Bode Plot) im Bereich unter 10Hz einen geringen Fehler (Bias) aufweisen.

        #region AC Filter

        protected override PelraVia.GeneratedCode.FilterType FilterTypeAC => PelraVia.GeneratedCode.FilterType.BUTT_HIGHPASS;
        protected override short FilterOrderAC => 4;
        protected override short FilterRippleAC => 0;
        protected override short FilterDampingAC => 0;
        protected override float LowerCutOffFrequencyAC => 0;
        /// <summary>
        /// The 800 Hz cut-off lies above the 600 Hz measuring maximum.
        /// </summary>
        protected override float UpperCutOffFrequencyAC => 800;
        protected override PelraVia.GeneratedCode.Decimation DecimationrateAC => PelraVia.GeneratedCode.Decimation.FREQ_3000HZ;
        #endregion

        #region DC

        /// <summary>
        /// DC path matches the full-band velocity setting: order 0, 1 Hz cut-off, FREQ_100HZ.
        /// </summary>
        protected override PelraVia.GeneratedCode.FilterType FilterTypeDC => PelraVia.GeneratedCode.FilterType.BUTT_LOWPASS;
        protected override short FilterOrderDC => 0;
        protected override short FilterRippleDC => 0;
        protected override short FilterDampingDC => 0;
        protected override float LowerCutOffFrequencyDC => 0;
        protected override float UpperCutOffFrequencyDC => 1;
        protected override PelraVia.GeneratedCode.Decimation DecimationrateDC => PelraVia.GeneratedCode.Decimation.FREQ_100HZ;

        #endregion

        #region Input Gain
        /// <summary>
        /// Unity gain and zero offset on both paths.
        /// </summary>
        protected override short InputGainAc => 1;
        protected override short InputOffsetAc => 0;
        protected override short InputGainDc => 1;
        protected override short InputOffsetDc => 0;
        #endregion

        // ISO10816-7
        public override ushort BlockLen => 30000;

        /// <summary>
        /// 0.5 Hz stays above the 0.2 Hz DC removal cut-off and is below the 1 Hz minimum of the
        /// acceleration and displacement LF settings.
        /// </summary>
        public override float MeasureFreqRangeMin => 0.5f; // Hz
        public override float MeasureFreqRangeMax => 600; // Hz

        #region Measurement Filter
        // Evaluation Filter ISO10816-7
        protected override PelraVia.GeneratedCode.FilterType MeasurementFilterType => PelraVia.GeneratedCode.FilterType.BUTT_BANDPASS;
        /// <summary>
        /// Fourth order, as in the other LF settings.
        /// </summary>
        protected override short MeasurementFilterOrder => 4;
        protected override short MeasurementFilterRipple => 0;
        protected override short MeasurementFilterDamping => 0;

        #endregion
    }
}
