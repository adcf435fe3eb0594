/*
 * Defines the single-channel profile part for dynamic pressure. It builds a sensor input limited
 * to piezoelectric ICP sensors and voltage-input components, a DynamicPressureMeasurementViewModel
 * and a setup page. Writing a config container first stamps the part's name, version "0.1" and a
 * per-channel profile id, and then lets each sub view model write its own data. Reading first
 * validates the name and version, accepting "0.0" or "0.1", and throws before any sub view model
 * reads. The Profile setter fans one profile out to the four sub view models.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonUIInterface.Wizard;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using Prism.Events;
using System;
using System.Collections.Generic;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.Dual.DynamicPressure
{
    public class DynamicPressureSingleChannelPart : AbstractVibrationOpModeSingleChannelPart
    {
        public const string PROFILE_PART_NAME = "DixonDynamicPressure";
        public const string PROFILE_PART_VERSION = "0.0";
        public const string PROFILE_PART_VERSION_0_1 = "0.1";

        private AbstractConfigProfile _profile;

        public DynamicPressureSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
           : base(channelNo, _feederDI, _basicFeeder)
        {
            // Sub view models are built from the two feeders only after the base constructor has
            // run.
            InitSubviewmodels(_feederDI, _basicFeeder);
        }

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        protected override string ProfilePartVersion
        {
            // New containers are always written with version 0.1; 0.0 is still accepted on read.
            get { return PROFILE_PART_VERSION_0_1; }
        }

        public static bool IsValidProfileVersion(string version)
        {
            // Exact string comparison, so null, empty or any other version such as "0.2" is
            // rejected.
            if (version == PROFILE_PART_VERSION || version == PROFILE_PART_VERSION_0_1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        protected override SensorInputViewModel CreateSensorInput()
        {
            BypassAffectsCokViewModel bypassAffectsCok = new BypassAffectsCokViewModel(ChannelNo);
            // Only piezoelectric ICP sensors and voltage-input components pass the selection
            // filter.
            SensorInputViewModel sensorInput = new SensorInputViewModel(ChannelNo, (ChannelEnum)ChannelNo, bypassAffectsCok, 
                x => x is PiezoElectricICPSensor || x is VoltageInputComponent);

            // Set Defaults
            if (_componentDatabase != null)
            {
                // Defaults are applied only when a component database is available. SetOriginals
                // comes after both assignments, so it records these defaults rather than the
                // earlier selection.
                sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricPressureSensor;
                sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                sensorInput.SetOriginals();
            }

            return sensorInput;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInputExt sensorInput)
        {
            return new DynamicPressureMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            return new DynamicPressureSingleChannelSetupViewModel(this);
        }

        // Write Basic Information to Config-Container (BasisInfo := Localization, Name, Version)
        protected override void WritePartMetaDataToContainer(AtgContainer configContainer)
        {
            BasisInfo baseInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            // Both paths depend on ChannelNo, so each channel writes its own name and version
            // entries.
            String profileNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            String profileVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            baseInfo.SetValue(profileNamePath, ProfilePartName);
            baseInfo.SetValue(profileVersionPath, ProfilePartVersion);

            // write status meta data
            var statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            // Only channels 1 and 2 set a profile id entry, with value 1. Any other channel number
            // leaves the status metadata unchanged, but it is still written back.
            if (ChannelNo == 1)
            {
                statusMetaData.SetElement("Data.General.ProfileId1.C", (ushort)1);
            }
            else if (ChannelNo == 2)
            {
                statusMetaData.SetElement("Data.General.ProfileId2.C", (ushort)1);
            }

            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }
        // Read Basic Information from Config-Container (BasisInfo := Localization, Name, Version)
        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo baseInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            String profileNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            String profileVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            // When ProfileHelper reports inactive, validation is skipped entirely and nothing is
            // thrown.
            if (ProfileHelper.checkInactive()) return;
            // A container written for another part type or with an unknown version aborts reading
            // with ProfileConstandException, which names the failing field.
            if (baseInfo.GetValue<String>(profileNamePath) != ProfilePartName) throw new ProfileConstandException("ProfileName");
            if (!IsValidProfileVersion(baseInfo.GetValue<String>(profileVersionPath))) throw new ProfileConstandException("ProfileVersion");
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            // Metadata goes first, then the sensor input. The analog output's selected source is
            // handed to the simulation manager before the measurement view model writes its own
            // data.
            WritePartMetaDataToContainer(configContainer);
            SensorInput.WriteToContainer(configContainer);

            List<AbstractScalarSource> scalarSources = new List<AbstractScalarSource>();
            scalarSources.Add(_analogOutputViewModel.SelectedSource);
            MeasurementViewModel.SimManager.SetSelectedSources(scalarSources);
            MeasurementViewModel.WriteToContainer(configContainer);
            DigitalOutputViewModel.WriteToContainer(configContainer);
            AnalogOutput.WriteToContainer(configContainer);
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            // Validation runs before any sub view model reads, so a mismatched container throws
            // before anything in this part is loaded.
            ReadPartMetaDataFromContainer(configContainer);
            SensorInput.ReadFromContainer(configContainer);
            MeasurementViewModel.ReadFromContainer(configContainer);
            DigitalOutputViewModel.ReadFromContainer(configContainer);
            AnalogOutput.ReadFromContainer(configContainer);
        }

        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();

            // Groups are listed as sensor input, measurement, analog output, then digital output;
            // this differs from the order in which the sub view models write.
            configGroups.AddRange(SensorInput.ConfigGroups);
            configGroups.AddRange(MeasurementViewModel.ConfigGroups);
            configGroups.AddRange(AnalogOutput.ConfigGroups);
            configGroups.AddRange(DigitalOutputViewModel.ConfigGroups);

            return configGroups;
        }

        public override string MeasurementKey => "lblDynamicPressure";

        public override AbstractConfigProfile Profile
        {
            get { return _profile; }
            set
            {
                // The getter returns only the stored field. The setter also pushes the same
                // profile to every sub view model, so they must already exist when it is assigned.
                _profile = value;
                SensorInput.Profile = value;
                MeasurementViewModel.Profile = value;
                DigitalOutputViewModel.Profile = value;
                AnalogOutput.Profile = value;
            }
        }
    }
}
