/*
 * Defines the Dixon5 relative shaft vibration channel part, which builds its sensor input with
 * Dixon5 defaults and checks the profile metadata read back from a configuration container.
 * CreateSensorInput limits the selectable sensors and, when a component database is present,
 * preselects defaults and records them as the originals. ReadPartMetaDataFromContainer compares
 * the channel's stored part name and version with the constants here. The factory uses the same
 * static version check, so both accept the same versions.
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
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibration;
using ObriVex;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;


namespace JalteRo.Profile.Dual.RelativeShaftVibration
{
    public class Dixon5RelativeShaftVibrationSingleChannelPart : RelativeShaftVibrationSingleChannelPart
    {
        /// <summary>
        /// The name and version are compared with the values stored at this channel's name and
        /// version paths in the BasisInfo block, so changing either makes previously saved
        /// configurations fail the checks below.
        /// </summary>
        public const string PROFILE_PART_NAME_DIXON5 = "Dixon5RelativeShaftVibration";
        public const string PROFILE_PART_VERSION_DIXON5 = "0.0";

        public Dixon5RelativeShaftVibrationSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI,
                                             IBasicOperationModeSettings _basicFeeder)
            : base(channelNo, _feederDI, _basicFeeder)
        {
            
        }


        protected override SensorInputViewModel CreateSensorInput()
        {
            BypassAffectsCokViewModel _BypassSensorShaftBending = new BypassAffectsCokViewModel(ChannelNo);

            // The filter admits any eddy-current sensor, and admits a voltage input only when it
            // is a custom component; a standard voltage input is rejected.
            SensorInputViewModel _sensorInput = new Dixon5SensorInputViewModel(ChannelNo, (ChannelEnum)ChannelNo, _BypassSensorShaftBending,
                    x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent));

            if (_componentDatabase != null)
            {
                _sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
                _sensorInput.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                _sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // SetOriginals runs after all three defaults are assigned, so the preselected
                // values become the baseline; without a database nothing is preselected.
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
        /// This is an exact, case-sensitive match, so only "0.0" passes; null, an empty string or
        /// "0.00" all return false.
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

            // Unless the profile is inactive, a stored name that differs from this part's name
            // stops reading with the "ProfileName" tag; the version must then pass
            // IsValidProfileVersion.
            if (basicInfo.GetValue<String>(profilePartNamePath) != ProfilePartName)
                throw new ProfileConstandException("ProfileName");

            if (!IsValidProfileVersion(basicInfo.GetValue<String>(pPVersionPath)))
                throw new ProfileConstandException("ProfilePartVersion");
        }



    }
}
