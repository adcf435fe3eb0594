using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Library;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using log4net;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace ProjectModule
{
    /// <summary>
    /// Keeps the whole project as one zip package held in memory; every part access goes through
    /// _packageLock, and only SaveAs writes the disk file.
    /// </summary>
    public class Project : IProject, CommonDeviceInterface.Device.ICleanUp
    {
        readonly IMsgProvider _msgProvider;
        readonly Stream _stream;
        readonly Ii18nManager _i18nManager;

        readonly ILibraryManager _libraryManager;
        readonly IEventAggregator _eventAggregator;
        readonly INavigationManager _navigationManager;

        private readonly DeviceList _physicalDevicesList;
        private readonly DeviceList _workspaceDevicesList;
        private readonly ProjectDeviceContainer _physicalDevices;
        private readonly ProjectDeviceContainer _workspaceDevices;

        Package _package;
        string _projectPath;

        public Project() : this(null)
        {

        }

        public Project(string path)
        {
            // Any service that cannot be resolved stays null; the failure is swallowed, so later
            // calls that use that service will throw.
            try
            {
                _msgProvider = ServiceLocator.Current.GetInstance<IMsgProvider>();
                _libraryManager = ServiceLocator.Current.GetInstance<ILibraryManager>();
                _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
                _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                _navigationManager = ServiceLocator.Current.GetInstance<INavigationManager>();
            }
            catch { }

            _physicalDevicesList = new DeviceList();
            // The physical container accepts only non-virtual devices and the workspace container
            // only virtual ones, through CanHold.
            _physicalDevices = new ProjectDeviceContainer(_physicalDevicesList, (x) => { return !x.Key.IsVirtual; });

            _workspaceDevicesList = new DeviceList();
            _workspaceDevices = new ProjectDeviceContainer(_workspaceDevicesList, (x) => { return x.Key.IsVirtual; });

            _projectPath = path;
            // The package always lives in this memory stream, so a missing or null path gives an
            // empty package rather than an error.
            _stream = new MemoryStream();

            if (_projectPath != null && File.Exists(_projectPath))
            {
                FileStream projectFile = new FileStream(_projectPath, FileMode.Open);
                // We cannot use the FileStream to manage the zip, because if we
                // close the FileStream it will never be opened again (even by OpenPackage).
                // Solution is to copy the stream into memory for it to be manipulated.

                CopyStream(projectFile, _stream);

                // Rewinds after the copy so Package.Open reads the zip from its first byte.
                _stream.Position = 0;

                projectFile.Close();
            }
            else
            {
                // A path that names no existing file is dropped, so HasChanges treats the project
                // as never saved.
                _projectPath = null;
            }

            _package = Package.Open(_stream, FileMode.OpenOrCreate);
        }

        /// <summary>
        /// Rebuilds both device trees from their package parts; a missing or unreadable part leaves
        /// that tree as it is, because Deserialize returns null.
        /// </summary>
        public void Init()
        {
            DeviceList physicalDevices = Deserialize<DeviceList>(new Uri("/Devices.xml", UriKind.Relative));

            if (physicalDevices != null)
            {
                foreach (IDevice item in physicalDevices)
                {
                    PhysicalDevices.AddDevice(item);
                }
            }

            DeviceList workspaceDevices = Deserialize<DeviceList>(new Uri("/WorkspaceDevices.xml", UriKind.Relative));

            if (workspaceDevices != null)
            {
                foreach (IDevice item in workspaceDevices)
                {
                    WorkspaceDevices.AddDevice(item);
                }
            }
        }

        public void Save()
        {
            // With no path set, ProjectPath is null and opening the FileStream in SaveAs fails.
            SaveAs(ProjectPath);
        }

        public void SaveAs(string path)
        {
            // Devices are written and orphaned configs removed before closing, so the file gets
            // the current state and not what was loaded.
            lock (_packageLock)
            {
                ProjectPath = path;

                // Save devices
                Serialize(new Uri("/Devices.xml", UriKind.Relative), _physicalDevicesList);
                Serialize(new Uri("/WorkspaceDevices.xml", UriKind.Relative), _workspaceDevicesList);
                CleanConfigs();

                // FileMode.Create truncates an existing file, so a shorter package leaves no old
                // bytes behind; it is opened before the package is closed, so a path that cannot
                // be opened leaves the package open.
                FileStream projectFile = new FileStream(_projectPath, FileMode.Create);

                _package.Flush();
                // Closing the package writes its central directory into the stream; without it the
                // copied bytes would not be a complete zip.
                _package.Close();

                _stream.Position = 0;

                CopyStream(_stream, projectFile);

                _stream.Position = 0;
                // Closing the package ends its use, so it is reopened on the same stream to keep
                // the project editable after saving.
                _package = Package.Open(_stream, FileMode.OpenOrCreate);
                projectFile.Close();
            }
        }

        /// <summary>
        /// Copies from the current position of source to its end in 4096-byte chunks; callers set
        /// the positions first.
        /// </summary>
        static void CopyStream(Stream source, Stream target)
        {
            const int bufSize = 0x1000;
            byte[] buf = new byte[bufSize];
            int bytesRead;
            while ((bytesRead = source.Read(buf, 0,

            bufSize)) > 0)
                target.Write(buf, 0, bytesRead);
        }

        void Serialize<T>(Uri partUri, T obj)
        {
            lock (_packageLock)
            {
                // Create or update the part
                PackagePart part;

                if (!_package.PartExists(partUri))
                {
                    part = _package.CreatePart(partUri, "text/xml", CompressionOption.NotCompressed);
                }
                else
                {
                    part = _package.GetPart(partUri);
                }

                using (Stream partStream = part.GetStream())
                {
                    // Truncates an existing part so a shorter document leaves no tail of the
                    // older, longer XML.
                    partStream.SetLength(0);
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(partStream, obj);
                }
            }
        }

        /// <summary>
        /// Returns default for a missing part and also for one that fails to parse; the failure is
        /// only logged, so callers cannot tell the two apart.
        /// </summary>
        T Deserialize<T>(Uri partUri)
        {
            lock (_packageLock)
            {
                try
                {
                    if (!_package.PartExists(partUri))
                    {
                        return default;
                    }

                    PackagePart part = _package.GetPart(partUri);

                    using (Stream partStream = part.GetStream())
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(T));

                        return (T)serializer.Deserialize(partStream);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error("Deserializing a part of project file failed", ex);
                }
                return default;
            }
        }

        void DeletePackage<T>(Uri partUri)
        {
            lock (_packageLock)
            {
                if (_package.PartExists(partUri))
                {
                    _package.DeletePart(partUri);
                }
            }
        }

        public T LoadSettings<T>(string key)
        {
            // Settings keys map to /Settings/<key>.xml; LoadSettings and SaveSettings must build
            // the same URI or a saved value is not found again.
            Uri partUri = new Uri("/Settings/" + Uri.EscapeUriString(key) + ".xml", UriKind.Relative);

            return Deserialize<T>(partUri);
        }

        public void SaveSettings<T>(string key, T obj)
        {
            Uri partUri = new Uri("/Settings/" + Uri.EscapeUriString(key) + ".xml", UriKind.Relative);

            Serialize<T>(partUri, obj);
        }

        [XmlIgnore]
        public string ProjectPath
        {
            get
            {
                return _projectPath;
            }
            set
            {
                _projectPath = value;
            }
        }

        /// <summary>
        /// Compares from the current position of both streams; equal lengths and equal bytes are
        /// required, and both streams are read to the end.
        /// </summary>
        bool CompareStreams(Stream a, Stream b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }

            for (long i = 0; i < a.Length; i++)
            {
                if (a.ReadByte() != b.ReadByte())
                {
                    return false;
                }
            }

            return true;
        }

        [XmlIgnore]
        public bool HasChanges
        {
            // Writes the device lists into the in-memory package first, so reading this property
            // changes the package contents as well.
            get
            {
                lock (_packageLock)
                {
                    bool hasChanges = false;

                    if (ProjectPath != null)
                    {
                        Serialize(new Uri("/Devices.xml", UriKind.Relative), _physicalDevicesList);
                        Serialize(new Uri("/WorkspaceDevices.xml", UriKind.Relative), _workspaceDevicesList);

                        if (!File.Exists(ProjectPath))
                        {
                            return true;
                        }

                        // Compares the in-memory package with the saved file part by part; a
                        // different part count or any differing or missing part counts as a
                        // change.
                        Package loadedPackage = Package.Open(ProjectPath, FileMode.Open, FileAccess.Read);

                        if (_package.GetParts().Count() != loadedPackage.GetParts().Count())
                        {
                            hasChanges = true;
                        }
                        else
                        {
                            foreach (PackagePart loadedPart in loadedPackage.GetParts())
                            {
                                if (_package.PartExists(loadedPart.Uri))
                                {
                                    using Stream partStream = _package.GetPart(loadedPart.Uri).GetStream();
                                    using Stream loadedPartStream = loadedPart.GetStream();

                                    if (CompareStreams(partStream, loadedPartStream))
                                        continue;
                                    else
                                        hasChanges = true;

                                    break;
                                }
                                else
                                {
                                    hasChanges = true;
                                    break;
                                }
                            }
                        }

                        loadedPackage.Close();
                    }
                    else
                    if (_package.GetParts().Any() || _physicalDevicesList.Count > 0 || _workspaceDevicesList.Count > 0)
                    {
                        hasChanges = true;
                    }

                    return hasChanges;
                }
            }
        }

        /// <summary>
        /// Every device in the device tree is stored in an xml file.
        /// This methods writes the current configuration of the device to the file.
        /// Therefore in the project class every modification in a device is reflected to the project structure.
        /// This also serialize the device to a seperated xml with
        /// the current configuration to display a device at the project lvl.
        /// </summary>
        /// <param name="key">Unique key of the device</param>
        /// <param name="config">serialized data for config</param>
        public void SetRunningConfig(IDeviceKey key, IDeviceConfig config)
        {
            // write current config for each open device window at project lvl to file
            IDeviceConfig currentConfig = GetRunningConfig(key);

            // Rewrites only on a real change, so an unchanged config adds no history entry and
            // raises no event.
            if (currentConfig == null || !currentConfig.ContentEquals(config))
            {
                DeviceConfigWrapper deviceConfigWrapper = new DeviceConfigWrapper { Config = config };

                Uri partUri = new Uri("/Config/" + Uri.EscapeDataString(key.ToString()) + "/CurrentConfig.xml", UriKind.Relative);

                Serialize(partUri, deviceConfigWrapper);

                // Each change also adds a timestamped "<time>_Running" part; GetConfigHistory
                // reads these parts.
                partUri = new Uri("/Config/" + Uri.EscapeDataString(key.ToString()) + "/" + Uri.EscapeDataString(GenerateFileName("Running")) + ".xml", UriKind.Relative);

                Serialize(partUri, deviceConfigWrapper);

                RaiseDeviceConfigListChanged(key);
            }

            // save volatile config of the device to project dir
            _libraryManager.SetRunningConfig(key, config);
        }

        /// <summary>
        /// This methods, loads the config of a device from the seperated config xml,
        /// which represents the currently displayed device configuration on the project lvl.
        /// </summary>
        /// <param name="key">Unique key of the device</param>
        /// <returns>Serialized device config</returns>
        public IDeviceConfig GetRunningConfig(IDeviceKey key)
        {
            if (key == null)
            {
                return null;
            }

            DeviceConfigWrapper deviceConfigWrapper = null;

            Uri partUri;
            // The key is escaped with EscapeDataString, as SetRunningConfig writes it.
            if (Uri.TryCreate("/Config/" + Uri.EscapeDataString(key.ToString()) + "/CurrentConfig.xml", UriKind.Relative, out partUri))
            {
                deviceConfigWrapper = Deserialize<DeviceConfigWrapper>(partUri);
                if (deviceConfigWrapper != null)
                {
                    return deviceConfigWrapper.Config;
                }
                // When the project has no current config yet, the library manager's value is taken
                // and stored as the project's current config.
                var currentConfig = _libraryManager.GetRunningConfig(key);
                if (currentConfig != null)
                {
                    deviceConfigWrapper = new DeviceConfigWrapper { Config = currentConfig };
                    Serialize(partUri, deviceConfigWrapper);
                }
            }

            return deviceConfigWrapper?.Config;
        }

        /// <summary>
        /// This methods, loads the history of a device from the seperated config xml,
        /// which represents the set configurations of a device on the project lvl.
        /// </summary>
        /// <param name="key">Unique key of the device</param>
        /// <returns>List of serialized device configs</returns>
        public List<IDeviceConfig> GetConfigHistory(IDeviceKey key)
        {
            if (key == null)
            {
                return new List<IDeviceConfig>();
            }

            string pathToHistoricConfigs = "/Config/" + Uri.EscapeDataString(key.ToString()) + "/";
            // Matches only parts directly under the device folder whose names end in
            // "_Running.xml", such as "/Config/<key>/2024_01_02_03_04_05_6_Running.xml".
            Regex reg = new Regex("^" + Regex.Escape(pathToHistoricConfigs) + @"(.*)_Running\.xml$");

            lock (_packageLock)
            {
                return _package.GetParts()
                .Where(
                    (part) =>
                {
                    return reg.IsMatch(part.Uri.ToString());
                })
                .Select(
                    (part) =>
                {
                    // Deserialize takes the same lock again on the same thread; Monitor allows
                    // re-entry, so this does not deadlock.
                    return Deserialize<DeviceConfigWrapper>(part.Uri).Config;
                })
                .Where((config) =>
                {
                    return config != null;
                })
                .ToList();
            }
        }

        /// <summary>
        /// Every device "can" have multiple named configs. This are used to
        /// influence the configurations of multiple devices at once (Group of measurement devices over RS485).
        /// In this method, the configuration of a device is serialized in the seperated config xml,
        /// which represents the configuration of the device with the given name on the project lvl.
        /// We dowsn't have a device where we need this feature, but which is represented by our UI structure.
        /// </summary>
        /// <param name="key">Unique key of the device</param>
        /// <param name="config">serialized device config</param>
        /// <param name="cfgName">name of the config</param>
        public void SetNamedConfig(IDeviceKey key, IDeviceConfig config, string cfgName)
        {
            if (config != null)
            {
                DeviceConfigWrapper deviceConfigWrapper = new DeviceConfigWrapper { Config = config };

                // save volatile config of the device to project dir
                Uri partUri = new Uri("/Config/" + Uri.EscapeDataString(key.ToString()) + "/NamedConfigs/" + Uri.EscapeDataString(GenerateFileName(cfgName)) + ".xml", UriKind.Relative);

                Serialize(partUri, deviceConfigWrapper);
                RaiseDeviceConfigListChanged(key);
            }
        }

        /// <summary>
        /// In this method, the configuration of a device is deserialized from the seperated config xml,
        /// which represents the configuration of the device with the given name on the project lvl.
        /// We dowsn't have a device where we need this feature, but which is represented by our UI structure.
        /// </summary>
        /// <param name="key">Unique key of the device</param>
        /// <param name="cfgName">name of the config</param>
        /// <returns>Serialized device config</returns>
        public IDeviceConfig GetNamedConfig(IDeviceKey key, string cfgName)
        {
            if (key == null)
            {
                return null;
            }

            // The name is used exactly as given, so a name from SetNamedConfig must include its
            // timestamp prefix, as GetConfigNames returns it.
            Uri partUri = new Uri("/Config/" + Uri.EscapeDataString(key.ToString()) + "/NamedConfigs/" + Uri.EscapeDataString(cfgName) + ".xml", UriKind.Relative);

            DeviceConfigWrapper deviceConfigWrapper = Deserialize<DeviceConfigWrapper>(partUri);

            return deviceConfigWrapper?.Config;
        }

        /// <summary>
        /// In this method, the configuration of a device is deleted from the current
        /// open project with the given name.
        /// We dowsn't have a device where we need this feature, but which is represented by our UI structure.
        /// </summary>
        /// <param name="key">Unique key of the device</param>
        /// <param name="cfgName">name of the config</param>
        public void DeleteNamedConfig(IDeviceKey key, string cfgName)
        {
            if (key == null)
            {
                return;
            }

            Uri partUri = new Uri("/Config/" + Uri.EscapeDataString(key.ToString()) + "/NamedConfigs/" + Uri.EscapeDataString(cfgName) + ".xml", UriKind.Relative);

            DeletePackage<DeviceConfigWrapper>(partUri);
        }

        /// <summary>
        /// Deletes every part under /Config/&lt;key&gt;/ whose key is no longer in either device
        /// tree; the part list is copied first so deleting does not disturb the enumeration.
        /// </summary>
        void CleanConfigs()
        {
            lock (_packageLock)
            {
                IEnumerable<IDeviceKey> keys = GetAllKeys();

                // Group 1 is the escaped key folder; it is compared with the key escaped the same
                // way.
                Regex reg = new Regex(@"^/Config/([^/]*)/(.*)$");

                foreach (var itm in _package.GetParts()
                    .Where((part) =>
                    {
                        return part?.Uri != null && reg.IsMatch(part.Uri.ToString());
                    }).Select((part) =>
                    {
                        return Tuple.Create(reg.Match(part.Uri.ToString()).Groups[1].Value, part);
                    }).ToList())
                {
                    if (!keys.Any((x) => { return Uri.EscapeDataString(x.ToString()) == itm.Item1; }))
                    {
                        _package.DeletePart(itm.Item2.Uri);
                    }
                }
            }
        }

        public static string GenerateFileName(string cfgName)
        {
            // The format has one-tenth-second resolution; two calls within the same tenth give the
            // same name and the second overwrites the first.
            return DateTime.UtcNow.ToString("yyyy_MM_dd_HH_mm_ss_f") + "_" + cfgName;
        }

        void RaiseDeviceConfigListChanged(IDeviceKey key)
        {
            _eventAggregator.GetEvent<DeviceConfigListChangedEvent>().Publish(key);
        }

        /// <summary>
        /// Get the list of available configuration names from a given device.
        /// </summary>
        /// <param name="key">Unique key of the device</param>
        /// <returns>List of config names</returns>
        public List<string> GetConfigNames(IDeviceKey key)
        {
            if (key == null)
            {
                return new List<string>();
            }

            string pathToNamedConfigs = "/Config/" + Uri.EscapeDataString(key.ToString()) + "/NamedConfigs/";
            Regex reg = new Regex("^" + Regex.Escape(pathToNamedConfigs) + @"(.*)\.xml$");

            lock (_packageLock)
            {
                return _package.GetParts()
                .Where(
                    (part) =>
                    {
                        // The prefix test also matches parts in subfolders; the regex group then
                        // keeps the subpath.
                        return part != null && (part.Uri?.ToString().StartsWith(pathToNamedConfigs) ?? false);
                    })
                .Select(
                    (part) =>
                    {
                        return Uri.UnescapeDataString(reg.Match(part.Uri.ToString()).Groups[1].Value);
                    })
                .ToList();
            }
        }

        /// <summary>
        /// Walks depth first through the navigation children and collects every IDevice it reaches,
        /// however deep.
        /// </summary>
        void Traverse(object obj, IList<IDevice> list)
        {
            if (obj == null)
            {
                return;
            }

            if (obj is IDevice dev)
            {
                list.Add(dev);
            }

            foreach (var child in _navigationManager.GetChilds(obj))
            {
                Traverse(child, list);
            }
        }

        /// <summary>
        /// Workspace devices come first, then physical ones; the filter is applied lazily when the
        /// result is enumerated.
        /// </summary>
        public IEnumerable<T> GetAllDevices<T>(Func<T, bool> filter) where T : IDevice
        {
            IList<IDevice> list = new List<IDevice>();

            foreach (var dev in WorkspaceDevices.Devices)
            {
                Traverse(dev, list);
            }
            foreach (var dev in PhysicalDevices.Devices)
            {
                Traverse(dev, list);
            }

            return list
                .OfType<T>()
                .Where((x) =>
                {
                    return filter(x);
                });
        }

        public IDeviceContainer GetParent(IDevice device)
        {
            // Searches physical, then workspace, then library trees and returns the first
            // container that directly holds the device.
            return TraverseParent(PhysicalDevices, device) ?? TraverseParent(WorkspaceDevices, device) ?? TraverseParent(LibraryDevices, device);
        }

        /// <summary>
        /// Checks direct children first, then nested containers, then navigation children, so the
        /// nearest holder wins.
        /// </summary>
        IDeviceContainer TraverseParent(object obj, IDevice device)
        {
            if (obj is IDeviceContainer cont)
            {
                foreach (var dev in cont.Devices)
                {
                    if (dev == device)
                    {
                        return cont;
                    }
                }

                foreach (var dev in cont.Devices)
                {
                    if (dev is IDeviceContainer deviceCont)
                    {
                        IDeviceContainer res = TraverseParent(deviceCont, device);

                        if (res != null)
                        {
                            return res;
                        }
                    }
                }
            }
            foreach (var child in _navigationManager.GetChilds(obj))
            {
                IDeviceContainer res = TraverseParent(child, device);

                if (res != null)
                {
                    return res;
                }
            }
            return null;
        }

        /// <summary>
        /// This Method opens a dialog, which gives the user the option
        /// to select a device from the workspace devices.
        /// The user selection is checked against the filter param.
        /// </summary>
        /// <param name="filter">Condition a selectable device has to suit</param>
        /// <param name="caption">Dialog title</param>
        /// <param name="msg">Dialog message content</param>
        /// <returns></returns>
        public T GetUserSelectedDevice<T>(Func<T, bool> filter, string caption, string msg) where T : IDevice
        {
            // The value 2 selects only the workspace devices.
            return GetUserSelectedDeviceFilter<T>(filter, caption, msg, 2);
        }

        /// <summary>
        /// 1 selects physical, 2 workspace and 4 library devices; any other value shows all three.
        /// </summary>
        public T GetUserSelectedDeviceFilter<T>(Func<T, bool> filter, string caption, string msg, int devSelection = 65535) where T : IDevice
        {
            List<IDeviceContainer> deviceContainer = null;
            switch (devSelection)
            {
                case 1:
                    deviceContainer = new List<IDeviceContainer> { PhysicalDevices };
                    break;

                case 2:
                    deviceContainer = new List<IDeviceContainer> { WorkspaceDevices };
                    break;

                case 4:
                    deviceContainer = new List<IDeviceContainer> { LibraryDevices };
                    break;

                default:
                case 65535:
                    deviceContainer = new List<IDeviceContainer> { PhysicalDevices, WorkspaceDevices, LibraryDevices };
                    break;
            }

            if (filter == null)
            {
                filter = (_) => { return true; };
            }

            DeviceSelection devs = new DeviceSelection();

            devs.ViewModel.Devices = deviceContainer;
            devs.ViewModel.Filter = (x) =>
            {
                if (x is T dev)
                {
                    return filter(dev);
                }

                return false;
            };

            // The dialog title is taken from resources, so the caption and msg parameters are not
            // shown.
            Tuple<ResultEnum, IDevice> res = _msgProvider
            .ShowModalMsg<IDevice>(
            _i18nManager.GetResourceDictionary("ProjectModule")["titleSelectDevice"] as string,
            devs,
            ButtonSetEnum.OkCancel
            );

            if (res.Item1 == ResultEnum.Ok)
            {
                // The dialog filter admits only T, so the cast holds for a selection made through
                // it.
                return (T)res.Item2;
            }

            return default;
        }

        /// <summary>
        /// Detaches the device before adding it; a null target leaves the device removed and held
        /// by no container.
        /// </summary>
        public void MoveDevice(IDevice device, IDeviceContainer target)
        {
            if (device != null)
            {
                IDeviceContainer parent = GetParent(device);

                parent?.RemoveDevice(device);

                target?.AddDevice(device);
            }
        }

        [XmlIgnore]
        public IDevice SelectedDevice
        {
            get
            {
                return null;
            }
        }

        public IDeviceContainer PhysicalDevices
        {
            get
            {
                return _physicalDevices;
            }
        }

        public IDeviceContainer WorkspaceDevices
        {
            get
            {
                return _workspaceDevices;
            }
        }

        public IDeviceContainer LibraryDevices
        {
            get
            {
                return _libraryManager.LibraryDevices;
            }
        }

        public bool ContainsDevice(IDeviceKey key)
        {
            return PhysicalDevices.GetDevice(key) != null || WorkspaceDevices.GetDevice(key) != null;
        }

        /// <summary>
        /// This method returns the all device keys which are in the current project structure.
        /// </summary>
        /// <returns>All device keys in the current project structure</returns>
        public IEnumerable<IDeviceKey> GetAllKeys()
        {
            return GetAllDevices<IDevice>((_)=> { return true; }).Select((x) => { return x.Key; }).ToList();
        }

        public void CleanUp()
        {
            ((CommonDeviceInterface.Device.ICleanUp)WorkspaceDevices).CleanUp();
            ((CommonDeviceInterface.Device.ICleanUp)PhysicalDevices).CleanUp();
        }

        private readonly object _packageLock = new object();
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }
}
