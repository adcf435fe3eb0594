/*
 * Defines the Dixon5 shaft bending channel part, which writes and verifies its per-channel profile
 * metadata and preselects a static eddy-current sensor by default. On write, it stores its name
 * and version in BasisInfo and flags the channel's profile id in the status metadata. On read,
 * unless the profile is inactive, it rejects a container whose stored name or version does not
 * match the constants here.
 */
using System;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using log4net;
using CommonUIInterfaces.I18n;
using Prism.Events;
using CommonDeviceInterface.Profile;
using DixonBaseInterface;
using WendyBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using WendyBaseInterface.WendyProfil;
using DixonProfileModule.ProfileDixon.Dual.ShaftBending;
using ObriVex;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;


namespace JalteRo.Profile.Dual.ShaftBending
{
    public class Dixon5ShaftBendingSingleChannelPart : ShaftBendingSingleChannelPart
    {
        /// <summary>
        /// The name and version are written to and compared with the channel's name and version
        /// paths, so they must stay stable for saved configurations to load.
        /// </summary>
        public const string PROFILE_PART_NAME_DIXON5 = "Dixon5ShaftBending";
        public const string PROFILE_PART_VERSION_DIXON5 = "0.0";
       

        public Dixon5ShaftBendingSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI,
                                             IBasicOperationModeSettings _basicFeeder)
            : base(channelNo, _feederDI, _basicFeeder)
        {
            
        }
        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME_DIXON5; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION_DIXON5; }
        }

        public static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_PART_VERSION_DIXON5)
            {
                return true;
            }
            return false;
        }

        protected override SensorInputViewModel CreateSensorInput()
        {
            BypassAffectsCokViewModel _BypassSensorShaftBending = new BypassAffectsCokViewModel(ChannelNo);

            SensorInputViewModel _sensorInput = new Dixon5SensorInputViewModel(ChannelNo, (CommonDeviceInterface.Profile.ChannelEnum)ChannelNo, _BypassSensorShaftBending,
                    x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent));

            if (_componentDatabase != null)
            {
                // Unlike the relative vibration parts, this part preselects the static
                // eddy-current sensor default.
                _sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
                _sensorInput.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                _sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                _sensorInput.SetOriginals();
            }

            return _sensorInput;
        }

        protected override void WritePartMetaDataToContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            var basicInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            String namePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            String versionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            // The name and version are stored under paths derived from ChannelNo, so each channel
            // of the card keeps its own entry.
            basicInfo.SetValue(namePath, ProfilePartName);
            basicInfo.SetValue(versionPath, ProfilePartVersion);

            // The status metadata is fetched, changed and then written back with
            // SetStatusMetaData; without that final write, the flag set below would not reach the
            // container.
            var statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

            // Channel 1 sets ProfileId1 and channel 2 sets ProfileId2 to 1; for any other channel
            // number the status metadata is written back unchanged.
            if (this.ChannelNo == 1)
            {
                statusMetaData.SetElement("Data.General.ProfileId1.C", (UInt16)1);
            }
            else if (this.ChannelNo == 2)
            {
                statusMetaData.SetElement("Data.General.ProfileId2.C", (UInt16)1);
            }

            ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
        }

        protected override void ReadPartMetaDataFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            var basicInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            String profilePartNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            String pPVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            // Showing no check in case of Inactive profile - needs legacy support
            if (ProfileHelper.checkInactive()) return;

            // A name mismatch throws with "ProfileName"; a version rejected by
            // IsValidProfileVersion throws with the "ProfileVersion" tag.
            if (basicInfo.GetValue<String>(profilePartNamePath) != ProfilePartName)
                throw new ProfileConstandException("ProfileName");

            if (!IsValidProfileVersion(basicInfo.GetValue<String>(pPVersionPath)))
                throw new ProfileConstandException("ProfileVersion");
        }
    }
}
