/*
 * Holds the status block of block type 1425: a current time, a 32-bit flag word, a cycle time,
 * eight ServiceInfo and four InterfaceInfo records, two reserved fields and three float readings
 * for memory usage, CPU load and supply voltage. Construction first fills every nested record with
 * a new instance, then runs an optional InitCustomCode found by reflection. The properties wrap
 * the fields and raise a change notification on each set. ComCardProStatusConst supplies the
 * single-bit masks for testing the flag word.
 */
using System;
using log4net;
using System.Reflection;

using ByteSerializer;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;


namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	[BlockType(1425)]
	public class ComCardProStatus : AbstractBlock, ByteSerializable
	{
		[IncludeInStream()] public Time _CurrentTime;
		/// <summary>
		/// 32-bit flag word whose bits are the masks in ComCardProStatusConst; several bits can be
		/// set at once, so test each one with a bitwise AND.
		/// </summary>
		[IncludeInStream()] public UInt32 _StatusFlags;
		[IncludeInStream()] public UInt16 _Reserved;
		[IncludeInStream()] public UInt16 _MaxCycleTime;
		[IncludeInStream()] public ServiceInfo _MachineStudioServiceInfo;
		[IncludeInStream()] public ServiceInfo _MobileAppServiceInfo;
		[IncludeInStream()] public ServiceInfo _OpcUAServiceInfo;
		[IncludeInStream()] public ServiceInfo _ModbusTCPServiceInfo;
		[IncludeInStream()] public ServiceInfo _ModbusRTUServiceInfo;
		[IncludeInStream()] public ServiceInfo _DiscoveryServiceInfo;
		[IncludeInStream()] public ServiceInfo _CollectionTaskServiceInfo;
		[IncludeInStream()] public ServiceInfo _WebServerServiceInfo;
		[IncludeInStream()] public InterfaceInfo _RS485InterfaceInfo;
		[IncludeInStream()] public InterfaceInfo _EthernetInterfaceInfo;
		[IncludeInStream()] public InterfaceInfo _ModbusRTUInterfaceInfo;
		[IncludeInStream()] public InterfaceInfo _USBInterfaceInfo;
		[IncludeInStream()] public UInt32 _Reserved2;
		[IncludeInStream()] public float _MemoryUsage;
		[IncludeInStream()] public float _CPULoad;
		[IncludeInStream()] public float _SupplyVoltage;

        /// <summary>
        /// Order matters: initVars runs before the reflective call, so an InitCustomCode method
        /// sees the nested records already created and may overwrite them.
        /// </summary>
        public ComCardProStatus()
		{
			initVars();

			// GetMethod with an empty Type array matches only a public method named InitCustomCode
			// that takes no parameters; when none exists the lookup returns null and nothing runs.
			// An exception thrown inside it reaches the caller wrapped by Invoke.
			MethodInfo mi = this.GetType().GetMethod("InitCustomCode", new Type[]{}); if(mi != null) { mi.Invoke(this, null); }
		}

		private void initVars()
		{
			// Only the Time, ServiceInfo and InterfaceInfo fields are assigned here; the integer
			// and float fields keep their default zero until assigned.
			_CurrentTime = new Time(); _MachineStudioServiceInfo = new ServiceInfo(); _MobileAppServiceInfo = new ServiceInfo(); _OpcUAServiceInfo = new ServiceInfo(); _ModbusTCPServiceInfo = new ServiceInfo(); _ModbusRTUServiceInfo = new ServiceInfo(); _DiscoveryServiceInfo = new ServiceInfo(); _CollectionTaskServiceInfo = new ServiceInfo(); _WebServerServiceInfo = new ServiceInfo(); _RS485InterfaceInfo = new InterfaceInfo(); _EthernetInterfaceInfo = new InterfaceInfo(); _ModbusRTUInterfaceInfo = new InterfaceInfo(); _USBInterfaceInfo = new InterfaceInfo();
		}

		/// <summary>
		/// Has no body, so calling it changes nothing.
		/// </summary>
		protected void CheckMarks() {}


		#region Access properties
				
		/// <summary>
		/// Every setter assigns the field before calling RaisePropertyChanged, so a listener
		/// reading the property during the notification gets the new value; the lambda names the
		/// property, not the field.
		/// </summary>
		public Time Currenttime { get { return _CurrentTime; } set { _CurrentTime = value; RaisePropertyChanged(() => Currenttime); } }
		public UInt32 Statusflags { get { return _StatusFlags; } set { _StatusFlags = value; RaisePropertyChanged(() => Statusflags); } }
		public UInt16 Reserved { get { return _Reserved; } set { _Reserved = value; RaisePropertyChanged(() => Reserved); } }
		public UInt16 Maxcycletime { get { return _MaxCycleTime; } set { _MaxCycleTime = value; RaisePropertyChanged(() => Maxcycletime); } }
		/// <summary>
		/// Replacing a record swaps the reference and notifies; changing a member inside the
		/// current record goes through no setter here and raises nothing from this class.
		/// </summary>
		public ServiceInfo Machinestudioserviceinfo { get { return _MachineStudioServiceInfo; } set { _MachineStudioServiceInfo = value; RaisePropertyChanged(() => Machinestudioserviceinfo); } }
		public ServiceInfo Mobileappserviceinfo { get { return _MobileAppServiceInfo; } set { _MobileAppServiceInfo = value; RaisePropertyChanged(() => Mobileappserviceinfo); } }
		public ServiceInfo Opcuaserviceinfo { get { return _OpcUAServiceInfo; } set { _OpcUAServiceInfo = value; RaisePropertyChanged(() => Opcuaserviceinfo); } }
		public ServiceInfo Modbustcpserviceinfo { get { return _ModbusTCPServiceInfo; } set { _ModbusTCPServiceInfo = value; RaisePropertyChanged(() => Modbustcpserviceinfo); } }
		public ServiceInfo Modbusrtuserviceinfo { get { return _ModbusRTUServiceInfo; } set { _ModbusRTUServiceInfo = value; RaisePropertyChanged(() => Modbusrtuserviceinfo); } }
		public ServiceInfo Discoveryserviceinfo { get { return _DiscoveryServiceInfo; } set { _DiscoveryServiceInfo = value; RaisePropertyChanged(() => Discoveryserviceinfo); } }
		public ServiceInfo Collectiontaskserviceinfo { get { return _CollectionTaskServiceInfo; } set { _CollectionTaskServiceInfo = value; RaisePropertyChanged(() => Collectiontaskserviceinfo); } }
		public ServiceInfo Webserverserviceinfo { get { return _WebServerServiceInfo; } set { _WebServerServiceInfo = value; RaisePropertyChanged(() => Webserverserviceinfo); } }
		public InterfaceInfo Rs485interfaceinfo { get { return _RS485InterfaceInfo; } set { _RS485InterfaceInfo = value; RaisePropertyChanged(() => Rs485interfaceinfo); } }
		public InterfaceInfo Ethernetinterfaceinfo { get { return _EthernetInterfaceInfo; } set { _EthernetInterfaceInfo = value; RaisePropertyChanged(() => Ethernetinterfaceinfo); } }
		public InterfaceInfo Modbusrtuinterfaceinfo { get { return _ModbusRTUInterfaceInfo; } set { _ModbusRTUInterfaceInfo = value; RaisePropertyChanged(() => Modbusrtuinterfaceinfo); } }
		public InterfaceInfo Usbinterfaceinfo { get { return _USBInterfaceInfo; } set { _USBInterfaceInfo = value; RaisePropertyChanged(() => Usbinterfaceinfo); } }
		public UInt32 Reserved2 { get { return _Reserved2; } set { _Reserved2 = value; RaisePropertyChanged(() => Reserved2); } }
		public float Memoryusage { get { return _MemoryUsage; } set { _MemoryUsage = value; RaisePropertyChanged(() => Memoryusage); } }
		public float Cpuload { get { return _CPULoad; } set { _CPULoad = value; RaisePropertyChanged(() => Cpuload); } }
		public float Supplyvoltage { get { return _SupplyVoltage; } set { _SupplyVoltage = value; RaisePropertyChanged(() => Supplyvoltage); } }
		#endregion
	}
	
	/// <summary>
	/// Bit masks for Statusflags, one distinct power of two per flag from 1 (bit 0) to 524288 (bit
	/// 19). Example: a flag word of 9 is 1 | 8, so OK_LED and ETHERNET_CONNECTED are set and every
	/// other mask ANDs to 0.
	/// </summary>
	public class ComCardProStatusConst : Prism.Mvvm.BindableBase {
		/// <summary>
		/// Readonly instance fields, set by their initializers before the constructor body runs;
		/// the getter-only properties below return them unchanged.
		/// </summary>
		public readonly UInt32 _OK_LED = 1;
		public readonly UInt32 _DATA_LED = 2;
		public readonly UInt32 _RS485_BUS_ACTIVE = 4;
		public readonly UInt32 _ETHERNET_CONNECTED = 8;
		public readonly UInt32 _REDUNDANCY_ACTIVE = 16;
		public readonly UInt32 _STARTUP = 32;
		public readonly UInt32 _USB_CONNECTED = 64;
		public readonly UInt32 _TEMPERATURE_WARN = 128;
		public readonly UInt32 _TEMPERATURE_ERROR = 256;
		public readonly UInt32 _KEY_SWITCH_UNLOCKED = 512;
		public readonly UInt32 _DEFAULT_CONFIG = 1024;
		public readonly UInt32 _MODBUS_CFG_ASYNC = 2048;
		public readonly UInt32 _REDUNDANCY_ERROR = 4096;
		public readonly UInt32 _SYSTEM_ERROR = 8192;
		public readonly UInt32 _SYSTEM_PROG_STATE_UNLOCKED = 16384;
		public readonly UInt32 _PREPARE_RESTART = 32768;
		public readonly UInt32 _DATA_DIODE_ACTIVE_CARD = 65536;
		public readonly UInt32 _SUPPLY_VOLTAGE_ERROR = 131072;
		public readonly UInt32 _LAN_ENABLED = 262144;
		/// <summary>
		/// Highest mask used; bits 20 to 31 of the 32-bit word have no mask here.
		/// </summary>
		public readonly UInt32 _DATA_DIODE_ACTIVE_SYSTEM = 524288;
		public ComCardProStatusConst() {
            // Same optional reflective hook as the block classes; it runs after the field
            // initializers, so it can read the mask values.
            MethodInfo mi = this.GetType().GetMethod("InitCustomCode", new Type[]{}); if(mi != null) { mi.Invoke(this, null); }
        }

		/// <summary>
		/// Get-only properties, so the masks cannot be reassigned through them.
		/// </summary>
		public UInt32 OK_LED { get {return _OK_LED; } }
		public UInt32 DATA_LED { get {return _DATA_LED; } }
		public UInt32 RS485_BUS_ACTIVE { get {return _RS485_BUS_ACTIVE; } }
		public UInt32 ETHERNET_CONNECTED { get {return _ETHERNET_CONNECTED; } }
		public UInt32 REDUNDANCY_ACTIVE { get {return _REDUNDANCY_ACTIVE; } }
		public UInt32 STARTUP { get {return _STARTUP; } }
		public UInt32 USB_CONNECTED { get {return _USB_CONNECTED; } }
		public UInt32 TEMPERATURE_WARN { get {return _TEMPERATURE_WARN; } }
		public UInt32 TEMPERATURE_ERROR { get {return _TEMPERATURE_ERROR; } }
		public UInt32 KEY_SWITCH_UNLOCKED { get {return _KEY_SWITCH_UNLOCKED; } }
		public UInt32 DEFAULT_CONFIG { get {return _DEFAULT_CONFIG; } }
		public UInt32 MODBUS_CFG_ASYNC { get {return _MODBUS_CFG_ASYNC; } }
		public UInt32 REDUNDANCY_ERROR { get {return _REDUNDANCY_ERROR; } }
		public UInt32 SYSTEM_ERROR { get {return _SYSTEM_ERROR; } }
		public UInt32 SYSTEM_PROG_STATE_UNLOCKED { get {return _SYSTEM_PROG_STATE_UNLOCKED; } }
		public UInt32 PREPARE_RESTART { get {return _PREPARE_RESTART; } }
		public UInt32 DATA_DIODE_ACTIVE_CARD { get {return _DATA_DIODE_ACTIVE_CARD; } }
		public UInt32 SUPPLY_VOLTAGE_ERROR { get {return _SUPPLY_VOLTAGE_ERROR; } }
		public UInt32 LAN_ENABLED { get {return _LAN_ENABLED; } }
		public UInt32 DATA_DIODE_ACTIVE_SYSTEM { get {return _DATA_DIODE_ACTIVE_SYSTEM; } }
	}
}
