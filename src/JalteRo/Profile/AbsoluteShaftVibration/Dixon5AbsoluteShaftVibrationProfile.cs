/*
 * Defines the Dixon5 absolute shaft vibration profile on top of the Dixon4 one, with its own
 * profile name and version. The profile checks that a configuration container's metadata block
 * carries that name and an accepted version, and throws otherwise. It also builds its two sensor
 * inputs, each preset with default components from the component database. The static version
 * check is shared with the matching factory, so the factory's choice of profile and this profile's
 * own check accept the same versions.
 */
using System;
using DravaRia.AtgCommunication;
using GalriLio.ProfileDixon.AbsoluteShaftVibration;
using DixonProfileModule.ProfileDixon;
using WendyBaseInterface.WendyProfile;


namespace JalteRo.Profile.AbsoluteShaftVibration
{
    public class Dixon5AbsoluteShaftVibrationProfile : Dixon4AbsoluteShaftVibrationProfile
    {
        public const string PROFILE_NAME = "Dixon5AbsoluteShaftVibration";
        public const string PROFILE_VERSION = "0.0";

        public override string ProfileName
        {
            get
            {
                return PROFILE_NAME;
            }
        }
        public override string ProfileVersion
        {
            get
            {
                return PROFILE_VERSION;
            }
        }

        /// <summary>
        /// Exact string comparison against PROFILE_VERSION, so only "0.0" passes; null, "0.00" or "
        /// 0.0" all return false.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_VERSION)
                return true;
            return false;
        }

        /// <summary>
        /// Reads block index 1 at the COMPONENT_METADATA address. The name is checked before the
        /// version, so a container with both values wrong reports "Profile.Name" in the exception.
        /// </summary>
        protected override void ReadMetaDataFromContainer(AtgContainer configContainer)
        {
            var info = configContainer.GetBlock<BasisInfo>((byte)BlockAddress.COMPONENT_METADATA, 1);
            if (info.GetValue<string>("Profile.Name") != ProfileName)
                throw new ProfileConstandException("Profile.Name");
            if (!IsValidProfileVersion(info.GetValue<string>("Profile.Version")))
                throw new ProfileConstandException("Profile.Version");
        }

        /// <summary>
        /// Channel 1 offers only sensors whose measuring unit is millimeter per second and starts
        /// with the default seismic sensor.
        /// </summary>
        protected override SensorInputViewModel CreateSensorInput1()
        {
            var device = new BypassAffectsCokViewModel(1, true);
            var sensorInput = new Dixon5SensorInputViewModel(1, CommonDeviceInterface.Profile.ChannelEnum.ChannelComb, device,
                s => s.MeasuringUnitId == "unit_millimeter_per_second")
            {
                SelectedSensor = _componentDatabase.DefaultComponent.DefaultSeismicSensor,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
            };
            // Called only after the initializer has assigned the default selections.
            sensorInput.SetOriginals();
            return sensorInput;
        }

        protected override SensorInputViewModel CreateSensorInput2()
        {
            var device = new BypassAffectsCokViewModel(2, true);
            // Unlike channel 1, the channel 2 device is locked against editing.
            device.IsEditable = false;
            // Channel 2 offers only sensors measured in micrometers and also preselects the
            // default converter alongside the eddy current sensor.
            var sensorInput = new Dixon5SensorInputViewModel(2, CommonDeviceInterface.Profile.ChannelEnum.ChannelComb, device,
                s => s.MeasuringUnitId == "unit_micrometer")
            {
                SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic ,
                SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter ,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
            };
            sensorInput.SetOriginals();
            return sensorInput;
        }
    }
}
