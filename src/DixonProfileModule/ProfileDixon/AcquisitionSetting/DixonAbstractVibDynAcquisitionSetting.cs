/*
 * Defines the shared configure-and-verify logic for dynamic vibration channels. Protected virtual
 * getters supply the AC filter, DC filter, decimation, gain, offset, DC-removal cutoff and
 * measurement filter shape. SetAcquisition and SetMeasurement write those values, plus
 * caller-given voltage ranges and measurement cutoffs, onto device objects. CheckAcquisition and
 * CheckMeasurement read the same getters back and throw ProfileConstandException on the first
 * field that differs. The checks pass silently while ProfileHelper.checkInactive() is true. A
 * subclass changes both writing and checking at once by overriding a getter.
 */
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface;
using DixonProfileModule.Common;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using FilterHelper = DixonProfileModule.Common.FilterHelper;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    /// <summary>
    /// The set and check methods read every getter through virtual dispatch, so an override is
    /// written and verified with the same value.
    /// </summary>
    public abstract class DixonAbstractVibDynAcquisitionSetting : AbstractAcquisitionSetting
    {
        /// <summary>
        /// The default DC-removal cutoff is 10. SetAcquisition writes it into Cutofffrequencydc.
        /// </summary>
        protected virtual float CutOffFrequencyDcRemoval
        {
            get { return 10; }
        }

        /// <summary>
        /// Returns the protected getter, so a subclass override of CutOffFrequencyDcRemoval changes
        /// what this reports.
        /// </summary>
        public virtual float GetCutoffFrequencyDcRemoval()
        {
            return CutOffFrequencyDcRemoval;
        }

        /// <summary>
        /// This method is empty here, so calling it has no effect unless a subclass overrides it,
        /// as ShaftBendingAcq does.
        /// </summary>
        public virtual void SetCutoffFrequencyDcRemoval(float newCutOffFrequencyDcRemoval)
        {
        }

        // Acq ac block.

        public virtual Decimation DecimationrateAC
        {
            // By default the AC path is a fourth-order Butterworth bandpass from 5 to 3125 at
            // FREQ_8000HZ. The 3125 cutoff stays under the 4000 Nyquist limit.
            get { return Decimation.FREQ_8000HZ; }
        }

        protected virtual FilterType FilterTypeAC
        {
            get { return FilterType.BUTT_BANDPASS; }
        }

        protected virtual short FilterOrderAC
        {
            get { return 4; }
        }

        protected virtual short FilterRippleAC
        {
            get { return 0; }
        }

        protected virtual short FilterDampingAC
        {
            get { return 0; }
        }

        public virtual float UpperCutOffFrequencyAC
        {
            get { return 3125; }
        }

        protected virtual float LowerCutOffFrequencyAC
        {
            get { return 5; }
        }

        // Acq dc block.

        protected virtual Decimation DecimationrateDC
        {
            // By default the DC path is a fourth-order lowpass at 10, also decimated to
            // FREQ_8000HZ.
            get { return Decimation.FREQ_8000HZ; }
        }

        protected virtual FilterType FilterTypeDC
        {
            get { return FilterType.BUTT_LOWPASS; }
        }

        protected virtual short FilterOrderDC
        {
            get { return 4; }
        }

        protected virtual short FilterRippleDC
        {
            get { return 0; }
        }

        protected virtual short FilterDampingDC
        {
            get { return 0; }
        }

        protected virtual float UpperCutOffFrequencyDC
        {
            get { return 10; }
        }

        protected virtual float LowerCutOffFrequencyDC
        {
            get { return 0; }
        }

        // Shared acq properties.

        protected virtual short InputGainAc
        {
            // Gains and offsets are written unchanged, and CheckAcquisition compares them with
            // exact equality.
            get { return 1; }
        }

        protected virtual short InputGainDc
        {
            get { return 1; }
        }

        protected virtual short InputOffsetAc
        {
            get { return 0; }
        }

        protected virtual short InputOffsetDc
        {
            get { return 0; }
        }

        /// <summary>
        /// These getters fix only the measurement filter's type, order, ripple and damping.
        /// SetMeasurement takes the cutoffs from its caller.
        /// </summary>
        protected virtual FilterType MeasurementFilterType
        {
            get { return FilterType.BUTT_BANDPASS; }
        }

        protected virtual short MeasurementFilterOrder
        {
            get { return 4; }
        }

        protected virtual short MeasurementFilterRipple
        {
            get { return 0; }
        }

        protected virtual short MeasurementFilterDamping
        {
            get { return 0; }
        }

        /// <summary>
        /// Mutates acquisitionVibDyn in place and returns nothing. The AC and DC voltage windows
        /// come from the caller's ranges and use WINDOW_INSIDE, with the same 0 argument that
        /// CheckAcquisition passes.
        /// </summary>
        public virtual void SetAcquisition(AcquisitionVibDyn acquisitionVibDyn, BlockAddress input, float acRangeMin, float acRangeMax,
                                           float dcRangeMin, float dcRangeMax)
        {
            acquisitionVibDyn.Datasource = input;

            FilterHelper.SetFilter(
                                   acquisitionVibDyn.Bandpassfilterac,
                                   FilterTypeAC, FilterOrderAC, FilterRippleAC, FilterDampingAC,
                                   LowerCutOffFrequencyAC, UpperCutOffFrequencyAC);
            acquisitionVibDyn.Decimationrateac = DecimationrateAC;

            VoltageRangeHelper.SetVoltageRange(acquisitionVibDyn.Validvoltagerangeac, acRangeMin, acRangeMax, 0,
                                               CheckMethod.WINDOW_INSIDE);

            acquisitionVibDyn.Inputgainac = InputGainAc;
            acquisitionVibDyn.Inputoffsetac = InputOffsetAc;

            FilterHelper.SetFilter(
                                   acquisitionVibDyn.Lowpassfilterdc,
                                   FilterTypeDC, FilterOrderDC, FilterRippleDC, FilterDampingDC, LowerCutOffFrequencyDC, UpperCutOffFrequencyDC
                                  );
            acquisitionVibDyn.Decimationratedc = DecimationrateDC;

            VoltageRangeHelper.SetVoltageRange(acquisitionVibDyn.Validvoltagerangedc, dcRangeMin, dcRangeMax, 0,
                                               CheckMethod.WINDOW_INSIDE);

            acquisitionVibDyn.Inputgaindc = InputGainDc;
            acquisitionVibDyn.Inputoffsetdc = InputOffsetDc;
            // This field is written last from the getter. ShaftBendingAcq overwrites it after
            // calling this method.
            acquisitionVibDyn.Cutofffrequencydc = CutOffFrequencyDcRemoval;
        }

        /// <summary>
        /// Mirrors SetAcquisition field by field and stops at the first mismatch, so later fields
        /// are not inspected. The caller must pass the same input and ranges that were given to
        /// SetAcquisition, or the Datasource or voltage-range checks fail.
        /// </summary>
        public virtual void CheckAcquisition(AcquisitionVibDyn acquisitionVibDyn, BlockAddress input, float acRangeMin, float acRangeMax,
                                             float dcRangeMin, float dcRangeMax)
        {
            // While this returns true, nothing is verified and no exception is raised.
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

            // Two values pass this check: 5, or this class's CutOffFrequencyDcRemoval. With the
            // default 10, a field holding 5 or 10 passes, while 0.5 throws. Both comparisons are
            // exact float equality.
            if (acquisitionVibDyn.Cutofffrequencydc != 5
                && acquisitionVibDyn.Cutofffrequencydc != CutOffFrequencyDcRemoval)
            {
                throw new ProfileConstandException("AcquisitionVibDyn.Cutofffrequencydc");
            }
        }

        /// <summary>
        /// Writes integration, the bandwidth filter, a zero reference value and the volt-to-SI
        /// factor. It then calls InitOrderAnalysis with the HAMMING default, which discards any
        /// earlier order numbers and window types.
        /// </summary>
        public virtual void SetMeasurement(MeasurementVibDynExt measurementVibDyn, short integration,
                                           float lowerCutoffFrequency, float upperCutoffFrequency, float factorVoltToSi)
        {
            measurementVibDyn.Integration = integration;

            FilterHelper.SetFilter(
                                   measurementVibDyn.Bandwidthsettings,
                                   MeasurementFilterType, MeasurementFilterOrder, MeasurementFilterRipple, MeasurementFilterDamping,
                                   lowerCutoffFrequency, upperCutoffFrequency);

            measurementVibDyn.Referencevalue = 0;

            measurementVibDyn.Sensitivityfactorvolttosi = factorVoltToSi;

            this.InitOrderAnalysis(measurementVibDyn);
        }

        /// <summary>
        /// Replaces each existing slot of Orderanalysis with a new OrderAnalysisExt that is zeroed
        /// except for the window type. The slot count is whatever Orderanalysis already holds; this
        /// method never adds or removes slots.
        /// </summary>
        public virtual void InitOrderAnalysis(MeasurementVibDynExt measurementVibDyn, WindowTypes WindowTypeValue = WindowTypes.HAMMING)
        {
            for (int i = 0; i < measurementVibDyn.Orderanalysis.Count(); i++)
            {
                measurementVibDyn.Orderanalysis[i] = new OrderAnalysisExt()
                                               {
                                                   Ordernumber = 0,
                                                   Refvaluepeak = 0,
                                                   Refvaluephase = 0,
                                                   Windowtype = WindowTypeValue
                                               };
            }
        }

        /// <summary>
        /// Changes only Windowtype on the entries already present and keeps their order numbers and
        /// reference values. Each slot must already hold an object, as it does after
        /// InitOrderAnalysis.
        /// </summary>
        public virtual void SetOrderAnalysisWindowType(MeasurementVibDynExt measurementVibDyn,  WindowTypes WindowTypeValue )
        {
            for (int i = 0; i < measurementVibDyn.Orderanalysis.Count(); i++)
            {
                measurementVibDyn.Orderanalysis[i].Windowtype = WindowTypeValue;
            }
        }

        /// <summary>
        /// Verifies what SetMeasurement wrote, but does not examine the order-analysis entries.
        /// Integration and Referencevalue use exact equality. The sensitivity factor uses
        /// FloatHelper.CompareAlmostEqual, so small rounding differences in factorVoltToSi pass.
        /// </summary>
        public virtual void CheckMeasurement(MeasurementVibDynExt measurementVibDyn, short integration,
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

            FilterHelper.CheckFilter(
                                     measurementVibDyn.Bandwidthsettings,
                                     MeasurementFilterType, MeasurementFilterOrder, MeasurementFilterRipple, MeasurementFilterDamping,
                                     lowerCutoffFrequency, upperCutoffFrequency);

            if (measurementVibDyn.Referencevalue != 0)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Referencevalue");
            }

            if (!FloatHelper.CompareAlmostEqual(measurementVibDyn.Sensitivityfactorvolttosi, factorVoltToSi))
            {
                throw new ProfileConstandException("MeasurementVibDyn.Sensitivityfactorvolttosi");
            }
        }
    }
}
