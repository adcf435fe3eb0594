/*
 * Exposes a Dixon 6 speed profile as remote parameters by building on the speed wrapper. The
 * overrides let the base register its sensor and digital-input parameters, then add a latching
 * flag for each sensor input and two reset-latch selections. Each lambda captures its view model,
 * so every read or write goes straight to the live profile.
 */
namespace RemotingModule.ProfileWrappers
{
    using ElroNor.Profile;
    using ElroNor.Profile.Speed;
    using DixonProfileModule.ProfileDixon;
    using DixonProfileModule.ProfileDixon.Speed;

    /// <summary>
    /// Profile wrapper for Dixon 6 speed profile.
    /// </summary>
    public class Dixon6SpeedProfileWrapper : DixonSpeedProfileWrapper
    {
        public Dixon6SpeedProfileWrapper(MonitorSpeedProfile profile) : base(profile)
        {
        }

        /// <inheritdoc/>
        protected override void InitSensorInput(SensorInputViewModel svm, string prefix)
        {
            base.InitSensorInput(svm, prefix);

            // A direct cast, so a sensor input that is not a Dixon6SensorInputViewModel throws
            // InvalidCastException here instead of being skipped.
            Dixon6SensorInputViewModel d6svm = (Dixon6SensorInputViewModel)svm;

            // The key is built from the prefix the base passes in, so each sensor input gets its
            // own latching flag.
            this.AddParam<bool>(prefix + ".ChannelOkLatching", p => d6svm.ChannelOkLatchingEnabled, (p, v) => d6svm.ChannelOkLatchingEnabled = v);
        }

        /// <inheritdoc/>
        protected override void InitDigitalInput(SpeedDigitalInViewModel dvm)
        {
            base.InitDigitalInput(dvm);

            // Non-redundant and redundant inputs are separate types with the same two reset-latch
            // functions; if dvm is neither, nothing beyond the base parameters is added.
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
                // Same keys as the non-redundant branch, so clients do not need to know which
                // variant is configured.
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
