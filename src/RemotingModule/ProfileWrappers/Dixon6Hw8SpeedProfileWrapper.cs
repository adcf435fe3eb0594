/*
 * Exposes a Dixon 6 HW8 speed profile as named remote parameters by building on the HW8 speed
 * wrapper. Each override first lets the base register its parameters, then adds Dixon 6 entries
 * whose getter and setter lambdas capture the view model. Values are therefore read from and
 * written to the live view model each time a parameter is accessed. View models that are not one
 * of the Dixon 6 types get only the base parameters.
 */
namespace RemotingModule.ProfileWrappers
{
    using ElroNor.Profile.Speed;
    using ElroNor.Profile.SpeedHW8;
    using DixonProfileModule.ProfileDixon;
    using DixonProfileModule.ProfileDixon.Speed;
    using DixonProfileModule.ProfileDixon.SpeedHW8;

    /// <summary>
    /// Profile wrapper for Dixon 6 HW8 speed profile.
    /// </summary>
    public class Dixon6Hw8SpeedProfileWrapper : DixonHw8SpeedProfileWrapper
    {
        public Dixon6Hw8SpeedProfileWrapper(MonitorSpeedHW8Profile profile) : base(profile)
        {
        }

        /// <inheritdoc/>
        protected override void InitSensorInput(SensorInputViewModel svm, string prefix)
        {
            // The base runs first, so the sensor entry it may have registered exists before being
            // removed below.
            base.InitSensorInput(svm, prefix);

            if (svm is Dixon6HW8SensorInputViewModel d6svm)
            {
                // Drops any entry already under this name, so the filtered Dixon 6 selection below
                // is the one left under the "Sensor" key.
                this.RemoveParam($"{prefix}.Sensor");

                // The offered list and the lookup in the setter both use d6svm.SensorFilter, so a
                // name picked from the list resolves against the same filtered set; the getter
                // reports the selected sensor's Name.
                this.AddSelectionParam(
                    prefix + ".Sensor",
                    p => d6svm.SelectedSensor.Name,
                    (p, v) => d6svm.SelectedSensor = this.GetSensor(v, d6svm.SensorFilter),
                    p => this.SensorList(d6svm.SensorFilter));

                // Registered only when the input is a Dixon6HW8SensorInputViewModel; other sensor
                // inputs get no latching flag.
                this.AddParam<bool>(prefix + ".ChannelOkLatching", p => d6svm.ChannelOkLatchingEnabled, (p, v) => d6svm.ChannelOkLatchingEnabled = v);
            }
        }

        /// <inheritdoc/>
        protected override void InitDigitalInput(SpeedDigitalInViewModel dvm)
        {
            base.InitDigitalInput(dvm);

            // The non-redundant and redundant view models are separate types, so each needs its
            // own pattern match; if dvm is neither, no reset-latch parameters are added.
            if (dvm is Dixon6SpeedDigitalInNonRedundantViewModel d6Dvm)
            {
                this.AddSelectionParam(
                    "Digital Inputs.Reset latch Channel OK 1",
                    p => this.GetMonitorFunctionState(d6Dvm.ResetLatchChannelOk1Fct),
                    (p, v) => this.SetMonitorFunctionState(d6Dvm.ResetLatchChannelOk1Fct, v),
                    p => this.MonitorFunctionList());

                this.AddSelectionParam(
                    "Digital Inputs.Reset latch Channel OK 2",
                    p => this.GetMonitorFunctionState(d6Dvm.ResetLatchChannelOk2Fct),
                    (p, v) => this.SetMonitorFunctionState(d6Dvm.ResetLatchChannelOk2Fct, v),
                    p => this.MonitorFunctionList());
            }
            else if (dvm is Dixon6SpeedDigitalInRedundantViewModel d6dvm2)
            {
                // Uses the same two parameter names as the non-redundant branch, so a remote
                // client sees the same keys whichever digital-input variant the profile holds.
                this.AddSelectionParam(
                    "Digital Inputs.Reset latch Channel OK 1",
                    p => this.GetMonitorFunctionState(d6dvm2.ResetLatchChannelOk1Fct),
                    (p, v) => this.SetMonitorFunctionState(d6dvm2.ResetLatchChannelOk1Fct, v),
                    p => this.MonitorFunctionList());

                this.AddSelectionParam(
                    "Digital Inputs.Reset latch Channel OK 2",
                    p => this.GetMonitorFunctionState(d6dvm2.ResetLatchChannelOk2Fct),
                    (p, v) => this.SetMonitorFunctionState(d6dvm2.ResetLatchChannelOk2Fct, v),
                    p => this.MonitorFunctionList());
            }
        }
    }
}
