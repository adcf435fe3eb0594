/*
 * Gives another DistStat parameter set to the same inherited Set and Check methods, which write it
 * into the acquisition and measurement structures and later demand exact matches. Compared with
 * DistStatAcq, it changes the DC-removal cutoff, DC filter order and cutoff, block length and
 * measurement filter order.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;

namespace CommonProfileModule.Profile.AcquisitionSetting
{
    public class EccentricityMinMaxAcq : AbstractDistStatAcquisitionSetting
    {
        /// <summary>
        /// 5000 Hz is written to Cutofffrequencydc, far above the 100 Hz upper low-pass cutoff set
        /// below.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval => 5000f;
        protected override FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;
        /// <summary>
        /// Order 3 for the DC low-pass, one below the base default, while the measurement filter
        /// stays at order 4.
        /// </summary>
        protected override short FilterOrderDC => 3;
        protected override short FilterRippleDC => 0;
        protected override short FilterDampingDC => 0;
        protected override float LowerCutOffFrequencyDC => 0;
        protected override float UpperCutOffFrequencyDC => 100f;
        protected override Decimation DecimationrateDC => Decimation.FREQ_2000HZ;
        protected override short InputGainDc => 1;
        protected override short InputOffsetDc => 0;
        /// <summary>
        /// 1000-sample block, against 256 in DistStatAcq.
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
