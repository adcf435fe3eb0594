/*
 * Builds the two-channel absolute shaft vibration profile by overriding the base factory methods:
 * it creates the two sensor inputs with their defaults, the digital input, the latching
 * measurement, the digital outputs and the output mapping, passing each the inputs and models it
 * needs. Reading a saved configuration first checks the stored profile name and version and throws
 * on a mismatch. While the profile is edited, channel 2's latching setting follows channel 1's
 * through Input1_PropertyChanged, so the measurement, which reads each feeder's latching flag
 * separately, sees both channels latch together.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using JalteRo.Profile.AbsoluteShaftVibration;
using ElroNor.Common;
using ElroNor.Profile;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using System;
using System.ComponentModel;
using WendyProfileModule.Interfaces;
using WendyBaseInterface.WendyProfile;
using BsonParser;
using System.Windows;

namespace ElroNor.Profile.AbsoluteShaftVibration
{
    /// <summary>
    /// Profile for two inputs, a seismic sensor on channel 1 and an eddy current sensor on channel
    /// 2, with channel 1 leading the latching setting.
    /// </summary>
    public class Dixon6AbsoluteShaftVibrationProfile : Dixon5AbsoluteShaftVibrationProfile
    {
        /// <summary>
        /// The name read back from block 10/1 is compared with ProfileName, which returns this
        /// constant, so renaming it makes configurations saved under the old name fail to load.
        /// </summary>
        public const string PROFILE_NAME = "Dixon6AbsoluteShaftVibration";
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
        /// Only the exact string "0.0" is accepted; any other version, including null, is rejected.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_VERSION)
                return true;
            return false;
        }

        /// <summary>
        /// Block 10/1 holds the profile name and version; a mismatch in either throws instead of
        /// loading a configuration of another profile.
        /// </summary>
        protected override void ReadMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(10, 1);

            // The check uses the ProfileName property rather than the constant, so a derived class
            // that overrides the property is checked against its own name.
            if (basisInfo.GetValue<string>("Profile.Name") != ProfileName)
                throw new ProfileConstandException("Profile.Name");

            if (!IsValidProfileVersion(basisInfo.GetValue<string>("Profile.Version")))
                throw new ProfileConstandException("Profile.Version");
        }


        protected override DixonProfileModule.ProfileDixon.SensorInputViewModel CreateSensorInput1()
        {
            // Channel 1's bypass model keeps its default editability, whereas channel 2's is
            // locked below.
            BypassAffectsCokViewModel bypassAffectsChOk = new BypassAffectsCokViewModel(1, true);
            // The predicate accepts only sensors whose MeasuringUnitId is
            // "unit_millimeter_per_second", in line with the seismic default sensor; channel 2
            // uses "unit_micrometer" for its eddy current sensor.
            DixonProfileModule.ProfileDixon.SensorInputViewModel sensorInput1 =
                new Dixon6SensorInputViewModel(1, CommonDeviceInterface.Profile.ChannelEnum.ChannelComb, bypassAffectsChOk,
                                               (sensor) => sensor.MeasuringUnitId == "unit_millimeter_per_second")
                {
                    SelectedSensor = _componentDatabase.DefaultComponent.DefaultSeismicSensor,
                    SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection
                };
            // SetOriginals is called after the defaults are set, so they count as the unchanged
            // state and do not show up as user changes.
            sensorInput1.SetOriginals();
            return sensorInput1;
        }

        protected override DixonProfileModule.ProfileDixon.SensorInputViewModel CreateSensorInput2()
        {
            BypassAffectsCokViewModel bypassAffectsChOk = new BypassAffectsCokViewModel(2, true);
            // The bypass setting of channel 2 cannot be edited on its own.
            bypassAffectsChOk.IsEditable = false;
            // Unlike channel 1, channel 2 also gets a default converter, and
            // ChannelOkLatchingEnabledActive is set to false here; its latching value is instead
            // copied from channel 1 in Input1_PropertyChanged.
            DixonProfileModule.ProfileDixon.SensorInputViewModel sensorInput2 =
                new Dixon6SensorInputViewModel(2, CommonDeviceInterface.Profile.ChannelEnum.ChannelComb, bypassAffectsChOk,
                                               (sensor) => sensor.MeasuringUnitId == "unit_micrometer")
                {
                    SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic,
                    SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter,
                    SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection,
                    ChannelOkLatchingEnabledActive = false
                };
            sensorInput2.SetOriginals();
            return sensorInput2;
        }

        /// <summary>
        /// Mirrors the channel 1 latching setting into channel 2 so both channels always latch
        /// together; if either input lacks the interface nothing is copied.
        /// </summary>
        protected override void Input1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The match is on a string literal, so it must equal exactly the property name that
            // the input raises, or mirroring silently stops.
            if(e.PropertyName == "ChannelOkLatchingEnabled")
            {
                IChannelOkLatchableInput input1 = Input1 as IChannelOkLatchableInput;
                if(input1 != null)
                {
                    IChannelOkLatchableInput input2 = Input2 as IChannelOkLatchableInput;
                    if(input2 != null)
                    {
                        // The copy goes one way only; a change raised on channel 2 does not reach
                        // this handler and is not copied back to channel 1.
                        input2.ChannelOkLatchingEnabled = input1.ChannelOkLatchingEnabled;
                    }
                }
            }
            // Runs for every property, including the latching one, so change tracking still sees
            // each edit.
            HasChanges_PropertyChanged(sender, e);
        }


        protected override DixonProfileModule.ProfileDixon.DigitalInViewModel CreateDigitalInViewModel()
        {
            // Dixon6DigitalInViewModel also supplies the static reset-latch function addresses
            // that the measurement writes into each channel's latch block.
            return new Dixon6DigitalInViewModel(BasicModel, true);
        }

        protected override AbsoluteShaftVibrationMeasurementViewModel CreateMeasurement(SensorInputViewModel input1, SensorInputViewModel input2)
        {
            // Both inputs are passed in channel order, because the measurement reads channel 1's
            // latching flag from the first feeder and channel 2's from the second.
            return new Dixon6AbsoluteShaftVibrationMeasurementViewModel(input1, input2);
        }

        protected override DixonProfileModule.ProfileDixon.DigitalOutputViewModel CreateMeasurementDigitalOutput(int ChannelNo,
                                                                                                                 WendyProfileModule.Interfaces.IChannelOk measurement,
                                                                                                                 DixonProfileModule.ProfileDixon.SensorInputViewModel sensorInput,
                                                                                                                 DixonProfileModule.Interfaces.IBasicOperationModeSettings _basicFeeder,
                                                                                                                 DixonProfileModule.ProfileDixon.AbstractDigitalInViewModel _feederDI = null,
                                                                                                                 params WendyProfileModule.Interfaces.IMeasurement[] availableFeeder)
        {
            // Every digital output option listed here is switched on, including multiple
            // thresholds, so all output kinds are available for this profile.
            OutputSettings outputSettings = new OutputSettings()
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

            // The array holds a single settings object; the array element type is OutputSettings,
            // while the variable type is the interface array.
            IOutputSettings[] settings = new OutputSettings[] { outputSettings };
            // _feederDI is null unless a caller supplies it, and the parameters are passed through
            // to the output view model in a different order from the one this method takes them
            // in.
            return new Dixon6DigitalOutputViewModel(ChannelNo, settings, measurement, sensorInput, _feederDI, _basicFeeder, availableFeeder);
        }

        protected override DigitalOutputMappingViewModel CreateDigitalOutputMapping()
        {
            // The mapping receives the bypass models of both inputs, which ties the bypass
            // settings created in CreateSensorInput1 and CreateSensorInput2 to the digital input
            // pins and both outputs.
            return new Dixon6DigitalOutputMappingViewModel(DigitalInPins, DigitalOut1, DigitalOut2, Input1.BypassAffectsCokViewModel, Input2.BypassAffectsCokViewModel);
        }
    }
}
