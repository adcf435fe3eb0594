/*
 * Supplies the absolute bearing vibration specifics of a Dixon vibration measurement: the analyses
 * it offers, the acquisition setting for each evaluation, and the time windows a user may pick.
 * Twelve evaluations fall into four groups (acceleration, velocity, displacement, voltage input,
 * each as 0-P, P-P and RMS). Both lookups compare the selected evaluation against evaluation
 * fields inherited from the base class.
 */
using CommonDeviceInterface.Profile;
using CommonUIInterface.Wizard;
using DixonProfileModule.Common;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using System;
using System.Collections.Generic;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibration
{
    public class AbsoluteBearingVibrationMeasurementViewModel : DixonAbstractVibrationMeasurementViewModel
    {
        public AbsoluteBearingVibrationMeasurementViewModel(AbstractSingleChannelPart parent, Interfaces.ISensorInputExt feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
        }

        /// <summary>
        /// Enables band, energy-in-band, order, PeakVue and not-first-order analyses for this
        /// channel.
        /// </summary>
        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber) => new DixonAnalysisViewModel(channelNumber, feeder, false, this, new[] { AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis, AnalysisEnum.PeakVueAnalysis, AnalysisEnum.NotFirstOrderAnalysis });

        /// <summary>
        /// Returns a new setting object on every call, so no instance is shared between calls; null
        /// comes back when the evaluation matches none of the twelve.
        /// </summary>
        protected override DixonAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {

            //Different acq settings for each of the evaluations. (_acceleration0P and  _voltageInput0P will both be 
            //AbsBearVibAccAcq, but this won't hurt because of their similarity)

            if (evaluation == _acceleration0P || evaluation == _accelerationPP || evaluation == _accelerationRMS) return new AbsoluteBearingVibrationAccAcq();
            if (evaluation == _velocity0P || evaluation == _velocityPP || evaluation == _velocityRMS) return new AbsoluteBearingVibrationVelAcq();
            if (evaluation == _displacement0P || evaluation == _displacementPP || evaluation == _displacementRMS) return new AbsoluteBearingVibrationDispAcq();
            if (evaluation == _voltageInput0P || evaluation == _voltageInputPP || evaluation == _voltageInputRMS) return new AbsoluteBearingVibrationAccAcq();
            return null; //If no evaluation selected.
        }


        /// <summary>
        /// Lazily filled caches for the two window lists; each stays null until its group is first
        /// selected, then is reused by this instance.
        /// </summary>
        private IEnumerable<TimeWindow> _availableTimeWindowsCategory1;
        private IEnumerable<TimeWindow> _availableTimeWindowsCategory2;

        protected override IEnumerable<TimeWindow> GetAvailableTimeWindows()
        {
            if (SelectedEvaluation == _acceleration0P
                || SelectedEvaluation == _accelerationPP
                || SelectedEvaluation == _accelerationRMS
                || SelectedEvaluation == _voltageInput0P
                || SelectedEvaluation == _voltageInputPP
                || SelectedEvaluation == _voltageInputRMS)
            {
                // Acceleration and voltage input evaluations offer 100, 200, 500 and 1000 ms
                // windows, built on the first request.
                if (_availableTimeWindowsCategory1 == null)
                {
                    _availableTimeWindowsCategory1 = new List<TimeWindow>
                    {
                        TimeWindowImplHelper.OneHundredMs,
                        TimeWindowImplHelper.TwoHundredMs,
                        TimeWindowImplHelper.FiveHundredMs,
                        TimeWindowImplHelper.OneThousandMs
                    };
                }
                return _availableTimeWindowsCategory1;
            }


            if (SelectedEvaluation == _displacement0P
                || SelectedEvaluation == _displacementPP
                || SelectedEvaluation == _displacementRMS
                || SelectedEvaluation == _velocity0P
                || SelectedEvaluation == _velocityPP
                || SelectedEvaluation == _velocityRMS)
            {
                // Displacement and velocity evaluations also allow 2000 ms, giving five windows in
                // total.
                if (_availableTimeWindowsCategory2 == null)
                {
                    _availableTimeWindowsCategory2 = new List<TimeWindow>
                    {
                        TimeWindowImplHelper.OneHundredMs,
                        TimeWindowImplHelper.TwoHundredMs,
                        TimeWindowImplHelper.FiveHundredMs,
                        TimeWindowImplHelper.OneThousandMs,
                        TimeWindowImplHelper.TwoThousandMs,
                    };
                }
                return _availableTimeWindowsCategory2;
            }

            // An evaluation outside both groups raises an exception rather than getting an empty
            // list.
            throw new NotImplementedException("No TimeWindow defined for this evaluation");
        }
    }
}
