/*
 * Supplies the DistStat constants that the inherited SetAcquisition and SetMeasurement write into
 * AcquisitionStatic and MeasurementStatic. CheckAcquisition and CheckMeasurement compare stored
 * values against these same overrides, so changing one makes profiles written earlier fail with
 * ProfileConstandException unless ProfileHelper.checkInactive() is true.
 */
using PelraVia.GeneratedCode;

namespace CommonProfileModule.Profile.AcquisitionSetting
{
    public class DistStatAcq : AbstractDistStatAcquisitionSetting
    {
        /// <summary>
        /// 50 Hz replaces the base 10 Hz and ends up in Cutofffrequencydc.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval => 50f;

        protected override FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;
        protected override short FilterOrderDC => 4;
        protected override short FilterRippleDC => 0;
        protected override short FilterDampingDC => 0;
        protected override float LowerCutOffFrequencyDC => 0;
        protected override float UpperCutOffFrequencyDC => 400f;
        /// <summary>
        /// Decimates at 2000 Hz instead of the base 8000 Hz, alongside the 400 Hz upper low-pass
        /// cutoff above.
        /// </summary>
        protected override Decimation DecimationrateDC => Decimation.FREQ_2000HZ;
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
