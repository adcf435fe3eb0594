/*
 * Configures a low-rate shaft bending channel and, unlike its base class, lets callers change the
 * DC-removal cutoff per instance. SetCutoffFrequencyDcRemoval stores a value in a private field.
 * SetAcquisition first runs the base configuration and then overwrites Cutofffrequencydc with that
 * stored value. CheckAcquisition repeats the base checks except the Cutofffrequencydc test, so a
 * custom cutoff never makes verification throw. The remaining getters return fixed literals used
 * by the base set and check methods.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using DixonProfileModule.Common;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using FilterHelper = DixonProfileModule.Common.FilterHelper;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    public class ShaftBendingAcq : DixonAbstractVibDynAcquisitionSetting
    {
        /// <summary>
        /// SetAcquisition replaces this default of 0.1 in the device field.
        /// GetCutoffFrequencyDcRemoval is not overridden, so it still returns 0.1 whatever custom
        /// value was stored.
        /// </summary>
        protected override float CutOffFrequencyDcRemoval
        {
            get { return 0.1f; }
        }

        /// <summary>
        /// Returns the value last given to SetCutoffFrequencyDcRemoval. It starts at 0.1 from the
        /// field initializer, so before any setter call it matches CutOffFrequencyDcRemoval.
        /// </summary>
        public float CustomCutoffFrequencyDcRemoval
        {
            get { return _customCutoffFrequencyDcRemoval; }
        }

        /// <summary>
        /// Stores the value with no range check. It takes effect only at the next SetAcquisition
        /// call, and objects configured earlier keep their old cutoff.
        /// </summary>
        public override void SetCutoffFrequencyDcRemoval(float newCutOffFrequencyDcRemoval)
        {
            _customCutoffFrequencyDcRemoval = newCutOffFrequencyDcRemoval;
        }

        protected override FilterType FilterTypeAC
        {
            get { return FilterType.BUTT_LOWPASS; }
        }

        protected override short FilterOrderAC
        {
            get { return 4; }
        }

        protected override short FilterRippleAC
        {
            get { return 0; }
        }

        protected override short FilterDampingAC
        {
            get { return 0; }
        }

        protected override float LowerCutOffFrequencyAC
        {
            get { return 0; }
        }

        public override float UpperCutOffFrequencyAC
        {
            // The 800 AC lowpass cutoff stays under the 1263 Nyquist limit of FREQ_2526HZ.
            get { return 800; }
        }

        public override Decimation DecimationrateAC
        {
            // FREQ_2526HZ with BlockLen 50520 gives 20 seconds per block, 50520 / 2526 = 20.
            get { return Decimation.FREQ_2526HZ; }
        }

        protected override FilterType FilterTypeDC
        {
            get { return  FilterType.BUTT_LOWPASS; }
        }

        protected override short FilterOrderDC
        {
            get { return 0; }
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

        /// <summary>
        /// The DC lowpass at 1 is decimated to FREQ_100HZ, whose Nyquist limit is 50.
        /// </summary>
        protected override float UpperCutOffFrequencyDC
        {
            get { return 1; }
        }

        protected override Decimation DecimationrateDC
        {
            get { return Decimation.FREQ_100HZ; }
        }

        protected override short InputGainAc
        {
            get { return 1; }
        }

        protected override short InputOffsetAc
        {
            get { return 0; }
        }

        protected override short InputGainDc
        {
            get { return 1; }
        }

        protected override short InputOffsetDc
        {
            get { return 0; }
        }

        public override ushort BlockLen
        {
            // 50520 fits in the ushort return type, whose maximum is 65535. A 20 s block gives
            // 0.05 Hz between spectral lines.
            get { return 50520; }
        }

        public override float MeasureFreqRangeMin
        {
            get { return 0.01f; }
        }

        public override float MeasureFreqRangeMax
        {
            get { return 600; }
        }

        /// <summary>
        /// The measurement filter is a fourth-order Butterworth lowpass rather than the base
        /// default bandpass. Its cutoffs still come from the SetMeasurement caller.
        /// </summary>
        protected override FilterType MeasurementFilterType
        {
            get { return FilterType.BUTT_LOWPASS; }
        }

        protected override short MeasurementFilterOrder
        {
            get { return 4; }
        }

        protected override short MeasurementFilterRipple
        {
            get { return 0; }
        }

        protected override short MeasurementFilterDamping
        {
            get { return 0; }
        }

        /// <summary>
        /// The base call must come first. If the order were reversed, the base method would write
        /// CutOffFrequencyDcRemoval last, and the custom value would be lost.
        /// </summary>
        public override void SetAcquisition(AcquisitionVibDyn acquisitionVibDyn, BlockAddress input, float acRangeMin, float acRangeMax, float dcRangeMin, float dcRangeMax)
        {
            base.SetAcquisition(acquisitionVibDyn, input, acRangeMin, acRangeMax, dcRangeMin, dcRangeMax);

            // Setting of parameter which should be changed from default value.
            acquisitionVibDyn.Cutofffrequencydc = CustomCutoffFrequencyDcRemoval;
        }

        /// <summary>
        /// Checks the same fields in the same order as the base method, minus Cutofffrequencydc.
        /// With a custom cutoff of 0.3, the base check would throw because 0.3 is neither 5 nor
        /// 0.1, while this one passes.
        /// </summary>
        public override void CheckAcquisition(AcquisitionVibDyn acquisitionVibDyn, BlockAddress input, float acRangeMin, float acRangeMax, float dcRangeMin, float dcRangeMax)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            if (acquisitionVibDyn.Datasource != input)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Datasource");
            }

            // ac block
            FilterHelper.CheckFilter(
                                     acquisitionVibDyn.Bandpassfilterac,
                                     FilterTypeAC, FilterOrderAC, FilterRippleAC, FilterDampingAC,
                                     LowerCutOffFrequencyAC, UpperCutOffFrequencyAC);
            if (acquisitionVibDyn.Decimationrateac != DecimationrateAC)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Decimationrateac");
            }

            VoltageRangeHelper.CheckVoltageRange(acquisitionVibDyn.Validvoltagerangeac, acRangeMin, acRangeMax, 0,
                                                 CheckMethod.WINDOW_INSIDE);

            if (acquisitionVibDyn.Inputgainac != InputGainAc)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Inputgainac");
            }

            if (acquisitionVibDyn.Inputoffsetac != InputOffsetAc)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Inputoffsetac");
            }

            // dc block

            FilterHelper.CheckFilter(
                                     acquisitionVibDyn.Lowpassfilterdc,
                                     FilterTypeDC, FilterOrderDC, FilterRippleDC, FilterDampingDC, LowerCutOffFrequencyDC, UpperCutOffFrequencyDC
                                    );
            if (acquisitionVibDyn.Decimationratedc != DecimationrateDC)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Decimationratedc");
            }

            VoltageRangeHelper.CheckVoltageRange(acquisitionVibDyn.Validvoltagerangedc, dcRangeMin, dcRangeMax, 0,
                                                 CheckMethod.WINDOW_INSIDE);

            if (acquisitionVibDyn.Inputgaindc != InputGainDc)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Inputgaindc");
            }

            if (acquisitionVibDyn.Inputoffsetdc != InputOffsetDc)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Inputoffsetdc");
            }
        }

        /// <summary>
        /// Holds the custom DC-removal cutoff for this instance only. Each ShaftBendingAcq keeps
        /// its own value.
        /// </summary>
        private float _customCutoffFrequencyDcRemoval = 0.1f;
    }
}
