/*
 * Single-channel profile part for shaft bending on a Zalmevan2 monitor. Besides the overrides for
 * name, version, sensor input, measurement and setup page, it handles its own configuration I/O.
 * WriteToContainer and ReadFromContainer first write or check the part name and version in the
 * BasisInfo block. They then pass the container to the sensor input, measurement, digital output
 * and analog output, in that order. Setting Profile pushes the profile to the same four sub view
 * models, and config groups are collected from them.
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
using System;
using System.Collections.Generic;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan2.Dual.ShaftBending
{
   /// <summary>
   /// Channel part for shaft bending on a Zalmevan2 monitor, with an eddy-current sensor input,
   /// measurement, analog output and digital output.
   /// </summary>
   public class ShaftBendingSingleChannelPart : AbstractVibrationOpModeSingleChannelPart
   {
      #region PROFILE_STRINGS
      /// <summary>
      /// Written per channel into the BasisInfo block and compared on read; a stored value that
      /// differs makes ReadFromContainer throw.
      /// </summary>
      public const string PROFILE_PART_NAME = "Zalmevan2ShaftBending";
      public const string PROFILE_PART_VERSION = "0.0";
      #endregion

      /// <summary>
      /// Backing field for Profile; it holds the last value passed to the setter.
      /// </summary>
      private CommonDeviceInterface.Profile.AbstractConfigProfile _profile;
      public ShaftBendingSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI) : base(channelNo, _feederDI)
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
         // The channel number is used as index and as ChannelEnum value, and only
         // AbstractEddyCurrentSensor components pass the filter.
         var viewModel = new SensorInputViewModel((int)ChannelNo, (ChannelEnum)ChannelNo, sensorFilter: x => { return (x is AbstractEddyCurrentSensor); });

         if (this._componentDatabase != null)
         {
            // Preset with the static eddy-current sensor default, not the dynamic one that the
            // relative shaft vibration part uses.
            viewModel.SelectedSensor = this._componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic; // All static modulinode variants use the same static sensor (to write calibration)
            viewModel.SelectedConverter = this._componentDatabase.DefaultComponent.DefaultConverter;
            viewModel.SelectedExProtection = this._componentDatabase.DefaultComponent.DefaultExProtection;
            // Runs after all three defaults are assigned, so it sees the preset values.
            viewModel.SetOriginals();
         }

         return viewModel;
      }

      protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInput sensorInput)
      {
         return new ShaftBendingMeasurementViewModel(this, sensorInput, this.ChannelNo);
      }

      protected override IWizardSubPage CreateSetupSubPage()
      {
         return new ShaftBendingSingleChannelSetupViewModel(this);
      }

      /// <summary>
      /// Writes the name and version under this channel's paths, then sets the profile id element
      /// for channel 1 or 2 to 1. For any other channel number no id is set, but the name and
      /// version are still written.
      /// </summary>
      protected override void WritePartMetaDataToContainer(AtgContainer configContainer)
      {
         var blockAtgCommunication = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
         var nameAtgPath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(this.ChannelNo);
         var versionAtgPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(this.ChannelNo);
         blockAtgCommunication.SetValue(nameAtgPath, this.ProfilePartName);
         blockAtgCommunication.SetValue(versionAtgPath, this.ProfilePartVersion);
         // The meta data is changed in memory and stored again with SetStatusMetaData at the end.
         var metaData = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);

         if (this.ChannelNo == 1)
         {
            metaData.SetElement("Data.General.ProfileId1.C", (UInt16)1);
         }
         else if (this.ChannelNo == 2)
         {
            metaData.SetElement("Data.General.ProfileId2.C", (UInt16)1);
         }

         WendyProfileModule.ProfileHelper.SetStatusMetaData(configContainer, metaData);
      }



      /// <summary>
      /// Only validates and reads nothing into the part. The name is checked before the version,
      /// and a mismatch throws ProfileConstandException naming the field.
      /// </summary>
      protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
      {
         var blockAtgCommunication = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
         var nameAtgPath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(this.ChannelNo);
         var versionAtgPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(this.ChannelNo);

         if (blockAtgCommunication.GetValue<string>(nameAtgPath) != this.ProfilePartName)
         {
            throw new ProfileConstandException("ProfileName");
         }

         if (blockAtgCommunication.GetValue<string>(versionAtgPath) != this.ProfilePartVersion)
         {
            throw new ProfileConstandException("ProfileVersion");
         }
      }

      public override void WriteToContainer(AtgContainer configContainer)
      {
         this.WritePartMetaDataToContainer(configContainer);
         this.SensorInput.WriteToContainer(configContainer);
         this.MeasurementViewModel.WriteToContainer(configContainer);
         this.DigitalOutputViewModel.WriteToContainer(configContainer);
         this.AnalogOutput.WriteToContainer(configContainer);
      }

      public override void ReadFromContainer(AtgContainer configContainer)
      {
         // Runs first, so a profile of another part type throws before any sub view model reads
         // the container.
         this.ReadPartMetaDataFromContainer(configContainer);
         this.SensorInput.ReadFromContainer(configContainer);

         this.MeasurementViewModel.ReadFromContainer(configContainer);
         this.DigitalOutputViewModel.ReadFromContainer(configContainer);
         this.AnalogOutput.ReadFromContainer(configContainer);
      }


      #region CONFIG

      /// <summary>
      /// Builds a new list per call, appending analog output before digital output, which differs
      /// from the write and read order.
      /// </summary>
      protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
      {
         var configGroups = new List<ProfileConfigGroup>();
         configGroups.AddRange(this.SensorInput.ConfigGroups);
         configGroups.AddRange(this.MeasurementViewModel.ConfigGroups);
         configGroups.AddRange(this.AnalogOutput.ConfigGroups);
         configGroups.AddRange(this.DigitalOutputViewModel.ConfigGroups);
         return configGroups;
      }

      #endregion


      public override string MeasurementKey
      {
         get { return "lblShaftBending"; }
      }

      /// <summary>
      /// The setter stores the value and hands the same value, null included, to all four sub view
      /// models.
      /// </summary>
      public override AbstractConfigProfile Profile
      {
         get => _profile; set
         {
            _profile = value;

            this.SensorInput.Profile = value;
            this.MeasurementViewModel.Profile = value;
            this.DigitalOutputViewModel.Profile = value;
            this.AnalogOutput.Profile = value;
         }
      }
   }
}
