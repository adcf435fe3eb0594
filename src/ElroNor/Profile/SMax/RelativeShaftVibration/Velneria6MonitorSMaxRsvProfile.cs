/*
 * A MEF-exported factory recognizes, creates and loads one relative shaft vibration profile for
 * Dixon6 monitor cards. CreateFromConfig accepts a configuration only if its BasisInfo block names
 * this profile and carries the accepted version. It then builds the profile and reads the
 * container into it. The profile class inherits its behavior and overrides only the creation hooks
 * and the name and version checks. Those hooks put Dixon6 sensor inputs, measurement, digital
 * input, outputs and output mapping in place.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibrationLF;
using Dixon6BaseInterface;
using ElroNor.Common;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.SMax;
using DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibrationLF;
using JalteRo.Profile.SMax.RelativeShaftVibration;
using GenericUIModule;
using Prism.Events;
using WendyBaseInterface.Config;
using WendyProfileModule;
using WendyProfileModule.Common;

namespace ElroNor.Profile.SMax.RelativeShaftVibration
{
    /// <summary>
    /// Exported under both factory contracts, so it can be found through either abstract type.
    /// </summary>
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class Dixon6MonitorSMaxRsvProfileFactory : Dixon5MonitorSMaxRsvProfileFactory
    {
        public override uint ProfileVersionPriority => 9;

        [ImportingConstructor]
        public Dixon6MonitorSMaxRsvProfileFactory(IEventAggregator eventAggregator)
            : base(eventAggregator)
        {
        }

        /// <summary>
        /// Returns null when the config is not an AbstractWendyConfig, when the block is missing,
        /// or when a path is absent or the name or version does not match. Example: version "0.1"
        /// yields null.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Dixon6MonitorSMaxRsvProfile profile = null;

            AbstractWendyConfig wc = config as AbstractWendyConfig;
            if (wc != null)
            {
                BasisInfo basisInfo = wc.ConfigContainer.GetBlock<BasisInfo>(10, 1);

                // PathExist is checked before GetValue, and the && operators stop at the first
                // failure, so values are only read from paths that exist.
                if (null != basisInfo &&
                    basisInfo.PathExist("Profile.Name") &&
                    basisInfo.PathExist("Profile.Version") &&
                    basisInfo.GetValue<string>("Profile.Name") == Dixon6MonitorSMaxRsvProfile.PROFILE_NAME &&
                    Dixon6MonitorSMaxRsvProfile.IsValidProfileVersionStatic(basisInfo.GetValue<string>("Profile.Version")))
                {
                    profile = new Dixon6MonitorSMaxRsvProfile();
                    // The profile is filled from the whole Wendy config, so any error thrown while
                    // reading propagates out of this call.
                    profile.ReadFromContainer(wc);
                }
            }

            return profile;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // The null-conditional passes a null device type when device is null, and the result
            // then depends on DeviceTypeEqual. Either of the two card types is accepted.
            return new Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) ||
                new Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new Dixon6MonitorSMaxRsvProfile();
        }
    }

    [I18N("ElroNor")]
    public class Dixon6MonitorSMaxRsvProfile : Dixon5MonitorSMaxRsvProfile
    {
        /// <summary>
        /// CreateFromConfig compares against these constants, and they are also returned as the
        /// profile's identity, so a saved profile is recognized only while they stay unchanged.
        /// </summary>
        public const string PROFILE_NAME = "Velneria6RelativeShaftVibrationSmax";
        public const string PROFILE_VERSION = "0.0";

        protected override SensorInputViewModel CreateSensorInput1()
        {
            BypassAffectsCokViewModel vm = new BypassAffectsCokViewModel(1, true);
            // The filter allows eddy current sensors, or custom components that are voltage
            // inputs. Also calls SetOriginals after the initializer, so the component-database
            // defaults become the starting values.
            return new Dixon6SensorInputViewModel(1, ChannelEnum.ChannelComb, vm, x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent))
            {
                SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
                SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
            }.Also(s => s.SetOriginals());
        }

        protected override SensorInputViewModel CreateSensorInput2(SensorInputViewModel firstChannel)
        {
            BypassAffectsCokViewModel vm = new BypassAffectsCokViewModel(2, true);
            // The second input receives the first channel's view model, and its bypass view model
            // is numbered 2.
            return new Dixon6SensorInputSecondSensorViewModel(2, ChannelEnum.ChannelComb, vm, x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent), firstChannel)
            {
                SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
                SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
            }.Also(s => s.SetOriginals());
        }

        protected override AbstractSMaxMeasurementViewModel CreateMeasurement(ISensorInputExt input1, ISensorInputExt input2)
        {
            return new Dixon6SMaxRsvMeasurementViewModel(input1, input2);
        }

        protected override DigitalInViewModel CreateDigitalInViewModel()
        {
            // Passes this profile's BasicSetting and true into the Dixon6 digital input view
            // model.
            return new Dixon6DigitalInViewModel(BasicSetting, true);
        }

        protected override DigitalOutputViewModel CreateDigitalOutputViewModel(int ChannelNo, WendyProfileModule.Interfaces.IChannelOk measurement, SensorInputViewModel sensorInput, IBasicOperationModeSettings _basicFeeder, AbstractDigitalInViewModel _feederDI = null, params WendyProfileModule.Interfaces.IMeasurement[] availableFeeder)
        {
            // Every output option is switched on, and the single settings entry is shared through
            // the one-element array.
            var settings = new DixonProfileModule.ProfileDixon.DigitalOutputSubparts.OutputSettings()
            {
                EnableBandLimitsDigitalOutput = true,
                EnableEnergyInBandLimitsDigitalOutput = true,
                EnableGapVoltageDigitalOutput = true,
                EnableMultiThresholdDigitalOutput = true,
                EnablePeakPhaseDigitalOutput = true,
                EnablePeakVueDigitalOutput = true,
                ShowMultipleThresholds = true,
                EnableNotFirstOrderDigitalOutput = true,
                EnableEnergyInBandByOrdersLimitsDigitalOutput = true,
            };

            var s = new[] { settings };
            return new Dixon6DigitalOutputViewModel(ChannelNo, s, measurement, sensorInput, _feederDI, _basicFeeder, availableFeeder);
        }

        protected override DigitalOutputMappingViewModel CreateDigitalOutputMappingViewModel()
        {
            // The mapping gets both inputs' bypass view models so that bypass can be mapped
            // together with the pins and outputs.
            return new Dixon6DigitalOutputMappingViewModel(this.DigitalInPins, this.DigitalOut1, this.DigitalOut2, Input1.BypassAffectsCokViewModel, Input2.BypassAffectsCokViewModel);
        }

        public override string ProfileName => Dixon6MonitorSMaxRsvProfile.PROFILE_NAME;

        public override string ProfileVersion => Dixon6MonitorSMaxRsvProfile.PROFILE_VERSION;

        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        public static bool IsValidProfileVersionStatic(string version)
        {
            // Only an exact ordinal match with "0.0" is valid. For example, "0.00", "0.1" or null
            // return false.
            if (version == PROFILE_VERSION)
                return true;
            else return false;
        }
    }
}
