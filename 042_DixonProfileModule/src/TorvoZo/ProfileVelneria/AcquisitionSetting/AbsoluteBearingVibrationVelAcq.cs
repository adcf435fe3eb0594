using PelraVia.GeneratedCode;

namespace TorvoZo.ProfileVelneria.AcquisitionSetting
{
    /// <summary>
    /// Velocity setting; it has a higher DC removal cutoff and a lower AC filter order than the
    /// displacement setting.
    /// </summary>
    public class AbsoluteBearingVibrationVelAcq : VelneriaAbstractVibDynAcquisitionSetting
    {
        #region AC Acquisition Setting

        protected override float CutOffFrequencyDcRemoval => 1;

        protected override FilterType FilterTypeAC => FilterType.ButterWorth;

        protected override short FilterOrderAC => 3;

        protected override short FilterRippleAC => 0;

        protected override short FilterDampingAC => 0;

        protected override float LowerCutOffFrequencyAC => 0;

        /// <summary>
        /// The AC upper cutoff equals the measurement range maximum of 3000, so the acquisition
        /// filter edge falls on the band edge.
        /// </summary>
        public override float UpperCutOffFrequencyAC => 3000;

        public override Decimation DecimationrateAC => Decimation.ID0256_002000HZ_800us_80_0_HZ;

        #endregion

        #region DC Acquisition Setting

        protected override FilterType FilterTypeDC => FilterType.ButterWorth;

        protected override short FilterOrderDC => 0;

        protected override short FilterRippleDC => 0;

        protected override short FilterDampingDC => 0;

        protected override float LowerCutOffFrequencyDC => 0;

        protected override float UpperCutOffFrequencyDC => 1;

        protected override Decimation DecimationrateDC => Decimation.ID0255_20HZ_50ms_80_00000_HZ;

        #endregion

        protected override short InputGainAc => 1;

        protected override short InputOffsetAc => 0;

        protected override short InputGainDc => 1;

        protected override short InputOffsetDc => 0;

        public override ushort BlockLen => 16000;

        #region Measurement Setting

        /// <summary>
        /// Measurement band from 5 to 3000; the lower edge sits above the DC removal cutoff of 1.
        /// </summary>
        public override float MeasureFreqRangeMin => 5;

        public override float MeasureFreqRangeMax => 3000;

        protected override FilterType MeasurementFilterType => FilterType.BadWorth;

        protected override short MeasurementFilterOrder => 3;

        protected override short MeasurementFilterRipple => 0;

        protected override short MeasurementFilterDamping => 0;

        #endregion

    }
}
