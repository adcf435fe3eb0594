/*
 * Gives the VibDyn parameter set that the inherited SetAcquisition writes into AcquisitionVibDyn,
 * first the AC path and then the DC path. CheckAcquisition compares it field by field and throws
 * ProfileConstandException on the first mismatch unless ProfileHelper.checkInactive() returns
 * true. SetMeasurement takes only the band-pass type and order from here, while the cutoffs,
 * integration and volt-to-SI factor come from the caller.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;

namespace CommonProfileModule.Profile.AcquisitionSetting
{
    public class RelativeShaftVibrationAcq : AbstractVibDynAcquisitionSetting
    {
        /// <summary>
        /// 1 Hz instead of the base 10 Hz. GetCutoffFrequencyDcRemoval returns this value, and
        /// SetAcquisition writes it last.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval => 1;

        #region AC
        protected override FilterType FilterTypeAC => FilterType.BUTT_HIGHPASS;
        protected override short FilterOrderAC => 4;
        protected override short FilterRippleAC => 0;
        protected override short FilterDampingAC => 0;
        /// <summary>
        /// The lower AC cutoff is 0 rather than the base 5 Hz, and both AC cutoffs still go to
        /// FilterHelper with the high-pass type.
        /// </summary>
        protected override float LowerCutOffFrequencyAC => 0;
        protected override float UpperCutOffFrequencyAC => 3125f;
        protected override Decimation DecimationrateAC => Decimation.FREQ_8000HZ;
        #endregion

        #region DC
        protected override FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;
        /// <summary>
        /// DC filter order 0, unlike the base 4, and CheckAcquisition expects exactly this 0.
        /// </summary>
        protected override short FilterOrderDC => 0;
        protected override short FilterRippleDC => 0;
        protected override short FilterDampingDC => 0;
        protected override float LowerCutOffFrequencyDC => 0;
        protected override float UpperCutOffFrequencyDC => 1;
        /// <summary>
        /// The DC path runs at 100 Hz while the AC path stays at 8000 Hz.
        /// </summary>
        protected override Decimation DecimationrateDC => Decimation.FREQ_100HZ;
        #endregion

        protected override short InputGainAc => 1;
        protected override short InputOffsetAc => 0;

        protected override short InputGainDc => 1;
        protected override short InputOffsetDc => 0;

        public override ushort BlockLen => 16000;
        public override float MeasureFreqRangeMin => 0.5f;
        public override float MeasureFreqRangeMax => 2000f;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;
        protected override short MeasurementFilterOrder => 4;
        protected override short MeasurementFilterRipple => 0;
        protected override short MeasurementFilterDamping => 0;
    }
}
