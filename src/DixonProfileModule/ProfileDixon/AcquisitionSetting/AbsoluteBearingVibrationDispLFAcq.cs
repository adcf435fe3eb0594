/*
 * Holds the constant settings of a low-frequency vibration acquisition as overrides of
 * DixonAbstractVibDynAcquisitionSetting, with no state of its own. The AC low-pass is fourth order
 * with its cutoff at 800 Hz under the 3000 Hz decimation setting, and the DC path decimates at the
 * 10 Hz setting. The measurement band is 1 Hz to 600 Hz through a fourth-order band-pass, so it
 * stays below the 800 Hz AC cutoff.
 */
using PelraVia.GeneratedCode;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    public class AbsoluteBearingVibrationDispLFAcq : DixonAbstractVibDynAcquisitionSetting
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

		protected override Decimation DecimationrateDC => Decimation.FREQ_10HZ;

		protected override short InputGainAc => 1;

		protected override short InputOffsetAc => 0;

		protected override short InputGainDc => 1;

		protected override short InputOffsetDc => 0;

		#endregion

		/// <summary>
		/// 16384 is 2 to the 14th, unlike the 16000 used by the wider-band classes beside it.
		/// </summary>
		public override ushort BlockLen => 16384;

        #region Measurement Setting

        public override float MeasureFreqRangeMin => 1;

        public override float MeasureFreqRangeMax => 600;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;

        protected override short MeasurementFilterOrder => 4;

        protected override short MeasurementFilterRipple => 0;

        protected override short MeasurementFilterDamping => 0;

        #endregion

    }
}
