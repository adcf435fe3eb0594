/*
 * Configures the measurement of one absolute bearing vibration channel on top of
 * ZalmevanAbstractVibrationMeasurementViewModel. It builds the channel's analysis view model and
 * maps each selected evaluation to a fresh acquisition setting object. The nine acceleration,
 * velocity and displacement evaluations share three settings, one per quantity.
 */
namespace CommonProfileModule.ProfileZalmevan.Dual.AbsoluteBearingVibration
{
    using global::CommonProfileModule.ProfileZalmevan.AcquisitionSetting;
    using global::CommonProfileModule.Profile;

    using WendyBaseInterface.WendyProfil;
    using WendyBaseInterface.WendyProfile;

    /// <summary>
    /// ViewModel for the single channel part
    /// </summary>
    public class ZalmevanAbsoluteBearingVibrationMeasurementViewModel : ZalmevanAbstractVibrationMeasurementViewModel
    {
        #region constructor

        public ZalmevanAbsoluteBearingVibrationMeasurementViewModel(AbstractSingleChannelPart parent,
            ISensorInput feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
        }

        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            // Offers band, energy-in-band, order and PeakVue analysis for the given channel number
            // and sensor input.
            return new ZalmevanAnalysisViewModel(channelNumber, feeder, AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis, AnalysisEnum.PeakVueAnalysis);
        }

        protected override ZalmevanAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            // The 0P, PP and RMS forms of one quantity get the same setting type, and a new
            // instance is created on every call.
            if (evaluation == _acceleration0P || evaluation == _accelerationPP || evaluation == _accelerationRMS)
            {
                return new AbsoluteBearingVibrationAccAcq();
            }
            if (evaluation == _velocity0P || evaluation == _velocityPP || evaluation == _velocityRMS)
            {
                return new AbsoluteBearingVibrationVelAcq();
            }
            if (evaluation == _displacement0P || evaluation == _displacementPP || evaluation == _displacementRMS)
            {
                return new AbsoluteBearingVibrationDispAcq();
            }
            // Any evaluation outside these nine yields null, so callers have to handle that
            // result.
            return null;
        }

        #endregion 
    }
}
