/*
 * Defines the channel part for low-frequency relative shaft vibration. It supplies the stored
 * profile name and version, an eddy-current-only sensor input preset from the component database
 * defaults, an LF measurement view model and its own setup page. It keeps the "Relativ" spelling
 * used in stored profiles.
 */
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonUIInterface.Wizard;
using Prism.Events;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan2.Dual.RelativeShaftVibrationLF
{
   /// <summary>
   /// Low-frequency relative shaft vibration channel part.
   /// </summary>
   public class Zalmevan2RelativeShaftVibrationLFSingleChannelPart : AbstractVibrationOpModeSingleChannelPart
   {
      #region PROFILE_STRINGS
      /// <summary>
      /// Stored in profiles; changing it breaks loading of previously saved LF channels.
      /// </summary>
      public const string PROFILE_PART_NAME = "Zalmevan2RelativShaftVibrationLF";
      /// <summary>
      /// The factory passes this version, together with the part name, to its base to identify this
      /// part.
      /// </summary>
      public const string PROFILE_PART_VERSION = "0.0";
      #endregion
      public Zalmevan2RelativeShaftVibrationLFSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI) : base(channelNo, _feederDI)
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
         // The filter admits only eddy-current sensors; the channel number is cast straight to
         // ChannelEnum, so its values must match the channel numbers.
         var viewModel = new SensorInputViewModel((int)ChannelNo, (ChannelEnum)ChannelNo, sensorFilter: x => { return (x is AbstractEddyCurrentSensor); });

         // Without a component database, the sensor input is returned with no preselected sensor,
         // converter or Ex protection.
         if (this._componentDatabase != null)
         {
            // Uses the dynamic sensor default, like the non-LF relative vibration part.
            viewModel.SelectedSensor = this._componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic; // ModulinodRelativShaftVibration-Channels need a dynamic sensor to have valid calibration
            viewModel.SelectedConverter = this._componentDatabase.DefaultComponent.DefaultConverter;
            viewModel.SelectedExProtection = this._componentDatabase.DefaultComponent.DefaultExProtection;
            // Records the preselected defaults as the original values, so they don't count as user
            // changes.
            viewModel.SetOriginals();
         }

         return viewModel;
      }

      protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInput sensorInput)
      {
         // The LF measurement sets its nominal speed to 120 and its run-up/down limits to 2..118.
         return new Zalmevan2RelativeShaftVibrationLFMeasurementViewModel(this, sensorInput, this.ChannelNo);
      }

      protected override IWizardSubPage CreateSetupSubPage()
      {
         return new Zalmevan2RelativeShaftVibrationLFSingleChannelSetupViewModel(this);
      }

      public override string MeasurementKey
      {
         // Same resource key the factory uses as its display name.
         get { return "lblRelativShaftVibrationLF"; }
      }
   }
}
