/*
 * Offers relay card devices to the host through MEF under two factory interfaces, advertising a
 * single support description. The description-based CreateDevice and GetDeviceType answer only for
 * that description and return null for any other. For a hardware slot, the host is expected to
 * call CanCreateDevice to check the key and info block first, then the socket-based CreateDevice
 * to build a device bound to that socket, rack and slot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia;
using WendyBaseInterface;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProtocol;
using PelraVia.GeneratedCode;
namespace JalbeVex
{
    [Export(typeof(IDeviceFactory)), Export(typeof(IWendyDeviceFactory))]
    public class WendyRelayCardFactory : IDeviceFactory, IWendyDeviceFactory
    {
        public WendyRelayCardFactory()
        {
            // Added here, so SupportedDevices yields exactly this one entry.
            _supportedDevices.Add(bobRelay);
        }

        ModuleTypes moduleTypes = new ModuleTypes();
        /// <summary>
        /// Registered in the obsolete group; CreateDevice and GetDeviceType only answer for this
        /// exact description.
        /// </summary>
        DeviceSuportDescription bobRelay = new DeviceSuportDescription(new WendyRelayCardDeviceType(), WendyGroups.Obsolete, 1, "ico_card");
        List<DeviceSuportDescription> _supportedDevices = new List<DeviceSuportDescription>();
        public IEnumerable<DeviceSuportDescription> SupportedDevices
        {
            get
            {
                // Returns the backing list itself, so callers see the field's current contents.
                return _supportedDevices;
            }
        }

        public IDevice CreateDevice(DeviceSuportDescription deviceSuportDescription)
        {
            // The device built here has only an XmlKey and no socket, rack or slot.
            if(deviceSuportDescription.Equals(bobRelay))
                return new WendyRelayCardDevice() { XmlKey = new AtgDeviceKey(moduleTypes._WendyRelayCard, 0) };
            return null;
        }

        public System.Type GetDeviceType(DeviceSuportDescription deviceSuportDescription)
        {
            if (deviceSuportDescription.Equals(bobRelay))
                return typeof(WendyRelayCardDevice);
            return null;
        }

        public bool CanCreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key, AbstractBlock abstractInfo)
        {
            var atgKey = key as AtgDeviceKey;
            var checkTypes = false;
            if (atgKey != null)
            {
                if(atgKey.Modultype == moduleTypes.Wendyrelaycard && atgKey.Subtype == 0 )
                {
                    var info = abstractInfo as PelraVia.GeneratedCode.Info;
                    if (info != null && info.Interfaceversion.Major == 0 && info.Interfaceversion.Minor == 0 && info.Interfaceversion.Build == 0 && info.Interfaceversion.Revision == 0)
                    {
                        checkTypes = true;
                    }
                    else
                    {
                        checkTypes = false;
                    }
                }
                else
                {
                    checkTypes = false;
                }
            }
            return checkTypes;
        }

        public IWendyDevice CreateDevice(IAtgSocket bobSocket, byte rack, byte slot, IDeviceKey key)
        {
            // Builds a new device on every call without checking the key.
            var device = new WendyRelayCardDevice();
            device.RackNo = rack;
            device.SlotNo = slot;
            // The key is taken as given; CanCreateDevice is expected to have accepted it before
            // this is called.
            device.Key = key;
            device.AtgSocket = bobSocket;
            return device;
        }
    }
}
