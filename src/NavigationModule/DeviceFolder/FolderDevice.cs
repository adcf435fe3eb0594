/*
 * Models a folder in the device tree that groups other devices and itself acts as a device.
 * Children live in a DeviceList and are exposed read-only through Devices, and adding or removing
 * a child raises DeviceListChanged. For XML only FolderName and the child list are written;
 * assigning the list rewraps Devices. Status members return fixed values. A folder's virtual clone
 * copies its name and clones each child that allows it, so nested folders are cloned recursively.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.Regions;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace NavigationModule.DeviceFolder
{
    class FolderDevice : BindableBase , IDevice, IDeviceContainer, ICleanUp
    {
        public event EventHandler DeviceListChanged;

        // fields
        private IDeviceKey _key = new VirtualDeviceKey();

        private FolderDeviceType _deviceType = new FolderDeviceType();

        private ReadOnlyObservableCollection<IDevice> _subDevicesRo;

        private IDevice _selectedDevice;

        private string _folderName;

        private DeviceList _subDevices;

        private object _view;

        public FolderDevice()
        {
            _subDevices = new DeviceList();
            // Devices wraps _subDevices. Assigning SubDevices later, for example during XML
            // deserialization, wraps the new list again so the two stay in step.
            Devices = new ReadOnlyObservableCollection<IDevice>(_subDevices);
            // The view is built once per folder with the folder as its DataContext, so View
            // returns the same object for the folder's whole life.
            _view = new FolderDeviceView()
            {
                DataContext = this,
            };
        }


        public IDevice SelectedDevice
        {
            get { return _selectedDevice; }
            // The handler is removed from the old device before the field is replaced, so a
            // deselected device no longer calls back. PropertyChangedEventManager holds listeners
            // weakly, so the subscription does not keep the folder alive.
            set
            {
                if (_selectedDevice != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_selectedDevice as INotifyPropertyChanged, SelectedDevice_PropertyChanged, "OnlineState");
                }
                _selectedDevice = value;
                if (_selectedDevice != null)
                {
                    PropertyChangedEventManager.AddHandler(_selectedDevice as INotifyPropertyChanged, SelectedDevice_PropertyChanged, "OnlineState");
                }
                RaisePropertyChanged("SelectedDevice");
                // SelectedObject reads the same field, so it is notified too.
                RaisePropertyChanged("SelectedObject");
                // The as-cast yields null for a null value or for a device that is not an
                // IMainRegionViewModel, and then GetsActiveView is not called.
                IMainRegionViewModel vm = value as IMainRegionViewModel;
                if (vm != null)
                    vm.GetsActiveView(false);
            }
        }
        public object SelectedObject
        {
            get
            {
                return _selectedDevice;
            }
        }
        private void SelectedDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }



        [System.Xml.Serialization.XmlElement("FolderName")]
        public string FolderName
        {
            get => _folderName;
            set => _folderName = value;
        }

        [System.Xml.Serialization.XmlElement("Content")]
        public DeviceList SubDevices
        {
            get { return _subDevices; }
            set
            {
                _subDevices = value;
                // Without rewrapping, Devices would keep showing the replaced list. This setter
                // raises no DeviceListChanged.
                Devices = new ReadOnlyObservableCollection<IDevice>(_subDevices);
                RaisePropertyChanged("Devices");
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public ReadOnlyObservableCollection<IDevice> Devices
        {
            get { return _subDevicesRo; }
            private set { _subDevicesRo = value; }
        }

        protected void RaiseDeviceListChanged()
        {
            if (DeviceListChanged != null)
            {
                // Handlers get null instead of EventArgs, so they must not read the arguments.
                DeviceListChanged(this, null);
            }
        }



        public IDevice GetDevice(IDeviceKey key)
        {
            // Only direct children are searched, not the contents of nested folders; returns null
            // if no key matches.
            return _subDevices.FirstOrDefault(x => x.Key.Equals(key));
        }

        public void RemoveDevice(IDeviceKey key)
        {
            // An unknown key gives null, and the overload below then does nothing.
            RemoveDevice(GetDevice(key));
        }

        public void RemoveDevice(IDevice device)
        {
            if (device != null)
            {
                _subDevices.Remove(device);
                // Fires for any non-null device, whether or not Remove found it in the list.
                RaiseDeviceListChanged();
            }
        }

        public void AddDevice(IDevice device)
        {
            // CanHold and duplicates are not checked here.
            _subDevices.Add(device);
            RaiseDeviceListChanged();
        }

        public bool CanHold(IDevice device)
        {
            // Any non-null device is accepted, other folders included, so folders can nest.
            return device != null ;
        }

        public IEnumerable<IDevice> GetAllDevice()
        {
            // Returns the live list itself, direct children only.
            return _subDevices;
        }



        public void CleanUp()
        {
            // ToList takes a snapshot, so a child's CleanUp that changes this folder's list cannot
            // break the loop.
            foreach(var device in Devices.OfType<CommonDeviceInterface.Device.ICleanUp>().ToList())
            {
                device.CleanUp();
            }
        }

        public IDeviceKey Key
        {
            get { return _key; }
        }        
        #region Xml 
        [System.Xml.Serialization.XmlIgnore]
        public StateEnum State
        {
            // A folder has no device state of its own: it always reports Valid, Offline, NotKnown
            // and a cardinality of 0.
            get { return StateEnum.Valid; }
        }
        public ConfigStateEnum ConfigState
        {
            get { return ConfigStateEnum.Offline; }
        }        
        [System.Xml.Serialization.XmlIgnore]
        public int StateCardinality
        {
            get { return 0; }
        }        

        [System.Xml.Serialization.XmlIgnore]
        public OnlineStateEnum OnlineState
        {
            get { return OnlineStateEnum.NotKnown; }
        }
        #endregion
        public IDeviceType DeviceType
        {
            get { return _deviceType; }
        }

        public string DisplayName
        {
            // Null until FolderName is set, for example by XML deserialization.
            get { return FolderName; }
        }

        public object View
        {
            get { return _view; }
        }

        public object PreView
        {
            get { return null; }
        }






        public bool CanCreateVirtualClone()
        {
            return true;
        }

        public IDevice CreateVirtualClone()
        {
            // The clone gets a new key, view and type. Example: for a folder with three children
            // where one returns false from CanCreateVirtualClone, the clone holds two children.
            FolderDevice folderClone = new FolderDevice();
            folderClone.FolderName = this.FolderName;

            foreach (IDevice cloneMe in this.Devices)
            {
                if (cloneMe.CanCreateVirtualClone())
                {
                    folderClone.AddDevice(cloneMe.CreateVirtualClone());
                }
            }

            return folderClone;
        }


        #region Not Implemented

        public void Peak()
        {
        }

        public bool IsUserAllowedToChangeFirmware()
        {
            // Always false, so the firmware of a folder cannot be changed.
            return false;
        }

        #endregion    
    
    }
}
