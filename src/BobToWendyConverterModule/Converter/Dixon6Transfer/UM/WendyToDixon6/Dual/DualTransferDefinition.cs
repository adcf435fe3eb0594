/*
 * Converts a Wendy dual profile into a Dixon6 monitor config through six chained converters:
 * Zalmevan, Zalmevan2, Dixon, Dixon4, Dixon5 and Dixon6. Each converter returns a device config
 * built for the same Dixon6 target. The config profile manager turns that config into a profile,
 * and that profile is the only thing handed to the next converter. Only the final Dixon6 config
 * leaves the method, so the intermediate configs and profiles are discarded.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using Dixon6MonitorModule;
using ConvZalmevan = BobToWendyConverterModule.Converter.WendyToZalmevan.Dual;
using ConvZalmevan2 = BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Dual;
using ConvDixon = BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.Dual;
using ConvDixon4 = BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.Dual;
using ConvDixon5 = BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.Dual;
using ConvDixon6 = BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.Dual;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.WendyToDixon6.Dual;

/// <summary>
/// The transfer definition for converting a Wendy dual profile to a Dixon6 monitor device configuration
/// </summary>
[Export(typeof(ITransferDefinition))]
class DualTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice, WendyMonitorDualProfile>
{
    #region Fields

    /// <summary>
    /// Lazily imported, so the manager is resolved on the first Value access in TransferImpl, and
    /// that one instance then serves all five profile rebuilds.
    /// </summary>
    [Import] private Lazy<IConfigProfileManager> configProfileManager;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="DualTransferDefinition"/> class.
    /// </summary>
    public DualTransferDefinition()
        : base(94)
    {
    }

    #endregion Constructors

    /// <summary>
    /// Unlike the SMax chains, dual profiles first pass through Zalmevan before Zalmevan2.
    /// </summary>
    protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, WendyMonitorDualProfile source)
    {
        var convZalmevan = new ConvZalmevan.DualTransferDefinition();
        var zalmevanProfile = configProfileManager.Value.CreateProfileFromConfig(convZalmevan.Transfer(targetDevice, source));

        var convZalmevan2 = new ConvZalmevan2.DualTransferDefinition();
        var zalmevan2Profile = configProfileManager.Value.CreateProfileFromConfig(convZalmevan2.Transfer(targetDevice, zalmevanProfile));

        var convDixon = new ConvDixon.DualTransferDefinition();
        var dixonProfile = configProfileManager.Value.CreateProfileFromConfig(convDixon.Transfer(targetDevice, zalmevan2Profile));

        // Here Dixon4 sits between Dixon and Dixon5, whereas the absolute shaft vibration chain
        // passes through Dixon2 at this point.
        var convDixon4 = new ConvDixon4.DualTransferDefinition();
        var dixon4Profile = configProfileManager.Value.CreateProfileFromConfig(convDixon4.Transfer(targetDevice, dixonProfile));

        var convDixon5 = new ConvDixon5.DualTransferDefinition();
        var dixon5Profile = configProfileManager.Value.CreateProfileFromConfig(convDixon5.Transfer(targetDevice, dixon4Profile));

        var convDixon6 = new ConvDixon6.DualTransferDefinition();
        // The last step's config is returned as it is, not rebuilt into a profile.
        return convDixon6.Transfer(targetDevice, dixon5Profile);
    }
}
