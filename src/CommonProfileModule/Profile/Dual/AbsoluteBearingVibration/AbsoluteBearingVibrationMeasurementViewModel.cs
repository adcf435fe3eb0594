using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile.AcquisitionSetting;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.I18n;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.Dual.AbsoluteBearingVibration {
    /// <summary>
    /// Measurement view model for the standard variant. It maps each evaluation to an acquisition
    /// setting and defines the available analyses.
    /// </summary>
    public class AbsoluteBearingVibrationMeasurementViewModel : WendyAbstractVibrationMeasurementViewModel {
        #region Konstructor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="feeder"></param>
        public AbsoluteBearingVibrationMeasurementViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPart parent, ISensorInput feeder, byte channelNo)
            : base(parent, feeder, channelNo) { }
        #endregion

        #region Methods
        /// <summary>
        /// Gets the corresponding acquisition setting for an evaluation.
        /// </summary>
        /// <param name="evaluation"></param>
        /// <returns></returns>
        protected override AbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation) {
            //For all acceleration evaluations return the acceleration acquisition setting.
            if (evaluation == _acceleration0P || evaluation == _accelerationPP || evaluation == _accelerationRMS)
                return new AbsoluteBearingVibrationAccAcq();
            //For all velocity evaluations return the velocity acquisition setting.
            else if (evaluation == _velocity0P || evaluation == _velocityPP || evaluation == _velocityRMS)
                return new AbsoluteBearingVibrationVelAcq();
            //For all displacement evaluations return the displacement acquisition setting.
            else if (evaluation == _displacement0P || evaluation == _displacementPP || evaluation == _displacementRMS)
                return new AbsoluteBearingVibrationDispAcq();
            // Returned for any evaluation outside the nine handled above. A new setting instance
            // is created on every call.
            return null;
        }
        #endregion

        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber) {
            // Offers band, energy in band, order and PeakVue analyses for the channel.
            return new WendyAnalysisViewModel(channelNumber, feeder, AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis, AnalysisEnum.PeakVueAnalysis);
        }
    }
}
