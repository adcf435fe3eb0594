/*
 * Converts a Dixon4 SMax relative shaft vibration profile into a Dixon6 config in two hops. The
 * alias Dixon5AbvTransfer here names the Dixon4 to Dixon5 Rsv definition. Its config is rebuilt as
 * a profile, which the Dixon5 to Dixon6 Rsv definition then turns into the returned config.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using Dixon4MonitorSMaxRsvProfile = GalriLio.ProfileDixon.SMax.RelativeShaftVibration.Dixon4MonitorSMaxRsvProfile;
using Dixon5AbvTransfer = BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxRsvTransferDefinition;
using Dixon5TransferDefinition = BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxRsvTransferDefinition;
using Dixon6MonitorSMaxRsvProfile = ElroNor.Profile.SMax.RelativeShaftVibration.Dixon6MonitorSMaxRsvProfile;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon4ToDixon6.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvTransferDefinition : AbstractSmaxTransferDefinition<Dixon4MonitorSMaxRsvProfile, Dixon6MonitorSMaxRsvProfile>
    {
        /// <summary>
        /// The service locator is queried on the first access to Value, not when the class is
        /// built.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager =
            new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        protected override IDeviceConfig TransferImpl(Dixon6MonitorModule.Dixon6MonitorDevice targetDevice, Dixon4MonitorSMaxRsvProfile source)
        {
            var dixon5TransferDef = new Dixon5AbvTransfer();
            // Both hops use the same target device, and the intermediate config becomes a profile
            // before the second hop.
            var dixon5Config = _configProfileManager.Value.CreateProfileFromConfig(dixon5TransferDef.Transfer(targetDevice, source));
            var transferDefinition = new Dixon5TransferDefinition();
            return transferDefinition.Transfer(targetDevice, dixon5Config);
        }
    }
}
