/*
 * Supplies the low-frequency acceleration variant of the bearing vibration acquisition settings as
 * constant overrides. It uses a 0.2 Hz DC removal, a fourth-order high-pass AC path ending at 800
 * Hz with FREQ_3000HZ decimation, and a 1 to 600 Hz measurement band. It has the same members as
 * AbsoluteBearingVibrationAccAcq, with smaller frequencies throughout.
 */
namespace CommonProfileModule.ProfileZalmevan.AcquisitionSetting
{
    public class AbsoluteBearingVibrationAccLFAcq : ZalmevanAbstractVibDynAcquisitionSetting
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
        protected override PelraVia.GeneratedCode.Decimation DecimationrateDC => PelraVia.GeneratedCode.Decimation.FREQ_100HZ;

        #endregion

        #region Input Gain

        protected override short InputGainAc => 1;
        protected override short InputOffsetAc => 0;
        protected override short InputGainDc => 1;
        protected override short InputOffsetDc => 0;
        #endregion

        /// <summary>
        /// 15000 is five times the 3000 named in the AC decimation setting, and it stays within the
        /// ushort limit of 65535.
        /// </summary>
        public override ushort BlockLen => 15000;

        public override float MeasureFreqRangeMin => 1.0f; // Hz
        /// <summary>
        /// 600 Hz lies below the 800 Hz AC upper cut-off, which leaves a 200 Hz margin between the
        /// top of the reported range and the end of the AC band.
        /// </summary>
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
