/*
 * Configures an absolute shaft vibration acquisition in two ways. Constant overrides feed the
 * generic AbstractVibDynAcquisitionSetting, and two per-channel method pairs write and then verify
 * measurement settings on a MeasurementVibDynExt. Each Set method assigns integration, the
 * bandwidth filter, the reference value and the volt-to-SI factor, and it replaces every
 * Orderanalysis entry. Its Check partner re-tests those fields with the same arguments and throws
 * ProfileConstandException naming the first mismatch. Checks return at once when
 * ProfileHelper.checkInactive() is true, and they never inspect Orderanalysis.
 */
using System;
using System.Linq;
using PelraVia.GeneratedCode;
using DixonProfileModule.Common;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon.AcquisitionSetting
{
    /// <summary>
    /// Derives from the generic base rather than the Velneria one and adds per-channel measurement
    /// set/check pairs.
    /// </summary>
    public class AbsoluteShaftVibrationAcq : AbstractVibDynAcquisitionSetting
    {
        #region AC Acquisition Setting

        protected override float CutOffFrequencyDcRemoval =>1;

        protected override FilterType FilterTypeAC =>  FilterType.BUTT_LOWPASS;

        protected override short FilterOrderAC  => 4;

        protected override short FilterRippleAC =>0;

        protected override short FilterDampingAC =>0;

        protected override float LowerCutOffFrequencyAC =>0;

        public override float UpperCutOffFrequencyAC =>800;

        public override Decimation DecimationrateAC => Decimation.FREQ_3692HZ;

        #endregion

        #region DC Acquisition Setting

        protected override FilterType FilterTypeDC => FilterType.BUTT_LOWPASS;

        protected override short FilterOrderDC => 0;

        protected override short FilterRippleDC => 0;

        protected override short FilterDampingDC => 0;

        protected override float LowerCutOffFrequencyDC => 0;

        protected override float UpperCutOffFrequencyDC => 1;

        protected override Decimation DecimationrateDC => Decimation.FREQ_100HZ;

        #endregion

        protected override short InputGainAc => 1;

        protected override short InputOffsetAc => 0;

        protected override short InputGainDc => 1;

        protected override short InputOffsetDc => 0;

        public override ushort BlockLen => 6000;

        #region Measurement Setting

        public override float MeasureFreqRangeMin => 1;

        public override float MeasureFreqRangeMax => 500;

        protected override FilterType MeasurementFilterType => FilterType.BUTT_BANDPASS;

        protected override short MeasurementFilterOrder => 0;

        protected override short MeasurementFilterRipple => 0;

        protected override short MeasurementFilterDamping => 0;

        #endregion

        /// <summary>
        /// Prepares channel 1 with integration on and a high-pass filter whose order, ripple,
        /// damping and both cutoffs are all 0. Pair this method with CheckMeasurementCh1, passing
        /// the same factorVoltToSi.
        /// </summary>
        public virtual void SetMeasurementCh1(MeasurementVibDynExt measurementVibDyn, float factorVoltToSi)
        {
            measurementVibDyn.Integration = 1;
            FilterHelper.SetFilter(measurementVibDyn.Bandwidthsettings, FilterType.BUTT_HIGHPASS, 0, 0, 0, 0, 0);
            measurementVibDyn.Referencevalue = 0;
            measurementVibDyn.Sensitivityfactorvolttosi = factorVoltToSi;

            // Each slot is overwritten with a new OrderAnalysisExt rather than edited. Any earlier
            // order number, reference peak or phase is dropped, and the window is set to Hanning.
            for (int index = 0; index < measurementVibDyn.Orderanalysis.Count(); index++)
            {
                measurementVibDyn.Orderanalysis[index] = new OrderAnalysisExt
                {
                    Ordernumber = 0,
                    Refvaluepeak = 0,
                    Refvaluephase = 0,
                    Windowtype = WindowTypes.HANNING
                };
            }
        }

        /// <summary>
        /// Mirrors SetMeasurementCh1 field by field. The sensitivity factor is compared by exact
        /// float inequality, so it must be the very value that was passed to the setter.
        /// </summary>
        public virtual void CheckMeasurementCh1(MeasurementVibDynExt measurementVibDyn, float factorVoltToSi)
        {
            // When profile checking is inactive, the method returns before any field is read, so
            // nothing is verified.
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            if (measurementVibDyn.Integration != 1)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Integration");
            }

            FilterHelper.CheckFilter(measurementVibDyn.Bandwidthsettings, FilterType.BUTT_HIGHPASS, 0, 0, 0, 0, 0);

            if (measurementVibDyn.Referencevalue != 0)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Referencevalue");
            }

            if (measurementVibDyn.Sensitivityfactorvolttosi != factorVoltToSi)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Sensitivityfactorvolttosi");
            }
        }

        /// <summary>
        /// Prepares channel 2 with integration off and a second-order high-pass at cutoffFrequency.
        /// Damping is passed as a scaled short: 0.7071 gives 707.1, which rounds to 707. Damping of
        /// about 32.767 or more gives a value that no longer fits a short.
        /// </summary>
        public virtual void SetMeasurementCh2(MeasurementVibDynExt measurementVibDyn, double damping, float cutoffFrequency, float factorVoltToSi)
        {
            measurementVibDyn.Integration = 0;
            FilterHelper.SetFilter(measurementVibDyn.Bandwidthsettings, FilterType.BUTT_HIGHPASS, 2, 0, (short)Math.Round(damping * 1000), cutoffFrequency, 0);
            measurementVibDyn.Referencevalue = 0;
            measurementVibDyn.Sensitivityfactorvolttosi = factorVoltToSi;

            // Unlike channel 1, no Windowtype is assigned, so each new entry keeps the default
            // that OrderAnalysisExt gives it.
            for (int index = 0; index < measurementVibDyn.Orderanalysis.Count(); index++)
            {
                measurementVibDyn.Orderanalysis[index] = new OrderAnalysisExt
                {
                    Ordernumber = 0,
                    Refvaluepeak = 0,
                    Refvaluephase = 0
                };
            }
        }

        /// <summary>
        /// Verifies the channel 2 fields against the same rounded damping the setter used. For
        /// example, 0.7071 and 0.7074 both give 707, so either one passes the filter check.
        /// </summary>
        public virtual void CheckMeasurementCh2(MeasurementVibDynExt measurementVibDyn, double damping, float cutoffFrequency, float factorVoltToSi)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }

            if (measurementVibDyn.Integration != 0)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Integration");
            }

            FilterHelper.CheckFilter(measurementVibDyn.Bandwidthsettings, FilterType.BUTT_HIGHPASS, 2, 0, (short)Math.Round(damping * 1000), cutoffFrequency, 0);

            if (measurementVibDyn.Referencevalue != 0)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Referencevalue");
            }

            if (measurementVibDyn.Sensitivityfactorvolttosi != factorVoltToSi)
            {
                throw new ProfileConstandException("MeasurementVibDyn.Sensitivityfactorvolttosi");
            }
        }
    }

   
}
