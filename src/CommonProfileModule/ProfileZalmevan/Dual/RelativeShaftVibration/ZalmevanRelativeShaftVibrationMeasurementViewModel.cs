/*
 * Measurement view model for relative shaft vibration on Zalmevan devices, layered on the shared
 * Zalmevan vibration measurement base. It supplies the acquisition setting and an analysis view
 * model that offers band, energy-in-band and order analysis.
 */
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan.AcquisitionSetting;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan.Dual.RelativeShaftVibration
{
    /// <summary>
    /// This class implementes the Measurementviewmodel for the Relative-Shaft-Vibration
    /// Profile
    /// </summary>
    public class ZalmevanRelativeShaftVibrationMeasurementViewModel : ZalmevanAbstractVibrationMeasurementViewModel
    {
        public ZalmevanRelativeShaftVibrationMeasurementViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPart parent,
            WendyBaseInterface.WendyProfile.ISensorInput feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
        }

        protected override ZalmevanAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            // The evaluation argument is ignored: every evaluation gets a new
            // RelativeShaftVibrationAcq, one per call.
            return new RelativeShaftVibrationAcq();
        }

        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            // The array fixes which analyses this channel offers; the LF variant passes the same
            // three.
            return new ZalmevanAnalysisViewModel(channelNumber, feeder, new AnalysisEnum[] { AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis });
        }

    }
}
