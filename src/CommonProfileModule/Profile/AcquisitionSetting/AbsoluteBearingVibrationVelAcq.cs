/*
 * Supplies fixed acquisition constants for a bearing velocity channel by overriding each property
 * of AbstractVibDynAcquisitionSetting with a literal. It uses a DC-removal cutoff of 1, and a
 * third-order AC BUTT_HIGHPASS with upper cutoff 3000 at FREQ_8000HZ. It also has a 16000-sample
 * block, a measurement range of 5 to 3000 and a third-order BUTT_LOWPASS measurement filter.
 * Nothing is computed or stored.
 */
using PelraVia.GeneratedCode;
using CommonProfileModule.Common;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.AcquisitionSetting {
    public class AbsoluteBearingVibrationVelAcq : AbstractVibDynAcquisitionSetting
    {
        protected override float CutOffFrequencyDcRemoval { get { return 1F; } }


        protected override FilterType FilterTypeAC { get { return FilterType.BUTT_HIGHPASS; } }
        protected override float LowerCutOffFrequencyAC { get { return 0F; } }
        /// <summary>
        /// This matches MeasureFreqRangeMax (3000), so both should change together.
        /// </summary>
        protected override float UpperCutOffFrequencyAC { get { return 3000F; } }
        protected override short FilterOrderAC { get { return 3; } }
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
        /// The lower bound of 5 is the highest minimum among the bearing classes.
        /// </summary>
        public override float MeasureFreqRangeMin { get { return 5; } }
        public override float MeasureFreqRangeMax { get { return 3000; } }



        protected override FilterType MeasurementFilterType { get { return FilterType.BUTT_LOWPASS; } }
        protected override short MeasurementFilterOrder { get { return 3; } }
        protected override short MeasurementFilterRipple { get { return 0; } }
        protected override short MeasurementFilterDamping { get { return 0; } }

    }
}
