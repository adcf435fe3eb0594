/*
 * Low-frequency variant of the relative shaft vibration measurement, with a fixed nominal speed,
 * fixed run-up/down speed limits, its own acquisition setting, and band, energy-in-band and order
 * analysis.
 */
using CommonProfileModule.Profile.AcquisitionSetting;
using Prism.Commands;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.Dual.RelativShaftVibrationLF
{
    public class RelativShaftVibrationLFMeasurementViewModel : WendyAbstractVibrationMeasurementViewModel
    {
        public RelativShaftVibrationLFMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInput feeder, byte channelNo) : base(parent,feeder,channelNo)
        {
            NominalSpeed = 120;

            // Runs after NominalSpeed is set, so the reset sees the 120 value.
            ResetCustomSetting("^Measurement$");

            // Set last, so 2 and 118 are the limits in effect when construction ends, whatever the
            // reset changed; both lie below the nominal 120.
            RunUpDown.SpeedLimitMin = 2;
            RunUpDown.SpeedLimitMax = 118;
        }

        /// <summary>
        /// The same LF acquisition setting is used for every evaluation.
        /// </summary>
        protected override AbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            return new RelativeShaftVibrationLFAcq();
        }
       protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            return new WendyAnalysisViewModel(channelNumber, feeder,
                new AnalysisEnum[] { AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis,AnalysisEnum.OrderAnalysis }
                );
        }
    }
}
