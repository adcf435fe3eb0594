/*
 * Defines the low-frequency variant of the absolute bearing vibration measurement. It fixes a 120
 * nominal speed and a 2 to 118 run-up/down speed window. It picks a matching acquisition setting
 * for each acceleration, velocity and displacement evaluation. It also offers band,
 * energy-in-band, order and PeakVue analyses.
 */
using CommonProfileModule.Profile.AcquisitionSetting;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.Dual.AbsoluteBearingVibration
{
	public class AbsoluteBearingVibrationLFMeasurementViewModel : WendyAbstractVibrationMeasurementViewModel
	{
		public AbsoluteBearingVibrationLFMeasurementViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPart parent, ISensorInput feeder, byte channelNo)
			: base(parent, feeder, channelNo)
		{
			// These defaults are applied after the base constructor has run, so they override
			// whatever the base set.
			NominalSpeed = 120.0;
			ResetCustomSetting("^Measurement$");
			RunUpDown.SpeedLimitMin = 2;
			RunUpDown.SpeedLimitMax = 118;
		}

		protected override AbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
		{
			// Each quantity maps to one acquisition type, whichever of its 0-peak, peak-peak or
			// RMS evaluations is chosen.
			if (evaluation == _acceleration0P || evaluation == _accelerationPP || evaluation == _accelerationRMS)
			{
				return new AbsoluteBearingVibrationAccLFAcq();
			}
			if (evaluation == _velocity0P || evaluation == _velocityPP || evaluation == _velocityRMS)
			{
				return new AbsoluteBearingVibrationVelLFAcq();
			}
			if (evaluation == _displacement0P || evaluation == _displacementPP || evaluation == _displacementRMS)
			{
				return new AbsoluteBearingVibrationDispLFAcq();
			}
			// Any other evaluation, including null, gets no acquisition setting.
			return null;
		}

		protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
		{
			return new WendyAnalysisViewModel(channelNumber, feeder, new AnalysisEnum[4]
			{
				AnalysisEnum.BandAnalysis,
				AnalysisEnum.EnergyInBandAnalysis,
				AnalysisEnum.OrderAnalysis,
				AnalysisEnum.PeakVueAnalysis
			});
		}
	}
}
