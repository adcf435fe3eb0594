/*
 * Converts Wendy SMax monitor profiles of three kinds (ABV LF, ABV and RSV LF) into Dixon5 monitor
 * configs by chaining existing per-generation transfer definitions instead of mapping fields
 * directly. Each exported class binds one Wendy source profile type to the generic base, which
 * fixes the target device type to Dixon5MonitorDevice. Within TransferImpl, each hop's output
 * config goes to the MEF-imported config profile manager, which turns it into the source profile
 * for the next hop. The hops must run in the order written, since each one consumes what the one
 * before produced.
 */
using System;
using System.ComponentModel.Composition;

using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.SMax;
using CommonProfileModule.Profile.SMax.AbsoluteBearingVibration;
using CommonProfileModule.Profile.SMax.AbsoluteBearingVibrationLF;
using CommonProfileModule.Profile.SMax.RelativShaftVibrationLF;
using Dixon5MonitorModule;
using JalteRo.Profile.SMax.AbsoluteBearingVibration;
using JalteRo.Profile.SMax.AbsoluteBearingVibrationLF;
using JalteRo.Profile.SMax.RelativeShaftVibrationLF;
using DixonProfileModule.ProfileDixon.SMax;

namespace BobToWendyConverterModule.Converter.Dixon5Transfer.UM.WendyToDixon5.SMax
{
    /// <summary>
    /// Generic base shared by the three Wendy-to-Dixon5 SMax definitions. Tsource must derive from
    /// AbstractSMaxProfile, and TTarget must be an AbstractDixonSMaxProfile with a parameterless
    /// constructor. The constructor passes the constant 65 to the base constructor for every
    /// subclass.
    /// </summary>
    public abstract class AbstractSmaxTransferDefinition<Tsource, TTarget> : AbstractTransferDefinition<Dixon5MonitorDevice, Tsource>
        where Tsource : AbstractSMaxProfile
        where TTarget : AbstractDixonSMaxProfile, new()
    {
        /// <inheritdoc />
        public AbstractSmaxTransferDefinition() : base(65)
        {
        }
    }

    /// <summary>
    ///     SMax ABV LF Transfer Definition
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvLfTransferDefinition :
        AbstractSmaxTransferDefinition<WendyMonitorSMaxAbvLfProfile, Dixon5MonitorSMaxAbvLfProfile>
    {
        /// <summary>
        /// MEF sets this field when the exported instance is composed, and null! only satisfies the
        /// nullable checker. TransferImpl reads .Value on its first hop, so it needs a composed
        /// instance.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> _configProfileManager = null!;

        /// <summary>
        /// Converts Wendy to Dixon5 in four hops: Wendy to Zalmevan2, Zalmevan2 to Dixon, Dixon to
        /// Dixon4, Dixon4 to Dixon5. Every config except the last is rebuilt into a profile,
        /// because the next definition takes a profile as its source.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice,
            WendyMonitorSMaxAbvLfProfile source)
        {
            // Going back to Zalmevan2 first lets the existing Zalmevan2-based chain be reused for
            // the remaining hops.
            var wendyToBerard2SmaxAbvLfTransferDefinition =
                new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxAbvLfTransferDefinition();

            // The config from the Wendy hop is not returned. It only exists to be turned into the
            // profile that the Zalmevan2-to-Dixon hop below accepts as its source.
            var configProfileFromZalmevan2Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    wendyToBerard2SmaxAbvLfTransferDefinition.Transfer(targetDevice, source));
            
            // Each hop class is named with global:: and its full namespace because it shares the
            // simple name SMaxAbvLfTransferDefinition with this class. Inside this class an
            // unqualified name would bind to the enclosing type itself.
            var zalmevan2ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvLfTransferDefinition();
            // Every hop is given the same targetDevice, so the Dixon and Dixon4 steps also run
            // against the Dixon5 device passed in by the caller.
            var configProfileFromDixon5Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    zalmevan2ToDixon5TransferDefinition.Transfer(targetDevice, configProfileFromZalmevan2Transfer));

            // This hop must follow the Dixon hop because it takes the profile rebuilt from that
            // hop's config as its source.
            var dixonToDixon4TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvLfTransferDefinition();
            var configProfileFromDixon4Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    dixonToDixon4TransferDefinition.Transfer(targetDevice, configProfileFromDixon5Transfer));

            // The last hop brings the data to Dixon5, the generation this class targets.
            var dixon4ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvLfTransferDefinition();

            // This result is not passed to CreateProfileFromConfig because no further hop needs a
            // profile. The Dixon5 config goes straight back to the caller.
            var sMaxAbvTransferDefinitionDixon5ToDixon61 =
                dixon4ToDixon5TransferDefinition.Transfer(targetDevice, configProfileFromDixon4Transfer);

            return sMaxAbvTransferDefinitionDixon5ToDixon61;
        }
    }

    /// <summary>
    ///     SMax ABV Transfer Definition
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvTransferDefinition :
        AbstractSmaxTransferDefinition<WendyMonitorSMaxAbvProfile, Dixon5MonitorSMaxAbvProfile>
    {
        /// <summary>
        /// This field is filled by MEF in the same way as in the ABV LF class, and it must be set
        /// before TransferImpl runs.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> _configProfileManager = null!;

        /// <summary>
        /// Same four hops as the ABV LF chain: Wendy to Zalmevan2 to Dixon to Dixon4 to Dixon5.
        /// Intermediate configs are rebuilt into profiles between the hops.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice, WendyMonitorSMaxAbvProfile source)
        {
            // Every hop in this chain uses the plain ABV definition of its generation rather than
            // the LF one, matching the WendyMonitorSMaxAbvProfile source.
            var wendyToBerard2SMaxAbvTransferDefinition =
                new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxAbvTransferDefinition();

            var configProfileFromZalmevan2Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    wendyToBerard2SMaxAbvTransferDefinition.Transfer(targetDevice, source));

            // The profile rebuilt from the Wendy hop is the only input here; the original Wendy
            // source is not passed on past the first hop.
            var zalmevan2ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvTransferDefinition();
            var configProfileFromDixon5Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    zalmevan2ToDixon5TransferDefinition.Transfer(targetDevice, configProfileFromZalmevan2Transfer));

            var dixonToDixon4TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvTransferDefinition();
            // The Dixon4 profile is produced in the same way, from this hop's config through
            // CreateProfileFromConfig, for use by the final hop.
            var configProfileFromDixon4Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    dixonToDixon4TransferDefinition.Transfer(targetDevice, configProfileFromDixon5Transfer));

            var dixon4ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxAbvTransferDefinition();

            // Unlike the three earlier results, this Dixon5 config is returned as it is.
            var sMaxAbvTransferDefinitionDixon5ToDixon61 =
                dixon4ToDixon5TransferDefinition.Transfer(targetDevice, configProfileFromDixon4Transfer);

            return sMaxAbvTransferDefinitionDixon5ToDixon61;
        }
    }

    /// <summary>
    ///     SMax Rsv LF Transfer Definition
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvLfTransferDefinition :
        AbstractSmaxTransferDefinition<WendyMonitorSMaxRsvLfProfile, Dixon5MonitorSMaxRsvLfProfile>
    {
        /// <summary>
        /// This field is MEF-imported like in the other two classes, so the instance must be
        /// composed before a transfer.
        /// </summary>
        [Import] private Lazy<IConfigProfileManager> _configProfileManager = null!;

        /// <summary>
        /// Four hops: Wendy to Zalmevan2, Zalmevan2 to Dixon, Dixon to Dixon4, Dixon4 to Dixon5. Each
        /// intermediate config is turned back into a profile so the following definition can
        /// consume it.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon5MonitorDevice targetDevice,
            WendyMonitorSMaxRsvLfProfile source)
        {
            // Each hop in this chain uses its generation's SMaxRsvLfTransferDefinition, matching
            // the WendyMonitorSMaxRsvLfProfile source.
            var wendyToBerard2SMaxRsvTransferDefinition =
                new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxRsvLfTransferDefinition();
            var configProfileFromZalmevan2Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    wendyToBerard2SMaxRsvTransferDefinition.Transfer(targetDevice, source));

            var zalmevan2ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxRsvLfTransferDefinition();
            var configProfileFromDixon5Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    zalmevan2ToDixon5TransferDefinition.Transfer(targetDevice, configProfileFromZalmevan2Transfer));

            // The order of the hops is fixed: this Dixon-to-Dixon4 step reads the profile built
            // from the Zalmevan2-to-Dixon output.
            var dixonToDixon4TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvLfTransferDefinition();
            var configProfileFromDixon4Transfer =
                _configProfileManager.Value.CreateProfileFromConfig(
                    dixonToDixon4TransferDefinition.Transfer(targetDevice, configProfileFromDixon5Transfer));

            var dixon4ToDixon5TransferDefinition =
                new global::BobToWendyConverterModule.Converter.Dixon5Transfer.UM.Dixon4ToDixon5.SMax.SMaxRsvLfTransferDefinition();

            // The final Transfer result is handed back without being rebuilt into a profile.
            var sMaxAbvTransferDefinitionDixon5ToDixon61 =
                dixon4ToDixon5TransferDefinition.Transfer(targetDevice, configProfileFromDixon4Transfer);

            return sMaxAbvTransferDefinitionDixon5ToDixon61;
        }
    }
}
