/*
 * Holds the device containers and a device filter for the selection dialog and turns them into a
 * tree of DeviceTreeViewItemViewModel nodes. Assigning either Devices or Filter rebuilds the whole
 * tree, which drops any current selection, and notifies both Devices and Root. SelectedDevice then
 * searches that tree.
 */
using CommonDeviceInterfaces.Device;

using Prism.Mvvm;

using System;

using System.Collections.Generic;






namespace ProjectModule

{
    public class DeviceSelectionViewModel : BindableBase

    {

        private IEnumerable<IDeviceContainer> _devices;



        private Func<IDevice, bool> filter;



        private DeviceTreeViewItemViewModel _root;

        public DeviceSelectionViewModel()

        {

        }



        public IEnumerable<IDeviceContainer> Devices

        {

            get

            {

                return this._devices;

            }



            set

            {

                this._devices = value;

                this._root = new DeviceTreeViewItemViewModel(this._devices, this.filter);

                this.RaisePropertyChanged(nameof(Devices));

                this.RaisePropertyChanged(nameof(Root));

            }

        }



        /// <summary>
        /// The tree captures the filter in force when it is built, so setting Filter rebuilds the
        /// tree just as Devices does.
        /// </summary>
        public Func<IDevice, bool> Filter { get { return filter; } set { this.filter = value; this._root = new DeviceTreeViewItemViewModel(this._devices, this.filter); this.RaisePropertyChanged(nameof(Devices)); this.RaisePropertyChanged(nameof(Root)); } }



        public DeviceTreeViewItemViewModel Root

        {

            get

            {

                return this._root;

            }

        }



        /// <summary>
        /// Searches depth-first, parent before children, and returns the first selected node's
        /// model as a device, or null when no node is selected.
        /// </summary>
        private IDevice GetSelect(DeviceTreeViewItemViewModel node)

        {

            if (node.IsSelected)

            {

                return node.Model as IDevice;

            }



            foreach (var child in node.Childern)

            {

                var res = this.GetSelect(child);

                if (res != null)

                {

                    return res;

                }

            }



            return null;

        }



        public IDevice SelectedDevice

        {

            get

            {

                return this.GetSelect(this.Root);

            }

        }

    }

}
