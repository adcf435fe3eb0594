/*
 * Defines the dynamic pressure profile part for one channel. It builds its sensor input,
 * measurement and setup page, and limits sensors to those that can deliver mBar. It overrides
 * container I/O: writing stamps the part name and version plus a per-channel profile flag into the
 * container before the sub view models write their own data. Reading first checks that the stored
 * name and version match and throws if not, then reads the sub view models in the same order. The
 * Profile setter hands one profile object to all four sub view models.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonUIInterface.Wizard;
using System.Collections.Generic;
using System.Windows;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using BsonParser;
using WendyProfileModule;
using CommonProfileModule.ProfileZalmevan.AcquisitionSetting;

namespace CommonProfileModule.ProfileZalmevan2.Dual.DynamicPressure
{
    public class DynamicPressureSingleChannelPart : AbstractVibrationOpModeSingleChannelPart
    {
        public const string PROFILE_PART_NAME = "Zalmevan2DynamicPressure";
        public const string PROFILE_PART_VERSION = "0.0";

        public DynamicPressureSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI)
            : base(channelNo, _feederDI)
        {
            InitSubviewmodels(_feederDI);
        }

        protected override string ProfilePartName => PROFILE_PART_NAME;

        protected override string ProfilePartVersion => PROFILE_PART_VERSION;

        protected override SensorInputViewModel CreateSensorInput()
        {
            // Accepts ICP piezoelectric and static pressure sensors, plus voltage inputs whose
            // UnitId or MeasuringUnitId is mBar. This matches the only unit for which the
            // measurement offers evaluations.
            SensorInputViewModel _sensorInput = new SensorInputViewModel((int)ChannelNo, (ChannelEnum)ChannelNo, x => x is PiezoElectricICPSensor || x is StaticPressureSensor || (x is VoltageInputComponent && (x.UnitId == "unit_mBar" || x.MeasuringUnitId == "unit_mBar")));
            if (_componentDatabase != null)
            {
                _sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricPressureSensor;
                _sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // Runs after both defaults are assigned, so it sees the preselected pressure
                // sensor and Ex protection.
                _sensorInput.SetOriginals();
            }
            return _sensorInput;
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
            // Name and version go to channel-specific paths in BasisInfo.
            // ReadPartMetaDataFromContainer checks these same paths.
            var basisinfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            var namePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            var versionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            basisinfo.SetValue(namePath, ProfilePartName);
            basisinfo.SetValue(versionPath, ProfilePartVersion);

            // The status metadata is read as a BSON document, changed and written back whole.
            BsonDocument bsonDoc = ProfileHelper.GetStatusMetaData(configContainer);
            // Only channels 1 and 2 set a ProfileId flag. Any other channel number writes the
            // metadata back unchanged.
            if (ChannelNo == 1)
            {
                bsonDoc.SetElement("Data.General.ProfileId1.C", (ushort)1);
            }
            else if (ChannelNo == 2)
            {
                bsonDoc.SetElement("Data.General.ProfileId2.C", (ushort)1);
            }

            ProfileHelper.SetStatusMetaData(configContainer, bsonDoc);
        }

        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            var basisinfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            var namePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            var versionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            // Name is checked before version, so a container from another part type fails with
            // "ProfileName" even if its version also differs.
            if (basisinfo.GetValue<string>(namePath) != ProfilePartName)
            {
                throw new ProfileConstandException("ProfileName");
            }

            if (basisinfo.GetValue<string>(versionPath) != ProfilePartVersion)
            {
                throw new ProfileConstandException("ProfileVersion");
            }
        }

        public override void WriteToContainer(AtgContainer configContainer)
        {
            // Metadata is written first, followed by the sensor input, measurement, digital output
            // and analog output.
            WritePartMetaDataToContainer(configContainer);
            SensorInput.WriteToContainer(configContainer);

            MeasurementViewModel.WriteToContainer(configContainer);
            DigitalOutputViewModel.WriteToContainer(configContainer);
            AnalogOutput.WriteToContainer(configContainer);
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            // The name and version check runs first, so a container for another part or version
            // throws before any sub view model is read.
            ReadPartMetaDataFromContainer(configContainer);
            SensorInput.ReadFromContainer(configContainer);

            MeasurementViewModel.ReadFromContainer(configContainer);
            DigitalOutputViewModel.ReadFromContainer(configContainer);
            AnalogOutput.ReadFromContainer(configContainer);
        }

        /// <summary>
        /// Groups are collected in the order sensor input, measurement, analog output, digital
        /// output. Digital and analog are the reverse of their order in WriteToContainer.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<CommonDeviceInterface.Profile.ProfileConfigGroup> configgroups = new List<CommonDeviceInterface.Profile.ProfileConfigGroup>();

            configgroups.AddRange(SensorInput.ConfigGroups);
            configgroups.AddRange(MeasurementViewModel.ConfigGroups);
            configgroups.AddRange(AnalogOutput.ConfigGroups);
            configgroups.AddRange(DigitalOutputViewModel.ConfigGroups);

            return configgroups;
        }

        public override string MeasurementKey => "lblDynamicPressure";

        public override CommonDeviceInterface.Profile.AbstractConfigProfile Profile
        {
            get { return _profile; }
            // The setter assigns the backing field and then the same profile to each of the four
            // sub view models. The getter only returns the field.
            set
            {
                _profile = value;
                SensorInput.Profile = value;
                MeasurementViewModel.Profile = value;
                DigitalOutputViewModel.Profile = value;
                AnalogOutput.Profile = value;
            }
        }

        private AbstractConfigProfile _profile;
    }
}
