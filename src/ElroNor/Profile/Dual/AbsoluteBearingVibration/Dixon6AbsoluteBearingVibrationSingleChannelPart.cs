/*
 * Defines the Dixon6 variant of the single-channel absolute bearing vibration profile part, built
 * on the Dixon5 part. Its factory overrides create the Dixon6 sensor input, the measurement view
 * model and the digital outputs. It reports its own profile name and version. When the profile is
 * active, it rejects a container whose stored part name or version does not match.
 */
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using ElroNor.Common;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using DravaRia.AtgCommunication;
using JalteRo.Profile.Dual.AbsoluteBearingVibration;
using WendyProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using WendyBaseInterface.WendyProfil;
using System;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;

namespace ElroNor.Profile.Dual.AbsoluteBearingVibration
{
    public class Dixon6AbsoluteBearingVibrationSingleChannelPart : Dixon5AbsoluteBearingVibrationSingleChannelPart
    {
        /// <summary>
        /// Compared against the name stored in the container's basis info when reading.
        /// </summary>
        public const string PROFILE_PART_NAME_DIXON6 = "Dixon6AbsoluteBearingVibration";
        /// <summary>
        /// Only this exact version string passes IsValidProfileVersion.
        /// </summary>
        public const string PROFILE_PART_VERSION_DIXON6 = "0.0";

        public Dixon6AbsoluteBearingVibrationSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder) : base(channelNo, feederDi, basicFeeder)
        {
        }

        //Initialization
        protected override SensorInputViewModel CreateSensorInput()
        {
            // Passes false as the second argument of the bypass model for this channel.
            BypassAffectsCokViewModel bypass = new BypassAffectsCokViewModel((int)ChannelNo, false);
            // The sensor filter accepts voltage-driven piezoelectric, piezoelectric and seismic
            // sensors, custom voltage-input components, and the other voltage-input component type
            // only when its measuring unit id is unit_gravity.
            Dixon6SensorInputViewModel sensorInput = new Dixon6SensorInputViewModel(ChannelNo, (CommonDeviceInterface.Profile.ChannelEnum)ChannelNo, bypass, x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor || x is SeismicSensor || ((x is VoltageInputComponent) && (x as VoltageInputComponent).IsCustomComponent) || ((x is KistlerVoltageInputComponent)&& x.MeasuringUnitId == "unit_gravity"), null, null);

            // Without a component database, no default sensor or Ex protection is selected and
            // SetOriginals is not called.
            if (_componentDatabase != null)
            {            // Fillup sensor dropdownlist
                sensorInput.SelectedSensor = (SensorComponent)_componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
                sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // Called after both defaults are assigned, so it sees them.
                sensorInput.SetOriginals();
            }
            return sensorInput;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInputExt sensorInput)
        {
            return new Dixon6AbsoluteBearingVibrationMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override DigitalOutputViewModel CreateDigitalOutputViewModel(AbstractVibrationMeasurementViewModel measurement, SensorInputViewModel sensorInput, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
        {
            // Turns on every listed digital output type, including multiple thresholds.
            OutputSettings outSettings = new OutputSettings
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
            // A single settings entry is passed, and the measurement is given twice: once as the
            // measurement and again as the final argument.
            return new Dixon6DigitalOutputViewModel(ChannelNo, new OutputSettings[] { outSettings }, measurement, sensorInput, _feederDI, _basicFeeder, measurement);
        }

        // getProfile names
        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME_DIXON6; }
        }
        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION_DIXON6; }
        }
        /// <summary>
        /// A null or any other string returns false, because the comparison is an exact string
        /// equality.
        /// </summary>
        public static Boolean IsValidProfileVersion(String version)
        {
            if (version == PROFILE_PART_VERSION_DIXON6)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The basis info block and the per-channel name and version paths are fetched before the
        /// inactive check, but nothing is compared when the profile is inactive.
        /// </summary>
        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            string paNamePath = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            string paVersionPath = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);

            if (ProfileHelper.checkInactive())
            {
                return;
            }

            // The name is compared with the overridable ProfilePartName, so a subclass that
            // changes that name also changes what is accepted here.
            if (basisInfo.GetValue<String>(paNamePath) != ProfilePartName)
            {
                throw new ProfileConstandException("ProfileName");
            }

            if (!IsValidProfileVersion(basisInfo.GetValue<String>(paVersionPath)))
            {
                throw new ProfileConstandException("ProfilePartVersion");
            }
        }

    }
}
