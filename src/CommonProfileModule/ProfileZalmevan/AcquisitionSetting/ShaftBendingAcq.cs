
/*
 * Configures a channel type whose DC-removal cutoff can be changed at run time, on top of fixed
 * constants overridden from ZalmevanAbstractVibDynAcquisitionSetting. SetCutoffFrequencyDcRemoval
 * stores the new value in a private field. SetAcquisition lets the base write every setting,
 * including the fixed 0.1 Hz cutoff, and then overwrites Cutofffrequencydc with the stored value.
 * CheckAcquisition repeats the base checks but leaves out the cutoff comparison, because the base
 * would compare the device value against the fixed 0.1 Hz and throw once a different value was
 * set. The setter must run before SetAcquisition for its value to reach the device structure.
 */
#pragma warning disable 618
#pragma warning disable 1591

#pragma warning restore 1591
#pragma warning restore 618

using WendyProfileModule;
using WendyProfileModule.Common;
using PelraVia.GeneratedCode;
using DravaRia.AtgCommunication;

namespace CommonProfileModule.ProfileZalmevan.AcquisitionSetting
{
    public class ShaftBendingAcq: ZalmevanAbstractVibDynAcquisitionSetting
    {
        #region Overrides of ZalmevanAbstractVibDynAcquisitionSetting

        protected override float CutOffFrequencyDcRemoval => 0.1f;

        public float CustomCutoffFrequencyDcRemoval => _customCutoffFrequencyDcRemoval;
        /// <summary>
        /// Starts equal to the fixed 0.1 Hz, so without a call to the setter SetAcquisition ends
        /// with the same cutoff the base would write.
        /// </summary>
        private float _customCutoffFrequencyDcRemoval = 0.1f;

        /// <inheritdoc cref="ZalmevanAbstractVibDynAcquisitionSetting.CutOffFrequencyDcRemoval" />
        public override void SetCutoffFrequencyDcRemoval(float newCutOffFrequencyDcRemoval)
        {
            // No range check: any float, including zero or a negative value, is stored and later
            // written as is. Example: after SetCutoffFrequencyDcRemoval(0.05f), SetAcquisition
            // leaves Cutofffrequencydc at 0.05.
            _customCutoffFrequencyDcRemoval = newCutOffFrequencyDcRemoval;
        }

        /// <inheritdoc />
        protected override FilterType FilterTypeAC => FilterType.BUTT_HIGHPASS;

        /// <inheritdoc />
        protected override short FilterOrderAC => 4;

        /// <inheritdoc />
        protected override short FilterRippleAC => 0;

        /// <inheritdoc />
        protected override short FilterDampingAC => 0;

        /// <inheritdoc />
        protected override float LowerCutOffFrequencyAC => 0.0f;

        /// <inheritdoc />
        protected override float UpperCutOffFrequencyAC => 800.0f;

        /// <inheritdoc />
        protected override Decimation DecimationrateAC => Decimation.FREQ_2526HZ;

        /// <inheritdoc />
        protected override FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;

        /// <inheritdoc />
        protected override short FilterOrderDC => 0;

        /// <inheritdoc />
        protected override short FilterRippleDC => 0;

        /// <inheritdoc />
        protected override short FilterDampingDC => 0;

        /// <inheritdoc />
        protected override float LowerCutOffFrequencyDC => 0;

        /// <inheritdoc />
        protected override float UpperCutOffFrequencyDC => 1;

        /// <inheritdoc />
        protected override Decimation DecimationrateDC => Decimation.FREQ_100HZ;

        protected override short InputGainAc => 1;
        protected override short InputOffsetAc => 0;
        protected override short InputGainDc => 1;
        protected override short InputOffsetDc => 0;

        /// <summary>
        /// 50520 is twenty times the figure in the AC decimation name; the measurement range starts
        /// at 0.01 Hz, below the 0.1 Hz default DC-removal cutoff.
        /// </summary>
        public override ushort BlockLen => 50520;
        public override float MeasureFreqRangeMin => 0.01f;
        public override float MeasureFreqRangeMax => 600.0f;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;
        protected override short MeasurementFilterOrder => 4;
        protected override short MeasurementFilterRipple => 0;
        protected override short MeasurementFilterDamping => 0;

        /// <inheritdoc />
        public override void SetAcquisition(AcquisitionVibDyn acquisitionVibDyn, BlockAddress input, float acRangeMin, float acRangeMax, float dcRangeMin, float dcRangeMax)
        {
            base.SetAcquisition(acquisitionVibDyn, input, acRangeMin, acRangeMax, dcRangeMin, dcRangeMax);
            // Must follow the base call: the base assigns Cutofffrequencydc last, so only an
            // assignment made after it takes effect.
            acquisitionVibDyn.Cutofffrequencydc = CustomCutoffFrequencyDcRemoval;
        }

        /// <inheritdoc />
        public override void CheckAcquisition(AcquisitionVibDyn acquisitionVibDyn, BlockAddress input, float acRangeMin, float acRangeMax, float dcRangeMin, float dcRangeMax)
        {
            // When the profile check is inactive, nothing is compared and no exception is thrown.
            if (ProfileHelper.checkInactive())
                return;

            // Each failing comparison throws a ProfileConstandException naming the field, so the
            // first mismatch stops the remaining checks.
            if (acquisitionVibDyn.Datasource != input)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("AcquisitionVibDyn.Datasource");

            FilterHelper.CheckFilter(
                acquisitionVibDyn.Bandpassfilterac,
                FilterTypeAC,
                FilterOrderAC,
                FilterRippleAC,
                FilterDampingAC,
                LowerCutOffFrequencyAC,
                UpperCutOffFrequencyAC
            );
            if (acquisitionVibDyn.Decimationrateac != DecimationrateAC)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("AcquisitionVibDyn.Decimationrateac");

            // Uses the same fixed 0.0f and WINDOW_INSIDE arguments the base SetAcquisition passes,
            // so only the caller's AC range can differ.
            VoltageRangeHelper.CheckVoltageRange(
                    acquisitionVibDyn.Validvoltagerangeac,
                    acRangeMin, acRangeMax,
                    0.0f, PelraVia.GeneratedCode.CheckMethod.WINDOW_INSIDE
            );
            if (acquisitionVibDyn.Inputgainac != InputGainAc)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("AcquisitionVibDyn.Inputgainac");
            if (acquisitionVibDyn.Inputoffsetac != InputOffsetAc)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("AcquisitionVibDyn.Inputoffsetac");

            // Checks the DC lowpass against the same overridden properties the base wrote, order 0
            // up to 1 Hz.
            FilterHelper.CheckFilter(
                acquisitionVibDyn.Lowpassfilterdc,
                FilterTypeDC,
                FilterOrderDC,
                FilterRippleDC,
                FilterDampingDC,
                LowerCutOffFrequencyDC,
                UpperCutOffFrequencyDC
            );
            if (acquisitionVibDyn.Decimationratedc != DecimationrateDC)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("AcquisitionVibDyn.Decimationratedc");

            VoltageRangeHelper.CheckVoltageRange(
                    acquisitionVibDyn.Validvoltagerangedc,
                    dcRangeMin, dcRangeMax,
                    0.0f, PelraVia.GeneratedCode.CheckMethod.WINDOW_INSIDE
            );
            if (acquisitionVibDyn.Inputgaindc != InputGainDc)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("AcquisitionVibDyn.Inputgaindc");
            // The check ends here; unlike the base, Cutofffrequencydc is not compared, so a custom
            // cutoff set through the setter passes.
            if (acquisitionVibDyn.Inputoffsetdc != InputOffsetDc)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("AcquisitionVibDyn.Inputoffsetdc");
        }

        #endregion Overrides of ZalmevanAbstractVibDynAcquisitionSetting
    }
}
