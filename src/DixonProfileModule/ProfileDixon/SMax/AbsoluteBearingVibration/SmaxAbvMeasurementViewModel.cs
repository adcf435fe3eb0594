/*
 * Sets up an absolute bearing vibration measurement by overriding base-class members whose answers
 * depend on the evaluation. GetAcquisitionSetting maps each 0P/PP evaluation pair to an
 * acquisition setting. GetAvailableTimeWindows chooses which time windows can be offered for
 * SelectedEvaluation. CreateAnalysisViewModel builds a per-channel analysis view model limited to
 * four analysis kinds. Both evaluation-driven methods recognise the same eight evaluations, but
 * for any other evaluation one returns null and the other throws.
 */
using CommonDAVFramework.Attributes;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using System.Collections.Generic;
using WendyBaseInterface.WendyProfile;

namespace DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibration
{
    [I18N("DixonProfileModule")]
    public class SmaxAbvMeasurementViewModel : AbstractSMaxMeasurementViewModel, IResetCustomSetting
    {
        /// <summary>
        /// Fixed at false for every instance, whatever evaluation is selected.
        /// </summary>
        public override bool IsLowFrequencyMeasurement => false;

        /// <summary>
        /// Window list for the two acceleration evaluations, built on first request in
        /// GetAvailableTimeWindows and reused afterwards.
        /// </summary>
        private IEnumerable<TimeWindow> _availableTimeWindowsCategory1;

        /// <summary>
        /// Window list shared by the velocity, displacement and voltage input evaluations, built
        /// lazily like the acceleration list.
        /// </summary>
        private IEnumerable<TimeWindow> _availableTimeWindowsCategory2;

        public SmaxAbvMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2) : base(feeder1, feeder2)
        {
        }

        protected override DixonAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            if (evaluation == _acceleration0P || evaluation == _accelerationPP )
            {
                return new AbsoluteBearingVibrationAccAcq();
            }
            if (evaluation == _velocity0P || evaluation == _velocityPP)
            {
                return new AbsoluteBearingVibrationVelAcq();
            }
            if (evaluation == _displacement0P || evaluation == _displacementPP)
            {
                return new AbsoluteBearingVibrationDispAcq();
            }
            // Voltage input evaluations reuse the acceleration acquisition setting and have no
            // type of their own.
            if (evaluation == _voltageInput0P || evaluation == _voltageInputPP)
            {
                return new AbsoluteBearingVibrationAccAcq();
            }
            // An evaluation outside the eight handled above gets null here instead of an
            // exception.
            return null;
        }

        protected override DixonAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            // Every channel gets the same four analysis kinds; the true flag and this view model
            // are passed unchanged to the constructor.
            return new DixonAnalysisViewModel(channelNumber, feeder, true, this, new[]
            {
                AnalysisEnum.BandAnalysis,
                AnalysisEnum.EnergyInBandAnalysis,
                AnalysisEnum.OrderAnalysis,
                AnalysisEnum.PeakVueAnalysis
            });
        }

        /// <summary>
        /// The key and the display name are the same resource label string.
        /// </summary>
        public override string MeasurementKey => "lblSMaxAbsoluteBearingVibration";
        public override string Name => "lblSMaxAbsoluteBearingVibration";

        protected override IEnumerable<TimeWindow> GetAvailableTimeWindows()
        {
            if (SelectedEvaluation == _acceleration0P || SelectedEvaluation == _accelerationPP)
            {
                // Built only once, so selecting acceleration twice returns the same list instance.
                if (_availableTimeWindowsCategory1 == null)
                {
                    _availableTimeWindowsCategory1 = new List<TimeWindow>
                        {
                            TimeWindowImplHelper.OneHundredMs, TimeWindowImplHelper.TwoHundredMs,
                            TimeWindowImplHelper.FiveHundredMs,
                            TimeWindowImplHelper.OneThousandMs
                        };
                }

                return _availableTimeWindowsCategory1;
            }

            // These six evaluations share one list, which adds a 2000 ms window to the four
            // windows offered for acceleration.
            if (SelectedEvaluation == _velocity0P || SelectedEvaluation == _velocityPP ||
                SelectedEvaluation == _displacement0P || SelectedEvaluation == _displacementPP ||
                SelectedEvaluation == _voltageInput0P || SelectedEvaluation == _voltageInputPP)
            {
                if (_availableTimeWindowsCategory2 == null)
                {
                    _availableTimeWindowsCategory2 = new List<TimeWindow>
                        {
                            TimeWindowImplHelper.OneHundredMs, TimeWindowImplHelper.TwoHundredMs,
                            TimeWindowImplHelper.FiveHundredMs,
                            TimeWindowImplHelper.OneThousandMs,
                            TimeWindowImplHelper.TwoThousandMs
                        };
                }

                return _availableTimeWindowsCategory2;
            }

            // Reached for any evaluation outside the eight above, so callers get an exception
            // rather than an empty list.
            throw new System.NotImplementedException("No TimeWindow defined for this evaluation");
        }
    }
}
