using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.AbsoluteShaftVibration;
using Dixon2MonitorModule;

namespace BobToWendyConverterModule.Converter.Dixon2Transfer.UM.ZalmevanToDixon2.AbsoluteShaftVibration
{
    /// <summary>
    /// A Zalmevan profile is handled by the Wendy to Dixon2 chain, because both arrive here as the
    /// same common profile type.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<Dixon2MonitorDevice, AbsoluteShaftVibrationProfile>
    {
        /// <summary>
        /// This import is never read here; the chained transfer resolves its own.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;

        public AbsoluteShaftVibrationTransferDefinition() : base(45)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon2MonitorDevice targetDevice, AbsoluteShaftVibrationProfile source)
        {
            return new global::BobToWendyConverterModule.Converter.Dixon2Transfer.UM.WendyToDixon2.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition().Transfer(targetDevice, source);
        }
    }
}
