/*
 * Defines the Dixon5 low-frequency relative shaft vibration channel part. It builds the same
 * eddy-current or custom-voltage sensor input as the standard variant, with dynamic sensor
 * defaults taken from the component database. It also checks the stored per-channel part name and
 * version against the constants declared here. The static version check is public so that code
 * without a part instance can apply the same rule.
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
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibrationLF;
using ObriVex;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;


namespace JalteRo.Profile.Dual.RelativeShaftVibrationLF
{
    public class Dixon5RelativeShaftVibrationLFSingleChannelPart : RelativeShaftVibrationLFSingleChannelPart
    {
        /// <summary>
        /// The part name is compared verbatim, spelling included, with the name stored for the
        /// channel, so any change here breaks matching with existing configurations.
        /// </summary>
        public const string PROFILE_PART_NAME_DIXON5 = "Dixon5RelativShaftVibrationLF";
        public const string PROFILE_PART_VERSION_DIXON5 = "0.0";

        public Dixon5RelativeShaftVibrationLFSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI,
                                             IBasicOperationModeSettings _basicFeeder)
            : base(channelNo, _feederDI, _basicFeeder)
        {
            
        }


        protected override SensorInputViewModel CreateSensorInput()
        {
            BypassAffectsCokViewModel _BypassSensorShaftBending = new BypassAffectsCokViewModel(ChannelNo);

            // Eddy-current sensors are always selectable, while voltage inputs are offered only
            // when they are custom components.
            SensorInputViewModel _sensorInput = new Dixon5SensorInputViewModel(ChannelNo, (ChannelEnum)ChannelNo, _BypassSensorShaftBending,
                    x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent));

            if (_componentDatabase != null)
            {
                _sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
                _sensorInput.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                _sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // SetOriginals is called only after all three defaults are set, so those values
                // form the baseline; when no database is available the selections stay unset.
                _sensorInput.SetOriginals();
            }

            return _sensorInput;
        }
        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME_DIXON5; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION_DIXON5; }
        }
        
        /// <summary>
        /// Only the exact string "0.0" is accepted; null or any other text returns false.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_PART_VERSION_DIXON5)
            {
                return true;
            }
            return false;
        }

        protected override void ReadPartMetaDataFromContainer(DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            var basicInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            String profilePartNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            String pPVersionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            // Showing no check in case of Inactive profile - needs legacy support
            if (ProfileHelper.checkInactive()) return;

            // When the profile is not inactive, a mismatched name throws with the "ProfileName"
            // tag before the version is read, and a rejected version throws with
            // "ProfilePartVersion".
            if (basicInfo.GetValue<String>(profilePartNamePath) != ProfilePartName)
                throw new ProfileConstandException("ProfileName");

            if (!IsValidProfileVersion(basicInfo.GetValue<String>(pPVersionPath)))
                throw new ProfileConstandException("ProfilePartVersion");
        }



    }
}
