/*
 * Converts a redundant Wendy speed profile into a configuration for a Dixon6 HW8 monitor by
 * chaining four existing converters. Each step returns a device config, and the shared config
 * profile manager turns it back into a profile, because the next converter takes a profile as its
 * input. Only the config from the final Dixon6 step leaves the method.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.Speed;
using Dixon6MonitorModule;
using ConvZalmevan = BobToWendyConverterModule.Converter.WendyToZalmevan.Speed;
using ConvZalmevan2 = BobToWendyConverterModule.Converter.ZalmevanToZalmevan2HW8.Speed;
using ConvDixon = BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed;
using ConvDixon6 = BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed;


namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Wendy.Speed;

[Export(typeof(ITransferDefinition))]
internal class RedundantSpeedTransferDefinition : AbstractTransferDefinition<Dixon6HW8MonitorDevice, WendyMonitorSpeedProfileRedundant>
{
    /// <summary>
    /// Lazy, so the manager is only obtained on the first Value access inside TransferImpl, not
    /// when the object is built.
    /// </summary>
    [Import] private Lazy<IConfigProfileManager> _configProfileManager;

    public RedundantSpeedTransferDefinition()
        : base(77)
    {
    }

    /// <summary>
    /// There are four steps: Zalmevan, Zalmevan2 for HW8, Dixon for HW8, then Dixon6 for HW8.
    /// </summary>
    protected override IDeviceConfig TransferImpl(Dixon6HW8MonitorDevice targetDevice, WendyMonitorSpeedProfileRedundant source)
    {
        // Every step receives the same Dixon6 HW8 target device, not a device of the intermediate
        // generation it produces.
        var convZalmevan = new ConvZalmevan.RedundantSpeedTransferDefinition();
        var zalmevanProfile = _configProfileManager.Value.CreateProfileFromConfig(convZalmevan.Transfer(targetDevice, source));

        var convZalmevan2 = new ConvZalmevan2.RedundantSpeedTransferDefinition();
        var zalmevan2Profile = _configProfileManager.Value.CreateProfileFromConfig(convZalmevan2.Transfer(targetDevice, zalmevanProfile));

        var convDixon = new ConvDixon.RedundantSpeedTransferDefinition();
        var dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(convDixon.Transfer(targetDevice, zalmevan2Profile));

        var convDixon6 = new ConvDixon6.RedundantSpeedTransferDefinition();
        // The final config is returned as it is rather than rebuilt into a profile.
        return convDixon6.Transfer(targetDevice, dixonProfile);
    }
}
