/*
 * Holds the fixed values for a low-frequency velocity channel. The base class writes them in
 * SetAcquisition and SetMeasurement, and compares them without tolerance in CheckAcquisition and
 * CheckMeasurement. A change here therefore moves both sides at once, and a block already written
 * with the old values then fails its check.
 */
using PelraVia.GeneratedCode;
using CommonProfileModule.Common;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.AcquisitionSetting {
    /// <summary>
    /// Low-frequency velocity preset. It has the longest block among the low-frequency variants,
    /// 30000, which is ten times DECRATE3000.
    /// </summary>
    public class AbsoluteBearingVibrationVelLFAcq : AbstractVibDynAcquisitionSetting
    {
        /// <summary>
        /// SetAcquisition writes this last into Cutofffrequencydc, and GetCutoffFrequencyDcRemoval
        /// returns it. SetCutoffFrequencyDcRemoval cannot change it.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval { get { return 0.2F; } }


        protected override FilterType FilterTypeAC { get { return FilterType.BUTT_HIGHPASS; } }
        protected override float LowerCutOffFrequencyAC { get { return 0F; } }
        /// <summary>
        /// FilterHelper.SetFilter receives this as the AC upper cutoff, with 0 as the lower one.
        /// </summary>
        protected override float UpperCutOffFrequencyAC { get { return 800F; } }
        protected override short FilterOrderAC { get { return 4; } }
        protected override short FilterRippleAC { get { return 0; } }
        protected override short FilterDampingAC { get { return 0; } }
        protected override Decimation DecimationrateAC { get { return Decimation.FREQ_3000HZ; } } 
        protected override FilterType FilterTypeDC { get { return FilterType.BUTT_HIGHPASS; } }
        /// <summary>
        /// The DC low-pass has order 0, yet its cutoffs below still go to SetFilter and
        /// CheckFilter.
        /// </summary>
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
        /// 30000 is still below ushort.MaxValue (65535). Any longer block would overflow the type.
        /// </summary>
        public override ushort BlockLen { get { return 30000; } }
        /// <summary>
        /// The minimum of 0.5 sits above the DC removal cutoff of 0.2.
        /// </summary>
        public override float MeasureFreqRangeMin { get { return 0.5f; } }
        /// <summary>
        /// The measurement maximum of 600 stays below the AC upper cutoff of 800.
        /// </summary>
        public override float MeasureFreqRangeMax { get { return 600; } }



        protected override FilterType MeasurementFilterType { get { return FilterType.BUTT_LOWPASS; } }
        /// <summary>
        /// SetMeasurement and CheckMeasurement use this order for the bandwidth filter. It matches
        /// FilterOrderAC.
        /// </summary>
        protected override short MeasurementFilterOrder { get { return 4; } }
        protected override short MeasurementFilterRipple { get { return 0; } }
        protected override short MeasurementFilterDamping { get { return 0; } }

    }
}
