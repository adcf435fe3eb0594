/*
 * Converts a Wendy SMax RsvLf profile into a Dixon6 monitor config by running five converters in
 * order: Zalmevan2, Dixon, Dixon4, Dixon5 and Dixon6. Between steps the config profile manager
 * rebuilds each returned config into a profile for the next converter, and only the final config
 * is returned. Unlike the dual chain, it starts at Zalmevan2 with no Zalmevan step.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.SMax.RelativShaftVibrationLF;
using ElroNor.Profile.SMax.RelativeShaftVibrationLF;
using Dixon6MonitorModule;
using ConvZalmevan2 = BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax;
using ConvDixon = BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax;
using ConvDixon4 = BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax;
using ConvDixon5 = BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax;
using ConvDixon6 = BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.WendyToDixon6.SMax;

[Export(typeof(ITransferDefinition))]
public class SMaxRsvLfTransferDefinition : AbstractSmaxTransferDefinition<WendyMonitorSMaxRsvLfProfile, Dixon6MonitorSMaxRsvLfProfile>
{
    /// <summary>
    /// The manager comes from the global service locator rather than from an MEF import, and the
    /// lookup runs only on the first Value access. A missing registration therefore shows up during
    /// the first conversion, not at construction.
    /// </summary>
    private readonly Lazy<IConfigProfileManager> _configProfileManager = new(() => CommonServiceLocator.ServiceLocator.Current.GetInstance<IConfigProfileManager>());

    protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, WendyMonitorSMaxRsvLfProfile source)
    {
        var convZalmevan2 = new ConvZalmevan2.SMaxRsvLfTransferDefinition();
        var zalmevan2_profile = _configProfileManager.Value.CreateProfileFromConfig(convZalmevan2.Transfer(targetDevice, source));

        var convDixon = new ConvDixon.SMaxRsvLfTransferDefinition();
        var dixon_profile = _configProfileManager.Value.CreateProfileFromConfig(convDixon.Transfer(targetDevice, zalmevan2_profile));

        var convDixon4 = new ConvDixon4.SMaxRsvLfTransferDefinition();
        var dixon4_profile = _configProfileManager.Value.CreateProfileFromConfig(convDixon4.Transfer(targetDevice, dixon_profile));

        var convDixon5 = new ConvDixon5.SMaxRsvLfTransferDefinition();
        var dixon5_profile = _configProfileManager.Value.CreateProfileFromConfig(convDixon5.Transfer(targetDevice, dixon4_profile));

        var convDixon6 = new ConvDixon6.SMaxRsvLfTransferDefinition();
        return convDixon6.Transfer(targetDevice, dixon5_profile);
    }
}
