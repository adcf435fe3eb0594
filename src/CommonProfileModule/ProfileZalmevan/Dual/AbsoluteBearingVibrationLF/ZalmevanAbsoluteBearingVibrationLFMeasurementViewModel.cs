/*
 * Chooses the low-frequency absolute bearing vibration acquisition setting for an evaluation and
 * names the analyses offered for the channel. The constructor only forwards to the base class,
 * which supplies the evaluation fields that the lookup compares against.
 */
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan.AcquisitionSetting;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;

namespace CommonProfileModule.ProfileZalmevan.Dual.AbsoluteBearingVibrationLF
{
    public class ZalmevanAbsoluteBearingVibrationLFMeasurementViewModel : ZalmevanAbstractVibrationMeasurementViewModel
    {
        #region Initialization
        public ZalmevanAbsoluteBearingVibrationLFMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInput feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
        }

        /// <summary>
        /// The acquisition setting follows the quantity: acceleration, velocity or displacement.
        /// Any other evaluation returns null.
        /// </summary>
        protected override ZalmevanAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            // The == test compares against the nine inherited evaluation fields, three per
            // quantity; any other evaluation falls through every branch.
            if (evaluation == _acceleration0P || evaluation == _accelerationPP || evaluation == _accelerationRMS)
            {
                // A new setting object is created on each call, so no two callers share one.
                return new AbsoluteBearingVibrationAccLFAcq();
            }

            // For example, _velocityRMS fails the first test, matches here and gets a velocity
            // setting.
            if (evaluation == _velocity0P || evaluation == _velocityPP || evaluation == _velocityRMS)
            {
                return new AbsoluteBearingVibrationVelLFAcq();
            }

            if (evaluation == _displacement0P || evaluation == _displacementPP || evaluation == _displacementRMS)
            {
                return new AbsoluteBearingVibrationDispLFAcq();
            }

            // Null means no low-frequency setting fits this evaluation.
            return null;


        }
       

        /// <summary>
        /// A new analysis view model is created on each call for the given channel and sensor
        /// input.
        /// </summary>
        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            // Offers band, energy-in-band, order and PeakVue analysis.
            return new ZalmevanAnalysisViewModel(channelNumber, feeder, AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis, AnalysisEnum.PeakVueAnalysis);
        }
        #endregion
    }
}
