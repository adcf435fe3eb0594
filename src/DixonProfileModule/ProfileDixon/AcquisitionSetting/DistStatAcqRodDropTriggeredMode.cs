/*
 * Provides the DC-side constants for a triggered distance/static acquisition by overriding the
 * getters of AbstractDistStatAcquisitionSetting. It covers DC removal, the DC lowpass and its
 * decimation, gain and offset, block length, the measurement band and the measurement filter
 * shape. It declares no AC filter or AC decimation members. No state is kept, and every getter
 * returns a literal.
 */
using PelraVia.GeneratedCode;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    public class DistStatAcqRodDropTriggeredMode : AbstractDistStatAcquisitionSetting
    {
        /// <summary>
        /// The DC-removal cutoff is 1000 here, far above the DC values of 5 and below used by the
        /// vibration profiles.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval
        {
            get { return 1000; }
        }

        protected override FilterType FilterTypeDC
        {
            get { return FilterType.BUTT_LOWPASS; }
        }

        protected override short FilterOrderDC
        {
            get { return 4; }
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

        protected override float UpperCutOffFrequencyDC
        {
            // DC lowpass upper cutoff of 20000 paired with FREQ_24000HZ decimation. Changing one
            // without the other changes the band relation.
            get { return 20000; }
        }

        protected override Decimation DecimationrateDC
        {
            get { return Decimation.FREQ_24000HZ; }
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
        /// 256 samples at 24000 give 93.75 Hz between spectral lines.
        /// </summary>
        public override ushort BlockLen
        {
            // Block length 256. At FREQ_24000HZ that is about 10.7 ms of samples.
            get { return 256; }
        }

        public override float MeasureFreqRangeMin
        {
            get { return 0; }
        }

        /// <summary>
        /// The measurement band runs from 0 to 10. A third-order Butterworth lowpass shapes the
        /// measurement filter.
        /// </summary>
        public override float MeasureFreqRangeMax
        {
            get { return 10; }
        }

        protected override FilterType MeasurementFilterType
        {
            get { return FilterType.BUTT_LOWPASS; }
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
