/*
 * Exposes the Modbus service profile's settings as named parameters. InitParameter registers each
 * one through AddParam with a dotted name, a getter lambda and a setter lambda that act on the
 * profile passed in. The names use three prefixes: the plain "Modbus" and "Modbus RTU" entries
 * read and write p.ModbusSettings, while the "Modbus TCP" entries use p.ModbusServiceSettings. The
 * constructor hands the profile and the fixed string "ModbusService" to the base class.
 */
using SeldaRen.Services.ModbusService.Profile.Standard;

namespace RemotingModule.ProfileWrappers
{
    public class ModbusServiceProfileWrapper : Abstracts.AbstractServiceProfileWrapper<ModbusServiceProfile>
    {
        public ModbusServiceProfileWrapper(ModbusServiceProfile profile) : base(profile, "ModbusService")
        {
        }

        /// <summary>
        /// Each lambda dereferences p.ModbusSettings or p.ModbusServiceSettings only when it runs,
        /// so it acts on whatever settings object the profile holds at that moment rather than one
        /// captured here.
        /// </summary>
        protected override void InitParameter()
        {
            // These master address and unmapped-register response entries carry the "Modbus"
            // prefix but live on the same ModbusSettings object as the RTU entries below.
            AddParam("Modbus.Primary master address",
                p => p.ModbusSettings.Primarymasteraddress,
                (p, v) => { p.ModbusSettings.Primarymasteraddress = v; });
            AddParam("Modbus.Secondary master address",
                p => p.ModbusSettings.Secondarymasteraddress,
                (p, v) => { p.ModbusSettings.Secondarymasteraddress = v; });
            AddParam("Modbus.Read response",
                p => p.ModbusSettings.Unmappedregisterreadresponse,
                (p, v) => { p.ModbusSettings.Unmappedregisterreadresponse = v; });
            AddParam("Modbus.Write response",
                p => p.ModbusSettings.Unmappedregisterwriteresponse,
                (p, v) => { p.ModbusSettings.Unmappedregisterwriteresponse = v; });

            // Setters assign the value straight through with no range or consistency check in this
            // class, so Bus speed and Bus parity, for example, are set independently.
            AddParam("Modbus RTU.Serial mode",
                p => p.ModbusSettings.Mode,
                (p, v) => { p.ModbusSettings.Mode = v; });
            AddParam("Modbus RTU.Enabled",
                p => p.ModbusSettings.Enabled,
                (p, v) => { p.ModbusSettings.Enabled = v; });
            AddParam("Modbus RTU.Bus speed",
                p => p.ModbusSettings.BusSpeed,
                (p, v) => { p.ModbusSettings.BusSpeed = v; });
            AddParam("Modbus RTU.Bus parity",
                p => p.ModbusSettings.Parity,
                (p, v) => { p.ModbusSettings.Parity = v; });
            AddParam("Modbus RTU.Response delay time",
                p => p.ModbusSettings.ResponseDelayTime,
                (p, v) => { p.ModbusSettings.ResponseDelayTime = v; });
            // Termination and biasing come in pairs: properties ending in 1 back the primary
            // master entries and those ending in 2 back the secondary master entries.
            AddParam("Modbus RTU.Bus termination primary master",
                p => p.ModbusSettings.BusterminationActive1,
                (p, v) => { p.ModbusSettings.BusterminationActive1 = v; });
            AddParam("Modbus RTU.Biasing resistor primary master",
                p => p.ModbusSettings.BiasActive1,
                (p, v) => { p.ModbusSettings.BiasActive1 = v; });
            AddParam("Modbus RTU.Bus termination secondary master",
                p => p.ModbusSettings.BusterminationActive2,
                (p, v) => { p.ModbusSettings.BusterminationActive2 = v; });
            AddParam("Modbus RTU.Biasing resistor secondary master",
                p => p.ModbusSettings.BiasActive2,
                (p, v) => { p.ModbusSettings.BiasActive2 = v; });

            // TCP enablement is a separate property, ServiceEnabled, from the RTU Enabled flag
            // above, so the two can be switched independently.
            AddParam("Modbus TCP.Enabled",
                p => p.ModbusServiceSettings.ServiceEnabled,
                (p, v) => { p.ModbusServiceSettings.ServiceEnabled = v; });
            AddParam("Modbus TCP.Port",
                p => p.ModbusServiceSettings.Port,
                (p, v) => { p.ModbusServiceSettings.Port = v; });
            AddParam("Modbus TCP.IP white list enabled",
                p => p.ModbusServiceSettings.WhiteListActiv,
                (p, v) => { p.ModbusServiceSettings.WhiteListActiv = v; });
            // Five fixed IP slots, IP1 through IP5, each get their own numbered name; the white
            // list flag above is a separate property.
            AddParam("Modbus TCP.IP address 1",
                p => p.ModbusServiceSettings.IP1,
                (p, v) => { p.ModbusServiceSettings.IP1 = v; });
            AddParam("Modbus TCP.IP address 2",
                p => p.ModbusServiceSettings.IP2,
                (p, v) => { p.ModbusServiceSettings.IP2 = v; });
            AddParam("Modbus TCP.IP address 3",
                p => p.ModbusServiceSettings.IP3,
                (p, v) => { p.ModbusServiceSettings.IP3 = v; });
            AddParam("Modbus TCP.IP address 4",
                p => p.ModbusServiceSettings.IP4,
                (p, v) => { p.ModbusServiceSettings.IP4 = v; });
            AddParam("Modbus TCP.IP address 5",
                p => p.ModbusServiceSettings.IP5,
                (p, v) => { p.ModbusServiceSettings.IP5 = v; });
        }
    }
}
