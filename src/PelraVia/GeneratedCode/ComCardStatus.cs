/*
 * Defines the status block of block type 87: a current time, a 16-bit flag word, a cycle time, six
 * ServiceInfo and four InterfaceInfo records, and float readings for temperature, memory usage and
 * CPU load. Construction creates every nested record, then runs an optional InitCustomCode found
 * by reflection. Unlike ComCardProStatus, its setters only assign the field and raise no change
 * notification, and its flag masks in ComCardStatusConst are 16-bit.
 */
using System;
using log4net;
using System.Reflection;
using System.ComponentModel;

using ByteSerializer;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Attributes;
using Description = System.ComponentModel.DescriptionAttribute;
using CommonDAVFramework.Helper;

namespace PelraVia.GeneratedCode
{
	[I18N("PelraVia")]
	[BlockType(87)]
	public class ComCardStatus : AbstractBlock, ByteSerializable
	{
		[IncludeInStream()] public Time _CurrentTime;
		/// <summary>
		/// 16-bit flag word tested against ComCardStatusConst; bit 9 (512) is PASSWORD_ENABLED here
		/// but KEY_SWITCH_UNLOCKED in ComCardProStatusConst, so use the mask class that matches the
		/// block.
		/// </summary>
		[IncludeInStream()] public UInt16 _StatusFlags;
		[IncludeInStream()] public UInt16 _MaxCycleTime;
		[IncludeInStream()] public ServiceInfo _MaschineStudioServiceInfo;
		[IncludeInStream()] public ServiceInfo _MobileAppServiceInfo;
		[IncludeInStream()] public ServiceInfo _OpcUAServiceInfo;
		[IncludeInStream()] public ServiceInfo _ModbusTCPServiceInfo;
		[IncludeInStream()] public ServiceInfo _ModbusRTUServiceInfo;
		[IncludeInStream()] public ServiceInfo _DiscoveryServiceInfo;
		[IncludeInStream()] public InterfaceInfo _RS485InterfaceInfo;
		[IncludeInStream()] public InterfaceInfo _EthernetInterfaceInfo;
		[IncludeInStream()] public InterfaceInfo _ModbusRTUInterfaceInfo;
		[IncludeInStream()] public InterfaceInfo _USBInterfaceInfo;
		[IncludeInStream()] public float _Temperature;
		[IncludeInStream()] public float _MemoryUsage;
		[IncludeInStream()] public float _CPULoad;
		

		/// <summary>
		/// initVars runs first, so an InitCustomCode that is public, parameterless and present
		/// finds the nested records already created.
		/// </summary>
		public ComCardStatus()
		{
			initVars();
			
			MethodInfo mi = this.GetType().GetMethod("InitCustomCode", new Type[]{}); if(mi != null) { mi.Invoke(this, null); }
		}

		private void initVars()
		{
			// Integer and float fields, Temperature included, keep their default zero; only the
			// Time, ServiceInfo and InterfaceInfo fields are assigned.
			_CurrentTime = new Time(); _MaschineStudioServiceInfo = new ServiceInfo(); _MobileAppServiceInfo = new ServiceInfo(); _OpcUAServiceInfo = new ServiceInfo(); _ModbusTCPServiceInfo = new ServiceInfo(); _ModbusRTUServiceInfo = new ServiceInfo(); _DiscoveryServiceInfo = new ServiceInfo(); _RS485InterfaceInfo = new InterfaceInfo(); _EthernetInterfaceInfo = new InterfaceInfo(); _ModbusRTUInterfaceInfo = new InterfaceInfo(); _USBInterfaceInfo = new InterfaceInfo(); 
		}

		protected void CheckMarks() {}


		#region Access properties
				
		/// <summary>
		/// Plain setters: assigning through them raises no property-change notification, so this
		/// class tells no listener of the new value.
		/// </summary>
		public Time Currenttime { get { return _CurrentTime; } set { _CurrentTime = value; } }
		public UInt16 Statusflags { get { return _StatusFlags; } set { _StatusFlags = value; } }
		public UInt16 Maxcycletime { get { return _MaxCycleTime; } set { _MaxCycleTime = value; } }
		public ServiceInfo Maschinestudioserviceinfo { get { return _MaschineStudioServiceInfo; } set { _MaschineStudioServiceInfo = value; } }
		public ServiceInfo Mobileappserviceinfo { get { return _MobileAppServiceInfo; } set { _MobileAppServiceInfo = value; } }
		public ServiceInfo Opcuaserviceinfo { get { return _OpcUAServiceInfo; } set { _OpcUAServiceInfo = value; } }
		public ServiceInfo Modbustcpserviceinfo { get { return _ModbusTCPServiceInfo; } set { _ModbusTCPServiceInfo = value; } }
		public ServiceInfo Modbusrtuserviceinfo { get { return _ModbusRTUServiceInfo; } set { _ModbusRTUServiceInfo = value; } }
		public ServiceInfo Discoveryserviceinfo { get { return _DiscoveryServiceInfo; } set { _DiscoveryServiceInfo = value; } }
		public InterfaceInfo Rs485interfaceinfo { get { return _RS485InterfaceInfo; } set { _RS485InterfaceInfo = value; } }
		public InterfaceInfo Ethernetinterfaceinfo { get { return _EthernetInterfaceInfo; } set { _EthernetInterfaceInfo = value; } }
		public InterfaceInfo Modbusrtuinterfaceinfo { get { return _ModbusRTUInterfaceInfo; } set { _ModbusRTUInterfaceInfo = value; } }
		public InterfaceInfo Usbinterfaceinfo { get { return _USBInterfaceInfo; } set { _USBInterfaceInfo = value; } }
		public float Temperature { get { return _Temperature; } set { _Temperature = value; } }
		public float Memoryusage { get { return _MemoryUsage; } set { _MemoryUsage = value; } }
		public float Cpuload { get { return _CPULoad; } set { _CPULoad = value; } }
		#endregion
	}
	
	/// <summary>
	/// Masks for Statusflags, one power of two per flag from 1 (bit 0) to 512 (bit 9). Example: a
	/// flag word of 384 is 128 | 256, so TEMPERATURE_WARN and TEMPERATURE_ERROR are both set, while
	/// 384 &amp; OKLED is 0.
	/// </summary>
	public class ComCardStatusConst : Prism.Mvvm.BindableBase {
		public readonly UInt16 _OKLED = 1;
		public readonly UInt16 _DATALED = 2;
		public readonly UInt16 _RS485SBUSACTIVE = 4;
		public readonly UInt16 _ETHERNET_CONNECTED = 8;
		public readonly UInt16 _REDUNDANCY = 16;
		public readonly UInt16 _STARTUP = 32;
		public readonly UInt16 _USB_CONNECTED = 64;
		public readonly UInt16 _TEMPERATURE_WARN = 128;
		public readonly UInt16 _TEMPERATURE_ERROR = 256;
		public readonly UInt16 _PASSWORD_ENABLED = 512;
		/// <summary>
		/// Runs the same optional reflective hook after the readonly masks have been initialized.
		/// </summary>
		public ComCardStatusConst() {
            MethodInfo mi = this.GetType().GetMethod("InitCustomCode", new Type[]{}); if(mi != null) { mi.Invoke(this, null); }
        }

		public UInt16 OKLED { get {return _OKLED; } }
		public UInt16 DATALED { get {return _DATALED; } }
		public UInt16 RS485SBUSACTIVE { get {return _RS485SBUSACTIVE; } }
		public UInt16 ETHERNET_CONNECTED { get {return _ETHERNET_CONNECTED; } }
		public UInt16 REDUNDANCY { get {return _REDUNDANCY; } }
		public UInt16 STARTUP { get {return _STARTUP; } }
		public UInt16 USB_CONNECTED { get {return _USB_CONNECTED; } }
		public UInt16 TEMPERATURE_WARN { get {return _TEMPERATURE_WARN; } }
		public UInt16 TEMPERATURE_ERROR { get {return _TEMPERATURE_ERROR; } }
		/// <summary>
		/// Highest mask; bits 10 to 15 of the 16-bit word have no mask here.
		/// </summary>
		public UInt16 PASSWORD_ENABLED { get {return _PASSWORD_ENABLED; } }
	}
	
}
