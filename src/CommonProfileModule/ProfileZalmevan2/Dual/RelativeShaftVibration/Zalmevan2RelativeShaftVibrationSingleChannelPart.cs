/*
 * Single-channel profile part for relative shaft vibration on a Zalmevan2 monitor. The constructor
 * runs InitSubviewmodels with the digital-in feeder, and the overrides supply what the base class
 * builds from: the stored part name and version, an eddy-current sensor input preset from the
 * component database, the matching measurement view model with this part as its parent, and the
 * setup wizard page.
 */
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonUIInterface.Wizard;
using Prism.Events;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibration
{
   public class Zalmevan2RelativeShaftVibrationSingleChannelPart : AbstractVibrationOpModeSingleChannelPart
   {
      #region PROFILE_STRINGS
      /// <summary>
      /// The factory derives its remoting name by replacing "RelativShaft" with "RelativeShaft" in
      /// this value, so the stored spelling must keep that substring.
      /// </summary>
      public const string PROFILE_PART_NAME = "Zalmevan2RelativShaftVibration";
      public const string PROFILE_PART_VERSION = "0.0";
      #endregion
      public Zalmevan2RelativeShaftVibrationSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI) : base(channelNo, _feederDI)
      {
         InitSubviewmodels(_feederDI);
      }

      protected override string ProfilePartName
      {
         get
         {
            return PROFILE_PART_NAME;
         }
      }

      protected override string ProfilePartVersion
      {
         get
         {
            return PROFILE_PART_VERSION;
         }
      }

      protected override SensorInputViewModel CreateSensorInput()
      {
         // The byte channel number serves both as index and as ChannelEnum value, and the filter
         // admits only AbstractEddyCurrentSensor components.
         var viewModel = new SensorInputViewModel((int)ChannelNo, (ChannelEnum)ChannelNo, sensorFilter: x => { return (x is AbstractEddyCurrentSensor); });

         // Without a component database the input starts with no preselection and SetOriginals is
         // skipped.
         if (this._componentDatabase != null)
         {
            viewModel.SelectedSensor = this._componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic; // ModulinodRelativShaftVibration-Channels need a dynamic sensor to have valid calibration
            viewModel.SelectedConverter = this._componentDatabase.DefaultComponent.DefaultConverter;
            viewModel.SelectedExProtection = this._componentDatabase.DefaultComponent.DefaultExProtection;
            // Runs after all three defaults are assigned, so it sees the preset values.
            viewModel.SetOriginals();
         }

         return viewModel;
      }

      protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInput sensorInput)
      {
         return new Zalmevan2RelativeShaftVibrationMeasurementViewModel(this, sensorInput, this.ChannelNo);
      }

      protected override IWizardSubPage CreateSetupSubPage()
      {
         return new Zalmevan2RelativeShaftVibrationSingleChannelSetupViewModel(this);
      }

      

      /// <summary>
      /// Same resource key the factory uses as its display name.
      /// </summary>
      public override string MeasurementKey
      {
         get { return "lblRelativShaftVibration"; }
      }
   }
}
