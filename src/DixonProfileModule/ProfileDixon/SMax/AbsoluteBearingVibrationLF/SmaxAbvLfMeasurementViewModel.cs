/*
 * Supplies the low-frequency variant of the combined SMax measurement: the acquisition setting for
 * each evaluation, the analysis view models of both channels, the measurement key and the time
 * windows offered per evaluation. The base constructor already calls GetAcquisitionSetting and
 * GetAvailableTimeWindows through its SelectedEvaluation setter, so both overrides run before this
 * constructor body and rely only on fields that are filled lazily. The constructor then lowers the
 * nominal speed and, through the base reset, derives the speed defaults, the cutoffs and the time
 * window again.
 */
using CommonDeviceInterface.Profile;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using System.Collections.Generic;
using WendyBaseInterface.WendyProfile;

namespace DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF
{
    /// <summary>
    /// The resource set named here is also the one the profile factory reads its evaluation labels
    /// from.
    /// </summary>
    [CommonDAVFramework.Attributes.I18NAttribute("TorvoZo")]
    public class SmaxAbvLfMeasurementViewModel : AbstractSMaxMeasurementViewModel, WendyBaseInterface.WendyProfile.IResetCustomSetting
    {
        /// <summary>
        /// The 120 nominal speed must be set before ResetCustomSetting runs. The run-up/down limits
        /// of 2 to 118 are set afterwards and stay 2 below nominal and 2 above zero.
        /// </summary>
        public SmaxAbvLfMeasurementViewModel(Interfaces.ISensorInputExt feeder1, Interfaces.ISensorInputExt feeder2)
           : base(feeder1, feeder2)
        {
            // NominalSpeed replaces the base default of 3000 before the reset, because every speed
            // default is a fraction of it. With 120, SubSpeed becomes (int)10.0000000008 = 10,
            // SpeedTolerance (int)2.0000000004 = 2 and OverSpeed (int)140.0000000004 = 140.
            NominalSpeed = 120;
            // The base constructor already ran the same reset with 3000. This second run also
            // reassigns the cutoffs from the current limits and selects the largest time window. A
            // group name other than exactly this pattern resets nothing.
            ResetCustomSetting(@"^Measurement$");
            RunUpDownViewModel.SpeedLimitMin = 2; RunUpDownViewModel.SpeedLimitMax = 118;
        }

        /// <summary>
        /// Makes UpdateBandMinRangeFrequency in the base use a band minimum of 1 Hz instead of 25
        /// Hz while band integration is enabled.
        /// </summary>
        public override bool IsLowFrequencyMeasurement { get => true; }

        /// <summary>
        /// The voltage-input evaluations reuse the acceleration acquisition setting. An evaluation
        /// not listed here returns null.
        /// </summary>
        protected override DixonAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            // The evaluation fields are the instances created in the base InitEvaluations. Each
            // branch tests both the 0-P and the P-P instance of one quantity.
            if (evaluation == _acceleration0P || evaluation == _accelerationPP)
            {
                // Each call creates a new setting object, so no two calls return the same
                // instance.
                return new AbsoluteBearingVibrationAccLFAcq();
            }
            else if (evaluation == _velocity0P || evaluation == _velocityPP)
            {
                return new AbsoluteBearingVibrationVelLFAcq();
            }
            else if (evaluation == _displacement0P || evaluation == _displacementPP)
            {
                return new AbsoluteBearingVibrationDispLFAcq();
            }
            else if (evaluation == _voltageInput0P || evaluation == _voltageInputPP)
            {
                return new AbsoluteBearingVibrationAccLFAcq();
            }
            return null;
        }

        protected override DixonAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            // The base calls this once per feeder, with channel numbers 1 and 2, so both channels
            // offer band, energy-in-band, order and PeakVue analysis.
            return new DixonAnalysisViewModel(channelNumber, feeder, true, this, AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis, AnalysisEnum.PeakVueAnalysis);
        }

        /// <summary>
        /// The same key serves as Name and as MeasurementKey. The base registers the localized
        /// DisplayName and MeasurementDisplayName under it and passes it to the simulation
        /// metadata.
        /// </summary>
        public override string MeasurementKey { get { return "lblSMaxAbsoluteBearingVibrationLf"; } }

        public override string Name
        {
            get
            {
                return "lblSMaxAbsoluteBearingVibrationLf";
            }
        }

        /// <summary>
        /// Each list is built once on first use and then cached; evaluations in the same category
        /// share one list.
        /// </summary>
        private IEnumerable<TimeWindow> _availableTimeWindowsCategory1;
        private IEnumerable<TimeWindow> _availableTimeWindowsCategory2;
        private IEnumerable<TimeWindow> _availableTimeWindowsCategory3;

        /// <summary>
        /// Velocity is the only category that also offers 10 s. Displacement and voltage input end
        /// at 5461 ms rather than 5000 ms.
        /// </summary>
        protected override IEnumerable<TimeWindow> GetAvailableTimeWindows()
        {
            // The base GetDefaultTimeWindow picks the entry with the largest TimeInMs from the
            // list returned here, so each category's list also decides its default. A null
            // SelectedEvaluation, or one that no branch names, falls through to the exception at
            // the end.
            if (SelectedEvaluation == _acceleration0P || SelectedEvaluation == _accelerationPP)
            {
                if (_availableTimeWindowsCategory1 == null)
                    _availableTimeWindowsCategory1 = new List<TimeWindow>
                    {
                        TimeWindowImplHelper.OneHundredMs,
                        TimeWindowImplHelper.TwoHundredMs,
                        TimeWindowImplHelper.FiveHundredMs,
                        TimeWindowImplHelper.OneThousandMs,
                        TimeWindowImplHelper.TwoThousandMs,
                        TimeWindowImplHelper.FiveThousandMs,
                    };
                return _availableTimeWindowsCategory1;
            }
            else if (SelectedEvaluation == _velocity0P || SelectedEvaluation == _velocityPP)
            {
                if (_availableTimeWindowsCategory2 == null)
                    _availableTimeWindowsCategory2 = new List<TimeWindow>
                    {
                        TimeWindowImplHelper.OneHundredMs,
                        TimeWindowImplHelper.TwoHundredMs,
                        TimeWindowImplHelper.FiveHundredMs,
                        TimeWindowImplHelper.OneThousandMs,
                        TimeWindowImplHelper.TwoThousandMs,
                        TimeWindowImplHelper.FiveThousandMs,
                        TimeWindowImplHelper.TenThousandMs
                    };
                return _availableTimeWindowsCategory2;
            }
            else if (SelectedEvaluation == _displacement0P || SelectedEvaluation == _displacementPP || SelectedEvaluation == _voltageInput0P || SelectedEvaluation == _voltageInputPP)
            {
                if (_availableTimeWindowsCategory3 == null)
                    _availableTimeWindowsCategory3 = new List<TimeWindow>
                    {
                        TimeWindowImplHelper.OneHundredMs,
                        TimeWindowImplHelper.TwoHundredMs,
                        TimeWindowImplHelper.FiveHundredMs,
                        TimeWindowImplHelper.OneThousandMs,
                        TimeWindowImplHelper.TwoThousandMs,
                        TimeWindowImplHelper.FiveThousandFourHundredSixtyOneMs
                    };
                return _availableTimeWindowsCategory3;
            }
            else
                throw new System.NotImplementedException("No TimeWindow defined for this evaluation");
        }
    }
}
