/*
 * Converts a Dixon4 SMax absolute bearing vibration profile into a Dixon6 config in two hops. The
 * aliased Dixon4 to Dixon5 definition produces a config, and the config profile manager turns it
 * back into a profile. The aliased Dixon5 to Dixon6 definition then produces the returned config.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using Dixon4MonitorSMaxAbvProfile = GalriLio.ProfileDixon.SMax.AbsoluteBearingVibration.Dixon4MonitorSMaxAbvProfile;
using Dixon5AbvTransfer = BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvTransferDefinition;
using Dixon5TransferDefinition = BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxAbvTransferDefinition;
using Dixon6MonitorSMaxAbvProfile = ElroNor.Profile.SMax.AbsoluteBearingVibration.Dixon6MonitorSMaxAbvProfile;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon4ToDixon6.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvTransferDefinition : AbstractSmaxTransferDefinition<Dixon4MonitorSMaxAbvProfile, Dixon6MonitorSMaxAbvProfile>
    {
        /// <summary>
        /// The manager is looked up through the service locator only on the first use of Value.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager =
            new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        protected override IDeviceConfig TransferImpl(Dixon6MonitorModule.Dixon6MonitorDevice targetDevice, Dixon4MonitorSMaxAbvProfile source)
        {
            var dixon5TransferDef = new Dixon5AbvTransfer();
            // The same Dixon6 target device is passed to both hops, and the intermediate config is
            // rebuilt as a profile between them.
            var dixon5Config = _configProfileManager.Value.CreateProfileFromConfig(dixon5TransferDef.Transfer(targetDevice, source));
            var transferDefinition = new Dixon5TransferDefinition();
            return transferDefinition.Transfer(targetDevice, dixon5Config);
        }
    }
}
