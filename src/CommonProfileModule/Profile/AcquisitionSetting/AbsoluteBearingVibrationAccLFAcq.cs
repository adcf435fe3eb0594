/*
 * Supplies fixed acquisition constants for a lower-frequency variant of the bearing acceleration
 * channel, each property of AbstractVibDynAcquisitionSetting overridden with a literal. Compared
 * with the wider-band class, it uses a DC-removal cutoff of 0.2 and a fourth-order AC
 * BUTT_HIGHPASS with upper cutoff 800 at FREQ_3000HZ. It also has a 15000 block length, a
 * measurement range of 1 to 600 and a fourth-order BUTT_LOWPASS measurement filter. None of the
 * getters holds state.
 */
using PelraVia.GeneratedCode;
using CommonProfileModule.Common;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.AcquisitionSetting {
    public class AbsoluteBearingVibrationAccLFAcq : AbstractVibDynAcquisitionSetting
    {
        protected override float CutOffFrequencyDcRemoval { get { return 0.2F;} }



        protected override FilterType FilterTypeAC { get { return FilterType.BUTT_HIGHPASS; } }
        protected override float LowerCutOffFrequencyAC { get { return 0F; } }
        /// <summary>
        /// The upper AC cutoff of 800 lies above MeasureFreqRangeMax (600), which leaves a margin
        /// between the two.
        /// </summary>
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

        protected override Decimation DecimationrateDC { get { return Decimation.FREQ_100HZ; } }
        protected override short InputGainAc { get { return 1; } }
        protected override short InputOffsetAc { get { return 0; } }
        protected override short InputGainDc { get { return 1; } }
        protected override short InputOffsetDc { get { return 0; } }

        /// <summary>
        /// The value 15000 is well inside the ushort range of 0 to 65535 that BlockLen allows.
        /// </summary>
        public override ushort BlockLen { get { return 15000; } }
        public override float MeasureFreqRangeMin { get { return 1; } }
        public override float MeasureFreqRangeMax { get { return 600; } }



        protected override FilterType MeasurementFilterType { get { return FilterType.BUTT_LOWPASS; } }
        /// <summary>
        /// The measurement filter order (4) matches FilterOrderAC here, whereas the wide-band
        /// acceleration class uses 3 for both.
        /// </summary>
        protected override short MeasurementFilterOrder { get { return 4; } }
        protected override short MeasurementFilterRipple { get { return 0; } }
        protected override short MeasurementFilterDamping { get { return 0; } }

    }
}
