/*
 * Builds the shaft bending part for one channel on Zalmevan devices, with a static eddy-current
 * sensor as the default. It also handles its own container I/O, config groups and profile.
 * WriteToContainer stamps the part's name, version and a per-channel profile id before its four
 * children write. ReadFromContainer checks name and version first and only then lets the same
 * children read, in the same order. The Profile setter hands one profile instance to the sensor
 * input, measurement, digital output and analog output.
 */
using System.Collections.Generic;

using DravaRia.AtgCommunication;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.ProfileZalmevan.Dual.RelativeShaftVibration;
using CommonUIInterface.Wizard;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using static WendyProfileModule.ProfileHelper;

namespace CommonProfileModule.ProfileZalmevan.Dual.ShaftBending
{
    public class ShaftBendingSingleChannelPart : AbstractVibrationSingleChannelPart
    {
        public ShaftBendingSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi)
            : base(channelNo, _feederDi)
        {
        }

        #region Profile

        public const string PROFILE_PART_NAME = "ZalmevanShaftBending";

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        public const string PROFILE_PART_VERSION = "0.0";

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION; }
        }

        #endregion

        #region Profile-Part Interface

        protected override SensorInputViewModel CreateSensorInput()
        {
            // The filter admits any AbstractEddyCurrentSensor, while the default chosen below is
            // the static one.
            var sensorInput = new SensorInputViewModel((int)ChannelNo, (ChannelEnum)ChannelNo, x => x is AbstractEddyCurrentSensor, null, null);

            // set default component
            if (_componentDatabase != null)
            {
                // chose the static sensor because we need the on gap value
                sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
                sensorInput.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;

                // Runs after the defaults are assigned. Without a component database neither the
                // defaults nor this call happen.
                sensorInput.SetOriginals();
            }

            return sensorInput;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInput sensorInput)
        {
            // The measurement view model receives this part, the sensor input the base passes in,
            // and the channel number.
            return new ShaftBendingMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            return new ShaftBendingSingleChannelSetupViewModel(this);
        }

        public override string MeasurementKey
        {
            get { return "lblShaftBending"; }
        }

        #endregion

        #region IConfigPart

        /// <summary>
        /// Metadata goes first, then sensor input, measurement, digital output and analog output;
        /// ReadFromContainer reads in this same order.
        /// </summary>
        public override void WriteToContainer(AtgContainer configContainer)
        {
            WritePartMetaDataToContainer(configContainer);

            SensorInput.WriteToContainer(configContainer);
            MeasurementViewModel.WriteToContainer(configContainer);
            DigitalOutputViewModel.WriteToContainer(configContainer);
            AnalogOutput.WriteToContainer(configContainer);
        }

        protected override void WritePartMetaDataToContainer(AtgContainer configContainer)
        {
            var basicInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            // Name and version live at paths the factory base derives from the channel number, so
            // each channel keeps its own pair.
            var partNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath((byte)ChannelNo);
            var profilePartVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath((byte)ChannelNo);

            // These are the values ReadPartMetaDataFromContainer later compares against.
            basicInfo.SetValue(partNamePath, ProfilePartName);
            basicInfo.SetValue(profilePartVersionPath, ProfilePartVersion);

            // Status metadata is read out here, changed below, and passed back through
            // SetStatusMetaData.
            var statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            // Channel 1 sets ProfileId1 to 1, and channel 2 sets ProfileId2 to 1. Any other
            // channel number leaves the status metadata as it was read, but it is still written
            // back.
            if (ChannelNo == 1)
                statusMetaData.SetElement("Data.General.ProfileId1.C", (ushort)1);
            else if (ChannelNo == 2)
                statusMetaData.SetElement("Data.General.ProfileId2.C", (ushort)1);

            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }

        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            var basicInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            var partNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath((byte)ChannelNo);
            var partVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath((byte)ChannelNo);

            // Ordinal string comparison, checked before the version. A container with the right
            // name and version "0.1" throws with "ProfileVersion"; a different name throws
            // "ProfileName" whatever the version is.
            if (basicInfo.GetValue<string>(partNamePath) != ProfilePartName)
                throw new ProfileConstandException("ProfileName");

            if (basicInfo.GetValue<string>(partVersionPath) != ProfilePartVersion)
                throw new ProfileConstandException("ProfileVersion");
        }

        public override void ReadFromContainer(AtgContainer configContainer)
        {
            // The check throws on a mismatch before any child reads, so no child sees a container
            // written for another part or version.
            ReadPartMetaDataFromContainer(configContainer);

            SensorInput.ReadFromContainer(configContainer);
            MeasurementViewModel.ReadFromContainer(configContainer);
            DigitalOutputViewModel.ReadFromContainer(configContainer);
            AnalogOutput.ReadFromContainer(configContainer);
        }

        #endregion

        #region Configurationgroups

        #region Override

        /// <summary>
        /// Builds a new list on every call from the four children's groups.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var profileGroups = new List<ProfileConfigGroup>();

            // Groups are listed as sensor, measurement, analog output, digital output. In the
            // container order, digital output comes before analog output.
            profileGroups.AddRange(SensorInput.ConfigGroups);
            profileGroups.AddRange(MeasurementViewModel.ConfigGroups);
            profileGroups.AddRange(AnalogOutput.ConfigGroups);
            profileGroups.AddRange(DigitalOutputViewModel.ConfigGroups);

            return profileGroups;
        }

        #endregion

        #endregion

        #region Commands

        /// <summary>
        /// Backing field for Profile; the children get their own references through the setter.
        /// </summary>
        private AbstractConfigProfile _profile;

        public override AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            // Assigning forwards the same instance, null included, to all four children. The
            // getter returns only the stored field and does not read the children.
            set
            {
                _profile = value;
                SensorInput.Profile = value;
                MeasurementViewModel.Profile = value;
                DigitalOutputViewModel.Profile = value;
                AnalogOutput.Profile = value;
            }
        }

        #endregion
    }
}
