/*
 * Fixed acquisition constants for a static distance channel: a DC-removal cutoff of 50, a
 * fourth-order Butterworth lowpass from 0 to 400 Hz at 2000 Hz decimation, unit gain and zero
 * offset, 256-sample blocks, a measurement range of 0 to 10 Hz, and a third-order lowpass
 * measurement filter.
 */
using PelraVia.GeneratedCode;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    public class DistStatAcq : AbstractDistStatAcquisitionSetting
    {
        protected override float CutOffFrequencyDcRemoval => 50;


        protected override FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;

        protected override short FilterOrderDC => 4;

        protected override short FilterRippleDC => 0;

        protected override short FilterDampingDC => 0;

        protected override float LowerCutOffFrequencyDC => 0f;

        protected override float UpperCutOffFrequencyDC => 400f;

        protected override Decimation DecimationrateDC => Decimation.FREQ_2000HZ;

        protected override short InputGainDc => 1;

        protected override short InputOffsetDc => 0;

        public override ushort BlockLen => 256;

        public override float MeasureFreqRangeMin => 0.0f;

        public override float MeasureFreqRangeMax => 10.0f;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_LOWPASS;

        protected override short MeasurementFilterOrder => 3;

        protected override short MeasurementFilterRipple => 0;

        protected override short MeasurementFilterDamping => 0;

    }

}
