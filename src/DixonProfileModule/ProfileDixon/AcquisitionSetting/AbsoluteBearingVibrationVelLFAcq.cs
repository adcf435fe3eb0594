/*
 * Provides a low-frequency vibration acquisition profile as literal overrides of
 * DixonAbstractVibDynAcquisitionSetting, with no fields or logic. The AC path is a fourth-order
 * Butterworth low-pass at 800 Hz under the 3000 Hz decimation setting, and the DC path keeps the
 * 100 Hz decimation setting. Measurements use a fourth-order band-pass from 0.5 Hz to 600 Hz.
 */
using PelraVia.GeneratedCode;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    public class AbsoluteBearingVibrationVelLFAcq : DixonAbstractVibDynAcquisitionSetting
    {
		#region Acquisition Setting

		protected override float CutOffFrequencyDcRemoval => 0.2f;

		protected override FilterType FilterTypeAC => FilterType.BUTT_LOWPASS;

		protected override short FilterOrderAC => 4;

		protected override short FilterRippleAC => 0;

		protected override short FilterDampingAC => 0;

		protected override float LowerCutOffFrequencyAC => 0;

		public override float UpperCutOffFrequencyAC => 800;

		public override Decimation DecimationrateAC => Decimation.FREQ_3000HZ;

		protected override FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;

		protected override short FilterOrderDC => 0;

		protected override short FilterRippleDC => 0;

		protected override short FilterDampingDC => 0;

		protected override float LowerCutOffFrequencyDC => 0;

		protected override float UpperCutOffFrequencyDC => 1;

		protected override Decimation DecimationrateDC => Decimation.FREQ_100HZ;

		protected override short InputGainAc => 1;

		protected override short InputOffsetAc => 0;

		protected override short InputGainDc => 1;

		protected override short InputOffsetDc => 0;

		#endregion

		/// <summary>
		/// 30000 is the largest block length among these classes and still fits the ushort range of
		/// 0 to 65535.
		/// </summary>
		public override ushort BlockLen => 30000;

        #region Measurement Setting

        public override float MeasureFreqRangeMin => 0.5f;

        public override float MeasureFreqRangeMax => 600;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;

        protected override short MeasurementFilterOrder => 4;

        protected override short MeasurementFilterRipple => 0;

        protected override short MeasurementFilterDamping => 0;

        #endregion

    }
}
