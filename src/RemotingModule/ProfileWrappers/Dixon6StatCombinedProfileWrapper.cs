/*
 * Adds Dixon 6 latching options to a combined static profile on top of the base wrapper's
 * parameters. Both inputs get a latching flag, and the digital inputs get two reset-latch function
 * selections. Casts assume every view model is of the Dixon 6 type.
 */
namespace RemotingModule.ProfileWrappers
{
    using ElroNor.Profile;
    using DixonProfileModule.ProfileDixon;
    using DixonProfileModule.ProfileDixon.DistStatCombined;

    /// <summary>
    /// Stat combined profile wrapper for Dixon 6.
    /// </summary>
    public class Dixon6StatCombinedProfileWrapper : DixonAbstractStatCombinedProfileWrapper
    {
        public Dixon6StatCombinedProfileWrapper(AbstractStatCombinedProfile profile) : base(profile)
        {
        }

        /// <inheritdoc/>
        protected override void InitAnalogInputParameters()
        {
            base.InitAnalogInputParameters();

            // wrappedProfile comes from the base; Input1 must be a
            // Dixon6SensorInputStaticViewModel or the cast throws.
            Dixon6SensorInputStaticViewModel d6svm1 = (Dixon6SensorInputStaticViewModel)this.wrappedProfile.Input1;
            this.AddParam<bool>("Input 1.ChannelOkLatching", p => d6svm1.ChannelOkLatchingEnabled, (p, v) => d6svm1.ChannelOkLatchingEnabled = v);

            // Input2 is handled the same way under its own key, so the two inputs latch
            // independently.
            Dixon6SensorInputStaticViewModel d6svm2 = (Dixon6SensorInputStaticViewModel)this.wrappedProfile.Input2;
            this.AddParam<bool>("Input 2.ChannelOkLatching", p => d6svm2.ChannelOkLatchingEnabled, (p, v) => d6svm2.ChannelOkLatchingEnabled = v);
        }

        /// <inheritdoc/>
        protected override void InitDigitalInputParameters(AbstractDigitalInViewModel dvm)
        {
            base.InitDigitalInputParameters(dvm);

            // Unlike the speed wrappers, there is no type test here, so any other digital-input
            // view model makes this cast throw.
            Dixon6DigitalInViewModel d6Dvm = (Dixon6DigitalInViewModel)dvm;

            // The getter and setter map the stored function to and from an entry of
            // MonitorFunctionList, which is also the list offered to the client.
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
    }
}
