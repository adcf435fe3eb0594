/*
 * Defines the data-path strings that name a card's status values. Each path joins a root, a
 * feature segment and an element segment with dots. Every member is a const string, so sums such
 * as CPU1State + CPULoad are folded at compile time into "Info.CPU1.CPULoad". The folded values
 * are copied into code that references them, so changing a value means rebuilding that code too.
 * Consumers import the class with using static.
 */
namespace RalveZo
{
    public static class TelterenComCardDataSourcePaths
    {
        /// <summary>
        /// This is the root of every path. Outside code reaches it only through the prefixes built
        /// from it.
        /// </summary>
        const string BaseInfo = "Info";

        #region Logical Level
        /// <summary>
        /// These interface suffixes are appended to service prefixes. LAN1 is only ".LAN1", while
        /// LAN1State below is the full "Info.LAN1".
        /// </summary>
        public const string LAN1 = ".LAN1";
        public const string LAN2 = ".LAN2";
        public const string USB = ".USB";

        public const string TCP = ".TCP";
        public const string RTU = ".RTU";

        public const string Storage = ".Storage";
        public const string Syslog = ".Syslog";
        #endregion

        #region State
        /// <summary>
        /// These are state prefixes that take an element suffix, for example LAN1State + Connected
        /// gives "Info.LAN1.Connected".
        /// </summary>
        public const string CPU1State = BaseInfo + ".CPU1";
        public const string CPU2State = BaseInfo + ".CPU2";
        public const string LAN1State = BaseInfo + ".LAN1";
        public const string LAN2State = BaseInfo + ".LAN2";
        public const string USBState = BaseInfo + ".USB";

        /// <summary>
        /// These six are complete paths that the parser uses with no suffix.
        /// </summary>
        public const string DataDiodeEnabled = BaseInfo + ".DataDiodeEnabled";
        public const string IsActiveCard = BaseInfo + ".IsActiveCard";
        public const string KeySwitchState = BaseInfo + ".KeySwitchState";
        public const string LicenseState = BaseInfo + ".LicenseState";
        public const string RedundancyState = BaseInfo + ".RedundancyState";
        public const string SystemProgramState = BaseInfo + ".SystemProgramState";

        /// <summary>
        /// ChannelOK is used bare. The other three take elements such as Value, Major or Year.
        /// </summary>
        public const string SupplyVoltage = BaseInfo + ".SupplyVoltage";
        public const string ConfigurationVersion = BaseInfo + ".ConfigurationVersion";
        public const string CurrentTime = BaseInfo + ".CurrentTime";
        public const string ChannelOK = BaseInfo + ".ChannelOK";
        #endregion

        #region ATG Service
        const string AtgService = BaseInfo + ".ATGService";

        public const string AtgServiceLan1 = AtgService + LAN1;
        #endregion

        #region Audit Log
        const string AuditLog = BaseInfo + ".AuditLog";

        public const string AuditLogLocalStorage = AuditLog + Storage;
        /// <summary>
        /// Two segments come before the interface here, giving "Info.AuditLog.Syslog.LAN1".
        /// </summary>
        public const string AuditLogSyslogLan1 = AuditLog + Syslog + LAN1;
        #endregion

        #region Machine Studio
        const string MachineStudio = BaseInfo + ".MachineStudio";

        public const string MachineStudioLan1 = MachineStudio + LAN1;
        #endregion

        #region Modbus
        /// <summary>
        /// This one is public because the parser appends elements to it directly, for example
        /// "Info.Modbus.StructureVersion".
        /// </summary>
        public const string Modbus = BaseInfo + ".Modbus";

        const string ModbusTcp = Modbus + TCP;

        public const string ModbusTcpLan1 = ModbusTcp + LAN1;
        public const string ModbusTcpLan2 = ModbusTcp + LAN2;

        public const string ModbusRtu = Modbus + RTU;
        #endregion

        #region OPC UA
        const string OpcUa = BaseInfo + ".OpcUa";

        public const string OpcUaLan1 = OpcUa + LAN1;
        public const string OpcUaLan2 = OpcUa + LAN2;
        #endregion

        #region SNTP
        const string Sntp = BaseInfo + ".SNTP";

        public const string SntpLan1 = Sntp + LAN1;

        /// <summary>
        /// This extends the SNTP LAN1 prefix, so adding Year gives
        /// "Info.SNTP.LAN1.SNTPUpdateTime.Year".
        /// </summary>
        public const string SntpLan1SntpUpdateTime = SntpLan1 + ".SNTPUpdateTime";
        #endregion

        #region Web Server
        const string WebServer = BaseInfo + ".WebServer";

        public const string WebServerLan1 = WebServer + LAN1;
        #endregion

        #region Elements
        #region Commons
        /// <summary>
        /// Every element starts with a dot so that a plain + yields a dotted path. Without the dot,
        /// two names would merge into one segment.
        /// </summary>
        public const string CPULoad = ".CPULoad";
        public const string MemoryUsage = ".MemoryUsage";

        public const string Connected = ".Connected";
        public const string Enabled = ".Enabled";
        public const string OK = ".OK";

        public const string AutoDiscoveryEnabled = ".AutoDiscoveryEnabled";
        public const string Value = ".Value";
        public const string Warning = ".Warning";
        public const string ConnectedClients = ".ConnectedClients";
        public const string ConnectionOK = ".ConnectionOK";
        #endregion
        #region Modbus
        public const string SwapHoldingRegisterRanges = ".SwapHoldingRegisterRanges";
        #endregion
        #region SNTP
        public const string Year = ".Year";
        public const string Month = ".Month";
        public const string Day = ".Day";
        public const string Hour = ".Hour";
        public const string Minute = ".Minute";
        public const string Second = ".Second";
        #endregion
        #region Versioning
        public const string Major = ".Major";
        public const string Minor = ".Minor";
        public const string Build = ".Build";
        public const string Informational = ".Informational";
        public const string AsText = ".AsText";
        #endregion
        #region Other
        public const string StructureVersion = ".StructureVersion";
        public const string StructVersMajor = ".StructVersMajor";
        public const string StructVersMinor = ".StructVersMinor";
        #endregion
        #endregion
    }
}
