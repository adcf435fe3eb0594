using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using System;
using System.Linq;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;

namespace CommonProfileModule.Profile.AcquisitionSetting
{
    /// <summary>
    /// Base for dynamic channels with separate AC (band-pass) and DC (low-pass) paths; each path
    /// has its own filter, decimation, voltage range, gain and offset.
    /// </summary>
    public abstract class AbstractVibDynAcquisitionSetting : AbstractAcquisitionSetting
    {
        /// <summary>
        /// Cutoff Frequency High Pass Filter for the removal for the DC-Offset [Hz]
        /// </summary>
        protected virtual float CutOffFrequencyDcRemoval => 10f;

        public virtual float GetCutoffFrequencyDcRemoval()
        {
            return CutOffFrequencyDcRemoval;
        }
        /// <summary>
        /// This does nothing, so the cutoff stays at the overridden CutOffFrequencyDcRemoval and
        /// what GetCutoffFrequencyDcRemoval returns does not change.
        /// </summary>
        public virtual void SetCutoffFrequencyDcRemoval(float newCutOffFrequencyDcRemoval)
        {
        }

        /// <summary>
        /// AD converter decimation for AC
        /// </summary>
        protected virtual Decimation DecimationrateAC => Decimation.FREQ_8000HZ;

        /// <summary>
        /// Type of filter for ac band-pass filter
        /// </summary>
        protected virtual FilterType FilterTypeAC => FilterType.BUTT_HIGHPASS;

        /// <summary>
        /// Filter order for band-pass filter
        /// </summary>
        protected virtual short FilterOrderAC => 4;

        /// <summary>
        /// Filter ripple
        /// </summary>
        protected virtual short FilterRippleAC => 0;

        /// <summary>
        /// Filter damping
        /// </summary>
        protected virtual short FilterDampingAC => 0;

        /// <summary>
        /// Upper Cutoff frequency for the ac band-pass filter [Hz]
        /// </summary>
        protected virtual float UpperCutOffFrequencyAC => 3125f;

        /// <summary>
        /// Lower Cutoff frequency for the ac band-pass filter [Hz]
        /// </summary>
        protected virtual float LowerCutOffFrequencyAC => 5;
        /// <summary>
        /// AD converter decimation for DC (lowpass filter of DAQ board)
        /// </summary>
        protected virtual Decimation DecimationrateDC => Decimation.FREQ_8000HZ;

        /// <summary>
        /// Type of filter for dc low-pass filter (DAQ BOARD)
        /// </summary>
        protected virtual FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;

        /// <summary>
        /// Filter order for low-pass filter (DAQ BOARD)
        /// </summary>
        protected virtual short FilterOrderDC => 4;

        /// <summary>
        /// Filter ripple for low-pass filter (DAQ BOARD)
        /// </summary>
        protected virtual short FilterRippleDC => 0;

        /// <summary>
        /// Filter damping for low-pass filter (DAQ BOARD)
        /// </summary>
        protected virtual short FilterDampingDC => 0;

        /// <summary>
        /// Upper Cutoff frequency for the dc low-pass filter (DAQ BOARD) [Hz]
        /// </summary>
        protected virtual float UpperCutOffFrequencyDC => 10f;

        /// <summary>
        /// Lower Cutoff frequency for the dc low-pass filter (DAQ BOARD) [Hz]
        /// </summary>
        protected virtual float LowerCutOffFrequencyDC => 0;

        /// <summary>
        /// Pre-Amplifier inputgain for AC-signal generation (VibDyn-processing)
        /// </summary>
        protected virtual short InputGainAc => 1;

        /// <summary>
        /// Pre-Amplifier inputgain for DC-signal generation (VibDyn-processing)
        /// </summary>
        protected virtual short InputGainDc => 1;

        /// <summary>
        /// Offset of input signal (mean value of longterm measurement) for AC-signals
        /// </summary>
        protected virtual short InputOffsetAc => 0;

        /// <summary>
        /// Offset of input signal (mean value of longterm measurement) for DC-signals
        /// </summary>
        protected virtual short InputOffsetDc => 0;

        /// <summary>
        /// Type of filter for measurements
        /// </summary>
        protected virtual FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;

        /// <summary>
        /// Filter order
        /// </summary>
        protected virtual short MeasurementFilterOrder => 4;

        /// <summary>
        /// Filter ripple
        /// </summary>
        protected virtual short MeasurementFilterRipple => 0;

        /// <summary>
        /// Filter damping
        /// </summary>
        protected virtual short MeasurementFilterDamping => 0;

        /// <summary>
        /// Set the VibDyn acquisition parameters
        /// </summary>
        /// <param name="acquisitionVibDyn"></param>
        /// <param name="input"></param>
        /// <param name="acRangeMin"></param>
        /// <param name="acRangeMax"></param>
        /// <param name="dcRangeMin"></param>
        /// <param name="dcRangeMax"></param>
        public virtual void SetAcquisition(AcquisitionVibDyn acquisitionVibDyn, BlockAddress input, float acRangeMin, float acRangeMax, float dcRangeMin, float dcRangeMax)
        {
            // The AC path is set first and the DC path after it; CheckAcquisition tests the fields
            // in the same order, so the first mismatch reported matches the order of the fields
            // here.
            acquisitionVibDyn.Datasource = input;
            FilterHelper.SetFilter(acquisitionVibDyn.Bandpassfilterac, FilterTypeAC, FilterOrderAC, FilterRippleAC,
                FilterDampingAC, LowerCutOffFrequencyAC, UpperCutOffFrequencyAC);
            acquisitionVibDyn.Decimationrateac = DecimationrateAC;
            // The AC range and the DC range each use their own min/max, and both take 0 as the
            // lower bound together with the minimum overload amplitude.
            VoltageRangeHelper.SetVoltageRange(acquisitionVibDyn.Validvoltagerangeac, acRangeMin, acRangeMax, 0, CheckMethod.WINDOW_INSIDE);
            acquisitionVibDyn.Inputgainac = InputGainAc;
            acquisitionVibDyn.Inputoffsetac = InputOffsetAc;
            FilterHelper.SetFilter(acquisitionVibDyn.Lowpassfilterdc, FilterTypeDC, FilterOrderDC, FilterRippleDC, FilterDampingDC,
                LowerCutOffFrequencyDC, UpperCutOffFrequencyDC);
            acquisitionVibDyn.Decimationratedc = DecimationrateDC;
            VoltageRangeHelper.SetVoltageRange(acquisitionVibDyn.Validvoltagerangedc, dcRangeMin, dcRangeMax, 0,
                CheckMethod.WINDOW_INSIDE);
            acquisitionVibDyn.Inputgaindc = InputGainDc;
            acquisitionVibDyn.Inputoffsetdc = InputOffsetDc;
            // The DC-removal cutoff is written last; CheckAcquisition compares it exactly, without
            // a tolerance.
            acquisitionVibDyn.Cutofffrequencydc = CutOffFrequencyDcRemoval;
        }

        /// <summary>
        /// Check the VibDyn acquisition parameters
        /// </summary>
        /// <param name="acquisitionVibDyn"></param>
        /// <param name="input"></param>
        /// <param name="acRangeMin"></param>
        /// <param name="acRangeMax"></param>
        /// <param name="dcRangeMin"></param>
        /// <param name="dcRangeMax"></param>
        public virtual void CheckAcquisition(AcquisitionVibDyn acquisitionVibDyn, BlockAddress input, float acRangeMin, float acRangeMax, float dcRangeMin, float dcRangeMax)
        {
            // If the profile is inactive, the method returns before checking anything.
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            if (acquisitionVibDyn.Datasource != input) { throw new ProfileConstandException("AcquisitionVibDyn.Datasource"); }
            FilterHelper.CheckFilter(acquisitionVibDyn.Bandpassfilterac, FilterTypeAC, FilterOrderAC, FilterRippleAC,
                FilterDampingAC, LowerCutOffFrequencyAC, UpperCutOffFrequencyAC);
            if (acquisitionVibDyn.Decimationrateac != DecimationrateAC) { throw new ProfileConstandException("AcquisitionVibDyn.Decimationrateac"); }
            VoltageRangeHelper.CheckVoltageRange(acquisitionVibDyn.Validvoltagerangeac, acRangeMin, acRangeMax, 0, CheckMethod.WINDOW_INSIDE);
            if (acquisitionVibDyn.Inputgainac != InputGainAc) { throw new ProfileConstandException("AcquisitionVibDyn.Inputgainac"); }
            if (acquisitionVibDyn.Inputoffsetac != InputOffsetAc) { throw new ProfileConstandException("AcquisitionVibDyn.Inputoffsetac"); }
            FilterHelper.CheckFilter(acquisitionVibDyn.Lowpassfilterdc, FilterTypeDC, FilterOrderDC, FilterRippleDC, FilterDampingDC,
                LowerCutOffFrequencyDC, UpperCutOffFrequencyDC);
            if (acquisitionVibDyn.Decimationratedc != DecimationrateDC) { throw new ProfileConstandException("AcquisitionVibDyn.Decimationratedc"); }
            VoltageRangeHelper.CheckVoltageRange(acquisitionVibDyn.Validvoltagerangedc, dcRangeMin, dcRangeMax, 0,
                CheckMethod.WINDOW_INSIDE);
            if (acquisitionVibDyn.Inputgaindc != InputGainDc) { throw new ProfileConstandException("AcquisitionVibDyn.Inputgaindc"); }
            if (acquisitionVibDyn.Inputoffsetdc != InputOffsetDc) { throw new ProfileConstandException("AcquisitionVibDyn.Inputoffsetdc"); }
            if (acquisitionVibDyn.Cutofffrequencydc != CutOffFrequencyDcRemoval) { throw new ProfileConstandException("AcquisitionVibDyn.Cutofffrequencydc"); }
        }

        /// <summary>
        /// Set the VibDyn measurement parameters
        /// </summary>
        /// <param name="measurementVibDyn"></param>
        /// <param name="lowerCutoffFrequency"></param>
        /// <param name="upperCutoffFrequency"></param>
        public virtual void SetMeasurement(MeasurementVibDyn measurementVibDyn, short integration, float lowerCutoffFrequency, float upperCutoffFrequency, float factorVoltToSi )
        {
            measurementVibDyn.Integration = integration;
            FilterHelper.SetFilter(measurementVibDyn.Bandwidthsettings, MeasurementFilterType, MeasurementFilterOrder,
                MeasurementFilterRipple, MeasurementFilterDamping, lowerCutoffFrequency, upperCutoffFrequency);
            // The reference value is always reset to 0, and CheckMeasurement rejects anything
            // else.
            measurementVibDyn.Referencevalue = 0f;
            measurementVibDyn.Sensitivityfactorvolttosi = factorVoltToSi;
            // This clears every order-analysis slot on each set; CheckMeasurement does not look at
            // these slots.
            InitOrderAnalysis(measurementVibDyn);
        }

        /// <summary>
        /// Every entry is replaced with zero order, peak and phase; the optional argument only
        /// fills Reserved, and its default is 0.
        /// </summary>
        public virtual void InitOrderAnalysis(MeasurementVibDyn measurementVibDyn, short Reserved_FilterWindowTypeValue = 0)
        {
            // The loop runs over as many entries as the array already has, so an empty array is
            // left unchanged.
            for (int i = 0; i < measurementVibDyn.Orderanalysis.Count(); i++)
            {
                measurementVibDyn.Orderanalysis[i] = new OrderAnalysis() { Ordernumber = 0, Refvaluepeak = 0, Refvaluephase = 0, Reserved = Reserved_FilterWindowTypeValue };
            }
        }

        /// <summary>
        /// Check the VibDyn measurement parameters
        /// </summary>
        /// <param name="measurementVibDyn"></param>
        /// <param name="lowerCutoffFrequency"></param>
        /// <param name="upperCutoffFrequency"></param>
        public virtual void CheckMeasurement(MeasurementVibDyn measurementVibDyn, short integration,float lowerCutoffFrequency, float upperCutoffFrequency, float factorVoltToSi)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            if (measurementVibDyn.Integration != integration) { throw new ProfileConstandException("MeasurementVibDyn.Integration"); }
            FilterHelper.CheckFilter(measurementVibDyn.Bandwidthsettings, MeasurementFilterType, MeasurementFilterOrder,
                MeasurementFilterRipple, MeasurementFilterDamping, lowerCutoffFrequency, upperCutoffFrequency);
            if (measurementVibDyn.Referencevalue != 0f) { throw new ProfileConstandException("MeasurementVibDyn.Referencevalue"); }
            // Unlike the static check, this one uses exact float equality; the value comes in as a
            // float and is not cast, so a round trip will pass.
            if (measurementVibDyn.Sensitivityfactorvolttosi != factorVoltToSi) { throw new ProfileConstandException("MeasurementVibDyn.Sensitivityfactorvolttosi"); }
        }
    }
}
