using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface;
using System;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;

namespace CommonProfileModule.Profile.AcquisitionSetting
{
    /// <summary>
    /// Base for static (DC only) channels; subclasses override the virtual constants below, and
    /// these values are the fixed values that CheckAcquisition enforces.
    /// </summary>
    public abstract class AbstractDistStatAcquisitionSetting : AbstractAcquisitionSetting
    {
        /// <summary>
        /// Cutoff Frequency High Pass Filter for the removal for the DC-Offset [Hz]
        /// </summary>
        protected virtual float CutOffFrequencyDcRemoval => 10f;

        /// <summary>
        /// Pre-Amplifier inputgain for signal generation (VibDyn-processing)
        /// </summary>
        protected virtual short InputGainDc => 1;

        /// <summary>
        /// Offset of input signal (mean value of longterm measurement)
        /// </summary>
        protected virtual short InputOffsetDc => 0;

        /// <summary>
        /// AD converter decimation for DC (lowpass filter of DAQ board)
        /// </summary>
        protected virtual Decimation DecimationrateDC => Decimation.FREQ_8000HZ;

        /// <summary>
        /// Type of filter for dc low-pass filter 
        /// </summary>
        protected virtual FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;

        /// <summary>
        /// Filter order for low-pass filter
        /// </summary>
        protected virtual short FilterOrderDC => 4;

        /// <summary>
        /// Filter ripple for low-pass filter
        /// </summary>
        protected virtual short FilterRippleDC => 0;

        /// <summary>
        /// Filter damping for low-pass filter
        /// </summary>
        protected virtual short FilterDampingDC => 0;

        /// <summary>
        /// Upper Cutoff frequency for the dc low-pass filter [Hz]
        /// </summary>
        protected virtual float UpperCutOffFrequencyDC => 10f;

        /// <summary>
        /// Lower Cutoff frequency for the dc low-pass filter [Hz]
        /// </summary>
        protected virtual float LowerCutOffFrequencyDC => 0;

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
        /// Set the DistStat acquisition parameters
        /// </summary>
        /// <param name="acquisitionStatic"></param>
        /// <param name="input"></param>
        /// <param name="dcRangeMin"></param>
        /// <param name="dcRangeMax"></param>
        public virtual void SetAcquisition(AcquisitionStatic acquisitionStatic, BlockAddress input, float dcRangeMin, float dcRangeMax)
        {

            // Each Set method is paired with a Check method that compares the same fields against
            // the same virtual values, so a value changed here must stay consistent with
            // CheckAcquisition or every check will throw.
            acquisitionStatic.Datasource = input;
            acquisitionStatic.Cutofffrequencydc = CutOffFrequencyDcRemoval;
            acquisitionStatic.Inputgaindc = InputGainDc;
            acquisitionStatic.Inputoffsetdc = InputOffsetDc;
            // The low-pass band runs from LowerCutOffFrequencyDC to UpperCutOffFrequencyDC, so
            // with the defaults it is 0 to 10 Hz.
            FilterHelper.SetFilter(acquisitionStatic.Lowpassfilterdc, FilterTypeDC, FilterOrderDC, FilterRippleDC, FilterDampingDC,
                LowerCutOffFrequencyDC, UpperCutOffFrequencyDC);
            acquisitionStatic.Decimationratedc = DecimationrateDC;
            // The range lower bound passed is 0 and the overload threshold is the helper's
            // minimum, and the check call below must pass the same pair.
            VoltageRangeHelper.SetVoltageRange(acquisitionStatic.Validvoltagerangedc,
                dcRangeMin, dcRangeMax, 0, CheckMethod.WINDOW_INSIDE);
        }

        /// <summary>
        /// Check the DistStat acquisition parameters
        /// </summary>
        /// <param name="acquisitionStatic"></param>
        /// <param name="input"></param>
        /// <param name="dcRangeMin"></param>
        /// <param name="dcRangeMax"></param>
        public virtual void CheckAcquisition(AcquisitionStatic acquisitionStatic, BlockAddress input, float dcRangeMin, float dcRangeMax)
        {
            // When profiles are inactive, no comparison is made and nothing throws, even if the
            // block holds different values.
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            if (acquisitionStatic.Datasource != input) { throw new ProfileConstandException("AcquisitionStatic.Datasource"); }
            // The exception text names AcquisitionVibDyn although the field belongs to
            // AcquisitionStatic; a search on that text finds both classes.
            if (acquisitionStatic.Cutofffrequencydc != CutOffFrequencyDcRemoval) { throw new ProfileConstandException("AcquisitionVibDyn.Cutofffrequencydc"); }
            if (acquisitionStatic.Inputgaindc != InputGainDc) { throw new ProfileConstandException("AcquisitionStatic.Inputgaindc"); }
            if (acquisitionStatic.Inputoffsetdc != InputOffsetDc) { throw new ProfileConstandException("AcquisitionStatic.Inputoffsetdc"); }
            FilterHelper.CheckFilter(acquisitionStatic.Lowpassfilterdc, FilterTypeDC, FilterOrderDC, FilterRippleDC, FilterDampingDC,
                LowerCutOffFrequencyDC, UpperCutOffFrequencyDC);
            // Decimation is an enum, so it is compared exactly; the float fields above are also
            // compared with exact equality and not within a tolerance.
            if (acquisitionStatic.Decimationratedc != DecimationrateDC) { throw new ProfileConstandException("AcquisitionVibDyn.Decimationratedc"); }
            VoltageRangeHelper.CheckVoltageRange(acquisitionStatic.Validvoltagerangedc,
                dcRangeMin, dcRangeMax, 0, CheckMethod.WINDOW_INSIDE);
        }

        /// <summary>
        /// Set the DistStat measurement parameters
        /// </summary>
        /// <param name="measurementStatic"></param>
        /// <param name="lowerCutoffFrequency"></param>
        /// <param name="upperCutoffFrequency"></param>
        public virtual void SetMeasurement(MeasurementStatic measurementStatic, double lowerCutoffFrequency, double upperCutoffFrequency, double factorVoltToSi)
        {

            // The doubles are narrowed to float before being stored, so the check casts the same
            // way in order to compare equal values.
            measurementStatic.Bandwidthsettings.SetFilter(MeasurementFilterType, MeasurementFilterOrder,
                MeasurementFilterRipple, MeasurementFilterDamping, (float)lowerCutoffFrequency, (float)upperCutoffFrequency);
            measurementStatic.Sensitivityfactorvolttosi = (float)factorVoltToSi;
        }

        /// <summary>
        /// Check the DistStat measurement parameters
        /// </summary>
        /// <param name="measurementStatic"></param>
        /// <param name="lowerCutoffFrequency"></param>
        /// <param name="upperCutoffFrequency"></param>
        public virtual void CheckMeasurement(MeasurementStatic measurementStatic, double lowerCutoffFrequency, double upperCutoffFrequency, double factorVoltToSi)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            FilterHelper.CheckFilter(measurementStatic.Bandwidthsettings, MeasurementFilterType, MeasurementFilterOrder,
                MeasurementFilterRipple, MeasurementFilterDamping, (float)lowerCutoffFrequency, (float)upperCutoffFrequency);
            // This compares with a tolerance because the value came from a double through a float
            // cast; an exact compare could reject a value that was set correctly.
            if (!FloatHelper.CompareAlmostEqual(measurementStatic.Sensitivityfactorvolttosi, (float)factorVoltToSi)) { throw new ProfileConstandException("measurementStatic.Sensitivityfactorvolttosi"); }
        }
    }
}
