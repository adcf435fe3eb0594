/*
 * Sets up the measurement for absolute bearing vibration on one channel by filling in two hooks of
 * the shared vibration measurement base. One hook picks an acquisition setting class from the
 * selected evaluation. The other fixes which analyses the channel offers.
 */
using DravaRia;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.ProfileZalmevan.AcquisitionSetting;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan2.Dual.AbsoluteBearingVibration
{
    public class Zalmevan2AbsoluteBearingVibrationMeasurementViewModel : ProfileZalmevan.Dual.ZalmevanAbstractVibrationMeasurementViewModel
    {
        public Zalmevan2AbsoluteBearingVibrationMeasurementViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPart parent, ISensorInput feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
        }

        /// <summary>
        /// Offers band, energy-in-band, order and PeakVue analyses. Their order in the array is the
        /// order passed to the analysis view model.
        /// </summary>
        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            return new ZalmevanAnalysisViewModel(channelNumber, feeder, new[] {
                AnalysisEnum.BandAnalysis,
                AnalysisEnum.EnergyInBandAnalysis,
                AnalysisEnum.OrderAnalysis,
                AnalysisEnum.PeakVueAnalysis
            });
        }

        /// <summary>
        /// Matches by reference against the nine inherited evaluation fields, so only those
        /// instances are recognised. For example, selecting the velocity RMS evaluation yields a
        /// velocity acquisition setting.
        /// </summary>
        protected override ZalmevanAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            if (evaluation == _acceleration0P || evaluation == _accelerationPP || evaluation == _accelerationRMS)
                return new AbsoluteBearingVibrationAccAcq();
            else if (evaluation == _velocity0P || evaluation == _velocityPP || evaluation == _velocityRMS)
                return new AbsoluteBearingVibrationVelAcq();
            else if (evaluation == _displacement0P || evaluation == _displacementPP || evaluation == _displacementRMS)
                return new AbsoluteBearingVibrationDispAcq();

            // Any other evaluation, including null, gets no acquisition setting.
            return null;
        }
    }
}
