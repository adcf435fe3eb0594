/*
 * Supplies the relative shaft vibration measurement with its acquisition setting and its analysis
 * options.
 */
using CommonProfileModule.Profile.AcquisitionSetting;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.Dual.RelativShaftVibration
{
    public class RelativShaftVibrationMeasurementViewModel : WendyAbstractVibrationMeasurementViewModel
    {
        public RelativShaftVibrationMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInput feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
        }

        /// <summary>
        /// Ignores the evaluation, so every evaluation gets a new RelativeShaftVibrationAcq.
        /// </summary>
        protected override AbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            return new RelativeShaftVibrationAcq();
        }

        /// <summary>
        /// Offers band, energy-in-band and order analysis for this channel.
        /// </summary>
        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            return new WendyAnalysisViewModel(channelNumber, feeder,
                new AnalysisEnum[] { AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis,AnalysisEnum.OrderAnalysis }
                );
        }
    }
}
