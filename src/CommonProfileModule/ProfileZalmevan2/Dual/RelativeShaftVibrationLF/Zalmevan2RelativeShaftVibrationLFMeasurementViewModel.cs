/*
 * Low-frequency relative shaft vibration measurement. It supplies a RelativeShaftVibrationLFAcq
 * setting and a band, energy-in-band and order analysis view model. After the base constructor has
 * run, it fixes the nominal speed at 120 and the run-up/run-down speed limits at 2 to 118.
 */
using CommonDeviceInterface;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.ProfileZalmevan.AcquisitionSetting;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibrationLF
{
   public class Zalmevan2RelativeShaftVibrationLFMeasurementViewModel : ProfileZalmevan.Dual.ZalmevanAbstractVibrationMeasurementViewModel
   {
      public Zalmevan2RelativeShaftVibrationLFMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInput feeder, byte channelNo)
         : base(parent, feeder, channelNo)
      {
         this.NominalSpeed = 120;

         // The anchored pattern ^Measurement$ matches only a setting named exactly Measurement.
         this.ResetCustomSetting("^Measurement$");
         // The limits keep a margin of 2 inside 0 to 120: 2 above zero, and 120 - 2 = 118 below
         // the nominal speed.
         this.RunUpDown.SpeedLimitMin = 2;
         this.RunUpDown.SpeedLimitMax = 118;
      }

      protected override ZalmevanAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
      {
         // The evaluation argument is ignored, and a new LF acquisition setting is returned per
         // call.
         return new RelativeShaftVibrationLFAcq();
      }

      protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
      {
         return new ZalmevanAnalysisViewModel(channelNumber, feeder, new AnalysisEnum[] { AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis });
      }
   }
}
