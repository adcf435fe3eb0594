/*
 * Turns Wendy Modbus service profiles, in a standard and a free-assignable form, into Telteren
 * Modbus configs. Each definition creates an empty Telteren profile tied to the target service. It
 * copies the serial settings, the Lan1 TCP settings, the register items with their groups, and the
 * holding register swap flag, then writes the profile into a new default config. Register items
 * and groups go through the shared static helper, which builds a fresh object for each one instead
 * of reusing the source object.
 */
using System.ComponentModel.Composition;
using SyvaTec.Services.ModbusService;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;

namespace BobToWendyConverterModule.Converter.Telteren.Modbus
{
    /// <summary>
    /// Copies Modbus input register items into their Telteren types. Each call returns a new
    /// object.
    /// </summary>
    internal static class ModbusInputRegisterTransferHelper
    {
        /// <summary>
        /// Only Id and Title are carried over. Any other property of the group keeps the default of
        /// the new object.
        /// </summary>
        public static SeldaRen.Services.ModbusService.MuceGroup TransferMuceGroup(SeldaRen.Services.ModbusService.MuceGroup source)
        {
            return new SeldaRen.Services.ModbusService.MuceGroup { Id = source.Id, Title = source.Title };
        }

        public static SeldaRen.Services.ModbusService.AbstractModbusUserCfgElement TransferMuce(SeldaRen.Services.ModbusService.AbstractModbusUserCfgElement source)
        {
            // A new item of the same type on the same value and path, with what the Modbus
            // settings store of it: start register, group, bit position and length.
            var muce = source.CreateNew();
            muce.StartRegister = source.StartRegister;
            muce.GroupId = source.GroupId;
            // The bit position is copied only when the new item supports it. The source is then
            // cast to the same interface, which relies on CreateNew returning an IBitPositioning
            // item only when the source is one; otherwise the cast throws InvalidCastException.
            if (muce is SeldaRen.Services.ModbusService.IBitPositioning bitPositioning)
            {
                bitPositioning.BitPos = ((SeldaRen.Services.ModbusService.IBitPositioning)source).BitPos;
            }
            // Size is copied only for text items. Other items keep the size CreateNew gave them,
            // so a text item of size 10 stays 10 while any other item's size is not taken from the
            // source.
            if (muce is SeldaRen.Services.ModbusService.TextModbusUserCfgElement)
            {
                muce.Size = source.Size;
            }
            return muce;
        }
    }

    /// <summary>
    /// Moves a Wendy standard-register Modbus profile onto a Telteren Modbus service.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class ModbusStandardTransferDefinition : AbstractTransferDefinition<ModbusServiceImpl, SeldaRen.Services.ModbusService.Profile.Standard.ModbusServiceProfile>
    {
        /// <summary>
        /// Passes 52 to the base constructor, the same value the OPC UA and SNTP definitions use.
        /// </summary>
        public ModbusStandardTransferDefinition() : base(52)
        {
        }

        /// <summary>
        /// Each step writes a separate part of the new profile, so the order of the steps does not
        /// change the result. All of them must finish before WriteToContainer copies the profile
        /// into the default config that is returned.
        /// </summary>
        protected override IDeviceConfig TransferImpl(ModbusServiceImpl targetDevice, SeldaRen.Services.ModbusService.Profile.Standard.ModbusServiceProfile source)
        {
            var destProfile = new SyvaTec.Services.ModbusService.Profile.Standard.ModbusServiceProfile();
            destProfile.EditorDeviceContext = targetDevice;

            TransferSettings(source.ModbusSettings, destProfile.ModbusSettings);

            // One source group feeds two targets. Its enable flag, port, whitelist flag and
            // addresses go to the Lan1 TCP settings, and its register items and groups go to the
            // service settings.
            TransferTcpSettings(source.ModbusServiceSettings, destProfile.ModbusTcpSettingsLan1);
            TransferServiceSettings(source.ModbusServiceSettings, destProfile.ModbusServiceSettings);
            TransferHoldingRegisterSettings(source.ModbusHoldingRegisterSettings, destProfile.ModbusHoldingRegisterSettings);

            var config = destProfile.CreateNewDefaultConfig();
            destProfile.WriteToContainer(config);

            return config;
        }

        /// <summary>
        /// Copies the master addresses, the responses for unmapped register reads and writes, and
        /// the serial bus settings, including termination and bias for both buses. The destination
        /// is typed as the free-assignable settings view model even though the source is the
        /// standard one.
        /// </summary>
        private void TransferSettings(SeldaRen.Services.ModbusService.Profile.Standard.Groups.ModbusSettingsViewModel src, SeldaRen.Services.ModbusService.Profile.FreeAssignable.Groups.ModbusSettingsViewModel dest)
        {
            dest.Primarymasteraddress = src.Primarymasteraddress;
            dest.Secondarymasteraddress = src.Secondarymasteraddress;
            dest.Unmappedregisterreadresponse = src.Unmappedregisterreadresponse;
            dest.Unmappedregisterwriteresponse = src.Unmappedregisterwriteresponse;

            dest.Enabled = src.Enabled;
            dest.BusSpeed = src.BusSpeed;
            dest.Mode = src.Mode;
            dest.Parity = src.Parity;
            dest.ResponseDelayTime = src.ResponseDelayTime;
            dest.BusterminationActive1= src.BusterminationActive1;
            dest.BiasActive1 = src.BiasActive1;
            dest.BusterminationActive2 = src.BusterminationActive2;
            dest.BiasActive2 = src.BiasActive2;
        }

        private void TransferTcpSettings(SeldaRen.Services.ModbusService.Profile.Standard.Groups.ModbusServiceSettingsViewModel src, SyvaTec.Services.ModbusService.Profile.Common.ModbusTcpSettingsViewModel dest)
        {
            // ServiceEnabled and WhiteListActiv on the source map to Enabled and WhitelistActive.
            // The five IP slots are copied slot for slot, so IP3 stays IP3.
            dest.Enabled = src.ServiceEnabled;
            dest.Port = src.Port;
            dest.WhitelistActive = src.WhiteListActiv;
            dest.IP1 = src.IP1;
            dest.IP2 = src.IP2;
            dest.IP3 = src.IP3;
            dest.IP4 = src.IP4;
            dest.IP5 = src.IP5;
        }

        private void TransferServiceSettings(SeldaRen.Services.ModbusService.Profile.Standard.Groups.ModbusServiceSettingsViewModel src, SyvaTec.Services.ModbusService.Profile.Common.ModbusServiceSettingsViewModel dest)
        {
            // Items are appended, so anything already in the destination list stays ahead of them.
            // Source order is kept, and an empty source list adds nothing.
            foreach (var element in src.Muces)
            {
                dest.Muces.Add(ModbusInputRegisterTransferHelper.TransferMuce(element));
            }

            // Groups are added after the items, as separate new objects. Items keep their copied
            // GroupId values and groups keep their Ids.
            foreach (var element in src.Groups)
            {
                dest.Groups.Add(ModbusInputRegisterTransferHelper.TransferMuceGroup(element));
            }
        }

        private void TransferHoldingRegisterSettings(SeldaRen.Services.ModbusService.Profile.Common.ModbusHoldingRegisterViewModel src, SeldaRen.Services.ModbusService.Profile.Common.ModbusHoldingRegisterViewModel dest)
		{
            // Only the swap flag is copied; the other holding register settings keep the new
            // profile's values.
            dest.SwapRegisterRangesEnabled = src.SwapRegisterRangesEnabled;
        }
    }

    /// <summary>
    /// Runs the same steps as the standard definition, but for a free-assignable Wendy profile. The
    /// private copy methods repeat the standard ones with the free-assignable source groups, so a
    /// field added to one set is not picked up by the other.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class ModbusFreeAssignableTransferDefinition : AbstractTransferDefinition<ModbusServiceImpl, SeldaRen.Services.ModbusService.Profile.FreeAssignable.ModbusServiceProfile>
    {
        public ModbusFreeAssignableTransferDefinition() : base(52)
        {
        }

        protected override IDeviceConfig TransferImpl(ModbusServiceImpl targetDevice, SeldaRen.Services.ModbusService.Profile.FreeAssignable.ModbusServiceProfile source)
        {
            var destProfile = new SyvaTec.Services.ModbusService.Profile.FreeAssignable.ModbusServiceProfile();
            destProfile.EditorDeviceContext = targetDevice;

            TransferSettings(source.ModbusSettings, destProfile.ModbusSettings);

            TransferTcpSettings(source.ModbusServiceSettings, destProfile.ModbusTcpSettingsLan1);
            TransferServiceSettings(source.ModbusServiceSettings, destProfile.ModbusServiceSettings);
            TransferHoldingRegisterSettings(source.ModbusHoldingRegisterSettings, destProfile.ModbusHoldingRegisterSettings);

            var config = destProfile.CreateNewDefaultConfig();
            destProfile.WriteToContainer(config);

            return config;
        }

        /// <summary>
        /// Here the source and the destination have the same settings view model type.
        /// </summary>
        private void TransferSettings(SeldaRen.Services.ModbusService.Profile.FreeAssignable.Groups.ModbusSettingsViewModel src, SeldaRen.Services.ModbusService.Profile.FreeAssignable.Groups.ModbusSettingsViewModel dest)
        {
            dest.Primarymasteraddress = src.Primarymasteraddress;
            dest.Secondarymasteraddress = src.Secondarymasteraddress;
            dest.Unmappedregisterreadresponse = src.Unmappedregisterreadresponse;
            dest.Unmappedregisterwriteresponse = src.Unmappedregisterwriteresponse;

            dest.Enabled = src.Enabled;
            dest.BusSpeed = src.BusSpeed;
            dest.Mode = src.Mode;
            dest.Parity = src.Parity;
            dest.ResponseDelayTime = src.ResponseDelayTime;
            dest.BusterminationActive1 = src.BusterminationActive1;
            dest.BiasActive1 = src.BiasActive1;
            dest.BusterminationActive2 = src.BusterminationActive2;
            dest.BiasActive2 = src.BiasActive2;
        }

        private void TransferTcpSettings(SeldaRen.Services.ModbusService.Profile.FreeAssignable.Groups.ModbusServiceSettingsViewModel src, SyvaTec.Services.ModbusService.Profile.Common.ModbusTcpSettingsViewModel dest)
        {
            dest.Enabled = src.ServiceEnabled;
            dest.Port = src.Port;
            dest.WhitelistActive = src.WhiteListActiv;
            dest.IP1 = src.IP1;
            dest.IP2 = src.IP2;
            dest.IP3 = src.IP3;
            dest.IP4 = src.IP4;
            dest.IP5 = src.IP5;
        }

        private void TransferServiceSettings(SeldaRen.Services.ModbusService.Profile.FreeAssignable.Groups.ModbusServiceSettingsViewModel src, SyvaTec.Services.ModbusService.Profile.Common.ModbusServiceSettingsViewModel dest)
        {
            // Same append rules as the standard definition: new copies in source order, with
            // existing destination entries kept.
            foreach (var element in src.Muces)
            {
                dest.Muces.Add(ModbusInputRegisterTransferHelper.TransferMuce(element));
            }

            foreach (var element in src.Groups)
            {
                dest.Groups.Add(ModbusInputRegisterTransferHelper.TransferMuceGroup(element));
            }
        }

        private void TransferHoldingRegisterSettings(SeldaRen.Services.ModbusService.Profile.Common.ModbusHoldingRegisterViewModel src, SeldaRen.Services.ModbusService.Profile.Common.ModbusHoldingRegisterViewModel dest)
        {
            dest.SwapRegisterRangesEnabled = src.SwapRegisterRangesEnabled;
        }
    }

}
