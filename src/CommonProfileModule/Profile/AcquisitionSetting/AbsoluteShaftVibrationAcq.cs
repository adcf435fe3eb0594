/*
 * Describes a shaft vibration acquisition through constant overrides of
 * AbstractVibDynAcquisitionSetting. It also provides paired Set and Check methods for two
 * MeasurementVibDyn channels. Each Set method writes integration, bandwidth filter, reference
 * value, sensitivity factor and cleared order-analysis entries. Its Check partner reads most of
 * those back and throws ProfileConstandException, naming the property, on the first mismatch. A
 * Check only passes when it receives the same arguments its Set was given, unless
 * ProfileHelper.checkInactive() returns true, in which case it returns at once.
 */
using System;
using System.Linq;
using PelraVia.GeneratedCode;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.AcquisitionSetting {
    public class AbsoluteShaftVibrationAcq : AbstractVibDynAcquisitionSetting {
        protected override float CutOffFrequencyDcRemoval { get { return 1F; } }

        protected override FilterType FilterTypeAC { get { return FilterType.BUTT_HIGHPASS; } }
        protected override float LowerCutOffFrequencyAC { get { return 0F; } }
        protected override float UpperCutOffFrequencyAC { get { return 800F; } }
        protected override short FilterOrderAC { get { return 4; } }
        protected override short FilterRippleAC { get { return 0; } }
        protected override short FilterDampingAC { get { return 0; } }
        /// <summary>
        /// FREQ_3692HZ is a decimation rate used by none of the bearing classes.
        /// </summary>
        protected override Decimation DecimationrateAC { get { return Decimation.FREQ_3692HZ; } }
        protected override FilterType FilterTypeDC { get { return FilterType.BUTT_HIGHPASS; } }
        protected override short FilterOrderDC { get { return 0; } }
        protected override short FilterRippleDC { get { return 0; } }
        protected override short FilterDampingDC { get { return 0; } }
        protected override float LowerCutOffFrequencyDC { get { return 0F; } }
        protected override float UpperCutOffFrequencyDC { get { return 1F; } }
        protected override Decimation DecimationrateDC { get { return Decimation.FREQ_100HZ; } }
        protected override short InputGainAc { get { return 1; } }
        protected override short InputOffsetAc { get { return 0; } }
        protected override short InputGainDc { get { return 1; } }
        protected override short InputOffsetDc { get { return 0; } }

        public override ushort BlockLen { get { return 6000; } }
        public override float MeasureFreqRangeMin { get { return 1; } }
        public override float MeasureFreqRangeMax { get { return 500; } }



        protected override FilterType MeasurementFilterType { get { return FilterType.BUTT_LOWPASS;}}
        /// <summary>
        /// The measurement filter order is 0 here, while the bearing classes use 3 or 4.
        /// </summary>
        protected override short MeasurementFilterOrder { get { return 0;} }
        protected override short MeasurementFilterRipple { get { return 0;} }
        protected override short MeasurementFilterDamping { get { return 0;} }

        /// <summary>
        /// Channel 1 uses integration 1 and a bandwidth filter whose order, ripple, damping and
        /// both cutoffs are all 0.
        /// </summary>
        public virtual void SetMeasurementCh1(MeasurementVibDyn measurementVibDyn, float factorVoltToSi) {
        
            measurementVibDyn.Integration = 1;

            FilterHelper.SetFilter(measurementVibDyn.Bandwidthsettings,
                FilterType.BUTT_HIGHPASS,
                order: 0,
                ripple: 0,
                damping: 0,
                cutofffrequencylow: 0,
                cutofffrequencyhigh: 0
                );

            measurementVibDyn.Referencevalue = 0;
            measurementVibDyn.Sensitivityfactorvolttosi = factorVoltToSi;
            // Count() comes from System.Linq and is re-evaluated on each pass. Each slot is
            // replaced with a fresh OrderAnalysis whose fields are all 0.
            for (int i = 0; i < measurementVibDyn.Orderanalysis.Count(); i++) {
                measurementVibDyn.Orderanalysis[i] = new OrderAnalysis() {
                    Ordernumber = 0,
                    Refvaluepeak = 0,
                    Refvaluephase = 0
                };
            }
        }

        /// <summary>
        /// This is the mirror of SetMeasurementCh1. It does not inspect Orderanalysis, so cleared
        /// order entries are only written, never verified.
        /// </summary>
        public virtual void CheckMeasurementCh1(MeasurementVibDyn measurementVibDyn, float factorVoltToSi) {
            // When the helper returns true, none of the checks below run and no exception can
            // arise.
            if (ProfileHelper.checkInactive()) return;
            if (measurementVibDyn.Integration != 1) throw new ProfileConstandException("MeasurementVibDyn.Integration", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\AcquisitionSetting\\AbsoluteShaftVibrationAcq.cs", "CheckMeasurementCh1", 65);
            // The filter comparison is delegated to FilterHelper.CheckFilter with exactly the
            // arguments SetMeasurementCh1 passes to SetFilter.
            FilterHelper.CheckFilter(measurementVibDyn.Bandwidthsettings,
                FilterType.BUTT_HIGHPASS,
                order: 0,
                ripple: 0,
                damping: 0,
                cutofffrequencylow: 0,
                cutofffrequencyhigh: 0
                );

            if (measurementVibDyn.Referencevalue != 0) throw new ProfileConstandException("MeasurementVibDyn.Referencevalue", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\AcquisitionSetting\\AbsoluteShaftVibrationAcq.cs", "CheckMeasurementCh1", 68);
            // This is an exact float comparison, so the caller must pass the same factorVoltToSi
            // value that SetMeasurementCh1 stored.
            if (measurementVibDyn.Sensitivityfactorvolttosi != factorVoltToSi) throw new ProfileConstandException("MeasurementVibDyn.Sensitivityfactorvolttosi", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\AcquisitionSetting\\AbsoluteShaftVibrationAcq.cs", "CheckMeasurementCh1", 69);
        }

        /// <summary>
        /// Channel 2 uses integration 0 and a second-order BUTT_HIGHPASS bandwidth filter. The
        /// lower cutoff is the caller's cutoffFrequency, and the upper cutoff is 0.
        /// </summary>
        public virtual void SetMeasurementCh2(MeasurementVibDyn measurementVibDyn, double damping, float cutoffFrequency, float factorVoltToSi) {
        
            measurementVibDyn.Integration = 0;

            // Damping is scaled by 1000 and converted with Convert.ToInt16, which rounds to the
            // nearest integer (ties to even). For example, 0.707 becomes 707. Values whose product
            // falls outside -32768 to 32767 (roughly beyond plus or minus 32.77) throw
            // OverflowException.
            FilterHelper.SetFilter(measurementVibDyn.Bandwidthsettings,
                FilterType.BUTT_HIGHPASS,
                order: 2,
                ripple: 0,
                damping: Convert.ToInt16((damping*1000)),
                cutofffrequencylow: cutoffFrequency,
                cutofffrequencyhigh: 0
                );

            measurementVibDyn.Referencevalue = 0;
            measurementVibDyn.Sensitivityfactorvolttosi = factorVoltToSi;
            for (int i = 0; i < measurementVibDyn.Orderanalysis.Count(); i++) {
                measurementVibDyn.Orderanalysis[i] = new OrderAnalysis() {
                    Ordernumber = 0,
                    Refvaluepeak = 0,
                    Refvaluephase = 0
                };
            }
        }

        /// <summary>
        /// The damping and cutoffFrequency arguments must equal those given to SetMeasurementCh2.
        /// Otherwise the filter check sees different expected values.
        /// </summary>
        public virtual void CheckMeasurementCh2(MeasurementVibDyn measurementVibDyn, double damping, float cutoffFrequency, float factorVoltToSi) {
            if (ProfileHelper.checkInactive()) return;
            if (measurementVibDyn.Integration != 0) throw new ProfileConstandException("MeasurementVibDyn.Integration", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\AcquisitionSetting\\AbsoluteShaftVibrationAcq.cs", "CheckMeasurementCh2", 90);
            // The damping passes through the same times-1000 Int16 conversion as in the Set
            // method. Two damping inputs that round to the same integer are therefore treated as
            // equal.
            FilterHelper.CheckFilter(measurementVibDyn.Bandwidthsettings,
                FilterType.BUTT_HIGHPASS,
                order: 2,
                ripple: 0,
                damping: Convert.ToInt16((damping*1000)),
                cutofffrequencylow: cutoffFrequency,
                cutofffrequencyhigh: 0
                );

            if (measurementVibDyn.Referencevalue != 0) throw new ProfileConstandException("MeasurementVibDyn.Referencevalue", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\AcquisitionSetting\\AbsoluteShaftVibrationAcq.cs", "CheckMeasurementCh2", 93);
            // Like channel 1, this compares floats exactly and leaves Orderanalysis unchecked.
            if (measurementVibDyn.Sensitivityfactorvolttosi != factorVoltToSi) throw new ProfileConstandException("MeasurementVibDyn.Sensitivityfactorvolttosi", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\AcquisitionSetting\\AbsoluteShaftVibrationAcq.cs", "CheckMeasurementCh2", 94);
        }

    }
}
