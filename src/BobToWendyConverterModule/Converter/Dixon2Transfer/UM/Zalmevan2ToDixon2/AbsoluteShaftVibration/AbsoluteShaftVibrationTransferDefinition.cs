/*
 * Converts a Zalmevan2 shaft vibration profile to a Dixon2 config. It runs the Zalmevan2 to Dixon1
 * definition, turns that config back into a profile, and passes the profile to the Dixon1 to
 * Dixon2 definition.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan2.AbsoluteShaftVibration;
using Dixon2MonitorModule;

namespace BobToWendyConverterModule.Converter.Dixon2Transfer.UM.Zalmevan2ToDixon2.AbsoluteShaftVibration
{
    /// <summary>
    /// Zalmevan2 starts one step later in the chain, so only the Zalmevan2 to Dixon1 and Dixon1 to
    /// Dixon2 steps run.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<Dixon2MonitorDevice, Zalmevan2AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// MEF sets this field when the container composes this exported instance. The manager
        /// itself is created on the first read of Value.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;

        public AbsoluteShaftVibrationTransferDefinition() : base(45)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon2MonitorDevice targetDevice, Zalmevan2AbsoluteShaftVibrationProfile source)
        {
            //Zalmevan2 to Dixon1
            var secondTransfer = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            var intermediateDixon1 = configProfileManager.Value.CreateProfileFromConfig(secondTransfer.Transfer(targetDevice, source));

            //Dixon1 to Dixon2
            var thirdTransfer = new global::BobToWendyConverterModule.Converter.Dixon2Transfer.UM.DixonToDixon2.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            // Both steps get the same target device, and the last step's config is the result.
            return thirdTransfer.Transfer(targetDevice, intermediateDixon1);
        }
    }
}
