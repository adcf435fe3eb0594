/*
 * Sets the fixed configuration of a full-band bearing acceleration channel by overriding the
 * getters of DixonAbstractVibDynAcquisitionSetting. That base class's SetAcquisition writes these
 * values onto an AcquisitionVibDyn, and CheckAcquisition compares them against it. SetMeasurement
 * and CheckMeasurement read the measurement filter getters. The class holds no fields, and every
 * getter returns a literal.
 */
using PelraVia.GeneratedCode;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    /// <summary>
    /// Absolute bearing vibration acceleration profile, full band: FREQ_48000HZ with an AC band up to
    /// 18750.
    /// </summary>
    public class AbsoluteBearingVibrationAccAcq : DixonAbstractVibDynAcquisitionSetting
    {
        /// <summary>
        /// The base SetAcquisition writes this DC-removal cutoff of 1 into Cutofffrequencydc. The
        /// base CheckAcquisition accepts either this 1 or 5 in that field.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval
        {
            get { return 1; }
        }

        protected override FilterType FilterTypeAC
        {
            get { return FilterType.BUTT_LOWPASS; }
        }

        protected override short FilterOrderAC
        {
            get { return 3; }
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
            // 18750 is under the 24000 Nyquist limit of FREQ_48000HZ and matches MeasureFreqRangeMax.
            get { return 18750; }
        }

        /// <summary>
        /// The AC rate is public, so callers can read it. Changing it moves the 24000 Nyquist limit
        /// that the 18750 cutoff relies on, and changes the one-second length of the 48000-sample
        /// BlockLen.
        /// </summary>
        public override Decimation DecimationrateAC
        {
            get { return Decimation.FREQ_48000HZ; }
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
        /// The DC path is a lowpass at 5 decimated to FREQ_100HZ, whose Nyquist limit of 50 stays
        /// above that cutoff.
        /// </summary>
        protected override float UpperCutOffFrequencyDC
        {
            get { return 5; }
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

        public override ushort BlockLen
        {
            // One-second block at FREQ_48000HZ: 48000 samples give 1 Hz resolution, 10 times finer than
            // the 10 lower bound.
            get { return 48000; }
        }

        /// <summary>
        /// MeasureFreqRangeMin and MeasureFreqRangeMax override members that
        /// DixonAbstractVibDynAcquisitionSetting itself never reads in its set or check methods.
        /// </summary>
        public override float MeasureFreqRangeMin
        {
            get { return 10; }
        }

        public override float MeasureFreqRangeMax
        {
            get { return 18750; }
        }

        /// <summary>
        /// Only the shape of the measurement filter is fixed here (third-order Butterworth
        /// bandpass). SetMeasurement and CheckMeasurement take its cutoffs from their caller.
        /// </summary>
        protected override FilterType MeasurementFilterType
        {
            get { return FilterType.BUTT_BANDPASS; }
        }

        protected override short MeasurementFilterOrder
        {
            get { return 3; }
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
