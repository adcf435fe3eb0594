/*
 * Exports one factory under both device-factory interfaces for the HW8 monitor device. It
 * advertises a single support description, and the description-based CreateDevice and
 * GetDeviceType answer only when Equals matches that description, returning null otherwise. For
 * detected hardware, CanCreateDevice accepts a key of module type Wendymonitorcard with subtype 0.
 * It also needs an Info block reporting hardware version 0x08 or higher and interface version
 * 1.3.3.0. The positional CreateDevice then builds the device from the socket, rack and slot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using ObriVex;
using WendyBaseInterface;

namespace Dixon5MonitorModule
{
    [Export(typeof(IDeviceFactory))]
    [Export(typeof(IWendyDeviceFactory))]
    public class Dixon5HW8MonitorDeviceFactory : IDeviceFactory, IWendyDeviceFactory
    {
        private readonly ModuleTypes moduleTypes = new ModuleTypes();
        /// <summary>
        /// The only description this factory supports; matching in both description-based methods
        /// is done by Equals against this instance.
        /// </summary>
        private readonly DeviceSuportDescription monitorDeviceDescr = new DeviceSuportDescription(
            new Dixon5MonitorCardHW8DeviceType(), WendyGroups.Obsolete, 1, "ico_card");
        private readonly List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();

        public Dixon5HW8MonitorDeviceFactory()
        {
            _supportedDevices.Add(monitorDeviceDescr);
        }

        public IEnumerable<DeviceSuportDescription> SupportedDevices
        {
            get
            {
                return _supportedDevices;
            }
        }

        public IDevice CreateDevice(DeviceSuportDescription deviceSuportDescription)
        {
            if (deviceSuportDescription.Equals(monitorDeviceDescr))
            {
                // A device made from the description gets a key of module type Monitorcard and
                // subtype 0, and no socket or position.
                return new Dixon5HW8MonitorDevice
                {
                    Key = new AtgDeviceKey(moduleTypes.Monitorcard, 0)
                };
            }

            return null;
        }

        public Type GetDeviceType(DeviceSuportDescription deviceSuportDescription)
        {
            if (deviceSuportDescription.Equals(monitorDeviceDescr))
            {
                return typeof(Dixon5HW8MonitorDevice);
            }
            return null;
        }

        /// <summary>
        /// Returns false for a null or non-AtgDeviceKey key, any other module type, a nonzero
        /// subtype, or an abstract block that is not Info; socket, rack and slot are not consulted.
        /// </summary>
        public bool CanCreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key, AbstractBlock abstractInfo)
        {
            AtgDeviceKey atgKey = key as AtgDeviceKey;
            if (atgKey != null && atgKey.Modultype == moduleTypes.Wendymonitorcard && atgKey.Subtype == 0)
            {
                Info info = abstractInfo as Info;
                if (info != null && CheckHWRevision(info) && CheckVersion(info))
                {
                    return true;
                }
				return false;
            }
            return false;
        }

        private bool CheckHWRevision(Info info)
        {
            // Example: hardware version 0x07 fails and 0x08 or 0x0A pass; the plain Dixon5 factory
            // tests below 0x08, so the two factories split the same card by revision.
            if (info != null && info.Hardwareversion >= 0x08)
            {
                return true;
            }
            return false;
        }

        private bool CheckVersion(Info info)
        {
            if (info != null && info.Interfaceversion.Major == 1 &&
                info.Interfaceversion.Minor == 3 &&
                info.Interfaceversion.Build == 3 &&
                info.Interfaceversion.Revision == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does no checks of its own. Socket, rack, slot and key are stored as given, and the
        /// position is marked AutoDetected.
        /// </summary>
        public IWendyDevice CreateDevice(IAtgSocket atgSocket, byte rack, byte slot, IDeviceKey key)
        {
            return new Dixon5HW8MonitorDevice
            {
                RackNo = rack,
                SlotNo = slot,
                Key = key,
                AtgSocket = atgSocket,
                PositionQuality = PositionQualityEnum.AutoDetected
            };
        }
    }
}
