/*
 * Supplies fixed acquisition constants for one vibration channel type by overriding every property
 * of AbstractVibDynAcquisitionSetting with a literal. The AC path uses a third-order BUTT_HIGHPASS
 * filter with an upper cutoff of 18750 and decimation FREQ_48000HZ. The DC path uses decimation
 * FREQ_100HZ, and the inputs have unit gains and zero offsets. The measurement filter is a
 * third-order BUTT_LOWPASS. No getter computes anything or holds state, so each call returns the
 * same value.
 */
using PelraVia.GeneratedCode;
using CommonProfileModule.Common;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.AcquisitionSetting {
    public class AbsoluteBearingVibrationAccAcq : AbstractVibDynAcquisitionSetting
    {
        protected override float CutOffFrequencyDcRemoval { get { return 5F; } }


        protected override FilterType FilterTypeAC { get { return FilterType.BUTT_HIGHPASS; } }
        protected override float LowerCutOffFrequencyAC { get { return 0F; } }
        protected override float UpperCutOffFrequencyAC { get { return 18750F; } }
        protected override short FilterOrderAC { get { return 3; } }
        protected override short FilterRippleAC { get { return 0; } }
        protected override short FilterDampingAC { get { return 0; } }
        protected override Decimation DecimationrateAC { get { return Decimation.FREQ_48000HZ; } }
        protected override FilterType FilterTypeDC { get { return FilterType.BUTT_HIGHPASS; } }
        /// <summary>
        /// The DC filter order is 0, yet a filter type and an upper cutoff of 5 are still supplied.
        /// </summary>
        protected override short FilterOrderDC { get { return 0; } }
        protected override short FilterRippleDC { get { return 0; } }
        protected override short FilterDampingDC { get { return 0; } }
        protected override float LowerCutOffFrequencyDC { get { return 0F; } }
        protected override float UpperCutOffFrequencyDC { get { return 5F; } }

        protected override Decimation DecimationrateDC { get { return Decimation.FREQ_100HZ; } }
        protected override short InputGainAc { get { return 1; } }
        protected override short InputOffsetAc { get { return 0; } }
        protected override short InputGainDc { get { return 1; } }
        protected override short InputOffsetDc { get { return 0; } }

        /// <summary>
        /// BlockLen is a ushort, so a new value must stay within 0 to 65535. The value 48000 fits
        /// and equals the figure in the AC decimation member's name.
        /// </summary>
        public override ushort BlockLen { get { return 48000; } }
        public override float MeasureFreqRangeMin { get { return 10; } }
        /// <summary>
        /// This equals UpperCutOffFrequencyAC (18750), so the two should be kept in step when
        /// either changes.
        /// </summary>
        public override float MeasureFreqRangeMax { get { return 18750; } }




        protected override FilterType MeasurementFilterType { get { return FilterType.BUTT_LOWPASS;}}
        protected override short MeasurementFilterOrder { get { return 3; } }
        protected override short MeasurementFilterRipple { get { return 0; } }
        protected override short MeasurementFilterDamping { get { return 0; } }

    }
}
