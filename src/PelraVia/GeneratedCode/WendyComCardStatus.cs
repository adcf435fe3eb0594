/*
 * Holds the values of one status block for serialization. Each value is a public field tagged
 * IncludeInStream, kept in declaration order, with a plain get/set property over it. Construction
 * first runs initVars to allocate the nested Time, ServiceInfo and InterfaceInfo records. It then
 * looks up a public method named InitCustomCode on the runtime type and invokes it if one exists.
 * Fields and properties share the same storage, so code may read or write either, and no setter
 * validates, converts or notifies.
 */
namespace PelraVia.GeneratedCode
{
    using System;
    using Prism.Mvvm;
    using ByteSerializer;
    using CommonDAVFramework.Attributes;
    using DravaRia.AtgCommunication;
    using System.Reflection;
    using CommonDAVFramework.Helper;
    using PelraVia = global::PelraVia;

    /// <summary>
    /// Block 0x045D. It nests one Time, seven ServiceInfo and four InterfaceInfo records, and its
    /// setters raise no PropertyChanged.
    /// </summary>
    [I18NAttribute("PelraVia")]
    [BlockType((uint)0x045Du)]
    public class WendyComCardStatus : AbstractBlock, ByteSerializable
    {
        // Start members definition
        [IncludeInStream]
        public PelraVia.GeneratedCode.Time _CurrentTime;
        /// <summary>
        /// StatusFlags bits are not interpreted anywhere in this class.
        /// </summary>
        [IncludeInStream]
        public System.UInt16 _StatusFlags;
        /// <summary>
        /// A plain 16-bit unsigned value, so it ranges from 0 to 65535, and no unit is applied
        /// here.
        /// </summary>
        [IncludeInStream]
        public System.UInt16 _MaxCycleTime;
        /// <summary>
        /// Reordering or inserting fields here shifts the offset of every later field. Those
        /// offsets are what the data-source helper records.
        /// </summary>
        [IncludeInStream]
        public PelraVia.GeneratedCode.ServiceInfo _MaschineStudioServiceInfo;
        [IncludeInStream]
        public PelraVia.GeneratedCode.ServiceInfo _MobileAppServiceInfo;
        [IncludeInStream]
        public PelraVia.GeneratedCode.ServiceInfo _OpcUAServiceInfo;
        [IncludeInStream]
        public PelraVia.GeneratedCode.ServiceInfo _ModbusTCPServiceInfo;
        /// <summary>
        /// ModbusRTU has both a service record here and a separate interface record below. They are
        /// distinct fields.
        /// </summary>
        [IncludeInStream]
        public PelraVia.GeneratedCode.ServiceInfo _ModbusRTUServiceInfo;
        [IncludeInStream]
        public PelraVia.GeneratedCode.ServiceInfo _DiscoveryServiceInfo;
        [IncludeInStream]
        public PelraVia.GeneratedCode.ServiceInfo _WendyServiceInfo;
        /// <summary>
        /// The four InterfaceInfo records follow directly after the seven ServiceInfo records, in
        /// the order RS485, Ethernet, ModbusRTU, USB.
        /// </summary>
        [IncludeInStream]
        public PelraVia.GeneratedCode.InterfaceInfo _RS485InterfaceInfo;
        [IncludeInStream]
        public PelraVia.GeneratedCode.InterfaceInfo _EthernetInterfaceInfo;
        [IncludeInStream]
        public PelraVia.GeneratedCode.InterfaceInfo _ModbusRTUInterfaceInfo;
        [IncludeInStream]
        public PelraVia.GeneratedCode.InterfaceInfo _USBInterfaceInfo;
        /// <summary>
        /// Temperature, MemoryUsage and CPULoad are raw floats, with no unit or range applied here.
        /// </summary>
        [IncludeInStream]
        public float _Temperature;
        [IncludeInStream]
        public float _MemoryUsage;
        [IncludeInStream]
        public float _CPULoad;
        // End members definition
        public WendyComCardStatus()
        {
            initVars();

        // GetType returns the runtime type, so a subclass that declares a public InitCustomCode is
        // found too. If more than one public overload has that name, GetMethod throws
        // AmbiguousMatchException.
        MethodInfo mi = this.GetType().GetMethod("InitCustomCode");
            // The hook is optional. When there is none, the block keeps only what initVars set.
            if (mi != null)
            {
                 // The hook is called with no arguments, so a hook that declares parameters makes
                 // Invoke throw. Any exception thrown inside the hook reaches the caller wrapped
                 // in a TargetInvocationException, and the constructor fails.
                 mi.Invoke(this, null);
            }
        }

        /// <summary>
        /// Only the nested records are allocated here. StatusFlags, MaxCycleTime and the three
        /// floats keep their default of 0.
        /// </summary>
        void initVars()
        {
            // Every nested record is created before InitCustomCode runs, so none is null after
            // construction and the hook can rely on them.
            _CurrentTime = new GeneratedCode.Time();
            // Each field gets its own new instance, so the seven service fields never start out
            // sharing one record.
            _MaschineStudioServiceInfo = new GeneratedCode.ServiceInfo();
            _MobileAppServiceInfo = new GeneratedCode.ServiceInfo();
            _OpcUAServiceInfo = new GeneratedCode.ServiceInfo();
            _ModbusTCPServiceInfo = new GeneratedCode.ServiceInfo();
            _ModbusRTUServiceInfo = new GeneratedCode.ServiceInfo();
            _DiscoveryServiceInfo = new GeneratedCode.ServiceInfo();
            _WendyServiceInfo = new GeneratedCode.ServiceInfo();
            _RS485InterfaceInfo = new GeneratedCode.InterfaceInfo();
            _EthernetInterfaceInfo = new GeneratedCode.InterfaceInfo();
            _ModbusRTUInterfaceInfo = new GeneratedCode.InterfaceInfo();
            _USBInterfaceInfo = new GeneratedCode.InterfaceInfo();
        }

        /// <summary>
        /// CheckMarks has an empty body and is not called anywhere in this class.
        /// </summary>
        protected void CheckMarks()
        {
        }
        
        // Start properties
        public Time Currenttime
        {
            // Nested-record setters store whatever they are given, including null. Nothing
            // recreates a replaced record.
            get => _CurrentTime;
            set
            {
                _CurrentTime = value;
            }
        }

        /// <summary>
        /// The setter replaces the whole word. To change one flag, read the value, adjust it with a
        /// mask and write it back.
        /// </summary>
        public ushort Statusflags
        {
            get => _StatusFlags;
            set
            {
                _StatusFlags = value;
            }
        }

        /// <summary>
        /// Each property maps to exactly one field, so setting MaxCycleTime leaves StatusFlags and
        /// every other field unchanged.
        /// </summary>
        public ushort Maxcycletime
        {
            get => _MaxCycleTime;
            set
            {
                _MaxCycleTime = value;
            }
        }

        public ServiceInfo Maschinestudioserviceinfo
        {
            get => _MaschineStudioServiceInfo;
            set
            {
                _MaschineStudioServiceInfo = value;
            }
        }

        public ServiceInfo Mobileappserviceinfo
        {
            get => _MobileAppServiceInfo;
            set
            {
                _MobileAppServiceInfo = value;
            }
        }

        public ServiceInfo Opcuaserviceinfo
        {
            get => _OpcUAServiceInfo;
            set
            {
                _OpcUAServiceInfo = value;
            }
        }

        public ServiceInfo Modbustcpserviceinfo
        {
            get => _ModbusTCPServiceInfo;
            set
            {
                _ModbusTCPServiceInfo = value;
            }
        }

        public ServiceInfo Modbusrtuserviceinfo
        {
            get => _ModbusRTUServiceInfo;
            set
            {
                _ModbusRTUServiceInfo = value;
            }
        }

        public ServiceInfo Discoveryserviceinfo
        {
            get => _DiscoveryServiceInfo;
            set
            {
                _DiscoveryServiceInfo = value;
            }
        }

        public ServiceInfo Wendyserviceinfo
        {
            get => _WendyServiceInfo;
            set
            {
                _WendyServiceInfo = value;
            }
        }

        /// <summary>
        /// The interface properties follow the same pattern as the service properties: the getter
        /// returns the stored field and the setter overwrites it without checks.
        /// </summary>
        public InterfaceInfo Rs485interfaceinfo
        {
            get => _RS485InterfaceInfo;
            set
            {
                _RS485InterfaceInfo = value;
            }
        }

        public InterfaceInfo Ethernetinterfaceinfo
        {
            get => _EthernetInterfaceInfo;
            set
            {
                _EthernetInterfaceInfo = value;
            }
        }

        public InterfaceInfo Modbusrtuinterfaceinfo
        {
            get => _ModbusRTUInterfaceInfo;
            set
            {
                _ModbusRTUInterfaceInfo = value;
            }
        }

        public InterfaceInfo Usbinterfaceinfo
        {
            get => _USBInterfaceInfo;
            set
            {
                _USBInterfaceInfo = value;
            }
        }

        /// <summary>
        /// Any float is stored unchanged, including NaN and the infinities, because the setter
        /// checks nothing.
        /// </summary>
        public float Temperature
        {
            get => _Temperature;
            set
            {
                _Temperature = value;
            }
        }

        public float Memoryusage
        {
            get => _MemoryUsage;
            set
            {
                _MemoryUsage = value;
            }
        }

        /// <summary>
        /// CPULoad is the last field declared, so it sits at the highest offset in the block.
        /// </summary>
        public float Cpuload
        {
            get => _CPULoad;
            set
            {
                _CPULoad = value;
            }
        }
        // End properties
    }
}
