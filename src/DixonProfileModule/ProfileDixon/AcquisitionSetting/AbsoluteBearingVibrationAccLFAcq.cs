/*
 * Sets the fixed configuration of a low-frequency bearing acceleration channel by overriding the
 * getters of DixonAbstractVibDynAcquisitionSetting. The base SetAcquisition writes these constants
 * onto an AcquisitionVibDyn, and CheckAcquisition verifies them there. The measurement getters
 * shape the filter that SetMeasurement builds. The class holds no state, and every getter returns
 * a literal.
 */
using PelraVia.GeneratedCode;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    /// <summary>
    /// Low-frequency variant of the bearing acceleration profile: FREQ_3000HZ rate with an AC band up to
    /// 800.
    /// </summary>
    public class AbsoluteBearingVibrationAccLFAcq : DixonAbstractVibDynAcquisitionSetting
    {
        /// <summary>
        /// The base SetAcquisition writes this 0.2 into Cutofffrequencydc. The base
        /// CheckAcquisition then accepts either 0.2 or 5 in that field, compared as exact floats.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval
        {
            get { return 0.2f; }
        }

        protected override FilterType FilterTypeAC
        {
            get { return FilterType.BUTT_LOWPASS; }
        }

        /// <summary>
        /// The AC lowpass and the measurement bandpass are both fourth order here. The full-band
        /// profile uses third order for both.
        /// </summary>
        protected override short FilterOrderAC
        {
            get { return 4; }
        }

        protected override short FilterRippleAC
        {
            get { return 0; }
        }

        protected override short FilterDampingAC
        {
            get { return 0; }
        }

        protected override float LowerCutOffFrequencyAC
        {
            get { return 0; }
        }

        public override float UpperCutOffFrequencyAC
        {
            // 800 is below the 1500 Nyquist limit of FREQ_3000HZ and above the 600 upper measure bound.
            get { return 800; }
        }

        /// <summary>
        /// FREQ_3000HZ sets the 1500 Nyquist limit that the 800 AC cutoff must stay under. It is
        /// also the rate that the 15000-sample BlockLen is measured against.
        /// </summary>
        public override Decimation DecimationrateAC
        {
            get { return Decimation.FREQ_3000HZ; }
        }

        protected override FilterType FilterTypeDC
        {
            get { return FilterType.BUTT_LOWPASS; }
        }

        protected override short FilterOrderDC
        {
            get { return 0; }
        }

        protected override short FilterRippleDC
        {
            get { return 0; }
        }

        protected override short FilterDampingDC
        {
            get { return 0; }
        }

        protected override float LowerCutOffFrequencyDC
        {
            get { return 0; }
        }

        /// <summary>
        /// The DC lowpass at 1 is decimated to FREQ_100HZ (Nyquist 50), so the cutoff sits well
        /// inside the band.
        /// </summary>
        protected override float UpperCutOffFrequencyDC
        {
            get { return 1; }
        }

        protected override Decimation DecimationrateDC
        {
            get { return Decimation.FREQ_100HZ; }
        }

        protected override short InputGainAc
        {
            get { return 1; }
        }

        protected override short InputOffsetAc
        {
            get { return 0; }
        }

        protected override short InputGainDc
        {
            get { return 1; }
        }

        protected override short InputOffsetDc
        {
            get { return 0; }
        }

        /// <summary>
        /// 15000 fits in the ushort return type, whose maximum is 65535.
        /// </summary>
        public override ushort BlockLen
        {
            // 15000 samples at FREQ_3000HZ give a 5 s block with 0.2 Hz resolution, finer than the 1
            // lower measure bound.
            get { return 15000; }
        }

        public override float MeasureFreqRangeMin
        {
            get { return 1; }
        }

        public override float MeasureFreqRangeMax
        {
            get { return 600; }
        }

        /// <summary>
        /// The measurement filter's cutoffs come from the caller of SetMeasurement. Only its type
        /// and order are fixed here.
        /// </summary>
        protected override FilterType MeasurementFilterType
        {
            get { return FilterType.BUTT_BANDPASS; }
        }

        protected override short MeasurementFilterOrder
        {
            get { return 4; }
        }

        protected override short MeasurementFilterRipple
        {
            get { return 0; }
        }

        protected override short MeasurementFilterDamping
        {
            get { return 0; }
        }
    }
}
