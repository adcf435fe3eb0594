/*
 * Supplies fixed acquisition constants for a bearing displacement channel by overriding each
 * property of AbstractVibDynAcquisitionSetting with a literal. The AC path is a fourth-order
 * BUTT_HIGHPASS with upper cutoff 3125 decimated at FREQ_8000HZ, and the DC path has an upper
 * cutoff of 1 at FREQ_100HZ. The measurement filter is a third-order BUTT_LOWPASS over a block of
 * 16000. No getter computes or stores anything.
 */
using PelraVia.GeneratedCode;
using CommonProfileModule.Common;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.AcquisitionSetting {
    public class AbsoluteBearingVibrationDispAcq : AbstractVibDynAcquisitionSetting
    {
        protected override float CutOffFrequencyDcRemoval { get { return 0.2F; } }


        protected override FilterType FilterTypeAC { get { return FilterType.BUTT_HIGHPASS; } }
        protected override float LowerCutOffFrequencyAC { get { return 0F; } }
        /// <summary>
        /// The upper AC cutoff of 3125 sits above MeasureFreqRangeMax (2000).
        /// </summary>
        protected override float UpperCutOffFrequencyAC { get { return 3125F; } }
        protected override short FilterOrderAC { get { return 4; } }
        protected override short FilterRippleAC { get { return 0; } }
        protected override short FilterDampingAC { get { return 0; } }
        protected override Decimation DecimationrateAC { get { return Decimation.FREQ_8000HZ;} }
        protected override FilterType FilterTypeDC { get { return FilterType.BUTT_HIGHPASS; } }
        protected override short FilterOrderDC { get { return 0; } }
        protected override short FilterRippleDC { get { return 0; } }
        protected override short FilterDampingDC { get { return 0; } }
        protected override float LowerCutOffFrequencyDC { get { return 0F; } }
        protected override float UpperCutOffFrequencyDC { get { return 1F; } }
        protected override Decimation DecimationrateDC { get { return Decimation.FREQ_100HZ; } }
        protected override short InputGainAc { get { return 1; } }
        protected override short InputOffsetAc { get { return 0; } }
        protected override short InputGainDc { get { return 1; } }
        protected override short InputOffsetDc { get { return 0; } }

        public override ushort BlockLen { get { return 16000; } }
        /// <summary>
        /// Both range overrides return the same numbers as the virtual defaults in
        /// AbstractAcquisitionSetting (0.5 and 2000). The minimum is the only fractional lower
        /// bound among these bearing classes.
        /// </summary>
        public override float MeasureFreqRangeMin { get { return 0.5f; } }
        public override float MeasureFreqRangeMax { get { return 2000; } }



        protected override FilterType MeasurementFilterType { get { return FilterType.BUTT_LOWPASS; } }
        /// <summary>
        /// The measurement filter order is 3, one less than FilterOrderAC (4).
        /// </summary>
        protected override short MeasurementFilterOrder { get { return 3; } }
        protected override short MeasurementFilterRipple { get { return 0; } }
        protected override short MeasurementFilterDamping { get { return 0; } }

    }
}
