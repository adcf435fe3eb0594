/*
 * Configures the measurement side of the low-frequency absolute bearing vibration channel. It
 * builds on the shared Zalmevan vibration measurement base, which calls back here to get an
 * acquisition setting per evaluation and to build the analysis view model. There are nine
 * evaluations, three for each quantity: acceleration, velocity and displacement.
 */
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.ProfileZalmevan.AcquisitionSetting;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan2.Dual.AbsoluteBearingVibrationLF
{
    public class Zalmevan2AbsoluteBearingVibrationLFMeasurementViewModel : ProfileZalmevan.Dual.ZalmevanAbstractVibrationMeasurementViewModel
    {
        public Zalmevan2AbsoluteBearingVibrationLFMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInput feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
        }

        /// <summary>
        /// Matches the evaluation by reference against the base's nine evaluation fields, so an
        /// equal but separate instance finds no match.
        /// </summary>
        protected override ZalmevanAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            if (evaluation == _acceleration0P || evaluation == _accelerationPP || evaluation == _accelerationRMS)
            {
                return new AbsoluteBearingVibrationAccLFAcq();
            }
            else if (evaluation == _velocity0P || evaluation == _velocityPP || evaluation == _velocityRMS)
            {
                return new AbsoluteBearingVibrationVelLFAcq();
            }
            else if (evaluation == _displacement0P || evaluation == _displacementPP || evaluation == _displacementRMS)
            {
                return new AbsoluteBearingVibrationDispLFAcq();
            }

            // Any evaluation outside the nine comes back as null.
            return null;
        }

        /// <summary>
        /// Lists the four analysis kinds this channel offers.
        /// </summary>
        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            return new ZalmevanAnalysisViewModel(channelNumber, feeder,
                    AnalysisEnum.BandAnalysis,
                    AnalysisEnum.EnergyInBandAnalysis,
                    AnalysisEnum.OrderAnalysis,
                    AnalysisEnum.PeakVueAnalysis);
        }
    }
}
