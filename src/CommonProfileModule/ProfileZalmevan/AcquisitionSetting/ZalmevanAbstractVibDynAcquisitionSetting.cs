/*
 * Defines the shared logic for vibration and dynamic acquisition settings: subclasses override the
 * virtual constant properties, and the methods here write those constants into device structures
 * or verify them. SetAcquisition fills an AcquisitionVibDyn from the properties plus the caller's
 * input address and voltage ranges. CheckAcquisition walks the same fields in the same order and
 * throws a ProfileConstandException on the first mismatch. SetMeasurement and CheckMeasurement do
 * the same for a MeasurementVibDynExt, with cutoffs, integration and sensitivity supplied by the
 * caller. Each Check method expects the arguments given to its Set method and does nothing when
 * ProfileHelper.checkInactive() returns true.
 */
using PelraVia.GeneratedCode;
using CommonProfileModule.Profile.AcquisitionSetting;
using Prism.Ioc;
using System;

#pragma warning disable 618
#pragma warning disable 1591

#pragma warning restore 1591
#pragma warning restore 618

using System.Linq;
using System.Reflection;
using WendyProfileModule;
using WendyProfileModule.Common;

namespace CommonProfileModule.ProfileZalmevan.AcquisitionSetting
{
    public abstract class ZalmevanAbstractVibDynAcquisitionSetting : AbstractAcquisitionSetting
    {
        /// <summary>
        /// Default of 10 Hz; SetAcquisition writes it to Cutofffrequencydc and CheckAcquisition
        /// compares it exactly, so overriding it changes both.
        /// </summary>
        protected virtual float CutOffFrequencyDcRemoval => 10.0f;

        /// <inheritdoc cref="CutOffFrequencyDcRemoval"/>
        public virtual float GetCutoffFrequencyDcRemoval()
        {
            // Returns the property. Because the base setter does nothing, the result changes only
            // through a property override or an override of this method.
            return CutOffFrequencyDcRemoval;
        }

        /// <inheritdoc cref="GetCutoffFrequencyDcRemoval"/>
        public virtual void SetCutoffFrequencyDcRemoval(float newCutOffFrequencyDcRemoval)
        {
            // Not supported
        }
        /// <summary>
        /// AC path defaults, each read by both SetAcquisition and CheckAcquisition, so an override
        /// in a subclass changes what is written and what is expected in one step.
        /// </summary>
        protected virtual Decimation DecimationrateAC => Decimation.FREQ_8000HZ;
        protected virtual FilterType FilterTypeAC => FilterType.BUTT_HIGHPASS;
        protected virtual short FilterOrderAC => 4;
        protected virtual short FilterRippleAC => 0;
        protected virtual short FilterDampingAC => 0;
        protected virtual float UpperCutOffFrequencyAC => 3125.0f;
        protected virtual float LowerCutOffFrequencyAC => 5.0f;

        /// <summary>
        /// DC path defaults; RelativeShaftVibrationAcq, for example, replaces them with an order-0
        /// lowpass up to 1 Hz at 100 Hz.
        /// </summary>
        protected virtual Decimation DecimationrateDC => Decimation.FREQ_8000HZ;
        protected virtual FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;
        protected virtual short FilterOrderDC => 4;
        protected virtual short FilterRippleDC => 0;
        protected virtual short FilterDampingDC => 0;
        protected virtual float UpperCutOffFrequencyDC => 10.0f;
        protected virtual float LowerCutOffFrequencyDC => 0.0f;

        protected virtual short InputGainAc => 1;
        protected virtual short InputGainDc => 1;
        protected virtual short InputOffsetAc => 0;
        protected virtual short InputOffsetDc => 0;

        /// <summary>
        /// These fix only the shape of the measurement filter; its cutoffs come from the caller of
        /// SetMeasurement and CheckMeasurement.
        /// </summary>
        protected virtual FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;
        protected virtual short MeasurementFilterOrder => 4;
        protected virtual short MeasurementFilterRipple => 0;
        protected virtual short MeasurementFilterDamping => 0;


        /// <summary>
        /// Writes every acquisition field in turn; this method does not validate its arguments
        /// itself, so bounds such as acRangeMin and acRangeMax are handed on as given.
        /// </summary>
        public virtual void SetAcquisition(
            AcquisitionVibDyn acquisitionVibDyn,
            DravaRia.AtgCommunication.BlockAddress input,
            float acRangeMin,
            float acRangeMax,
            float dcRangeMin,
            float dcRangeMax
        )
        {
            acquisitionVibDyn.Datasource = input;
            FilterHelper.SetFilter(
                acquisitionVibDyn.Bandpassfilterac,
                FilterTypeAC,
                FilterOrderAC,
                FilterRippleAC,
                FilterDampingAC,
                LowerCutOffFrequencyAC,
                UpperCutOffFrequencyAC
            );
            acquisitionVibDyn.Decimationrateac = DecimationrateAC;
            // The 0.0f and WINDOW_INSIDE arguments are fixed here and repeated in
            // CheckAcquisition, so only the caller's range bounds vary between channels.
            VoltageRangeHelper.SetVoltageRange(
                acquisitionVibDyn.Validvoltagerangeac,
                acRangeMin, acRangeMax,
                0.0f, PelraVia.GeneratedCode.CheckMethod.WINDOW_INSIDE
            );
            acquisitionVibDyn.Inputgainac = InputGainAc;
            acquisitionVibDyn.Inputoffsetac = InputOffsetAc;

            FilterHelper.SetFilter(
                acquisitionVibDyn.Lowpassfilterdc,
                FilterTypeDC,
                FilterOrderDC,
                FilterRippleDC,
                FilterDampingDC,
                LowerCutOffFrequencyDC,
                UpperCutOffFrequencyDC
            );
            acquisitionVibDyn.Decimationratedc = DecimationrateDC;
            VoltageRangeHelper.SetVoltageRange(
                acquisitionVibDyn.Validvoltagerangedc,
                dcRangeMin, dcRangeMax,
                0.0f, PelraVia.GeneratedCode.CheckMethod.WINDOW_INSIDE
            );
            acquisitionVibDyn.Inputgaindc = InputGainDc;
            acquisitionVibDyn.Inputoffsetdc = InputOffsetDc;

            // Written last, which lets an override call this method and then replace only the
            // cutoff, as ShaftBendingAcq does.
            acquisitionVibDyn.Cutofffrequencydc = CutOffFrequencyDcRemoval;
        }

        /// <summary>
        /// Mirrors SetAcquisition field by field and must get the same input and ranges; the first
        /// mismatch throws, so later fields are not examined.
        /// </summary>
        public virtual void CheckAcquisition(
            AcquisitionVibDyn acquisitionVibDyn,
            DravaRia.AtgCommunication.BlockAddress input,
            float acRangeMin,
            float acRangeMax,
            float dcRangeMin,
            float dcRangeMax
        )
        {
            // An inactive profile check skips every comparison, so mismatched settings pass
            // without an exception.
            if (ProfileHelper.checkInactive())
                return;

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

            VoltageRangeHelper.CheckVoltageRange(
                    acquisitionVibDyn.Validvoltagerangeac,
                    acRangeMin, acRangeMax,
                    0.0f, PelraVia.GeneratedCode.CheckMethod.WINDOW_INSIDE
            );
            if (acquisitionVibDyn.Inputgainac != InputGainAc)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("AcquisitionVibDyn.Inputgainac");
            if (acquisitionVibDyn.Inputoffsetac != InputOffsetAc)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("AcquisitionVibDyn.Inputoffsetac");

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
            if (acquisitionVibDyn.Inputoffsetdc != InputOffsetDc)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("AcquisitionVibDyn.Inputoffsetdc");

            // Exact float comparison: the stored value must equal the property bit for bit, which
            // holds when it came from SetAcquisition unchanged.
            if (acquisitionVibDyn.Cutofffrequencydc != CutOffFrequencyDcRemoval)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("AcquisitionVibDyn.Cutofffrequencydc");
        }

        /// <remarks>
        /// Should contain a subset of the parameters of (WendyProfileModule.Common.MeasurementHelper.<see cref="WendyProfileModule.Common.MeasurementHelper.SetMeasurementVibDyn" />)
        /// Parameters and/or values differing from the default values are added here to reduce redundant code in the Module
        /// </remarks>
        public virtual void SetMeasurement(
            MeasurementVibDynExt measurementVibDyn,
            short integration,
            float lowerCutoffFrequency,
            float upperCutoffFrequency,
            float factorVoltToSi
        )
        {
            measurementVibDyn.Integration = integration;
            // The filter shape comes from the measurement properties, while both cutoffs come from
            // the caller and must be repeated in CheckMeasurement.
            FilterHelper.SetFilter(
                measurementVibDyn.Bandwidthsettings,
                MeasurementFilterType,
                MeasurementFilterOrder,
                MeasurementFilterRipple,
                MeasurementFilterDamping,
                lowerCutoffFrequency,
                upperCutoffFrequency
            );
            // Always reset to 0; CheckMeasurement rejects any other reference value.
            measurementVibDyn.Referencevalue = 0.0f;
            measurementVibDyn.Sensitivityfactorvolttosi = factorVoltToSi;

            // Runs with the default HANNING window, so every call replaces all order-analysis
            // entries; a window set earlier through SetOrderAnalysisWindowType is lost and must be
            // applied after this call.
            InitOrderAnalysis(measurementVibDyn);
        }

        /// <remarks>
        /// Resets every order analysis entry (order number and reference values set to 0)
        /// and applies the given window type
        /// </remarks>
        public virtual void InitOrderAnalysis(
            MeasurementVibDynExt measurementVibDyn,
            WindowTypes WindowTypeValue = WindowTypes.HANNING
        )
        {
            // Count() is evaluated on each pass; an empty collection leaves the loop without
            // changes.
            for (int order = 0; order < measurementVibDyn.Orderanalysis.Count(); order++)
            {
                // Replaces each entry with a new object instead of editing it, so any field not
                // listed here takes the new object's default.
                measurementVibDyn.Orderanalysis[order] = new OrderAnalysisExt()
                {
                    Ordernumber = 0.0f,
                    Refvaluepeak = 0.0f,
                    Refvaluephase = 0.0f,
                    Windowtype = WindowTypeValue
                };
            }
        }

        /// <summary>
        /// Changes only the window type of the existing entries and keeps their order numbers and
        /// reference values; it expects every entry to be non-null, as it is after
        /// InitOrderAnalysis.
        /// </summary>
        public virtual void SetOrderAnalysisWindowType(
            MeasurementVibDynExt measurementVibDyn,
            PelraVia.GeneratedCode.WindowTypes WindowTypeValue
            )
        {
            for (int order = 0; order < measurementVibDyn.Orderanalysis.Count(); order++)
            {
                measurementVibDyn.Orderanalysis[order].Windowtype = WindowTypeValue;
            }
        }

        /// <remarks>
        /// Checks only the parameters set in <see cref="SetMeasurement" />.
        /// Other parameters are not accessed, to reduce overhead
        /// </remarks>
        public virtual void CheckMeasurement(
            MeasurementVibDynExt measurementVibDyn,
            short integration,
            float lowerCutoffFrequency,
            float upperCutoffFrequency,
            float factorVoltToSi
        )
        {
            // Same early return as CheckAcquisition when the profile check is inactive.
            if (ProfileHelper.checkInactive())
                return;

            if (measurementVibDyn.Integration != integration)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("MeasurementVibDyn.Integration");
            // The caller must pass the cutoffs used in SetMeasurement, since only the filter shape
            // is taken from properties.
            FilterHelper.CheckFilter(
                measurementVibDyn.Bandwidthsettings,
                MeasurementFilterType,
                MeasurementFilterOrder,
                MeasurementFilterRipple,
                MeasurementFilterDamping,
                lowerCutoffFrequency,
                upperCutoffFrequency
            );
            // Compared against the constant 0 that SetMeasurement writes, not against an argument.
            if (measurementVibDyn.Referencevalue != 0.0f)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("MeasurementVibDyn.Referencevalue");
            // The check ends with the sensitivity factor; the order-analysis entries that
            // SetMeasurement resets are not compared.
            if (measurementVibDyn.Sensitivityfactorvolttosi != factorVoltToSi)
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("MeasurementVibDyn.Sensitivityfactorvolttosi");
        }
    }
}
