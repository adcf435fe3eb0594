using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia;
using DravaRia.AtgCommunication;
using DixonBaseInterface;
using PelraVia.GeneratedCode;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface;

namespace ValdeVia
{
    /// <summary>
    /// Creates Dixon com cards: for a scanned com card slot whose info block names interface 1.3
    /// to 1.5, and offline from its description.
    /// </summary>
    [Export(typeof(IDeviceFactory))]
    [Export(typeof(IWendyDeviceFactory))]
    public class DixonComCardDeviceFactory : IDeviceFactory, IWendyDeviceFactory
    {
        private readonly ModuleTypes moduleTypes = new ModuleTypes();
        private readonly DeviceSuportDescription dixonComCardDescription = new DeviceSuportDescription(new DixonComCardDeviceType(), WendyGroups.CardGroup, 1, "ico_card");
        private readonly List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();

        public DixonComCardDeviceFactory()
        {
            _supportedDevices.Add(dixonComCardDescription);
        }

        public bool CanCreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key, AbstractBlock abstractInfo)
        {
            // Only com card keys with subtype 0 whose info block names an interface of this card.
            return key is AtgDeviceKey deviceKey && deviceKey.Modultype == moduleTypes.Comcard && deviceKey.Subtype == 0
                   && abstractInfo is Info info && CheckVersion(info);
        }

        /// <summary>
        /// The interfaces that DixonComCardDevice.CheckInterfaceVersion accepts.
        /// </summary>
        private static bool CheckVersion(Info info)
        {
            return info.Interfaceversion.Major == 1 && info.Interfaceversion.Minor >= 3 && info.Interfaceversion.Minor <= 5
                   && info.Interfaceversion.Build == 0 && info.Interfaceversion.Revision == 0;
        }

        public IWendyDevice CreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key)
        {
            return new DixonComCardDevice
                   {
                       RackNo = rack,
                       SlotNo = slot,
                       XmlKey = key as AtgDeviceKey,
                       PositionQuality = CommonDeviceInterface.Device.PositionQualityEnum.AutoDetected,
                       AtgSocket = bobSocket
                   };
        }

        public IEnumerable<DeviceSuportDescription> SupportedDevices => _supportedDevices;

        /// <summary>
        /// Offline creation has no rack, slot or socket; its key is the com card's with subtype 0.
        /// </summary>
        public IDevice CreateDevice(DeviceSuportDescription deviceSuportDescription)
        {
            if (deviceSuportDescription.Equals(dixonComCardDescription))
            {
                return new DixonComCardDevice
                       {
                           Key = new AtgDeviceKey(moduleTypes.Comcard, 0)
                       };
            }
            return null;
        }

        public Type GetDeviceType(DeviceSuportDescription deviceSuportDescription)
        {
            if (deviceSuportDescription.Equals(dixonComCardDescription))
            {
                return typeof(DixonComCardDevice);
            }
            return null;
        }
    }
}
