/*
 * Defines the Dixon6 tandem cone static profile, which combines two sensor inputs into one
 * measurement. It overrides the Dixon4 version's creation hooks for the sensor inputs, digital
 * input, combined measurement, digital outputs and output mapping, choosing Dixon6 view models. It
 * also ties channel-OK latching on the second input to the first input. The profile identifies
 * itself with a fixed name and version, and it checks those values when metadata is read from a
 * container.
 */
using System;
using System.ComponentModel;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Linearization;
using WendyProfileModule.Interfaces;
using DravaRia.AtgCommunication;
using GalriLio.ProfileDixon.DistStatCombined.TandemCone;
using DixonProfileModule.ProfileDixon.DistStatCombined;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using WendyBaseInterface.WendyProfile;



namespace ElroNor.Profile.TandemCone
{
    [I18N("ElroNor")]
    public class Dixon6MonitorTandemConeProfile : Dixon4MonitorTandemConeProfile
    {
        public const string PROFILE_NAME = "Dixon6TandemConeStatic";

        public const string PROFILE_VERSION = "0.0";



        /// <summary>
        /// Each input accepts eddy current, inductive, LVDT and voltage input components. Sensor
        /// limit checks go to CheckLowerSensorLimit and CheckUpperSensorLimit. Both inputs use
        /// ChannelEnum.ChannelComb, whatever their number.
        /// </summary>
        protected override SensorInputViewModel CreateSensorInput(int channelNo)
        {
            var bypassAffectsCok = new BypassAffectsCokViewModel(channelNo, true);
            var input = new Dixon6SensorInputStaticViewModel(channelNo, ChannelEnum.ChannelComb, bypassAffectsCok,
                x => x is AbstractEddyCurrentSensor || x is InductiveSensor || x is LVDTSensor || x is VoltageInputComponent,
                x => CheckLowerSensorLimit(x), x => CheckUpperSensorLimit(x))
            {
                ChannelOkLatchingEnabledActive = channelNo == 1,
                SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter,
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection,
                SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic
            };
            // Runs after the defaults are set in the initializer, so it sees the filled-in
            // selection.
            input.SetOriginals();
            return input;
        }

        /// <summary>
        /// A change to ChannelOkLatchingEnabled on input 1 is copied to input 2 when both support
        /// IChannelOkLatchableInput. If either does not, the change is dropped. That property is
        /// not passed to the base handler, while every other property is.
        /// </summary>
        protected override void Input1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ChannelOkLatchingEnabled")
            {
                var input1 = Input1 as IChannelOkLatchableInput;

                if (input1 != null)
                {
                    var input2 = Input2 as IChannelOkLatchableInput;
                    if (input2 != null)
                    {
                        input2.ChannelOkLatchingEnabled = input1.ChannelOkLatchingEnabled;
                    }
                }
            }
            else
            {
                base.Input1_PropertyChanged(sender, e);
            }
        }

        protected override DigitalInViewModel CreateDigitalInViewModel()
        {
            // The second argument is true for this profile.
            return new Dixon6DigitalInViewModel(BasicSetting, true);
        }



        protected override AbstractStatCombinedMeasurementViewModel CreateMeasurement(ISensorInputExt input1, ISensorInputExt input2, LinearizationViewModel linViewModel1, LinearizationViewModel linViewModel2)
        {
            return new Dixon6TandemConeMeasurementViewModel(input1, input2, linViewModel1, linViewModel2);
        }

        /// <summary>
        /// Of the output options, only gap voltage and multi-threshold are enabled, and multiple
        /// thresholds are hidden. The vibration single-channel part enables all of them.
        /// </summary>
        protected override DigitalOutputViewModel CreateDigitalOutputViewModel(int channelNo, IChannelOk measurement, SensorInputViewModel sensorInput, IBasicOperationModeSettings basicFeeder, AbstractDigitalInViewModel feederDi = null, params IMeasurement[] availableFeeder)
        {
            var settings = new OutputSettings()
            {
                EnableBandLimitsDigitalOutput = false,
                EnableEnergyInBandLimitsDigitalOutput = false,
                EnableGapVoltageDigitalOutput = true,
                EnableMultiThresholdDigitalOutput = true,
                EnablePeakPhaseDigitalOutput = false,
                EnablePeakVueDigitalOutput = false,
                ShowMultipleThresholds = false,
                EnableNotFirstOrderDigitalOutput = false,
                EnableEnergyInBandByOrdersLimitsDigitalOutput = false
            };

            return new Dixon6DigitalOutputViewModel(channelNo, new OutputSettings[] { settings }, measurement, sensorInput, feederDi, basicFeeder, availableFeeder);
        }

        protected override DigitalOutputMappingViewModel CreateDigitalOutputMapping()
        {
            // Both inputs' bypass settings are passed in, so the mapping can take either channel
            // into account.
            return new Dixon6DigitalOutputMappingViewModel(DigitalInPins, DigitalOut1, DigitalOut2, Input1.BypassAffectsCokViewModel, Input2.BypassAffectsCokViewModel);
        }



        public override string ProfileName
        {
            get { return PROFILE_NAME; }
        }

        public override string ProfileVersion
        {
            get { return PROFILE_VERSION; }
        }

        /// <summary>
        /// Only an exact match with "0.0" passes. For example, "0.0" gives true, while "1.0" or
        /// null gives false.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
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

        /// <summary>
        /// Uses the global "Profile.Name" and "Profile.Version" paths, not per-channel paths.
        /// </summary>
        protected override void ReadMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(DravaRia.AtgCommunication.BlockAddress.COMPONENT_METADATA,
                1);
            // When ProfileHelper.checkInactive() is true, the name and version checks are skipped
            // entirely.
            if (WendyProfileModule.ProfileHelper.checkInactive())
            {
                return;
            }
            // The exception message is the path that failed. The name is checked before the
            // version.
            if (basisInfo.GetValue<String>("Profile.Name") != ProfileName)
                throw new ProfileConstandException("Profile.Name");
            if (!IsValidProfileVersion(basisInfo.GetValue<String>("Profile.Version")))
                throw new ProfileConstandException("Profile.Version");
        }
    }
}
