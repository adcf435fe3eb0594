/*
 * Forms the base for static distance acquisitions, and it both applies and verifies settings on
 * AcquisitionStatic and MeasurementStatic objects. Subclasses change the numbers by overriding the
 * protected virtual DC filter, gain, decimation and measurement-filter members. SetAcquisition and
 * SetMeasurement write these members, while CheckAcquisition and CheckMeasurement read the same
 * members back and throw ProfileConstandException on the first difference. A check passes only if
 * it runs with the same arguments and overrides as the matching Set call. Both Check methods
 * return without checking when ProfileHelper.checkInactive() is true.
 */
using PelraVia.GeneratedCode;
using CommonDeviceInterface;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using DixonProfileModule.Common;
using WendyProfileModule.Common;
using FilterHelper = DixonProfileModule.Common.FilterHelper;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    public abstract class AbstractDistStatAcquisitionSetting : AbstractAcquisitionSetting
    {
        #region Dc

        protected virtual float CutOffFrequencyDcRemoval => 10;

        protected virtual short InputGainDc =>  1;
        
        protected virtual short InputOffsetDc =>  0;

        protected virtual Decimation DecimationrateDC => Decimation.FREQ_8000HZ;
        
        protected virtual FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;

        protected virtual short FilterOrderDC =>  4;

        protected virtual short FilterRippleDC =>  0;

        protected virtual short FilterDampingDC =>  0;

        protected virtual float UpperCutOffFrequencyDC => 10;
   

        protected virtual float LowerCutOffFrequencyDC => 0;
        
        #endregion

        #region Measurement

        protected virtual FilterType MeasurementFilterType => FilterType.BUTT_LOWPASS;

        protected virtual  short MeasurementFilterOrder =>  4;

        protected virtual  short MeasurementFilterRipple =>  0;

        protected virtual  short MeasurementFilterDamping =>  0;

        #endregion

        /// <summary>
        /// Fills an AcquisitionStatic in a fixed order: data source, DC-removal cutoff, DC gain and
        /// offset, DC low-pass filter, DC decimation, and finally the valid DC voltage window. Only
        /// the source and the range bounds come from the caller; everything else comes from
        /// overridable members.
        /// </summary>
        public virtual void SetAcquisition(AcquisitionStatic acquisitionStatic, BlockAddress input, float dcRangeMin, float dcRangeMax)
        {
            acquisitionStatic.Datasource = input;
            acquisitionStatic.Cutofffrequencydc = CutOffFrequencyDcRemoval;
            acquisitionStatic.Inputgaindc = InputGainDc;
            acquisitionStatic.Inputoffsetdc = InputOffsetDc;

            FilterHelper.SetFilter(acquisitionStatic.Lowpassfilterdc, FilterTypeDC, FilterOrderDC,
                FilterRippleDC, FilterDampingDC, LowerCutOffFrequencyDC, UpperCutOffFrequencyDC);

            acquisitionStatic.Decimationratedc = DecimationrateDC;

            // The valid DC window is checked with a zero hysteresis; the check below uses
            // the same arguments.
            VoltageRangeHelper.SetVoltageRange(acquisitionStatic.Validvoltagerangedc, dcRangeMin, dcRangeMax, 0, CheckMethod.WINDOW_INSIDE);
        }

        public virtual void CheckAcquisition(AcquisitionStatic acquisitionStatic, BlockAddress input, float dcRangeMin, float dcRangeMax)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            // Datasource is compared with != on BlockAddress, so the result depends on how that
            // type defines equality.
            if (acquisitionStatic.Datasource != input)
            {
                throw new ProfileConstandException("AcquisitionStatic.Datasource");
            }

            // This exact comparison expects the value that SetAcquisition wrote from the same
            // member, left unchanged.
            if (acquisitionStatic.Cutofffrequencydc != CutOffFrequencyDcRemoval)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Cutofffrequencydc");
            }

            if (acquisitionStatic.Inputgaindc != InputGainDc)
            {
                throw new ProfileConstandException("AcquisitionStatic.Inputgaindc");
            }

            if (acquisitionStatic.Inputoffsetdc != InputOffsetDc)
            {
                throw new ProfileConstandException("AcquisitionStatic.Inputoffsetdc");
            }

            // The DC filter and decimation are tested against the current overrides. A subclass
            // whose members return different values at check time than at set time fails here.
            FilterHelper.CheckFilter(acquisitionStatic.Lowpassfilterdc, FilterTypeDC, FilterOrderDC,
                FilterRippleDC, FilterDampingDC, LowerCutOffFrequencyDC, UpperCutOffFrequencyDC);

            if (acquisitionStatic.Decimationratedc != DecimationrateDC)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Decimationratedc");
            }

            VoltageRangeHelper.CheckVoltageRange(acquisitionStatic.Validvoltagerangedc, dcRangeMin, dcRangeMax, 0, CheckMethod.WINDOW_INSIDE);
        }


        /// <summary>
        /// Writes the measurement bandwidth filter from the Measurement* members and the caller's
        /// cutoffs, then stores the sensitivity factor. All three doubles are narrowed to float
        /// before they are stored.
        /// </summary>
        public virtual void SetMeasurement(MeasurementStatic measurementStatic, double lowerCutoffFrequency, double upperCutoffFrequency, double factorVoltToSi)
        {
            measurementStatic.Bandwidthsettings.SetFilter(MeasurementFilterType, MeasurementFilterOrder, MeasurementFilterRipple, MeasurementFilterDamping, (float)lowerCutoffFrequency, (float)upperCutoffFrequency);
            measurementStatic.Sensitivityfactorvolttosi = (float)factorVoltToSi;
        }

        public virtual void CheckMeasurement(MeasurementStatic measurementStatic, double lowerCutoffFrequency, double upperCutoffFrequency, double factorVoltToSi)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            // The filter check applies the same float casts as the setter, so it compares
            // identical narrowed cutoffs.
            FilterHelper.CheckFilter(measurementStatic.Bandwidthsettings, MeasurementFilterType, MeasurementFilterOrder, MeasurementFilterRipple, MeasurementFilterDamping, (float)lowerCutoffFrequency, (float)upperCutoffFrequency);
            
            // The sensitivity factor is compared by passing a tolerance of 1e-05f to
            // FloatHelper.CompareAlmostEqual. The other checked fields in this class use exact
            // inequality instead.
            if (!FloatHelper.CompareAlmostEqual(measurementStatic.Sensitivityfactorvolttosi, (float)factorVoltToSi, 1e-05f))
            {
                throw new ProfileConstandException("measurementStatic.Sensitivityfactorvolttosi");
            }

        }

        
    }
}
