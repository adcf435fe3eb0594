using PelraVia.GeneratedCode;

namespace TorvoZo.ProfileVelneria.AcquisitionSetting
{
    /// <summary>
    /// Low-frequency velocity variant with the same AC filter as the displacement LF setting.
    /// </summary>
    public class AbsoluteBearingVibrationVelLFAcq : VelneriaAbstractVibDynAcquisitionSetting
    {
		#region Acquisition Setting

		protected override float CutOffFrequencyDcRemoval => 0.2f;

		protected override FilterType FilterTypeAC => FilterType.ButterWorth;

		protected override short FilterOrderAC => 4;

		protected override short FilterRippleAC => 0;

		protected override short FilterDampingAC => 0;

		protected override float LowerCutOffFrequencyAC => 0;

		public override float UpperCutOffFrequencyAC => 800;

		public override Decimation DecimationrateAC => Decimation.ID0256_008000HZ_125us_80_0_HZ;

		protected override FilterType FilterTypeDC => FilterType.ButterWorth;

		protected override short FilterOrderDC => 0;

		protected override short FilterRippleDC => 0;

		protected override short FilterDampingDC => 0;

		protected override float LowerCutOffFrequencyDC => 0;

		protected override float UpperCutOffFrequencyDC => 1;

		protected override Decimation DecimationrateDC => Decimation.ID0255_20HZ_50ms_80_00000_HZ;

		protected override short InputGainAc => 1;

		protected override short InputOffsetAc => 0;

		protected override short InputGainDc => 1;

		protected override short InputOffsetDc => 0;

		#endregion

		/// <summary>
		/// The longest block of these settings, still below the ushort maximum of 65535.
		/// </summary>
		public override ushort BlockLen => 30000;

        #region Measurement Setting

        /// <summary>
        /// The measurement band starts at 0.5, above the 0.2 DC removal cutoff.
        /// </summary>
        public override float MeasureFreqRangeMin => 0.5f;

        public override float MeasureFreqRangeMax => 600;

        protected override FilterType MeasurementFilterType => FilterType.BadWorth;

        protected override short MeasurementFilterOrder => 4;

        protected override short MeasurementFilterRipple => 0;

        protected override short MeasurementFilterDamping => 0;

        #endregion

    }
}
