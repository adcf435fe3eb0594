/*
 * Converts a Dixon4 SMax absolute bearing vibration LF profile into a Dixon6 config in two hops.
 * The aliased Dixon4 to Dixon5 definition runs first, and its config is turned back into a profile
 * by the config profile manager. That profile then goes to the aliased Dixon5 to Dixon6
 * definition, whose config is the result.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using Dixon4MonitorSMaxAbvLfProfile = GalriLio.ProfileDixon.SMax.AbsoluteBearingVibrationLF.Dixon4MonitorSMaxAbvLfProfile;
using Dixon5AbvTransfer = BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvLfTransferDefinition;
using Dixon5TransferDefinition = BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxAbvLfTransferDefinition;
using Dixon6MonitorSMaxAbvLfProfile = ElroNor.Profile.SMax.AbsoluteBearingVibrationLF.Dixon6MonitorSMaxAbvLfProfile;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon4ToDixon6.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvLfTransferDefinition : AbstractSmaxTransferDefinition<Dixon4MonitorSMaxAbvLfProfile, Dixon6MonitorSMaxAbvLfProfile>
    {
        /// <summary>
        /// The service locator is queried on the first access to Value, which happens during the
        /// first transfer.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager =
            new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        protected override IDeviceConfig TransferImpl(Dixon6MonitorModule.Dixon6MonitorDevice targetDevice, Dixon4MonitorSMaxAbvLfProfile source)
        {
            var dixon5TransferDef = new Dixon5AbvTransfer();
            // Both hops get the same Dixon6 target device, and the intermediate config becomes a
            // profile before the second hop.
            var dixon5Config = _configProfileManager.Value.CreateProfileFromConfig(dixon5TransferDef.Transfer(targetDevice, source));
            var transferDefinition = new Dixon5TransferDefinition();
            return transferDefinition.Transfer(targetDevice, dixon5Config);
        }
    }
}
