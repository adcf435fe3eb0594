/*
 * Exports a factory through MEF under two interfaces; it builds temperature-processing devices
 * either from a supported-device description or from hardware detected at a rack and slot. Its one
 * description is created with the factory and is the only entry returned by SupportedDevices.
 * CreateDevice and GetDeviceType compare a request with that description through Equals and return
 * null for anything else. For detected hardware, CanCreateDevice checks the key's module type, its
 * subtype and the reported interface version. The socket overload of CreateDevice then builds the
 * device and marks its position as auto-detected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface;

namespace QuariLix
{
    [Export(typeof(IDeviceFactory))]
    [Export(typeof(IWendyDeviceFactory))]
    public class Dixon3TempProcDevice_Factory : IDeviceFactory, IWendyDeviceFactory
    {
        /// <summary>
        /// Static, so every instance of this factory reads module-type constants from the same
        /// object.
        /// </summary>
        public static readonly ModuleTypes ModuleTypes = new ModuleTypes();

        private readonly DeviceSuportDescription deviceDescription = new DeviceSuportDescription(
            new Dixon3TempProcCardDeviceType(), WendyGroups.CardGroup, 1, "ico_card");

        private readonly List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();

        public Dixon3TempProcDevice_Factory()
        {
            _supportedDevices.Add(deviceDescription);
        }

        public IEnumerable<DeviceSuportDescription> SupportedDevices
        {
            get { return _supportedDevices; }
        }

        public IDevice CreateDevice(DeviceSuportDescription deviceSuportDescription)
        {
            if (deviceSuportDescription.Equals(deviceDescription))
            {
                return new Dixon3TempProcDevice
                {
                    Key = new AtgDeviceKey(ModuleTypes.Tempproccard, 0)
                };
            }
            return null;
        }

        public Type GetDeviceType(DeviceSuportDescription deviceSuportDescription)
        {
            if (deviceSuportDescription.Equals(deviceDescription))
            {
                return typeof (Dixon3TempProcDevice);
            }
            return null;
        }

        public bool CanCreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key, AbstractBlock abstractInfo)
        {
            var atgDeviceKey = key as AtgDeviceKey;
            if (atgDeviceKey != null)
            {
                if (atgDeviceKey.Modultype == ModuleTypes.Wendytempproccard && atgDeviceKey.Subtype == 0)
                {
                    var info = abstractInfo as Info;
                    if (info != null && info.Interfaceversion.Major == 1 && info.Interfaceversion.Minor == 4
                        && info.Interfaceversion.Build == 0 && info.Interfaceversion.Revision == 0)
                    {
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        public IWendyDevice CreateDevice(IAtgSocket atgSocket, byte rack, byte slot, IDeviceKey key)
        {
            // Builds the device without checking the key or the version, so it relies on
            // CanCreateDevice having accepted them.
            return new Dixon3TempProcDevice
            {
                RackNo = rack,
                SlotNo = slot,
                Key = key,
                AtgSocket = atgSocket,
                PositionQuality = CommonDeviceInterface.Device.PositionQualityEnum.AutoDetected
            };
        }
    }
}
