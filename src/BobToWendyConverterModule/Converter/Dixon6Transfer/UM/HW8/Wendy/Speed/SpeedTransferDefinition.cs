/*
 * Converts a Wendy speed profile into a Dixon6 HW8 monitor config by running four converters in a
 * fixed order: Zalmevan, Zalmevan2 for HW8, Dixon for HW8, then Dixon6 for HW8. Between steps the
 * config profile manager turns the returned config back into a profile, because each converter
 * takes a profile as input. The last step's config is the result.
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
using ConvDixon6 = BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Dixon.HW8ToHW8_Speed;
using ConvDixon = BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2.HW8ToHW8_Speed;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.HW8.Wendy.Speed;

[Export(typeof(ITransferDefinition))]
internal class SpeedTransferDefinition : AbstractTransferDefinition<Dixon6HW8MonitorDevice, WendyMonitorSpeedProfile>
{
    [Import] private Lazy<IConfigProfileManager> _configProfileManager;

    /// <summary>
    /// The value 77 is passed to the base class unchanged, the same value the redundant speed
    /// converter uses.
    /// </summary>
    public SpeedTransferDefinition()
        : base(77)
    {
    }

    protected override IDeviceConfig TransferImpl(Dixon6HW8MonitorDevice targetDevice, WendyMonitorSpeedProfile source)
    {
        // No step catches exceptions, so a failure in any converter propagates and no partial
        // config is returned.
        var convZalmevan = new ConvZalmevan.SpeedTransferDefinition();
        var zalmevanProfile = _configProfileManager.Value.CreateProfileFromConfig(convZalmevan.Transfer(targetDevice, source));

        var convZalmevan2 = new ConvZalmevan2.SpeedTransferDefinition();
        var zalmevan2Profile = _configProfileManager.Value.CreateProfileFromConfig(convZalmevan2.Transfer(targetDevice, zalmevanProfile));

        var convDixon = new ConvDixon.SpeedTransferDefinition();
        var dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(convDixon.Transfer(targetDevice, zalmevan2Profile));

        var convDixon6 = new ConvDixon6.SpeedTransferDefinition();
        return convDixon6.Transfer(targetDevice, dixonProfile);
    }
}
