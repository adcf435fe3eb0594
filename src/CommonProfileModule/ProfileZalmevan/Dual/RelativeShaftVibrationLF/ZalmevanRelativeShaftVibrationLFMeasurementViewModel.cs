/*
 * Measurement view model for low-frequency relative shaft vibration, layered on the shared
 * Zalmevan vibration measurement base. After the base constructor runs, it applies fixed LF
 * defaults for nominal speed and run-up/down limits. It supplies its own acquisition setting and
 * the same three analyses as the standard variant.
 */
using CommonProfileModule.Profile;
using CommonProfileModule.ProfileZalmevan.AcquisitionSetting;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan.Dual.RelativeShaftVibrationLF
{
    /// <summary>
    /// This class implementes the Measurementviewmodel for the low-frequency Relative-Shaft-Vibration
    /// Profile
    /// </summary>
    public class ZalmevanRelativeShaftVibrationLFMeasurementViewModel : ZalmevanAbstractVibrationMeasurementViewModel
    {
        public ZalmevanRelativeShaftVibrationLFMeasurementViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPart parent,
                    WendyBaseInterface.WendyProfile.ISensorInput feeder, byte channelNo)
            : base(parent, feeder, channelNo)
        {
            // NominalSpeed is set before the reset and the run-up/down limits. The limits 2 and
            // 118 sit 2 above zero and 2 below this nominal value of 120.
            NominalSpeed = 120.0;
            // The pattern is anchored at both ends, so it matches only the exact name
            // "Measurement", not longer names that contain it.
            ResetCustomSetting(@"^Measurement$");
            RunUpDown.SpeedLimitMin = 2;
            RunUpDown.SpeedLimitMax = 118;
        }

        protected override ZalmevanAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
        {
            // Ignores the evaluation and returns a new RelativeShaftVibrationLFAcq on every call.
            return new RelativeShaftVibrationLFAcq();
        }

        protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
        {
            // Offers the same band, energy-in-band and order analyses as the standard relative
            // shaft vibration view model.
            return new ZalmevanAnalysisViewModel(channelNumber, feeder, new AnalysisEnum[] { AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis });
        }

    }

}
