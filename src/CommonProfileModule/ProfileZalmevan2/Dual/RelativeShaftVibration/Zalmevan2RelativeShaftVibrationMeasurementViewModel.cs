/*
 * Supplies the relative shaft vibration specifics to the shared Zalmevan vibration measurement
 * base: the acquisition setting it requests and the analysis view model it builds for the channel.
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

namespace CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibration
{
   public class Zalmevan2RelativeShaftVibrationMeasurementViewModel : ProfileZalmevan.Dual.ZalmevanAbstractVibrationMeasurementViewModel
   {
      public Zalmevan2RelativeShaftVibrationMeasurementViewModel(AbstractSingleChannelPart parent, ISensorInput feeder, byte channelNo)
         : base(parent, feeder, channelNo)
      {
      }

      /// <summary>
      /// The evaluation argument is not used, so every evaluation gets a new
      /// RelativeShaftVibrationAcq instance on each call.
      /// </summary>
      protected override ZalmevanAbstractVibDynAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation)
      {
         return new RelativeShaftVibrationAcq();
      }

      protected override AbstractAnalysisViewModel CreateAnalysisViewModel(ISensorInput feeder, int channelNumber)
      {         
         // Offers only band, energy-in-band and order analysis, listed in that order.
         return new ZalmevanAnalysisViewModel(channelNumber, feeder, new AnalysisEnum[] { AnalysisEnum.BandAnalysis, AnalysisEnum.EnergyInBandAnalysis, AnalysisEnum.OrderAnalysis });
      }
   }
}
