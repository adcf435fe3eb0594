/*
 * Exports a factory through MEF that offers two ways to create the comcard device. For detected
 * hardware, CanCreateDevice filters on the key and the Info interface version, then CreateDevice
 * builds a device with rack, slot and socket. For the catalogue, one support description is listed
 * in SupportedDevices. For that description only, CreateDevice and GetDeviceType return a device
 * or its type, and null for anything else.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia;
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using ZalmevanComCardModule;
using PelraVia.GeneratedCode;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface;


namespace ZalmevanComCardModule
{
    [Export(typeof(IDeviceFactory))]
    [Export(typeof(IWendyDeviceFactory))]
    
    public class ZalmevanComCardDeviceFactory 
        : IDeviceFactory, IWendyDeviceFactory
    {
        private readonly ModuleTypes moduleTypes = new ModuleTypes();
        /// <summary>
        /// This single instance is added to the list in the constructor. It then serves as the
        /// identity that descriptions passed to CreateDevice and GetDeviceType are compared against
        /// with Equals.
        /// </summary>
        private readonly DeviceSuportDescription zalmevanComCardDescription = new DeviceSuportDescription(new ZalmevanComCardDeviceType(), WendyGroups.Obsolete, 1, "ico_card");

        public ZalmevanComCardDeviceFactory()
        {
            _supportedDevices.Add(zalmevanComCardDescription);
        }

        public bool CanCreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key, AbstractBlock abstractInfo)
        {
            // A key must be an AtgDeviceKey with the comcard module type and subtype 0. Any other
            // key type or subtype falls through to false.
            if (key is AtgDeviceKey deviceKey && deviceKey.Modultype == moduleTypes.Comcard && deviceKey.Subtype == 0)
            {
                // A matching key still fails if abstractInfo is not an Info or its version is
                // rejected.
                if (abstractInfo is Info info && CheckVersion(info))
                {
                    return true;
                }
                else
                {
                    return false;
                }
                }

            return false;
        }

        private static bool CheckVersion(Info info)
        {
            if (info != null)
            {
                // This requires major 1, minor 1 or 2, and zero build and revision, the same rule
                // as the device's CheckInterfaceVersion.
                if(info.Interfaceversion.Major == 1 && (info.Interfaceversion.Minor == 1 || info.Interfaceversion.Minor == 2) && info.Interfaceversion.Build == 0 && info.Interfaceversion.Revision == 0)
                {
                    return true;
                }
            }

            return false;
        }

        public IWendyDevice CreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key)
        {
            // CanCreateDevice accepts only AtgDeviceKey keys, so after it returns true the cast
            // succeeds. For any other key, XmlKey would be null.
            return new ZalmevanComCardDevice
                   {
                       RackNo = rack,
                       SlotNo = slot,
                       XmlKey = key as AtgDeviceKey,
                       PositionQuality = CommonDeviceInterface.Device.PositionQualityEnum.AutoDetected,
                       AtgSocket = bobSocket
                   };
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this list already exists when the
        /// constructor adds the description.
        /// </summary>
        private readonly List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();
         public IEnumerable<DeviceSuportDescription> SupportedDevices => _supportedDevices;

         public IDevice CreateDevice(DeviceSuportDescription deviceSuportDescription)
         {
             // For any other description, the method returns null instead of a device.
             if (deviceSuportDescription.Equals(zalmevanComCardDescription))
             {
                 return new ZalmevanComCardDevice
                        {
                            Key = new AtgDeviceKey(moduleTypes.Comcard, 0)
                        };
             }
             return null;
         }

         public Type GetDeviceType(DeviceSuportDescription deviceSuportDescription)
         {
             if (deviceSuportDescription.Equals(zalmevanComCardDescription))
             {
                 return typeof(ZalmevanComCardDevice);
             }
             return null;
         }
}
}
