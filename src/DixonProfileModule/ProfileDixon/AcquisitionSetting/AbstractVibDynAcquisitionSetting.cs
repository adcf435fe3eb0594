/*
 * Base for acquisition settings of dynamic vibration channels: a set of virtual filter,
 * decimation, gain and offset constants that derived classes override, plus methods that write
 * those constants into, or compare them with, an AcquisitionVibDyn and a MeasurementVibDyn. The
 * Set methods copy the constants, together with the caller's source address, voltage windows,
 * integration, band limits and sensitivity, into the blocks. The matching Check methods compare
 * the same fields in the same order and throw a ProfileConstandException naming the first field
 * that differs, or return at once when ProfileHelper.checkInactive() is true. SetMeasurement also
 * resets the order analysis entries through InitOrderAnalysis, and CheckMeasurement does not
 * inspect those entries.
 */
using System;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using DixonProfileModule.Common;
using WendyProfileModule.Common;
using BobDecimation = PelraVia.GeneratedCode.Decimation;
using FilterHelper = DixonProfileModule.Common.FilterHelper;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    public abstract class AbstractVibDynAcquisitionSetting : AbstractAcquisitionSetting
    {
        /// <summary>
        /// Cut-off-Frequency for DC-Removal.
        /// </summary>
        protected virtual float CutOffFrequencyDcRemoval => 10;

        /// <summary>
        /// Returns the overridable property, so a derived class's value (for example 10 by default)
        /// reaches callers.
        /// </summary>
        public virtual float GetCutoffFrequencyDcRemoval()
        {
            return CutOffFrequencyDcRemoval;
        }

        public virtual void SetCutoffFrequencyDcRemoval(float newCutOffFrequencyDcRemoval)
        {
            // suppress setter
        }

        /// <summary>
        /// Abtastrate vom SourceBlock (MC-Abtastrate).
        /// </summary>
        public virtual Decimation DecimationrateAC => Decimation.FREQ_8000HZ;

        /// <summary>
        /// Filter für AC-Anteil.
        /// </summary>
        protected virtual FilterType FilterTypeAC => FilterType.BUTT_HIGHPASS;

        /// <summary>
        /// AC filter shape defaults to fourth order with ripple and damping 0; these go to
        /// FilterHelper together with the AC corner frequencies, 5 Hz and 3125 Hz by default.
        /// </summary>
        protected virtual short FilterOrderAC => 4;

        protected virtual short FilterRippleAC => 0;

        protected virtual short FilterDampingAC => 0;

        /// <summary>
        /// Obere Eckfrequenz im AC-Bereich
        /// </summary>
        public virtual float UpperCutOffFrequencyAC => 3125f;

        /// <summary>
        /// Untere Eckfrequenz im AC-Bereich
        /// </summary>
        protected virtual float LowerCutOffFrequencyAC => 5f;

        /// <summary>
        /// Abtastrate vom SourceBlock (MC-Abtastrate).
        /// </summary>
        protected virtual Decimation DecimationrateDC => Decimation.FREQ_8000HZ;

        /// <summary>
        /// Filter für DC-Anteil.
        /// </summary>
        protected virtual FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;

        /// <summary>
        /// DC filter shape defaults to fourth order with ripple and damping 0, used with the DC
        /// corners 0 Hz and 10 Hz.
        /// </summary>
        protected virtual short FilterOrderDC => 4;

        protected virtual short FilterRippleDC => 0;

        protected virtual short FilterDampingDC => 0;

        /// <summary>
        /// Obere Eckfrequenz im DC-Bereich
        /// </summary>
        protected virtual float UpperCutOffFrequencyDC => 10f;

        /// <summary>
        /// Untere Eckfrequenz im DC-Bereich
        /// Diese wird immer auf 0 gesetztt
        /// </summary>
        protected virtual float LowerCutOffFrequencyDC => 0f;

        /// <summary>
        /// By default both paths use gain 1 and offset 0; Check compares the stored values for
        /// exact equality.
        /// </summary>
        protected virtual short InputGainAc => 1;

        protected virtual short InputGainDc => 1;

        protected virtual short InputOffsetAc => 0;

        protected virtual short InputOffsetDc => 0;

        /// <summary>
        /// Shape of the measurement bandwidth filter; its corner frequencies come from the
        /// SetMeasurement and CheckMeasurement callers, not from this class.
        /// </summary>
        protected virtual FilterType MeasurementFilterType => FilterType.BUTT_HIGHPASS;

        protected virtual short MeasurementFilterOrder => 4;

        protected virtual short MeasurementFilterRipple => 0;

        protected virtual short MeasurementFilterDamping => 0;

        /// <summary>
        /// Fills every AcquisitionVibDyn field that CheckAcquisition later compares, in the same
        /// order, using the same arguments, so writing and then checking with identical inputs
        /// passes. The block must not be null.
        /// </summary>
        public virtual void SetAcquisition(AcquisitionVibDyn acquisitionVibDyn, BlockAddress input, float acRangeMin,
            float acRangeMax, float dcRangeMin, float dcRangeMax)
        {
            acquisitionVibDyn.Datasource = input;

            FilterHelper.SetFilter(acquisitionVibDyn.Bandpassfilterac, FilterTypeAC, FilterOrderAC, FilterRippleAC,
                FilterDampingAC, LowerCutOffFrequencyAC, UpperCutOffFrequencyAC);

            acquisitionVibDyn.Decimationrateac = DecimationrateAC;

            // The voltage window uses 0 as the fourth argument and WINDOW_INSIDE, the same values
            // CheckAcquisition passes, so the pair agrees.
            VoltageRangeHelper.SetVoltageRange(acquisitionVibDyn.Validvoltagerangeac, acRangeMin, acRangeMax,
                0, CheckMethod.WINDOW_INSIDE);

            acquisitionVibDyn.Inputgainac = InputGainAc;
            acquisitionVibDyn.Inputoffsetac = InputOffsetAc;

            FilterHelper.SetFilter(acquisitionVibDyn.Lowpassfilterdc, FilterTypeDC, FilterOrderDC, FilterRippleDC,
                FilterDampingDC, LowerCutOffFrequencyDC, UpperCutOffFrequencyDC);

            acquisitionVibDyn.Decimationratedc = DecimationrateDC;

            VoltageRangeHelper.SetVoltageRange(acquisitionVibDyn.Validvoltagerangedc, dcRangeMin, dcRangeMax,
                0, CheckMethod.WINDOW_INSIDE);

            acquisitionVibDyn.Inputgaindc = InputGainDc;
            acquisitionVibDyn.Inputoffsetdc = InputOffsetDc;

            // The DC-removal cutoff, 10 by default, is stored last and is checked last.
            acquisitionVibDyn.Cutofffrequencydc = CutOffFrequencyDcRemoval;
        }


        public virtual void CheckAcquisition(AcquisitionVibDyn acquisitionVibDyn, BlockAddress input, float acRangeMin,
            float acRangeMax, float dcRangeMin, float dcRangeMax)
        {
            // When this is true, no field is compared and nothing is thrown.
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            // The data source must equal the input that SetAcquisition was given.
            if (acquisitionVibDyn.Datasource != input)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Datasource");
            }

            // Called with the same arguments as SetFilter; any mismatch is reported inside
            // FilterHelper.
            FilterHelper.CheckFilter(acquisitionVibDyn.Bandpassfilterac, FilterTypeAC, FilterOrderAC, FilterRippleAC,
                FilterDampingAC, LowerCutOffFrequencyAC, UpperCutOffFrequencyAC);

            if (acquisitionVibDyn.Decimationrateac != DecimationrateAC)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Decimationrateac");
            }

            VoltageRangeHelper.CheckVoltageRange(acquisitionVibDyn.Validvoltagerangeac, acRangeMin, 
                acRangeMax, 0, CheckMethod.WINDOW_INSIDE);

            if (acquisitionVibDyn.Inputgainac != InputGainAc)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Inputgainac");
            }

            if (acquisitionVibDyn.Inputoffsetac != InputOffsetAc)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Inputoffsetac");
            }

            FilterHelper.CheckFilter(acquisitionVibDyn.Lowpassfilterdc, FilterTypeDC, FilterOrderDC, FilterRippleDC,
                FilterDampingDC, LowerCutOffFrequencyDC, UpperCutOffFrequencyDC);

            if (acquisitionVibDyn.Decimationratedc != DecimationrateDC)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Decimationratedc");
            }

            VoltageRangeHelper.CheckVoltageRange(acquisitionVibDyn.Validvoltagerangedc, dcRangeMin, 
                dcRangeMax, 0, CheckMethod.WINDOW_INSIDE);

            if (acquisitionVibDyn.Inputgaindc != InputGainDc)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Inputgaindc");
            }

            if (acquisitionVibDyn.Inputoffsetdc != InputOffsetDc)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Inputoffsetdc");
            }

            // This is exact float equality, so the stored value must be the same float that
            // SetAcquisition wrote from CutOffFrequencyDcRemoval.
            if (acquisitionVibDyn.Cutofffrequencydc != CutOffFrequencyDcRemoval)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Cutofffrequencydc");
            }
        }

        /// <summary>
        /// Writes integration, the bandwidth filter, a reference value of 0 and the sensitivity,
        /// then clears the order analysis. CheckMeasurement requires the same reference value of 0.
        /// </summary>
        public virtual void SetMeasurement(MeasurementVibDyn measurementVibDyn, short integration,
            float lowerCutoffFrequency, float upperCutoffFrequency, float factorVoltToSi)
        {
            measurementVibDyn.Integration = integration;

            FilterHelper.SetFilter(measurementVibDyn.Bandwidthsettings, MeasurementFilterType, MeasurementFilterOrder,
                MeasurementFilterRipple, MeasurementFilterDamping,
                lowerCutoffFrequency, upperCutoffFrequency);

            measurementVibDyn.Referencevalue = 0;
            measurementVibDyn.Sensitivityfactorvolttosi = factorVoltToSi;
            InitOrderAnalysis(measurementVibDyn);
        }

        /// <summary>
        /// Overwrites each entry of Orderanalysis with a new entry whose order number and reference
        /// peak and phase are 0 and whose Reserved field is the given value. For example, four
        /// entries with the default argument become four all-zero entries; an empty collection is
        /// left unchanged.
        /// </summary>
        public virtual void InitOrderAnalysis(MeasurementVibDyn measurementVibDyn, short Reserved_FilterWindowTypeValue = 0)
        {
            for (int i = 0; i < measurementVibDyn.Orderanalysis.Count(); i++)
            {
                measurementVibDyn.Orderanalysis[i] = new OrderAnalysis()
                {
                    Ordernumber = 0,
                    Refvaluepeak = 0,
                    Refvaluephase = 0,
                    Reserved = Reserved_FilterWindowTypeValue
                };
            }
        }


        /// <summary>
        /// Checks integration, the bandwidth filter, the zero reference value and the sensitivity;
        /// order analysis entries are not checked.
        /// </summary>
        public virtual void CheckMeasurement(MeasurementVibDyn measurementVibDyn, short integration,
            float lowerCutoffFrequency, float upperCutoffFrequency, float factorVoltToSi)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            if (measurementVibDyn.Integration != integration)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Integration");
            }

            FilterHelper.CheckFilter(measurementVibDyn.Bandwidthsettings, MeasurementFilterType, MeasurementFilterOrder,
                MeasurementFilterRipple, MeasurementFilterDamping,
                lowerCutoffFrequency, upperCutoffFrequency);

            if (measurementVibDyn.Referencevalue != 0)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Referencevalue");
            }

            // This is exact float equality against the factor the caller passes, so that factor
            // must match the one given to SetMeasurement.
            if (measurementVibDyn.Sensitivityfactorvolttosi != factorVoltToSi)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Sensitivityfactorvolttosi");
            }
        }
    }
}
