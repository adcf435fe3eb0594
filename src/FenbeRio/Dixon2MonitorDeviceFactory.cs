using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using PelraVia.GeneratedCode;
using CommonDeviceInterfaces.Device;
using DravaRia.AtgCommunication;
using WendyBaseInterface;
using BraroTo;
using Dixon2MonitorModule;

namespace FenbeRio
{
    /// <summary>
    /// Device factory, that is able to create a DIXON device
    /// </summary>
    [Export(typeof(IDeviceFactory))]
    [Export(typeof(IWendyDeviceFactory))]
    public class Dixon2MonitorDeviceFactory : IDeviceFactory, IWendyDeviceFactory
    {
        readonly ModuleTypes moduleTypes = new ModuleTypes();

        /// <summary>
        /// Catalogue entry matched by Equals in both description-based methods; it is the only
        /// entry in SupportedDevices.
        /// </summary>
        readonly DeviceSuportDescription dixonMonitor = new DeviceSuportDescription(new Dixon2MonitorCardDeviceType(), WendyGroups.Obsolete, 1, "ico_card");
        readonly List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();

        public Dixon2MonitorDeviceFactory()
        {
            _supportedDevices.Add(dixonMonitor);
        }

        #region IDeviceFactory Members

        /// <summary>
        /// All devices that this factory supports
        /// </summary>
        public IEnumerable<DeviceSuportDescription> SupportedDevices
        {
            get { return _supportedDevices; }
        }

        public IDevice CreateDevice(DeviceSuportDescription deviceSuportDescription)
        {
            if (deviceSuportDescription.Equals(dixonMonitor))
            {
                return new Dixon2MonitorDevice
                {
                    Key = new DravaRia.AtgDeviceKey(moduleTypes.Monitorcard, (byte)0),
                };
            }
            return null;
        }

        public Type GetDeviceType(DeviceSuportDescription deviceSuportDescription)
        {
            if (deviceSuportDescription.Equals(dixonMonitor))
            {
                return typeof(Dixon2MonitorDevice);
            }
            return null;
        }

        #endregion

        #region IWendyDeviceFactory Members

        public bool CanCreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key, DravaRia.AtgCommunication.AbstractBlock abstractInfo)
        {
            var deviceKey = key as DravaRia.AtgDeviceKey;
            // Both key conditions must hold before the Info block is inspected; a different module
            // type or a nonzero subtype returns false directly.
            if (deviceKey != null && deviceKey.Modultype == moduleTypes.Wendymonitorcard && deviceKey.Subtype == 0)
            {
                var info = abstractInfo as Info;
                // An abstract block that is not an Info instance makes the cast yield null, so the
                // check fails.
                if (info != null && CheckHWRevision(info) && CheckVersion(info))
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

        /// <summary>
        /// Check the hardware revision
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool CheckHWRevision(Info info)
        {
            // Example: versions 0 through 7 pass and 8 fails, which is the exact complement of the
            // HW8 factory's check.
            if ((info != null) && (info.Hardwareversion < 8))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// gültig für "Dixon" Monitorkarte
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool CheckVersion(Info info)
        {
            if ((info != null) && (info.Interfaceversion.Major == 1) && (info.Interfaceversion.Minor == 3) && (info.Interfaceversion.Build == 1) && (info.Interfaceversion.Revision == 0))
            {
                return true;
            }
            return false;
        }

        public IWendyDevice CreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key)
        {
            // Skips every detection check, copies the supplied key unchanged onto the new device
            // and marks its position as auto-detected.
            Dixon2MonitorDevice device = new Dixon2MonitorDevice();

            device.RackNo = rack;
            device.SlotNo = slot;
            device.Key = key;
            device.AtgSocket = bobSocket;
            device.PositionQuality = CommonDeviceInterface.Device.PositionQualityEnum.AutoDetected;
            return device;
        }
        #endregion
    }
}
