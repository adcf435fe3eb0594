/*
 * Builds on the Dixon4 cylinder pressure wrapper, whose group initializers call the two overrides
 * here. Each sensor input gains a "<prefix>.ChannelOkLatching" flag, and digital inputs gain two
 * selection keys for resetting the Channel OK latches. Both overrides let the base register first
 * and then cast to the ElroNor Dixon6 view model, so an input of another type throws only after
 * its base keys are already added.
 */
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.CylinderPressureCombined;
using ElroNor.Profile.CylinderPressureCombined;

namespace RemotingModule.ProfileWrappers
{
    public class Dixon6CylinderPressureCombinedProfileWrapper : Dixon4CylinderPressureCombinedProfileWrapper
    {
        public Dixon6CylinderPressureCombinedProfileWrapper(Dixon6CylinderPressureCombinedProfile profile) : base(profile)
        {

        }

        protected override void InitSensorInput(SensorInputViewModel svm, string prefix)
        {
            base.InitSensorInput(svm, prefix);
            ElroNor.Profile.Dixon6SensorInputViewModel d6svm = (ElroNor.Profile.Dixon6SensorInputViewModel)svm;
            AddParam(prefix + ".ChannelOkLatching",
               (p) => { return d6svm.ChannelOkLatchingEnabled; },
               (p, v) => { d6svm.ChannelOkLatchingEnabled = v; });
        }

        protected override void InitDigitalInput(AbstractDigitalInViewModel dvm, bool showOperationMode)
        {
            base.InitDigitalInput(dvm, showOperationMode);
            ElroNor.Profile.Dixon6DigitalInViewModel d6Dvm = (ElroNor.Profile.Dixon6DigitalInViewModel)dvm;
            // Each reset key reads and writes a monitor function's state through
            // GetMonitorFunctionState and SetMonitorFunctionState, with MonitorFunctionList
            // supplying the options; the OperatingMode removal that follows in the Dixon4 wrapper
            // leaves these keys in place.
            AddSelectionParam("Digital Inputs.Reset latch Channel OK 1",
              (p) => { return GetMonitorFunctionState(d6Dvm.ResetLatchChannelOk1Fct); },
              (p, v) => { SetMonitorFunctionState(d6Dvm.ResetLatchChannelOk1Fct, v); },
              (p) => { return MonitorFunctionList(); });
            AddSelectionParam("Digital Inputs.Reset latch Channel OK 2",
              (p) => { return GetMonitorFunctionState(d6Dvm.ResetLatchChannelOk2Fct); },
              (p, v) => { SetMonitorFunctionState(d6Dvm.ResetLatchChannelOk2Fct, v); },
              (p) => { return MonitorFunctionList(); });
        }
    }
}
