/*
 * Redundant variant of the Dixon6 HW8 speed monitor profile. Its sensor inputs are built with the
 * redundant bypass setting, and only channel 1 offers the channel-OK latching option. A change to
 * that option on input 1 is copied to input 2 before change tracking runs. Its digital-input view
 * model is the redundant one, which adds and publishes the reset-latch functions that the
 * measurements reference. It reports version 0.1 and accepts 0.0 or 0.1.
 */
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Speed;
using System.ComponentModel.Composition;
using ElroNor.Profile.Speed;
using CommonDeviceInterface.Profile;
using DixonProfileModule.ProfileDixon.SpeedHW8;
using CommonDeviceInterfaces.ComponentsDatabase;
using System;
using System.ComponentModel;

namespace ElroNor.Profile.SpeedHW8
{
    public class Dixon6MonitorSpeedHW8RedundantProfile : MonitorSpeedHW8ProfileRedundant
    {
        #region Constants
        public new const string PROFILE_NAME = "Dixon6MonitorSpeedHW8ProfileRedundant";
        public new const string PROFILE_VERSION = "0.0"; //Hw7 hw8 dependent 
        public const string PROFILE_VERSION_0_1 = "0.1"; //Hw7 hw8 independent
        #endregion COnstants


        protected override SensorInputViewModel CreateSensorInputViewModel(int channelNumber, ChannelEnum measureChannel, System.Func<SensorComponent, bool> sensorFilter, System.Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, System.Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
        {
            // true here, while the non-redundant profile passes false.
            IBypassAffectsCokViewModel bypassAffectsCokVm = new BypassAffectsCokViewModel(channelNumber, true);
            // The object initializer runs after the constructor and turns the latching option on
            // for channel 1 only.
            return new Dixon6HW8SensorInputViewModel(channelNumber, measureChannel, bypassAffectsCokVm, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled)
            {
                ChannelOkLatchingEnabledActive = channelNumber == 1
            };
        }

        protected override void Input1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the latching flag is mirrored; other property names go straight to
            // change tracking.
            if (e.PropertyName == nameof(IChannelOkLatchableInput.ChannelOkLatchingEnabled))
            {
                var i1 = this.Input1 as IChannelOkLatchableInput;
                if (i1 != null)
                {
                    var i2 = this.Input2 as IChannelOkLatchableInput;
                    if (i2 != null)
                    {
                        // Channel 2 follows channel 1. The copy is skipped without error if either
                        // input does not implement IChannelOkLatchableInput.
                        i2.ChannelOkLatchingEnabled = i1.ChannelOkLatchingEnabled;
                    }
                }
            }

            // Runs for every property change of input 1, whether or not it was mirrored.
            HasChanges_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Creates measurement view models for each channel
        /// </summary>
        protected override void CreateMeasurement()
        {
            // Measurement1 must exist first, because Measurement2 receives it.
            Measurement1 = new Dixon6SpeedHW8MeasurementViewModel(1, this, Input1);
            Measurement2 = new Dixon6SpeedHW8MeasurementViewModel(2, this, Input2, Measurement1 as SpeedHW8MeasurementViewModel);
        }

        protected override SpeedDigitalInViewModel GetDigitalInViewModel()
        {
            // The redundant digital-in view model stores the reset-latch addresses that the
            // measurements write into their monitoring blocks.
            return new Dixon6SpeedDigitalInRedundantViewModel();
        }

        #region Overrides

        public override string ProfileName
        {
            get { return PROFILE_NAME; }
        }

        public override string ProfileVersion
        {
            get
            {
                // Always reports 0.1, even for a profile loaded from a 0.0 configuration.
                return PROFILE_VERSION_0_1;
            }
        }

        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        public static bool IsValidProfileVersionStatic(string version)
        {
            // Accepts only 0.0 and 0.1, so a stored "0.2" is rejected.
            if (version == PROFILE_VERSION || version == PROFILE_VERSION_0_1)
                return true;
            return false;
        }

        #endregion Overrides
    }
}
