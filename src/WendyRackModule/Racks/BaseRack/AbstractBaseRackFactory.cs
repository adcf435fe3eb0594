/*
 * Builds racks of type T for the rack module and, through the generic device factory interface,
 * for device catalogs. CreateRack takes its virtual flag from the caller. CreateDevice builds a
 * rack only when asked for this factory's own description, and always marks it virtual. The
 * description comes from the subclass on first access, is cached, and is then reused by
 * CreateDevice, GetDeviceType and SupportedDevices.
 */
using CommonDeviceInterfaces.Device;
using System;
using System.Collections;
using System.Collections.Generic;
using WendyBaseInterface.WendyRack;

namespace WendyRackModule.Racks.BaseRack
{
    /// <summary>
    /// Base Factory for normal Racks.
    /// Implements also the IDeviceFactory interface for normal racks.
    /// </summary>
    /// <typeparam name="T">the type of Rack which should be produced by this factory</typeparam>

    public abstract class AbstractBaseRackFactory<T> : IWendyRackFactory, IDeviceFactory
        where T : AbstractBaseRack, new()
    {
        private DeviceSuportDescription myDeviceSuportDescription;
        private IEnumerable<DeviceSuportDescription> _supportedDevices = null;

        public abstract int RackType { get; }

        public abstract IDeviceType DeviceType { get; }

        protected abstract DeviceSuportDescription CreateDeviceSuportDescription();

        public IWendyRack CreateRack(bool isVirtual)
        {
            T rack = new T();
            rack.Key4Xml.IsVirtual = isVirtual;
            return rack;
        }

        public bool CheckRackType(IWendyRack rack)
        {
            return rack is T;
        }

        public DeviceSuportDescription MyDeviceSuportDescription
        {
            get
            {
                // Asks the subclass for its description on the first read only; later reads return
                // the same cached instance, so every equality check compares against that one
                // value.
                if (myDeviceSuportDescription is null)
                    myDeviceSuportDescription = CreateDeviceSuportDescription();
                return myDeviceSuportDescription;
            }
        }

        public IDevice CreateDevice(DeviceSuportDescription Device)
        {
            if (MyDeviceSuportDescription.Equals(Device))
            {
                T rack = new T();
                rack.Key4Xml.IsVirtual = true;
                return rack;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns typeof(T) only for a matching description and null otherwise, giving the same
        /// answer as CreateDevice about which requests this factory serves.
        /// </summary>
        public Type GetDeviceType(DeviceSuportDescription Device)
        {
            if (MyDeviceSuportDescription.Equals(Device))
                return typeof(T);
            else
                return null;
        }

        public IEnumerable<DeviceSuportDescription> SupportedDevices
        {
            get
            {
                if (_supportedDevices is null)
                    _supportedDevices = new List<DeviceSuportDescription>() { MyDeviceSuportDescription };
                return _supportedDevices;
            }
        }
    }
}
