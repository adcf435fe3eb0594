/*
 * Exposes a Modbus service profile as a flat set of named parameters, each registered through
 * AddParam with a display name, a getter and a setter. Names put a group before the dot and a
 * field after it, covering the shared master and unmapped-register settings, the RTU serial bus,
 * and two TCP interfaces. Each lambda reads or writes through the profile it is handed rather than
 * a captured instance, so the same registrations work for whatever ModbusServiceProfile is passed
 * to them.
 */
using SyvaTec.Services.ModbusService.Profile.FreeAssignable;
using CommonDeviceInterface.Service;
using RemotingModule.ProfileWrappers.Abstracts;

namespace RemotingModule.ProfileWrappers.Telteren
{
    /// <summary>
    /// The base class receives the profile and a fixed identifier, and this subclass supplies only
    /// the parameter table.
    /// </summary>
    public class ModbusServiceProfileWrapper : AbstractServiceProfileWrapper<ModbusServiceProfile>
    {
        /// <summary>
        /// "TelterenModbusService" is handed to the base class alongside the profile.
        /// </summary>
        public ModbusServiceProfileWrapper(ModbusServiceProfile profile) : base(profile, "TelterenModbusService")
        {
        }

        /// <summary>
        /// Each name is a plain string key, so renaming one changes the key it is registered under.
        /// The getter and setter in each pair must target the same property, or a value written
        /// would not be the value read back.
        /// </summary>
        protected override void InitParameter()
        {
            #region [ Parameter ]

            AddParam("Modbus.Primary master address", p => p.ModbusSettings.Primarymasteraddress, (p, v) => p.ModbusSettings.Primarymasteraddress = v);
            AddParam("Modbus.Secondary master address", p => p.ModbusSettings.Secondarymasteraddress, (p, v) => p.ModbusSettings.Secondarymasteraddress = v);
            // Both response entries act on the profile's settings for unmapped registers, even
            // though their display names leave out that qualifier.
            AddParam("Modbus.Read response", p => p.ModbusSettings.Unmappedregisterreadresponse, (p, v) => p.ModbusSettings.Unmappedregisterreadresponse = v);
            AddParam("Modbus.Write response", p => p.ModbusSettings.Unmappedregisterwriteresponse, (p, v) => p.ModbusSettings.Unmappedregisterwriteresponse = v);

            AddParam("Modbus RTU.Serial mode", p => p.ModbusSettings.Mode, (p, v) => p.ModbusSettings.Mode = v);
            AddParam("Modbus RTU.Enabled", p => p.ModbusSettings.Enabled, (p, v) => p.ModbusSettings.Enabled = v);
            AddParam("Modbus RTU.Bus speed", p => p.ModbusSettings.BusSpeed, (p, v) => p.ModbusSettings.BusSpeed = v);
            AddParam("Modbus RTU.Bus parity", p => p.ModbusSettings.Parity, (p, v) => p.ModbusSettings.Parity = v);
            AddParam("Modbus RTU.Response delay time", p => p.ModbusSettings.ResponseDelayTime, (p, v) => p.ModbusSettings.ResponseDelayTime = v);
            // Termination and biasing are kept per master: fields ending in 1 belong to the
            // primary master and fields ending in 2 to the secondary.
            AddParam("Modbus RTU.Bus termination primary master", p => p.ModbusSettings.BusterminationActive1, (p, v) => p.ModbusSettings.BusterminationActive1 = v);
            AddParam("Modbus RTU.Biasing resistor primary master", p => p.ModbusSettings.BiasActive1, (p, v) => p.ModbusSettings.BiasActive1 = v);
            AddParam("Modbus RTU.Bus termination secondary master", p => p.ModbusSettings.BusterminationActive2, (p, v) => p.ModbusSettings.BusterminationActive2 = v);
            AddParam("Modbus RTU.Biasing resistor secondary master", p => p.ModbusSettings.BiasActive2, (p, v) => p.ModbusSettings.BiasActive2 = v);

            AddParam("Modbus TCP Lan 1.Enabled", p => p.ModbusTcpSettingsLan1.Enabled, (p, v) => p.ModbusTcpSettingsLan1.Enabled = v);
            AddParam("Modbus TCP Lan 1.Port", p => p.ModbusTcpSettingsLan1.Port, (p, v) => p.ModbusTcpSettingsLan1.Port = v);
            AddParam("Modbus TCP Lan 1.IP white list enabled", p => p.ModbusTcpSettingsLan1.WhitelistActive, (p, v) => p.ModbusTcpSettingsLan1.WhitelistActive = v);

            // There are five fixed address slots per LAN. They are registered separately from the
            // white-list flag above, so they can be read and written whether or not the list is
            // enabled.
            AddParam("Modbus TCP Lan 1.IP address 1", p => p.ModbusTcpSettingsLan1.IP1, (p, v) => p.ModbusTcpSettingsLan1.IP1 = v);
            AddParam("Modbus TCP Lan 1.IP address 2", p => p.ModbusTcpSettingsLan1.IP2, (p, v) => p.ModbusTcpSettingsLan1.IP2 = v);
            AddParam("Modbus TCP Lan 1.IP address 3", p => p.ModbusTcpSettingsLan1.IP3, (p, v) => p.ModbusTcpSettingsLan1.IP3 = v);
            AddParam("Modbus TCP Lan 1.IP address 4", p => p.ModbusTcpSettingsLan1.IP4, (p, v) => p.ModbusTcpSettingsLan1.IP4 = v);
            AddParam("Modbus TCP Lan 1.IP address 5", p => p.ModbusTcpSettingsLan1.IP5, (p, v) => p.ModbusTcpSettingsLan1.IP5 = v);

            // LAN 2 mirrors the LAN 1 block field for field but reads ModbusTcpSettingsLan2, so
            // the names differ only in the group prefix.
            AddParam("Modbus TCP Lan 2.Enabled", p => p.ModbusTcpSettingsLan2.Enabled, (p, v) => p.ModbusTcpSettingsLan2.Enabled = v);
            AddParam("Modbus TCP Lan 2.Port", p => p.ModbusTcpSettingsLan2.Port, (p, v) => p.ModbusTcpSettingsLan2.Port = v);
            AddParam("Modbus TCP Lan 2.IP white list enabled", p => p.ModbusTcpSettingsLan2.WhitelistActive, (p, v) => p.ModbusTcpSettingsLan2.WhitelistActive = v);

            AddParam("Modbus TCP Lan 2.IP address 1", p => p.ModbusTcpSettingsLan2.IP1, (p, v) => p.ModbusTcpSettingsLan2.IP1 = v);
            AddParam("Modbus TCP Lan 2.IP address 2", p => p.ModbusTcpSettingsLan2.IP2, (p, v) => p.ModbusTcpSettingsLan2.IP2 = v);
            AddParam("Modbus TCP Lan 2.IP address 3", p => p.ModbusTcpSettingsLan2.IP3, (p, v) => p.ModbusTcpSettingsLan2.IP3 = v);
            AddParam("Modbus TCP Lan 2.IP address 4", p => p.ModbusTcpSettingsLan2.IP4, (p, v) => p.ModbusTcpSettingsLan2.IP4 = v);
            AddParam("Modbus TCP Lan 2.IP address 5", p => p.ModbusTcpSettingsLan2.IP5, (p, v) => p.ModbusTcpSettingsLan2.IP5 = v);

            #endregion [ Parameter ]
        }
    }
}
