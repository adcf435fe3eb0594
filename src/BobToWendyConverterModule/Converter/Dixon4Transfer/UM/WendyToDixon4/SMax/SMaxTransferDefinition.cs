/*
 * Converts Wendy SMax vibration profiles into Dixon4 profiles by running three existing
 * conversions in a row: Wendy to Zalmevan2, Zalmevan2 to Dixon, and Dixon to Dixon4. After each of
 * the first two steps, the injected profile manager turns the produced config back into a profile,
 * so the next step receives a profile as its source. Each of the four exported classes repeats
 * this chain for one vibration kind and differs only in the step definitions it creates. The
 * config from the last step is returned unchanged.
 */
using System;
using System.ComponentModel.Composition;
using ZalmevanMonitorModule;
using Zalmevan2MonitorModule;
using CommonProfileModule.Profile.SMax;
using CommonProfileModule.Profile.SMax.AbsoluteBearingVibration;
using CommonProfileModule.Profile.SMax.AbsoluteBearingVibrationLF;
using CommonProfileModule.Profile.SMax.RelativShaftVibration;
using CommonProfileModule.Profile.SMax.RelativShaftVibrationLF;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using FenbeRio;
using DixonProfileModule.ProfileDixon.SMax;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibration;
using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
using DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibration;
using DixonProfileModule.ProfileDixon.SMax.RelativeShaftVibrationLF;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibration;
using GalriLio.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibration;
using GalriLio.ProfileDixon.SMax.RelativeShaftVibrationLF;
using Dixon4MonitorModule;


namespace BobToWendyConverterModule.Converter.Dixon4Transfer.UM.WendyToDixon4.SMax
{
    /// <summary>
    /// Holds only the shared constructor and the type constraints; each subclass supplies its own
    /// TransferImpl.
    /// </summary>
    public abstract class AbstractSmaxTransferDefinition<Tsource, TTarget> :
        AbstractTransferDefinition<Dixon4MonitorDevice, Tsource>
        where Tsource : AbstractSMaxProfile
        where TTarget : AbstractDixonSMaxProfile, new()
    {
        public AbstractSmaxTransferDefinition()
            : base(55)
        {

        }
    }

    /// <summary>
    /// Wendy absolute-bearing-vibration profile, converted through Zalmevan2 and Dixon to Dixon4.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvTransferDefinition : AbstractSmaxTransferDefinition<WendyMonitorSMaxAbvProfile, Dixon4MonitorSMaxAbvProfile>
    {
        /// <summary>
        /// Filled by MEF composition; the Lazy wrapper delays creating the manager until Value is
        /// first read inside TransferImpl.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        /// <summary>
        /// Each call creates new step definitions and runs them in order; an exception from any
        /// step ends the chain and nothing is returned.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice, WendyMonitorSMaxAbvProfile source)
        {
            var transfer = new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxAbvTransferDefinition();
            // The first step goes straight from Wendy to Zalmevan2, unlike the dual chain, which
            // passes through Zalmevan.
            AbstractConfigProfile zalmevan2Profile = _configProfileManager.Value.CreateProfileFromConfig(transfer.Transfer(targetDevice, source));

            var transfer1 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvTransferDefinition();
            // CreateProfileFromConfig rebuilds a profile from the Zalmevan2-to-Dixon config, and
            // that profile is the source for the Dixon4 step.
            AbstractConfigProfile dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(transfer1.Transfer(targetDevice, zalmevan2Profile));

            // This is the Dixon-to-Dixon4 SMax definition, which builds the Dixon4 profile and
            // writes it into a new default config.
            var transfer2 = new Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvTransferDefinition();
            // The final config is returned directly and is not converted back into a profile.
            return transfer2.Transfer(targetDevice, dixonProfile);
        }
    }


    /// <summary>
    /// Wendy relative-shaft-vibration profile, converted through Zalmevan2 and Dixon to Dixon4 in
    /// the same order as the other vibration kinds.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvTransferDefinition : AbstractSmaxTransferDefinition<WendyMonitorSMaxRsvProfile, Dixon4MonitorSMaxRsvProfile>
    {
        /// <summary>
        /// Each exported class declares its own manager import, because the abstract base does not
        /// hold one.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice, WendyMonitorSMaxRsvProfile source)
        {
            // Every step here uses the relative-shaft-vibration definitions; mixing kinds between
            // steps would give a definition a source type it does not accept.
            var transfer = new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxRsvTransferDefinition();
            AbstractConfigProfile zalmevan2Profile = _configProfileManager.Value.CreateProfileFromConfig(transfer.Transfer(targetDevice, source));

            var transfer1 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxRsvTransferDefinition();
            AbstractConfigProfile dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(transfer1.Transfer(targetDevice, zalmevan2Profile));

            var transfer2 = new Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvTransferDefinition();
            return transfer2.Transfer(targetDevice, dixonProfile);
        }
    }


    /// <summary>
    /// Low-frequency absolute-bearing variant; the chain has the same three steps, using the Lf
    /// definitions.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvLfTransferDefinition : AbstractSmaxTransferDefinition<WendyMonitorSMaxAbvLfProfile, Dixon4MonitorSMaxAbvLfProfile>
    {
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice, WendyMonitorSMaxAbvLfProfile source)
        {
            // The Wendy source goes straight to Zalmevan2, and the returned config is turned into
            // a profile before the Dixon step.
            var transfer = new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxAbvLfTransferDefinition();
            AbstractConfigProfile zalmevan2Profile = _configProfileManager.Value.CreateProfileFromConfig(transfer.Transfer(targetDevice, source));

            var transfer1 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxAbvLfTransferDefinition();
            AbstractConfigProfile dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(transfer1.Transfer(targetDevice, zalmevan2Profile));

            var transfer2 = new Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxAbvLfTransferDefinition();
            return transfer2.Transfer(targetDevice, dixonProfile);
        }
    }


    /// <summary>
    /// Low-frequency relative-shaft variant of the same three-step chain.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvLfTransferDefinition : AbstractSmaxTransferDefinition<WendyMonitorSMaxRsvLfProfile, Dixon4MonitorSMaxRsvLfProfile>
    {
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        protected override IDeviceConfig TransferImpl(Dixon4MonitorDevice targetDevice, WendyMonitorSMaxRsvLfProfile source)
        {
            var transfer = new global::BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax.SMaxRsvLfTransferDefinition();
            AbstractConfigProfile zalmevan2Profile = _configProfileManager.Value.CreateProfileFromConfig(transfer.Transfer(targetDevice, source));

            var transfer1 = new global::BobToWendyConverterModule.Converter.DixonTransfer.UM.Zalmevan2ToDixon.SMax.SMaxRsvLfTransferDefinition();
            // The Dixon profile rebuilt here is the only input the final Dixon4 step receives.
            AbstractConfigProfile dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(transfer1.Transfer(targetDevice, zalmevan2Profile));

            var transfer2 = new Converter.Dixon4Transfer.UM.DixonToDixon4.SMax.SMaxRsvLfTransferDefinition();
            return transfer2.Transfer(targetDevice, dixonProfile);
        }
    }
}
