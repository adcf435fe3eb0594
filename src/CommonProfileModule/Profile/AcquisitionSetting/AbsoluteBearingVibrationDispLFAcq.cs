/*
 * Supplies fixed acquisition constants for a low-frequency bearing displacement channel,
 * overriding each property of AbstractVibDynAcquisitionSetting with a literal. The AC path is a
 * fourth-order BUTT_HIGHPASS with upper cutoff 800 at FREQ_3000HZ, the measurement filter is a
 * fourth-order BUTT_LOWPASS, and the measurement range is 1 to 600. The class holds no state, and
 * every getter returns a constant.
 */
using PelraVia.GeneratedCode;
using CommonProfileModule.Common;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.AcquisitionSetting {
    public class AbsoluteBearingVibrationDispLFAcq : AbstractVibDynAcquisitionSetting
    {
        protected override float CutOffFrequencyDcRemoval { get { return 0.2F; } }


        protected override FilterType FilterTypeAC { get { return FilterType.BUTT_HIGHPASS; } }
        protected override float LowerCutOffFrequencyAC { get { return 0F; } }
        protected override float UpperCutOffFrequencyAC { get { return 800F; } }
        protected override short FilterOrderAC { get { return 4; } }
        protected override short FilterRippleAC { get { return 0; } }
        protected override short FilterDampingAC { get { return 0; } }
        protected override Decimation DecimationrateAC { get { return Decimation.FREQ_3000HZ; } }
        protected override FilterType FilterTypeDC { get { return FilterType.BUTT_HIGHPASS; } }
        protected override short FilterOrderDC { get { return 0; } }
        protected override short FilterRippleDC { get { return 0; } }
        protected override short FilterDampingDC { get { return 0; } }
        protected override float LowerCutOffFrequencyDC { get { return 0F; } }
        protected override float UpperCutOffFrequencyDC { get { return 1F; } }
        /// <summary>
        /// This is the only bearing class that decimates the DC path at FREQ_10HZ instead of
        /// FREQ_100HZ.
        /// </summary>
        protected override Decimation DecimationrateDC { get { return Decimation.FREQ_10HZ; } }
        protected override short InputGainAc { get { return 1; } }
        protected override short InputOffsetAc { get { return 0; } }
        protected override short InputGainDc { get { return 1; } }
        protected override short InputOffsetDc { get { return 0; } }

        /// <summary>
        /// The value 16384 is 2 to the 14th power, unlike the round decimal block lengths of the
        /// sibling classes. It still fits the ushort range.
        /// </summary>
        public override ushort BlockLen { get { return 16384; } }
        public override float MeasureFreqRangeMin { get { return 1; } }
        /// <summary>
        /// The maximum of 600 stays below the AC upper cutoff of 800.
        /// </summary>
        public override float MeasureFreqRangeMax { get { return 600; } }



        protected override FilterType MeasurementFilterType { get { return FilterType.BUTT_LOWPASS; } }
        protected override short MeasurementFilterOrder { get { return 4; } }
        protected override short MeasurementFilterRipple { get { return 0; } }
        protected override short MeasurementFilterDamping { get { return 0; } }

    }
}
