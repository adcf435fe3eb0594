/*
 * Defines the Dixon6 low-frequency relative shaft vibration monitor profile and the factory that
 * makes it. The profile overrides the base factory hooks, so that each sensor input, the
 * measurement, the digital inputs and outputs and the output mapping use their Dixon6 view models.
 * The factory creates a profile from a device config only when the config's BasisInfo block names
 * this profile with an accepted version, and otherwise returns null. It claims two Dixon6 monitor
 * card device types and has version priority 9.
 */
using System;
using JalteRo.Profile.SMax.RelativeShaftVibrationLF;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.SMax;
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase;
using WendyProfileModule.Interfaces;
using DixonProfileModule.Interfaces;
using Prism.Events;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using BsonParser;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using WendyProfileModule.Common;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using WendyBaseInterface.WendyProfile;
using System.ComponentModel.Composition;


namespace ElroNor.Profile.SMax.RelativeShaftVibrationLF
{
    /// <summary>
    /// Profile identity is given by PROFILE_NAME and PROFILE_VERSION; the factory compares a loaded
    /// config against both.
    /// </summary>
    [I18NAttribute("ElroNor")]
    public class Dixon6MonitorSMaxRsvLfProfile : Dixon5MonitorSMaxRsvLfProfile
    {
        /// <summary>
        /// Must equal the "Profile.Name" value in a config's BasisInfo block, or CreateFromConfig
        /// returns null.
        /// </summary>
        public const string PROFILE_NAME = "Dixon6RelativeShaftVibrationSmaxLf";
        /// <summary>
        /// IsValidProfileVersionStatic accepts only this exact string.
        /// </summary>
        public const string PROFILE_VERSION = "0.0";

        /// <summary>
        /// Sensor input 1 takes the combined channel and lets bypass affect channel OK; the filter
        /// accepts eddy current sensors, and voltage input components only when they are custom.
        /// </summary>
        protected override SensorInputViewModel CreateSensorInput1()
        {
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(1, true);
            Dixon6SensorInputViewModel si1 = new Dixon6SensorInputViewModel(1, CommonDeviceInterface.Profile.ChannelEnum.ChannelComb, bypassAffectsCokViewModel, x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent))
            {
                SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
                SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
            };
            // SetOriginals runs after the initializer, so the default sensor, converter and Ex
            // protection selections become the recorded starting values.
            si1.SetOriginals();
            return si1;
        }

        protected override SensorInputViewModel CreateSensorInput2(SensorInputViewModel firstChannel)
        {
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(2, true);
            // The second input gets the same filter and defaults and also a reference to the first
            // channel's input view model.
            Dixon6SensorInputSecondSensorViewModel si2 = new Dixon6SensorInputSecondSensorViewModel(2, CommonDeviceInterface.Profile.ChannelEnum.ChannelComb, bypassAffectsCokViewModel, x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent), firstChannel)
            {
                SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
                SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
            };
            si2.SetOriginals();
            return si2;
        }

        #region Measurement

        protected override AbstractSMaxMeasurementViewModel CreateMeasurement(ISensorInputExt input1, ISensorInputExt input2)
        {
            // The global:: prefix makes this name resolve from the root namespace, so it picks the
            // class from the RelativeShaftVibration namespace and not from this one.
            return new global::ElroNor.Profile.SMax.RelativeShaftVibration.Dixon6SmaxRsvLfMeasurementViewModel(input1, input2);
        }

        #endregion Measurement

        protected override DigitalInViewModel CreateDigitalInViewModel()
        {
            // The digital-in view model is built from BasicSetting, with true as its second
            // argument.
            return new Dixon6DigitalInViewModel(this.BasicSetting, true);
        }

        protected override DigitalOutputViewModel CreateDigitalOutputViewModel(int ChannelNo, IChannelOk measurement, SensorInputViewModel sensorInput, IBasicOperationModeSettings _basicFeeder, AbstractDigitalInViewModel _feederDI = null, params IMeasurement[] availableFeeder)
        {
            // One settings entry turns on every digital output feature offered here, multiple
            // thresholds shown included.
            var doSettings = new OutputSettings[] { new OutputSettings()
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
                }
            };
            return new Dixon6DigitalOutputViewModel(ChannelNo, doSettings, measurement, sensorInput, _feederDI, _basicFeeder, availableFeeder);
        }

        #region Digital Output Mapping

        protected override DigitalOutputMappingViewModel CreateDigitalOutputMappingViewModel()
        {
            // The mapping gets the digital-in pins, both digital outputs and each input's
            // BypassAffectsCokViewModel, so bypass behaviour reaches the output mapping.
            return new Dixon6DigitalOutputMappingViewModel(DigitalInPins, DigitalOut1, DigitalOut2, Input1.BypassAffectsCokViewModel, Input2.BypassAffectsCokViewModel);
        }
        #endregion Digital Output Mapping



        #region Interface: IExportableProfile
        public override string ProfileName { get { return PROFILE_NAME; } }
        public override string ProfileVersion { get { return PROFILE_VERSION; } }

        /// <summary>
        /// Instance check that forwards to the static version check the factory also uses.
        /// </summary>
        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }
        #endregion Interface: IExportableProfile

        #region Checks

        /// <summary>
        /// Returns true only when version matches PROFILE_VERSION exactly; null or any other string
        /// gives false.
        /// </summary>
        public static bool IsValidProfileVersionStatic(string version)
        {
            if (version == PROFILE_VERSION)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion Checks
    }

    /// <summary>
    /// Exported under both factory types so either import can find it; it creates and identifies
    /// the Dixon6 LF profile.
    /// </summary>
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class Dixon6MonitorSMaxRsvLfProfileFactory : Dixon5MonitorSMaxRsvLfProfileFactory
    {
        /// <summary>
        /// Returns 9, a fixed priority for this profile version.
        /// </summary>
        public override uint ProfileVersionPriority
        {
            get
            {
                return 9;
            }
        }

        [ImportingConstructor]
        public Dixon6MonitorSMaxRsvLfProfileFactory(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        #region Create

        /// <summary>
        /// Returns null if not supported
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            // Stays null unless the config is an AbstractWendyConfig whose BasisInfo matches this
            // profile.
            Dixon6MonitorSMaxRsvLfProfile result = null;
            var wendyConfig = config as WendyBaseInterface.Config.AbstractWendyConfig;
            if (wendyConfig != null)
            {
                // Profile identity is read from the BasisInfo block at address (10, 1) of the
                // config container.
                var basisInfo = wendyConfig.ConfigContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(10, 1);

                // The checks run in order and stop at the first failure: the block exists, both
                // paths exist, the name matches and the version is accepted.
                if (basisInfo != null &&
                   basisInfo.PathExist("Profile.Name") &&
                   basisInfo.PathExist("Profile.Version") &&
                   basisInfo.GetValue<string>("Profile.Name") == Dixon6MonitorSMaxRsvLfProfile.PROFILE_NAME &&
                   Dixon6MonitorSMaxRsvLfProfile.IsValidProfileVersionStatic(basisInfo.GetValue<string>("Profile.Version")))
                {
                    result = new Dixon6MonitorSMaxRsvLfProfile();
                    // A matching profile is filled from the config after it is built.
                    result.ReadFromContainer(wendyConfig);
                }
            }
            return result;
        }

        #endregion Create

        #region Supports Device

        /// <summary>
        /// A null device gives a null DeviceType through the null-conditional, and that is passed
        /// to both DeviceTypeEqual calls.
        /// </summary>
        public override bool SupportsDevice(IDevice device)
        {
            return new Dixon6BaseInterface.Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) ||
                new Dixon6BaseInterface.Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        #endregion  Supports Device
        /// <summary>
        /// Creates an unconfigured profile without reading any config.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            return new Dixon6MonitorSMaxRsvLfProfile();
        }
    }
}
