/*
 * Supplies the low-frequency variant of a vibration measurement for one channel. It reports itself
 * as low-frequency, picks the acquisition setting that matches an evaluation, builds the analysis
 * view model with a fixed set of analyses, and offers the time windows allowed for the currently
 * selected evaluation. The evaluation fields it compares against are inherited from the base
 * class, which also calls these overrides. Each time-window list is built on its first request and
 * then reused for the life of the instance.
 */
namespace DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibrationLF
{
	using System.Collections.Generic;

    using WendyBaseInterface.WendyProfil;
    using WendyBaseInterface.WendyProfile;

    using global::DixonProfileModule.Common;
    using global::DixonProfileModule.Interfaces;
    using global::DixonProfileModule.ProfileDixon.AcquisitionSetting;

	public class AbsoluteBearingVibrationLFMeasurementViewModel : DixonAbstractVibrationMeasurementViewModel
    {
        public AbsoluteBearingVibrationLFMeasurementViewModel(AbstractSingleChannelPart parent,
            ISensorInputExt feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
        }

        /// <summary>
        /// Returns true unconditionally for this measurement type.
        /// </summary>
        public override bool IsLowFrequencyMeasurement
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Maps each group of three evaluations (0P, PP, RMS) to one acquisition setting and
        /// creates a new instance on every call. Voltage-input evaluations get the same
        /// acceleration setting as acceleration does. An evaluation outside the four groups yields
        /// null.
        /// </summary>
        protected override DixonAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            if (evaluation == _acceleration0P || evaluation == _accelerationPP || evaluation == _accelerationRMS)
            {
                return new AbsoluteBearingVibrationAccLFAcq();
            }
            if (evaluation == _velocity0P || evaluation == _velocityPP || evaluation == _velocityRMS)
            {
                return new AbsoluteBearingVibrationVelLFAcq();
            }
            if (evaluation == _displacement0P || evaluation == _displacementPP || evaluation == _displacementRMS)
            {
                return new AbsoluteBearingVibrationDispLFAcq();
            }
            if (evaluation == _voltageInput0P || evaluation == _voltageInputPP || evaluation == _voltageInputRMS)
            {
                return new AbsoluteBearingVibrationAccLFAcq();
            }

            return null;
        }

        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            // Limits the analyses to the five listed kinds and passes this measurement as the
            // owner.
            return new DixonAnalysisViewModel(channelNumber, feeder, false, this,
                 new AnalysisEnum[] { AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis, AnalysisEnum.PeakVueAnalysis, AnalysisEnum.NotFirstOrderAnalysis });
        }

        /// <summary>
        /// Lazily filled caches, one per time-window category. Each list is created once per
        /// instance, and the same object is returned on every later call.
        /// </summary>
        private IEnumerable<TimeWindow> _availableTimeWindowsCategory1 = null;
        private IEnumerable<TimeWindow> _availableTimeWindowsCategory2 = null;
        private IEnumerable<TimeWindow> _availableTimeWindowsCategory3 = null;

        protected override IEnumerable<TimeWindow> GetAvailableTimeWindows()
        {
            // category 1
            if (SelectedEvaluation == _acceleration0P || SelectedEvaluation == _accelerationPP || SelectedEvaluation == _accelerationRMS ||
                SelectedEvaluation == _voltageInput0P || SelectedEvaluation == _voltageInputPP || SelectedEvaluation == _voltageInputRMS)
            {
                // Acceleration and voltage-input evaluations share category 1, which holds six
                // windows from OneHundredMs up to FiveThousandMs.
                if (_availableTimeWindowsCategory1 == null)
                {
                    _availableTimeWindowsCategory1 = new List<TimeWindow>() 
                    {
                            TimeWindowImplHelper.OneHundredMs, TimeWindowImplHelper.TwoHundredMs, TimeWindowImplHelper.FiveHundredMs, 
                            TimeWindowImplHelper.OneThousandMs, TimeWindowImplHelper.TwoThousandMs, TimeWindowImplHelper.FiveThousandMs
                    };
                }

                return _availableTimeWindowsCategory1;
            }

            if (SelectedEvaluation == _velocity0P || SelectedEvaluation == _velocityPP || SelectedEvaluation == _velocityRMS)
            {
                // Velocity has the same six windows as category 1 plus a seventh, longest one,
                // TenThousandMs.
                if (_availableTimeWindowsCategory2 == null)
                {
                    _availableTimeWindowsCategory2 = new List<TimeWindow>() 
                    {
                            TimeWindowImplHelper.OneHundredMs, TimeWindowImplHelper.TwoHundredMs, TimeWindowImplHelper.FiveHundredMs,
                            TimeWindowImplHelper.OneThousandMs, TimeWindowImplHelper.TwoThousandMs, TimeWindowImplHelper.FiveThousandMs, TimeWindowImplHelper.TenThousandMs
                    };
                }

                return _availableTimeWindowsCategory2;
            }

            if (SelectedEvaluation == _displacement0P || SelectedEvaluation == _displacementPP || SelectedEvaluation == _displacementRMS)
            {
                // Displacement keeps the first five windows of category 1 but ends with
                // FiveThousandFourHundredSixtyOneMs instead of FiveThousandMs.
                if (_availableTimeWindowsCategory3 == null)
                {
                    _availableTimeWindowsCategory3 = new List<TimeWindow>() 
                    {
                            TimeWindowImplHelper.OneHundredMs, TimeWindowImplHelper.TwoHundredMs, TimeWindowImplHelper.FiveHundredMs,
                            TimeWindowImplHelper.OneThousandMs, TimeWindowImplHelper.TwoThousandMs, TimeWindowImplHelper.FiveThousandFourHundredSixtyOneMs
                    };
                }

                return _availableTimeWindowsCategory3;
            }

            // A selected evaluation outside the three categories throws here rather than getting
            // an empty sequence, unlike GetAcquisitionSetting, which returns null for an unknown
            // evaluation.
            throw new System.NotImplementedException("No TimeWindow defined for this evaluation");
        }
    }
}
