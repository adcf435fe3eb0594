/*
 * Converts Wendy SMax vibration profiles (absolute bearing vibration and its LF variant) into
 * Dixon6 device configs by chaining existing single-generation converters rather than mapping
 * fields. Each TransferImpl calls one step's Transfer and turns the returned config back into a
 * profile through the config profile manager. That profile becomes the source of the next step, so
 * each step sees only the previous step's output. The last step's config is returned without being
 * turned into a profile. Both concrete classes are exported to MEF as ITransferDefinition and
 * share the generic base below.
 */
namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.WendyToDixon6.SMax
{
    using System;
    using System.ComponentModel.Composition;

    using CommonDeviceInterface.Profile;

    using CommonDeviceInterfaces.Device;

    using CommonProfileModule.Profile.SMax;
    using CommonProfileModule.Profile.SMax.AbsoluteBearingVibration;
    using CommonProfileModule.Profile.SMax.AbsoluteBearingVibrationLF;

    using Dixon6MonitorModule;

    using DixonProfileModule.ProfileDixon.SMax;

    using ElroNor.Profile.SMax;
    using ElroNor.Profile.SMax.AbsoluteBearingVibration;
    using ElroNor.Profile.SMax.AbsoluteBearingVibrationLF;
    using global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax;
    using global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax;
    using global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax;
    using global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax;
    using global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax;

    /// <summary>
    /// Abstract transfer for from <see cref="AbstractSMaxProfile"/> to <see cref="AbstractDixonSMaxProfile"/>
    /// </summary>
    public abstract class AbstractSmaxTransferDefinition<Tsource, TTarget>
        : AbstractTransferDefinition<Dixon6MonitorDevice, Tsource>
        where Tsource : AbstractSMaxProfile
        where TTarget : AbstractDixonSMaxProfile, new()
    {
        /// <summary>
        /// Every SMax chain derived from this base passes 95 to AbstractTransferDefinition; the two
        /// exported classes below declare no constructor, so they inherit this value.
        /// </summary>
        protected AbstractSmaxTransferDefinition()
            : base(95)
        {
        }
    }

    /// <summary>
    /// Transferhelper for converting <see cref="WendyMonitorSMaxAbvProfile"/> to <see cref="Dixon6MonitorSMaxAbvProfile"/>
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvTransferDefinition : 
        AbstractSmaxTransferDefinition
        <WendyMonitorSMaxAbvProfile,
        Dixon6MonitorSMaxAbvProfile>
    {
        /// <summary>
        /// Resolved through the service locator on the first access to Value, which is the first
        /// TransferImpl call, not at construction; unlike an [Import] field it does not depend on
        /// this instance having been composed by MEF.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager =
            new Lazy<IConfigProfileManager>(() => CommonServiceLocator.ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        /// <summary>
        /// The ABV profile passes through five steps: Wendy to Zalmevan2, Zalmevan2 to Dixon, Dixon
        /// to Dixon4, Dixon4 to Dixon5 and Dixon5 to Dixon6.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, WendyMonitorSMaxAbvProfile source)
        {
            // The first step goes straight to Zalmevan2 and skips the Zalmevan generation that the
            // speed chain passes through.
            var transferWendyToZalmevan =
                new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxAbvTransferDefinition();

            // The config from the Wendy to Zalmevan2 step is rebuilt into a profile here, because
            // the next converter's Transfer takes a profile as its source, not a config.
            var IntermZalmevan2 =
                    _configProfileManager.Value.CreateProfileFromConfig(transferWendyToZalmevan.Transfer(targetDevice, source));

            // Each step builds a fresh converter with new, and the same Dixon6 target device is
            // passed to every step, the intermediate ones included.
            var transferZalmevan2ToDixon =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvTransferDefinition();
            var IntermDixon =
                        _configProfileManager.Value.CreateProfileFromConfig(transferZalmevan2ToDixon.Transfer(targetDevice, IntermZalmevan2));

            var transferDixonToDixon4 =
                new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvTransferDefinition();
            var IntermDixon4 =
                        _configProfileManager.Value.CreateProfileFromConfig(transferDixonToDixon4.Transfer(targetDevice, IntermDixon));

            var transferDixon4ToDixon5 =
                new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvTransferDefinition();
            var IntermDixon5 =
                        _configProfileManager.Value.CreateProfileFromConfig(transferDixon4ToDixon5.Transfer(targetDevice, IntermDixon4));

            var transferDixon5ToDixon6 =
                new global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxAbvTransferDefinition();
            // No step is wrapped in exception handling, so a failure anywhere in the chain stops
            // the later steps and propagates to the caller of Transfer.
            return transferDixon5ToDixon6.Transfer(targetDevice, IntermDixon5);
        }
    }

    /// <summary>
    /// Transferhelper for converting <see cref="WendyMonitorSMaxAbvLfProfile"/> to <see cref="Dixon6MonitorSMaxAbvLfProfile"/>
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvLfTransferDefinition : AbstractSmaxTransferDefinition
        <WendyMonitorSMaxAbvLfProfile,
        Dixon6MonitorSMaxAbvLfProfile>
    {
        /// <summary>
        /// This Lazy is separate from the one in SMaxAbvTransferDefinition, so each class resolves
        /// the manager on its own first use.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager =
            new Lazy<IConfigProfileManager>(() => CommonServiceLocator.ServiceLocator.Current.GetInstance<IConfigProfileManager>());

        /// <summary>
        /// Follows the same five generations as the ABV chain, but every step uses the LF converter
        /// from the matching namespace instead of the ABV one.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, WendyMonitorSMaxAbvLfProfile source)
        {
            var transferWendyToZalmevan =
                new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxAbvLfTransferDefinition();

            var IntermZalmevan2 =
                    _configProfileManager.Value.CreateProfileFromConfig(transferWendyToZalmevan.Transfer(targetDevice, source));

            var transferZalmevan2ToDixon =
                     new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvLfTransferDefinition();
            var IntermDixon =
                        _configProfileManager.Value.CreateProfileFromConfig(transferZalmevan2ToDixon.Transfer(targetDevice, IntermZalmevan2));

            var transferDixonToDixon4 =
                     new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvLfTransferDefinition();
            var IntermDixon4 =
                        _configProfileManager.Value.CreateProfileFromConfig(transferDixonToDixon4.Transfer(targetDevice, IntermDixon));

            var transferDixon4ToDixon5 =
                     new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvLfTransferDefinition();
            var IntermDixon5 =
                        _configProfileManager.Value.CreateProfileFromConfig(transferDixon4ToDixon5.Transfer(targetDevice, IntermDixon4));

            var transferDixon5ToDixon6 =
                     new global::BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax.SMaxAbvLfTransferDefinition();
            return transferDixon5ToDixon6.Transfer(targetDevice, IntermDixon5);
        }
    }
}
