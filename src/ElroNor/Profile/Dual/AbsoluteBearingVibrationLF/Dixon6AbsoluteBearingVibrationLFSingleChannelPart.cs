/*
 * Defines the single-channel profile part for low-frequency absolute bearing vibration on a Dixon6
 * channel. It plugs into its base part by overriding the creation hooks, which build the sensor
 * input, the vibration measurement on that input, and the digital output fed by that measurement.
 * The part names itself with a fixed name and version. When a part is read back, it checks that
 * the channel's metadata carries that exact name and version.
 */
using System;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.Interfaces;
using CommonDeviceInterface.Profile;
using WendyProfileModule.Interfaces;
using CommonDeviceInterface.ComponentsDatabase;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using CommonDeviceInterfaces.Device;
using System.Windows;
using JalteRo;
using JalteRo.Profile.Dual.AbsoluteBearingVibrationLF;
using JalteRo.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace ElroNor.Profile.Dual.AbsoluteBearingVibrationLF
{
    public class Dixon6AbsoluteBearingVibrationLFSingleChannelPart : Dixon5AbsoluteBearingVibrationLFSingleChannelPart
    {
        public const string PROFILE_PART_NAME_DIXON6 = "Dixon6AbsoluteBearingVibrationLF";

        public const string PROFILE_PART_VERSION_DIXON6 = "0.0";

        public Dixon6AbsoluteBearingVibrationLFSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder) :
            base(channelNo, _feederDi, _basicFeeder)
        {
        }

        /// <summary>
        /// Builds the channel's sensor input. The filter accepts piezoelectric, voltage-driven
        /// piezoelectric, seismic, low-frequency seismic, IVP and low-frequency electrodynamic
        /// sensors. It also accepts custom voltage input components, and Kistler voltage input
        /// components only when their measuring unit is "unit_gravity".
        /// </summary>
        protected override SensorInputViewModel CreateSensorInput()
        {
            // The second argument is false here, while the tandem cone profile passes true for its
            // inputs.
            var bypassAffectsCok = new BypassAffectsCokViewModel(ChannelNo, false);
            var input = new Dixon6SensorInputViewModel((int) ChannelNo, (ChannelEnum) ChannelNo, bypassAffectsCok,
                x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor ||
                     x is SeismicSensor || x is LowFreqSeismicSensor || x is IvpSensor ||
                     x is LowFreqElectrodynamicSensor || (x.IsCustomComponent && x is VoltageInputComponent) ||
                     (x is KistlerVoltageInputComponent && x.MeasuringUnitId == "unit_gravity"));
            // Without a component database, the input is returned with no default sensor or Ex
            // protection selected, and SetOriginals is not called.
            if (_componentDatabase != null)
            {
                input.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
                input.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // Runs only after both defaults are assigned, so it sees the filled-in selection.
                input.SetOriginals();
            }
            return input;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInputExt sensorInput)
        {
            return new Dixon6AbsoluteBearingVibrationLFMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        /// <summary>
        /// Every output option is switched on for this vibration channel, including multiple
        /// thresholds. The tandem cone profile enables only gap voltage and multi-threshold.
        /// </summary>
        protected override DigitalOutputViewModel CreateDigitalOutputViewModel(AbstractVibrationMeasurementViewModel measurement, SensorInputViewModel sensorInput, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder)
        {
            var settings = new OutputSettings()
            {
                EnableBandLimitsDigitalOutput = true,
                EnableEnergyInBandLimitsDigitalOutput = true,
                EnableGapVoltageDigitalOutput = true,
                EnableMultiThresholdDigitalOutput = true,
                EnablePeakPhaseDigitalOutput = true,
                EnablePeakVueDigitalOutput = true,
                ShowMultipleThresholds = true,
                EnableNotFirstOrderDigitalOutput = true,
                EnableEnergyInBandByOrdersLimitsDigitalOutput = true
            };

            // The channel's own measurement is the only feeder offered to the digital output.
            var availableFeeder = new IMeasurement[] { measurement };
            return new Dixon6DigitalOutputViewModel(ChannelNo, new OutputSettings[] { settings }, measurement, sensorInput, feederDi, basicFeeder, availableFeeder);
        }

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME_DIXON6; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION_DIXON6; }
        }

        /// <summary>
        /// Only an exact match with "0.0" passes. "0.0" gives true, while "0.1", "0.00" and null
        /// give false.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_PART_VERSION_DIXON6)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the metadata block at COMPONENT_METADATA index 1. It then looks up this channel's
        /// name and version paths, built from ChannelNo by the factory helpers.
        /// </summary>
        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(DravaRia.AtgCommunication.BlockAddress.COMPONENT_METADATA,
                1);

            String partNameVec = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            String versionVec = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            // When ProfileHelper.checkInactive() is true, both checks are skipped and the part is
            // accepted unverified.
            if (WendyProfileModule.ProfileHelper.checkInactive())
            {
                return;
            }
            // A name mismatch throws with "ProfileName", and an unaccepted version throws with
            // "ProfilePartVersion". The name is checked first, so a part with both wrong reports
            // only the name.
            if (basisInfo.GetValue<String>(partNameVec) != ProfilePartName)
                throw new ProfileConstandException("ProfileName");
            if (!IsValidProfileVersion(basisInfo.GetValue<String>(versionVec)))
                throw new ProfileConstandException("ProfilePartVersion");
        }

        /// <summary>
        /// Same label key the factory passes to its base constructor.
        /// </summary>
        public override string MeasurementKey => "lblAbsoluteBearingVibrationLF";
    }
}
