/*
 * Wraps a device list owned by the caller behind a read-only view and keeps a device tree in it,
 * where devices that are containers hold further devices. Adding a nested container subscribes to
 * its DeviceListChanged, so a change anywhere below is raised again by this container. Lookups
 * walk the whole tree, while the restriction predicate is consulted only by CanHold.
 */
using CommonDeviceInterfaces.Device;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ProjectModule
{
    public class ProjectDeviceContainer : IDeviceContainer, CommonDeviceInterface.Device.ICleanUp
    {
        private readonly DeviceList _innerDeviceList;
        private readonly Func<IDevice, bool> _restriction;

        public ProjectDeviceContainer(DeviceList innerDeviceList, Func<IDevice, bool> restriction = null)
        {
            _innerDeviceList = innerDeviceList;

            // The read-only wrapper shares the inner list, so Add and Remove on _innerDeviceList
            // show up in Devices at once.
            Devices = new ReadOnlyObservableCollection<IDevice>(_innerDeviceList);

            if (restriction != null)
            {
                _restriction = restriction;
            }
            else
            {
                // With no restriction given, CanHold rejects every device.
                _restriction = (x) => { return false; };
            }
        }

        public ReadOnlyObservableCollection<IDevice> Devices { get; }

        protected void RaiseDeviceListChanged()
        {
            DeviceListChanged?.Invoke(this, null);
        }

        public event EventHandler DeviceListChanged;

        public IDevice GetDevice(IDeviceKey key)
        {
            // Matches by Key equality, and devices with a null Key never match. Top-level devices
            // come before nested ones in the search order.
            return Traverse(Devices).FirstOrDefault((IDevice device) => device.Key?.Equals(key) ?? false);
        }

        public void RemoveDevice(IDeviceKey key)
        {
            var device = GetDevice(key);

            RemoveDevice(device);
        }

        public void RemoveDevice(IDevice device)
        {
            // Contains checks only the top level. Otherwise each child container removes the
            // device from its own subtree. The event is raised in both cases, even when nothing
            // was found.
            if (Devices.Contains(device))
            {
                if (device is IDeviceContainer deviceContainer)
                {
                    // Unsubscribing keeps a removed container's later changes from bubbling up
                    // through this one.
                    deviceContainer.DeviceListChanged -= Project_DeviceListChanged;
                }
                _innerDeviceList.Remove(device);
            }
            else
            {
                foreach (var deviceContainer in Devices.OfType<IDeviceContainer>())
                {
                    deviceContainer.RemoveDevice(device);
                }
            }
            RaiseDeviceListChanged();
        }

        public void AddDevice(IDevice device)
        {
            if (device is IDeviceContainer deviceContainer)
            {
                deviceContainer.DeviceListChanged += Project_DeviceListChanged;
            }

            _innerDeviceList.Add(device);

            RaiseDeviceListChanged();
        }

        public bool CanHold(IDevice device)
        {
            return _restriction(device);
        }

        private void Project_DeviceListChanged(object sender, EventArgs e)
        {
            RaiseDeviceListChanged();
        }

        /// <summary>
        /// Builds a lazy sequence: the list itself, then each container's subtree. For example, [A,
        /// C{B}] yields A, C, B.
        /// </summary>
        private IEnumerable<IDevice> Traverse(IEnumerable<IDevice> tree)
        {
            IEnumerable<IDevice> res = tree;

            foreach (var itm in tree.OfType<IDeviceContainer>())
            {
                res = res.Concat(Traverse(itm.Devices));
            }

            return res;
        }

        public void CleanUp()
        {
            // ToList takes a snapshot, so CleanUp calls that change the list cannot break the
            // loop. Only top-level devices are cleaned here.
            foreach (var itm in Devices.OfType<CommonDeviceInterface.Device.ICleanUp>().ToList())
            {
                itm.CleanUp();
            }
        }

        /// <summary>
        /// Traverse the device tree and return all devices.
        /// This method ignore the restriction of containers,
        /// therefore should be used only internal.
        /// </summary>
        /// <returns>All devices of the tree</returns>
        public IEnumerable<IDevice> GetAllDevice()
        {
            return Traverse(Devices);
        }
    }
}
