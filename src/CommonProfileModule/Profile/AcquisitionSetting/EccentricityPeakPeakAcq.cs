/*
 * Declares one fixed acquisition profile as constant overrides of
 * AbstractDistStatAcquisitionSetting: DC-path filter and input settings, block length, measured
 * frequency range and measurement filter. It holds no state and no logic, since every member
 * returns a literal.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;

namespace CommonProfileModule.Profile.AcquisitionSetting
{
    /// <summary>
    /// Eccentricity peak-peak uses a 0 to 400 Hz third-order Butterworth DC path and a fourth-order
    /// Bessel measurement filter, with a block length of 1000.
    /// </summary>
    public class EccentricityPeakPeakAcq : AbstractDistStatAcquisitionSetting
    {
        protected override float CutOffFrequencyDcRemoval => 5000f;
        protected override FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;
        protected override short FilterOrderDC => 3;
        protected override short FilterRippleDC => 0;
        protected override short FilterDampingDC => 0;
        protected override float LowerCutOffFrequencyDC => 0;
        /// <summary>
        /// This 400 Hz upper cutoff is the only value that differs from EccentricityMinMaxAcq,
        /// which uses 100 Hz.
        /// </summary>
        protected override float UpperCutOffFrequencyDC => 400f;
        protected override Decimation DecimationrateDC => Decimation.FREQ_2000HZ;
        protected override short InputGainDc => 1;
        protected override short InputOffsetDc => 0;
        /// <summary>
        /// The block length of 1000 matches EccentricityMinMaxAcq, while DistStatAcq uses 256.
        /// </summary>
        public override ushort BlockLen => 1000;

        public override float MeasureFreqRangeMin => 0;
        public override float MeasureFreqRangeMax => 10f;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;
        protected override short MeasurementFilterOrder => 4;
        protected override short MeasurementFilterRipple => 0;
        protected override short MeasurementFilterDamping => 0;

    }
}
