/*
 * Converts a Dixon4 SMax relative shaft vibration LF profile into a Dixon6 config in two hops. In
 * this file the alias Dixon5AbvTransfer points at the Dixon4 to Dixon5 RsvLf definition, and
 * Dixon6MonitorSMaxAbvLfProfile points at the Dixon6 RsvLf profile. The intermediate Dixon5 config
 * is turned back into a profile before the Dixon5 to Dixon6 step.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using Dixon4MonitorSMaxRsvLfProfile = GalriLio.ProfileDixon.SMax.RelativeShaftVibrationLF.Dixon4MonitorSMaxRsvLfProfile;
using Dixon5AbvTransfer = BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxRsvLfTransferDefinition;
using Dixon5TransferDefinition = BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxRsvLfTransferDefinition;
using Dixon6MonitorSMaxAbvLfProfile = ElroNor.Profile.SMax.RelativeShaftVibrationLF.Dixon6MonitorSMaxRsvLfProfile;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon4ToDixon6.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvLfTransferDefinition : AbstractSmaxTransferDefinition<Dixon4MonitorSMaxRsvLfProfile, Dixon6MonitorSMaxAbvLfProfile>
    {
        /// <summary>
        /// The service locator lookup is deferred until the first transfer reads Value.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager =
            new Lazy<IConfigProfileManager>(() => ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        protected override IDeviceConfig TransferImpl(Dixon6MonitorModule.Dixon6MonitorDevice targetDevice, Dixon4MonitorSMaxRsvLfProfile source)
        {
            var dixon5TransferDef = new Dixon5AbvTransfer();
            // The Dixon5 config must become a profile because the Dixon5 to Dixon6 RsvLf
            // definition takes a profile as its source.
            var dixon5Config = _configProfileManager.Value.CreateProfileFromConfig(dixon5TransferDef.Transfer(targetDevice, source));
            var transferDefinition = new Dixon5TransferDefinition();
            return transferDefinition.Transfer(targetDevice, dixon5Config);
        }
    }
}
