/*
 * Detects and creates monitor cards with hardware version below 8, and is exported through MEF
 * under both factory interfaces. Catalogue requests go through CreateDevice(description) and
 * GetDeviceType, which answer only for the single card-group description and return null
 * otherwise. Detection first calls CanCreateDevice, which accepts only a monitor-card key with
 * subtype 0, hardware version below 8 and interface version exactly 1.4.0.0. The socket-based
 * CreateDevice then builds the device at the given rack and slot.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using Dixon6BaseInterface;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using WendyBaseInterface;

namespace Dixon6MonitorModule
{
    [Export(typeof(IDeviceFactory))]
    [Export(typeof(IWendyDeviceFactory))]
    public class Dixon6MonitorDeviceFactory : IDeviceFactory, IWendyDeviceFactory
    {
        private readonly ModuleTypes moduleTypes = new ModuleTypes();
        /// <summary>
        /// Because the create methods match requests against this exact instance using Equals, it
        /// is held in a field.
        /// </summary>
        private readonly DeviceSuportDescription monitorDeviceDescr = new DeviceSuportDescription(new Dixon6MonitorCardDeviceType(), WendyBaseInterface.WendyGroups.CardGroup, 0x1, "ico_card");
        private readonly List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();

        /// <summary>
        /// IDeviceFactoryImplementation
        /// </summary>
        public Dixon6MonitorDeviceFactory()
        {
          
            _supportedDevices.Add(monitorDeviceDescr);
        }

        /// <summary>
        /// SupportedDevices
        /// </summary>
        public IEnumerable<DeviceSuportDescription> SupportedDevices { get { return _supportedDevices; } }

        public IDevice CreateDevice(DeviceSuportDescription device)
        {
            if (device.Equals(monitorDeviceDescr))
            {
                // A catalogue-created device gets the Monitorcard module type and subtype 0, and
                // has no rack, slot or socket.
                return new Dixon6MonitorDevice { Key = new AtgDeviceKey(moduleTypes.Monitorcard, (byte)0) };
            }
            return null;
        }

        /// <summary>
        /// GetDeviceType
        /// </summary>
        public Type GetDeviceType(DeviceSuportDescription device)
        {
            if (device.Equals(monitorDeviceDescr))
            {
                return typeof(Dixon6MonitorDevice);
            }
            return null;
        }

        public bool CanCreateDevice(IAtgSocket atgSocket, byte rack, byte slot, IDeviceKey key, AbstractBlock abstractInfo)
        {            
            var atgKey = key as AtgDeviceKey;
            // A key of another type, module type or subtype fails before the info block is read; a
            // missing info block also fails.
            if (atgKey != null && atgKey.Modultype == moduleTypes.Wendymonitorcard && atgKey.Subtype == 0)
            {
                // Check HW and SW
                var info = abstractInfo as Info;
                if (info != null && CheckHWRevision(info) && CheckVersion(info))
                {
                    return true;
                }
            }
            return false;
        }

        private bool CheckHWRevision(Info info)
        {
            // This is the complement of the HW8 factory's check (version 8 and higher), so a card
            // with version 7 comes here and one with version 8 goes there.
            if (info != null && info.Hardwareversion < 8)
            {
                return true;
            }
            return false;
        }

        private bool CheckVersion(Info info)
        {
            if (info != null && info.Interfaceversion.Major == 1 && info.Interfaceversion.Minor == 4 && info.Interfaceversion.Build == 0 && info.Interfaceversion.Revision == 0)
            {
                return true;
            }
            return false;
        }

        public IWendyDevice CreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key)
        {
            // This method does no checks of its own: the key is stored unchanged and the position
            // is marked auto-detected.
            return new Dixon6MonitorDevice
            {
                RackNo = rack,
                SlotNo = slot,
                Key = key,
                AtgSocket = bobSocket,
                PositionQuality = PositionQualityEnum.AutoDetected
            };
        }
    }
}
