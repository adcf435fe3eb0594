/*
 * Creates TelterenSystemDevice instances in two ways. For a live connection, CanCreateDevice
 * accepts only ComCardPro info blocks with interface version 2.0, and CreateDevice then builds a
 * non-virtual device and connects it. For virtual devices, SupportedDevices offers one
 * description, which CreateDevice and GetDeviceType accept only as that exact instance.
 */
using System;
using System.Collections.Generic;
using WendyBaseInterface.WendySystem;
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.Device;
using static GarnoTor.TelterenDeviceType;
using PelraVia.GeneratedCode;
using System.ComponentModel.Composition;

namespace SyvaTec
{
    [Export(typeof(IWendySystemFactory))]
    [Export(typeof(IDeviceFactory))]
    public class TelterenSystemDeviceFactory : IWendySystemFactory, IDeviceFactory
    {
        #region IDeviceFactory

        ModuleTypes moduleTypes = new ModuleTypes();

        public bool CanCreateDevice(IAtgComInterface atgComInterface, AbstractBlock abstractInfo)
        {
            if (abstractInfo is InfoComCardPro info && info.Moduletype == moduleTypes.Comcardpro)
            {
                // Major and Minor must both match; a null Interfaceversion makes the comparison
                // false.
                if (info.Interfaceversion?.Major == 2 && info.Interfaceversion.Minor == 0)
                {
                    return true;
                }
            }
            return false;
        }

        public IWendySystem CreateDevice(IAtgComInterface atgComInterface)
        {
            var device = new TelterenSystemDevice();
            // Marked non-virtual before Connect, since this device represents real hardware.
            device.Key4Xml = new VirtualDeviceKey() { IsVirtual = false };
            device.Connect(atgComInterface);
            return device;
        }

        private readonly DeviceSuportDescription supportDescription = new DeviceSuportDescription(new TelterenSystemType(), WendyBaseInterface.WendyGroups.System, 1, "ico_rack");
        public IEnumerable<DeviceSuportDescription> SupportedDevices => new List<DeviceSuportDescription>() { supportDescription };

        public IDevice CreateDevice(DeviceSuportDescription Device)
        {
            // Matching is by reference, so only the instance from SupportedDevices works; an
            // equal-looking copy returns null. The virtual device is fixed at interface version
            // 2.0.
            if (ReferenceEquals(Device, supportDescription))
                return new TelterenSystemDevice()
                {
                    Key4Xml = new CommonDeviceInterfaces.Device.VirtualDeviceKey() { IsVirtual = true },
                    InterfaceVersion = new VersionInfo
                    {
                        Major = 2,
                        Minor = 0,
                        Build = 0,
                        Revision = 0
                    }
                };
            return null;
        }

        public Type GetDeviceType(DeviceSuportDescription Device)
        {
            if (ReferenceEquals(Device, supportDescription))
                return typeof(TelterenSystemDevice);
            return null;
        }
        #endregion IDeviceFactory
    }
}
