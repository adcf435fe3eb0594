/*
 * Represents one channel configured for dynamic pressure: it creates the sensor input, measurement
 * and setup page for that channel and saves or loads their settings in an AtgContainer. Saving
 * first stamps the part's name and version into the channel's BasisInfo paths and sets the
 * channel's profile flag, then lets each child write. Loading checks the stamped name and version
 * before any child reads. Setting Profile passes the same profile to all four children, and
 * CreateConfigGroups collects their configuration groups into one list.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonUIInterface.Wizard;
using Prism.Events;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;
using ZalmevanBaseInterface;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;

namespace CommonProfileModule.ProfileZalmevan.Dual.DynamicPressure
{
    public class DynamicPressureSingleChannelPart : AbstractVibrationSingleChannelPart
    {
        /// <summary>
        /// Stored per channel by WritePartMetaDataToContainer and required to match exactly on
        /// read, so changing either value makes containers saved with the old value fail to load in
        /// this part.
        /// </summary>
        public const string PROFILE_PART_NAME = "ZalmevanDynamicPressure";
        public const string PROFILE_PART_VERSION = "0.0";
        private AbstractConfigProfile _profile;

        public DynamicPressureSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi) : base(channelNo, _feederDi)
        {
        }

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION; }
        }

        protected override SensorInputViewModel CreateSensorInput()
        {
            // Because && binds tighter than ||, the mbar unit check applies only to voltage
            // inputs; ICP and static pressure sensors pass whatever their unit.
            SensorInputViewModel sensorInput = new SensorInputViewModel(ChannelNo, (ChannelEnum) ChannelNo, x =>
                                                                                                                x is PiezoElectricICPSensor ||
                                                                                                                x is StaticPressureSensor ||
                                                                                                                x is VoltageInputComponent && (x.UnitId == "unit_mBar" || x.MeasuringUnitId == "unit_mBar"));
            // Without a component database, no default sensor or Ex protection is chosen and
            // SetOriginals is not called.
            if (_componentDatabase != null)
            {
                sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricPressureSensor;
                sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                sensorInput.SetOriginals();
            }
            return sensorInput;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInput sensorInput)
        {
            return new DynamicPressureMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            return new DynamicPressureSingleChannelSetupViewModel(this);
        }

        protected override void WritePartMetaDataToContainer(AtgContainer configContainer)
        {
            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            // The paths depend on the channel number, so each channel keeps its own name and
            // version entries.
            var netPathPartName = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            var netPathPartVersion = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            // meta data
            basisInfo.SetValue(netPathPartName, ProfilePartName);
            basisInfo.SetValue(netPathPartVersion, ProfilePartVersion);

            // Profile Flags
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
            // Only channels 1 and 2 get a profile flag; for any other channel number the status
            // metadata is written back unchanged.
            if (ChannelNo == 1) statusMetaData.SetElement("Data.General.ProfileId1.C", (ushort) 1);
            else if (ChannelNo == 2) statusMetaData.SetElement("Data.General.ProfileId2.C", (ushort) 1);
            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }

        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            var netPathPartName = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            var netPathPartVersion = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            // meta data
            if (basisInfo.GetValue<string>(netPathPartName) != ProfilePartName)
                throw new ProfileConstandException("ProfileName", @"d:\AzureAgent\1\s\src\CommonProfileModule\ProfileZalmevan\Dual\DynamicPressure\DynamicPressureSingleChannelPart.cs", "ReadPartMetaDataFromContainer", 119);
            // Together with the name check above, a mismatch on either value throws
            // ProfileConstandException. This ends the load before ReadFromContainer reaches any
            // child.
            if (basisInfo.GetValue<string>(netPathPartVersion) != ProfilePartVersion)
                throw new ProfileConstandException("ProfileVersion", @"d:\AzureAgent\1\s\src\CommonProfileModule\ProfileZalmevan\Dual\DynamicPressure\DynamicPressureSingleChannelPart.cs", "ReadPartMetaDataFromContainer", 121);
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            // Metadata goes first, then the children write in the same order that
            // ReadFromContainer reads them.
            WritePartMetaDataToContainer(configContainer);
            
            SensorInput.WriteToContainer(configContainer);
            MeasurementViewModel.WriteToContainer(configContainer);
            DigitalOutputViewModel.WriteToContainer(configContainer);
            AnalogOutput.WriteToContainer(configContainer);
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            // Runs first so that a container written by a different part or version throws before
            // any child view model reads from it.
            ReadPartMetaDataFromContainer(configContainer);
            
            SensorInput.ReadFromContainer(configContainer);
            MeasurementViewModel.ReadFromContainer(configContainer);
            DigitalOutputViewModel.ReadFromContainer(configContainer);
            AnalogOutput.ReadFromContainer(configContainer);
        }

        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> configgroupList = new List<ProfileConfigGroup>();
            // Groups appear in the order sensor input, measurement, analog output, digital output,
            // which differs from the write and read order.
            configgroupList.AddRange(SensorInput.ConfigGroups);
            configgroupList.AddRange(MeasurementViewModel.ConfigGroups);
            configgroupList.AddRange(AnalogOutput.ConfigGroups);
            configgroupList.AddRange(DigitalOutputViewModel.ConfigGroups);
            return configgroupList;
        }

        public override string MeasurementKey
        {
            // The same resource key that the factory passes to its base constructor.
            get { return "lblDynamicPressure"; }
        }

        public override AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            set
            {
                // The children receive the value on every set, so replacing the profile re-targets
                // all four at once; the getter returns only the stored field.
                _profile = value;
                SensorInput.Profile = value;
                MeasurementViewModel.Profile = value;
                DigitalOutputViewModel.Profile = value;
                AnalogOutput.Profile = value;
            }
        }
    }
}
