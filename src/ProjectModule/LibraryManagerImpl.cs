/*
 * Keeps the library's device list and one stored configuration per configurable device. Both are
 * loaded lazily from global settings under two fixed keys and are saved back together. Configs are
 * matched to devices by the string form of the device key. A change in the container exposed
 * through LibraryDevices, or closing the main window, triggers a refresh that copies each device's
 * RunningConfigGen into the list; closing first drops entries whose device is gone. Devices are
 * found by walking the list through the navigation manager's child lookup.
 */
using System;

using System.Collections.Generic;

using System.Linq;



using System.ComponentModel.Composition;

using CommonUIInterface.Navigation;

using CommonAdministrativeInterface.Settings;

using CommonDeviceInterfaces.Device;

using CommonProjectInterface.Library;

using Prism.Events;

using CommonUIInterface.AppHandling;



namespace ProjectModule

{
    [Export(typeof(ILibraryManager))]

    public class LibraryManagerImpl : ILibraryManager

    {

        private const string LibraryDevicesKey = "LibraryDevice";

        private const string LibraryConfigKey = "LibraryConfig";

        private readonly INavigationManager _navigationManager;

        private readonly ISettingsManager _settingsMgr;



        /// <summary>
        /// Guards lazy loading and the save calls. A C# lock is reentrant on the same thread, so
        /// UpdateCfg taking it again inside LibraryDevices_DeviceListChanged does not deadlock.
        /// </summary>
        private readonly object mutex = new object();



        private DeviceList _deviceList;



        private ProjectDeviceContainer _libraryDevices;



        private List<LibraryConfigItem> _configList;



        /// <summary>

        /// Initializes a new instance of the <see cref="LibraryManagerImpl" /> class.

        /// </summary>

        [ImportingConstructor]

        public LibraryManagerImpl(ISettingsManager settingsMgr, IEventAggregator eventAggregator, INavigationManager navigationManager)

        {

            _navigationManager = navigationManager;

            _settingsMgr = settingsMgr;

            eventAggregator.GetEvent<MainWindowsClosedEvent>().Subscribe(this.OnMainWindowsClosed);

        }



        private void OnMainWindowsClosed(object obj)

        {

            CleanUpCfg();

        }



        private void LibraryDevices_DeviceListChanged(object sender, EventArgs e)

        {

            lock (this.mutex)

            {

                UpdateCfg();

            }

        }



        public IDeviceConfig GetRunningConfig(IDeviceKey key)

        {

            // Returns null when no item has the key's string form or when the matching item holds
            // no config.
            return ConfigList.FirstOrDefault(x => x.Key == key.ToString())?.DeviceConfigWrapper?.Config;

        }



        public void SetRunningConfig(IDeviceKey key, IDeviceConfig config)

        {

            // Only keys of devices present in the library tree are stored. Presence is tested with
            // Equals while the item lookup uses ToString, so the two must agree for a key to map
            // to one item.
            if (Traverse(this.DeviceList).Any(dev => dev.Key != null && dev.Key.Equals(key)))

            {

                LibraryConfigItem configItem = ConfigList.FirstOrDefault(x => x.Key == key.ToString());

                if (configItem == null)

                {

                    configItem = new() { Key = key.ToString() };

                    ConfigList.Add(configItem);

                }



                // The wrapper is replaced rather than updated in place. Both lists are then
                // written so that the saved configs and the saved device list stay in step.
                configItem.DeviceConfigWrapper = new() { Config = config };



                lock (mutex)

                {

                    _settingsMgr.SaveGlobalSettings(LibraryConfigKey, ConfigList);



                    _settingsMgr.SaveGlobalSettings(LibraryDevicesKey, this.DeviceList);

                }

            }

        }



        private DeviceList DeviceList

        {

            get

            {

                if (this._deviceList == null)

                {

                    lock (this.mutex)

                    {

                        if (this._deviceList == null)

                        {

                            this._deviceList = _settingsMgr.GetGlobalSettings<DeviceList>(LibraryDevicesKey);

                        }

                    }

                }



                return this._deviceList;

            }

        }



        public IDeviceContainer LibraryDevices

        {

            get

            {

                if (this._libraryDevices == null)

                {

                    lock (this.mutex)

                    {

                        if (this._libraryDevices == null)

                        {

                            // The container is built with a predicate on Key.IsVirtual. The
                            // handler attached here reruns UpdateCfg whenever the container's list
                            // changes.
                            this._libraryDevices = new ProjectDeviceContainer(this.DeviceList, (x) => { return x.Key.IsVirtual; });

                            this._libraryDevices.DeviceListChanged += LibraryDevices_DeviceListChanged;

                        }

                    }

                }



                return this._libraryDevices;

            }

        }



        public List<LibraryConfigItem> ConfigList

        {

            get

            {

                if (this._configList == null)

                {

                    lock (this.mutex)

                    {

                        if (this._configList == null)

                        {

                            this._configList = _settingsMgr.GetGlobalSettings<List<LibraryConfigItem>>(LibraryConfigKey);

                        }

                    }

                }



                return this._configList;

            }

        }



        private IEnumerable<IDevice> Traverse(DeviceList tree)

        {

            var result = new List<IDevice>();

            foreach (var item in tree)

            {

                this.Traverse(item, result);

            }



            return result;

        }



        /// <summary>
        /// Adds obj if it is a device, then recurses into every child the navigation manager
        /// reports. Devices below non-device nodes are therefore found too, in depth-first,
        /// parent-first order.
        /// </summary>
        private void Traverse(object obj, IList<IDevice> list)

        {

            if (obj == null)

            {

                return;

            }



            var item = obj as IDevice;

            if (item != null)

            {

                list.Add(item);

            }



            var childs = _navigationManager.GetChilds(obj, true);

            foreach (var child in childs)

            {

                this.Traverse(child, list);

            }

        }



        public void UpdateCfg()

        {

            // Overwrites the entry of each configurable, keyed device with its current
            // RunningConfigGen, creating entries as needed. Entries for devices that are no longer
            // present are left alone here.
            foreach (var device in this.Traverse(this.DeviceList).Where(dev => dev.Key != null).OfType<IConfigurableDevice>())

            {

                LibraryConfigItem foundConfigItem = this.ConfigList.FirstOrDefault(x => x.Key == device.Key.ToString());

                if (foundConfigItem == null)

                {

                    foundConfigItem = new() { Key = device.Key.ToString() };

                    ConfigList.Add(foundConfigItem);

                }



                foundConfigItem.DeviceConfigWrapper = new() { Config = device.RunningConfigGen };

            }



            lock (mutex)

            {

                _settingsMgr.SaveGlobalSettings(LibraryConfigKey, ConfigList);



                _settingsMgr.SaveGlobalSettings(LibraryDevicesKey, this.DeviceList);

            }

        }



        /// <summary>
        /// Example: with stored keys A and B and only device A still in the tree, B is removed and
        /// A is refreshed by UpdateCfg.
        /// </summary>
        public void CleanUpCfg()

        {

            var libraryDevices = this.Traverse(this.DeviceList).Where(dev => dev.Key != null).OfType<IConfigurableDevice>().ToList();

            ConfigList.RemoveAll(x => !libraryDevices.Any(y => y.Key.ToString() == x.Key));



            this.UpdateCfg();

        }

    }

}
