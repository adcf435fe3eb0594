/*
 * Converts a Wendy SMax RSV profile into a Dixon6 monitor config through five chained converters.
 * The config profile manager rebuilds each step's output config into a profile before the next
 * step consumes it. The chain has the same shape as the RsvLf chain but uses the RSV converter at
 * every step, and the Dixon6 step's config is returned without being rebuilt.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.SMax.RelativShaftVibration;
using Dixon6MonitorModule;
using ElroNor.Profile.SMax.RelativeShaftVibration;
using ConvZalmevan2 = BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax;
using ConvDixon = BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax;
using ConvDixon4 = BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax;
using ConvDixon5 = BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax;
using ConvDixon6 = BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.WendyToDixon6.SMax;

[Export(typeof(ITransferDefinition))]
public class SMaxRsvTransferDefinition : AbstractSmaxTransferDefinition<WendyMonitorSMaxRsvProfile, Dixon6MonitorSMaxRsvProfile>
{
    /// <summary>
    /// Resolved from the global service locator on the first Value access, not at construction. It
    /// is therefore looked up once per converter object and reused by all four profile rebuilds.
    /// </summary>
    private readonly Lazy<IConfigProfileManager> _configProfileManager = new(() => CommonServiceLocator.ServiceLocator.Current.GetInstance<IConfigProfileManager>());
    protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, WendyMonitorSMaxRsvProfile source)
    {
        var convZalmevan2 = new ConvZalmevan2.SMaxRsvTransferDefinition();
        // Every step feeds the next one, so the order of generations is fixed: Zalmevan2, Dixon,
        // Dixon4, Dixon5, Dixon6.
        var zalmevan2_profile = _configProfileManager.Value.CreateProfileFromConfig(convZalmevan2.Transfer(targetDevice, source));

        var convDixon = new ConvDixon.SMaxRsvTransferDefinition();
        var dixon_profile = _configProfileManager.Value.CreateProfileFromConfig(convDixon.Transfer(targetDevice, zalmevan2_profile));

        var convDixon4 = new ConvDixon4.SMaxRsvTransferDefinition();
        var dixon4_profile = _configProfileManager.Value.CreateProfileFromConfig(convDixon4.Transfer(targetDevice, dixon_profile));

        var convDixon5 = new ConvDixon5.SMaxRsvTransferDefinition();
        var dixon5_profile = _configProfileManager.Value.CreateProfileFromConfig(convDixon5.Transfer(targetDevice, dixon4_profile));

        // Every step, including this one, targets the same Dixon6 device passed in by the caller.
        var convDixon6 = new ConvDixon6.SMaxRsvTransferDefinition();
        return convDixon6.Transfer(targetDevice, dixon5_profile);
    }
}
