/*
 * Converts a Wendy absolute shaft vibration profile into a Dixon6 monitor config through five
 * converters: Zalmevan2, Dixon, Dixon2, Dixon5 and Dixon6. It has no Zalmevan or Dixon4 step and
 * goes from Dixon2 straight to Dixon5. Each intermediate config is rebuilt into a profile by the
 * config profile manager so it can be the next step's input, and every step targets the same
 * Dixon6 device.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.AbsoluteShaftVibration;
using Dixon6MonitorModule;
using ConvZalmevan2 = BobToWendyConverterModule.Converter.WendyToZalmevan2.AbsoluteShaftVibration;
using ConvDixon = BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.AbsoluteShaftVibration;
using ConvDixon2 = BobToWendyConverterModule.Converter.Dixon2Transfer.UM.DixonToDixon2.AbsoluteShaftVibration;
using ConvDixon5 = BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon2ToDixon5.AbsoluteShaftVibration;
using ConvDixon6 = BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.AbsoluteShaftVibration;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.WendyToDixon6.AbsoluteShaftVibration;

[Export(typeof(ITransferDefinition))]
public class AbsoluteShaftVibrationTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice, AbsoluteShaftVibrationProfile>
{
    /// <summary>
    /// Lazy import, so the manager is fetched on the first Value access, during the first
    /// conversion.
    /// </summary>
    [Import] private Lazy<IConfigProfileManager> configProfileManager;

    public AbsoluteShaftVibrationTransferDefinition()
        : base(94)
    {
    }

    protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, AbsoluteShaftVibrationProfile source)
    {
        var convZalmevan2 = new ConvZalmevan2.AbsoluteShaftVibrationTransferDefinition();
        var zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(convZalmevan2.Transfer(targetDevice, source));

        var convDixon = new ConvDixon.AbsoluteShaftVibrationTransferDefinition();
        var dixonProfile = configProfileManager.Value.CreateProfileFromConfig(convDixon.Transfer(targetDevice, zalmevan2Profile));

        // The Dixon2 step consumes the Dixon profile, and its output feeds the Dixon5 step, so
        // moving or removing it changes what the later steps receive.
        var convDixon2 = new ConvDixon2.AbsoluteShaftVibrationTransferDefinition();
        var dixon2Profile = configProfileManager.Value.CreateProfileFromConfig(convDixon2.Transfer(targetDevice, dixonProfile));

        var convDixon5 = new ConvDixon5.AbsoluteShaftVibrationTransferDefinition();
        var dixon5Profile = configProfileManager.Value.CreateProfileFromConfig(convDixon5.Transfer(targetDevice, dixon2Profile));

        var convDixon6 = new ConvDixon6.AbsoluteShaftVibrationTransferDefinition();
        return convDixon6.Transfer(targetDevice, dixon5Profile);
    }
}
