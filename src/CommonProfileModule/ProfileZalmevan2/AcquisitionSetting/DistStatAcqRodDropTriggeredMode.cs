using PelraVia.GeneratedCode;
using CommonProfileModule.Profile.AcquisitionSetting;

namespace CommonProfileModule.ProfileZalmevan2.AcquisitionSetting
{
    /// <summary>
    /// Static displacement in the triggered rod drop mode: DC removal at 1000 Hz, the low-pass
    /// runs to 20000 Hz at 24000 Hz decimation, the block holds 256 samples and the measured range
    /// is 0 to 10 Hz.
    /// </summary>
    public class DistStatAcqRodDropTriggeredMode : AbstractDistStatAcquisitionSetting
    {
        protected override float CutOffFrequencyDcRemoval => 1000f;

        protected override FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;
        protected override short FilterOrderDC => 4;
        protected override short FilterRippleDC => 0;
        protected override short FilterDampingDC => 0;
        protected override float LowerCutOffFrequencyDC => 0;
        protected override float UpperCutOffFrequencyDC => 20000f;
        protected override Decimation DecimationrateDC => Decimation.FREQ_24000HZ;
        protected override short InputGainDc => 1;
        protected override short InputOffsetDc => 0;

        public override ushort BlockLen => 256;

        public override float MeasureFreqRangeMin => 0f;
        public override float MeasureFreqRangeMax => 10f;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;
        protected override short MeasurementFilterOrder => 3;
        protected override short MeasurementFilterRipple => 0;
        protected override short MeasurementFilterDamping => 0;
    }
}
