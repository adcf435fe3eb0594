/*
 * Converts an absolute shaft vibration profile into a Dixon6 device config by chaining four
 * per-generation transfer definitions. The shared config profile manager turns each step's config
 * back into a profile, which becomes the source of the next step. The same Dixon6 target device is
 * handed to every step.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.AbsoluteShaftVibration
{
    /// <summary>
    /// Exported under ITransferDefinition through MEF composition.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition :
        AbstractTransferDefinition<Dixon6MonitorModule.Dixon6MonitorDevice, AbsoluteShaftVibrationProfile>
    {
        public AbsoluteShaftVibrationTransferDefinition() : base(96)
        {
        }
        /// <summary>
        /// Steps through Dixon2, Dixon4 and Dixon5 in that order. Each config is rebuilt into a
        /// profile before the next step.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6MonitorModule.Dixon6MonitorDevice targetDevice, AbsoluteShaftVibrationProfile source)
        {
            var dixon2Transfer = new Dixon2Transfer.UM.DixonToDixon2.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            // Every intermediate step receives the Dixon6 target device, not a device of its own
            // generation.
            var dixon2Profile = _configProfileManager.Value.CreateProfileFromConfig(dixon2Transfer.Transfer(targetDevice, source));
            var dixon4Transfer = new Dixon4Transfer.UM.Dixon2ToDixon4.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            var dixon4Profile = _configProfileManager.Value.CreateProfileFromConfig(dixon4Transfer.Transfer(targetDevice, dixon2Profile));

            var dixon5Transfer = new Dixon5Transfer.UM.Dixon4ToDixon5.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            var dixon5Profile = _configProfileManager.Value.CreateProfileFromConfig(dixon5Transfer.Transfer(targetDevice, dixon4Profile));

            var dixon6Transfer = new Dixon6Transfer.UM.Dixon5ToDixon6.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            // The last step's config is returned as it is, with no rebuild into a profile.
            return dixon6Transfer.Transfer(targetDevice, dixon5Profile);
        }

        /// <summary>
        /// Resolved lazily on the first transfer.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager = new Lazy<IConfigProfileManager>(() =>
        {
            // Runs on the first read of Value, inside the first transfer, not when the definition
            // is constructed.
            return ServiceLocator.Current.GetInstance<IConfigProfileManager>();
        });
    }
}
