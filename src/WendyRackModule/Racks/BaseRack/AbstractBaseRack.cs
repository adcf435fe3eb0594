/*
 * Models an equipment rack whose devices sit in a fixed set of slots, and exposes the rack to
 * navigation, view switching, drag and drop, deletion and XML persistence. The constructor
 * resolves shared services, builds commands, wraps a private device list in a read-only view and
 * asks the subclass for the slots. Devices enter through AddDevice, which picks a slot from the
 * device's position quality and may push the old occupant up to an ancestor. The rack's own State,
 * OnlineState, ConfigState and IsMarked are derived from its devices, and device property changes
 * are relayed so bindings on the rack refresh. ReadXml rebuilds the rack by passing each stored
 * device through AddDevice.
 */
using DravaRia.AtgCommunication;
using DravaRia.Device;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.Regions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using WendyBaseInterface.WendyRack;
using WendyBaseInterface.WendySystem;
using IxveRa;

namespace WendyRackModule.Racks.BaseRack
{
    public abstract class AbstractBaseRack : BindableBase, IWendyRack
    {
        /// <summary>
        /// Persisted key of the rack; the Key property returns this same object, so replacing it
        /// during ReadXml changes the rack's identity.
        /// </summary>
        public VirtualDeviceKey Key4Xml { get; set; } = new VirtualDeviceKey();

        private IProjectManager _projectMgr;
        [XmlIgnore]
        protected IProjectManager ProjectMgr
        {
            get
            {
                return _projectMgr;
            }
        }

        private INavigationManager _navigationManager;
        [XmlIgnore]
        protected INavigationManager NavigationManager
        {
            get
            {
                return _navigationManager;
            }
        }

        private IRegionManager _regionManager;
        [XmlIgnore]
        protected IRegionManager RegionManager
        {
            get
            {
                return _regionManager;
            }
        }

        /// <summary>
        /// Fills the three service fields from the global locator. The constructor calls this
        /// first, because AddDevice, MainRegion and the drag code read these fields.
        /// </summary>
        private void InitUsefullServices()
        {
            _projectMgr = ServiceLocator.Current.GetInstance<IProjectManager>();
            _navigationManager = ServiceLocator.Current.GetInstance<INavigationManager>();
            _regionManager = ServiceLocator.Current.GetInstance<IRegionManager>();
        }

        private IRegion _mainRegion;
        [XmlIgnore]
        protected IRegion MainRegion
        {
            // Looked up by name on first access and cached. This needs _regionManager to be set
            // already, and the region must be registered by the time a device view is first shown.
            get
            {
                if (_mainRegion == null)
                {
                    _mainRegion = _regionManager.Regions["MainRegion"];
                }
                return _mainRegion;
            }
        }

        /// <summary>
        /// The order matters: services and commands exist before anything can use them, and the
        /// collection handler is attached before the read-only wrapper is handed out.
        /// CreateSlotList is an abstract call made from the base constructor, so an override runs
        /// before the derived constructor body and must not rely on state that body sets.
        /// </summary>
        protected AbstractBaseRack() : base()
        {
            InitUsefullServices();
            InitViewChangeable();
            InitCommands();
            _devices = new DeviceList();
            _devices.CollectionChanged += SubDevices_CollectionChanged;
            _ro_devices = new ReadOnlyObservableCollection<IDevice>(_devices);
            _slotList = CreateSlotList();
        }

        /// <summary>
        /// The rack owns _devices, so detaching its own handler here only undoes the constructor's
        /// subscription.
        /// </summary>
        ~AbstractBaseRack()
        {
            _devices.CollectionChanged -= SubDevices_CollectionChanged;
        }

        /// <summary>
        /// The initial flags match the initial ViewStyle of DeviceView: the device view is shown
        /// and the list is hidden (_showList defaults to false).
        /// </summary>
        private bool _showDevice = true;
        private ListViewEnum _viewStyle = ListViewEnum.DeviceView;

        #region selection

        private Slot _selectedSlot;

        [XmlIgnore]
        public Slot SelectedSlot
        {
            get
            {
                return _selectedSlot;
            }
            // There is no equality check, so assigning the same slot again still calls Peak and
            // raises all three notifications. GetsActiveView relies on this. SelectedDevice and
            // SelectedObject are computed from the slot, so they are notified here too.
            set
            {
                _selectedSlot = value;
                if (_selectedSlot?.DeviceInSlot != null)
                {
                    _selectedSlot.DeviceInSlot.Peak();
                }

                RaisePropertyChanged(nameof(SelectedSlot));
                RaisePropertyChanged(nameof(SelectedDevice));
                RaisePropertyChanged(nameof(SelectedObject));
            }
        }

        [XmlIgnore]
        public IDevice SelectedDevice
        {
            get
            {
                return _selectedSlot?.DeviceInSlot;
            }
            // Selects the first slot whose occupant equals the value. A null value matches the
            // first empty slot, and a device that is in no slot gives a null selection.
            set
            {
                SelectedSlot = SlotList.FirstOrDefault(x => x.DeviceInSlot == value);
            }
        }

        [XmlIgnore]
        public object SelectedObject
        {
            // Returns the rack itself when nothing is selected, the occupant for a filled slot,
            // and a new EmptySlotDevice on every read for an empty slot.
            get
            {
                if (_selectedSlot == null)
                {
                    return this;
                }

                if (_selectedSlot.DeviceInSlot != null)
                {
                    return _selectedSlot.DeviceInSlot;
                }
                else
                {
                    return new EmptySlotDevice(this);
                }
            }
        }
        #endregion

        #region devices

        /// <summary>
        /// Subscribes through the weak PropertyChangedEventManager, where an empty property name
        /// means all properties. Only items listed in NewItems or OldItems are attached or
        /// detached. The aggregates are re-raised after every change because adding or removing a
        /// device can change the worst state.
        /// </summary>
        private void SubDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var dev in e.NewItems.OfType<INotifyPropertyChanged>())
                {
                    PropertyChangedEventManager.AddHandler(dev, Dev_PropertyChanged, "");
                }
            }

            if (e.OldItems != null)
            {
                foreach (var dev in e.OldItems.OfType<INotifyPropertyChanged>())
                {
                    PropertyChangedEventManager.RemoveHandler(dev, Dev_PropertyChanged, "");
                }
            }

            RaisePropertyChanged(nameof(this.State));
            RaisePropertyChanged(nameof(this.ConfigState));
            RaisePropertyChanged(nameof(this.IsMarked));
        }

        /// <summary>
        /// Relays a device change only when its property name matches one of the rack's aggregated
        /// properties. An OnlineState change also refreshes CurrentUser, and a RackName change
        /// refreshes the two name properties, which are derived from DeviceType and RackId.
        /// </summary>
        private void Dev_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(this.State))
            {
                RaisePropertyChanged(nameof(this.State));
            }

            if (e.PropertyName == nameof(this.ConfigState))
            {
                RaisePropertyChanged(nameof(this.ConfigState));
            }

            if (e.PropertyName == nameof(this.OnlineState))
            {
                RaisePropertyChanged(nameof(this.OnlineState));
                RaisePropertyChanged(nameof(this.CurrentUser));
            }

            if (e.PropertyName == nameof(this.IsMarked))
            {
                RaisePropertyChanged(nameof(this.IsMarked));
            }

            if (e.PropertyName == "RackName")
            {
                RaisePropertyChanged(nameof(this.DisplayName));
                RaisePropertyChanged(nameof(this.Headline1));
            }
        }
        #endregion
        #region commands

        [XmlIgnore]
        private DelegateCommand<IRackMountedDevice> _gotoDeviceCmd;
        private void InitCommands()
        {
            // The command has no can-execute delegate, so it is always enabled. A null parameter
            // is ignored; otherwise the device's view is shown in the main region.
            _gotoDeviceCmd = new DelegateCommand<IRackMountedDevice>(x =>
            {
                if (x != null)
                {
                    MainRegion.ShowView(x.View);
                }
            });
        }

        [XmlIgnore]
        public DelegateCommand<IRackMountedDevice> GotoDeviceCmd
        {
            get { return _gotoDeviceCmd; }
        }

        #endregion commands

        /// <summary>
        /// Byte id that appears in DisplayName, is written as an XML attribute and is copied into a
        /// dropped device's RackNo.
        /// </summary>
        public byte RackId { get; set; }
        private Dictionary<int, ISlotInfo> _slotInfo;

        /// <summary>
        /// Returns null for an unknown slot id instead of throwing. The dictionary is built on
        /// first use through SlotInfo.
        /// </summary>
        public virtual ISlotInfo GetSlotInfo(int slotId)
        {
            if (!SlotInfo.ContainsKey(slotId))
            {
                return null;
            }

            return SlotInfo[slotId];
        }

        /// <summary>
        /// Built lazily by the subclass. Assigning null makes the next read rebuild it.
        /// </summary>
        public Dictionary<int, ISlotInfo> SlotInfo
        {
            get
            {
                if (_slotInfo == null)
                {
                    _slotInfo = InitSlotInfo();
                }
                return _slotInfo;
            }
            set
            {
                _slotInfo = value;
            }
        }

        #region Slot

        /// <summary>
        /// Created once in the constructor, so the set of slots is fixed for the rack's lifetime;
        /// only each slot's DeviceInSlot changes.
        /// </summary>
        private readonly IEnumerable<Slot> _slotList;
        [XmlIgnore]
        public IEnumerable<Slot> SlotList
        {
            get
            {
                return _slotList;
            }
        }

        public abstract byte? GetPrimaryComCardSlot();
        public abstract byte? GetSecondaryComCardSlot();
        protected abstract IEnumerable<Slot> CreateSlotList();
        protected abstract Dictionary<int, ISlotInfo> InitSlotInfo();

        #endregion

        #region Interface INavigationNode

        [XmlIgnore]
        public object Headline1
        {
            get
            {
                return this.DisplayName;
            }
        }

        /// <summary>
        /// The active flag is ignored. Clearing the selection and restoring it forces fresh
        /// notifications and a new Peak call on the selected device.
        /// </summary>
        public void GetsActiveView(bool active)
        {
            var slot = SelectedSlot;
            SelectedSlot = null;
            SelectedSlot = slot;
        }

        [XmlIgnore]
        public bool IsMarked
        {
            get
            {
                // Only devices that implement INavigationNode are counted, so an empty rack, or
                // one with no such devices, is never marked.
                return Devices.OfType<INavigationNode>().Any(x => x.IsMarked);
            }
        }

        private bool _isExpanded;
        [XmlIgnore]
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        #endregion

        #region Interface IDeviceContainer

        private readonly DeviceList _devices;
        private readonly ReadOnlyObservableCollection<IDevice> _ro_devices;
        /// <summary>
        /// Callers see a read-only view. The list itself changes only inside this class, through
        /// AddDevice, RemoveDevice and ReadXml.
        /// </summary>
        public ReadOnlyObservableCollection<IDevice> Devices
        {
            get
            {
                return _ro_devices;
            }
        }

        public event EventHandler DeviceListChanged;
        /// <summary>
        /// AddDevice raises this at its end, even when no slot was found and nothing was added.
        /// </summary>
        protected void RaiseDeviceListChanged()
        {
            DeviceListChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Matches by Key.Equals and returns null when no device has that key.
        /// </summary>
        public IDevice GetDevice(IDeviceKey key)
        {
            return Devices.FirstOrDefault(x => x.Key.Equals(key));
        }

        public IEnumerable<IDevice> GetAllDevice()
        {
            return Devices;
        }

        public void RemoveDevice(IDeviceKey key)
        {
            RemoveDevice(GetDevice(key));
        }

        /// <summary>
        /// A null device is ignored. The slot is cleared by key equality, not by reference, so a
        /// slot holding a different instance with the same key is also freed.
        /// </summary>
        public void RemoveDevice(IDevice device)
        {
            if (device != null)
            {
                _devices.Remove(device);
                var slot = SlotList.FirstOrDefault(x => x.DeviceInSlot != null && x.DeviceInSlot.Key.Equals(device.Key));
                if (slot != null)
                {
                    slot.DeviceInSlot = null;
                }
            }
        }


        /// <summary>
        /// Devices that are not rack-mounted are ignored silently, apart from the DeviceListChanged
        /// event at the end.
        /// </summary>
        public void AddDevice(IDevice device)
        {
            var dev = device as IRackMountedDevice;
            if (dev == null)
            {
                return;
            }

            Slot slot = null;

            // AutoDetected claims the slot numbered SlotNo even when it is occupied. UserDefined
            // uses that slot only if it exists and is empty.
            if (dev.PositionQuality == PositionQualityEnum.AutoDetected)
            {
                slot = SlotList.FirstOrDefault(x => x.SlotId == dev.SlotNo);
            }
            else if (dev.PositionQuality == PositionQualityEnum.UserDefined)
            {
                slot = SlotList.FirstOrDefault(x => x.SlotId == dev.SlotNo);
                if (slot == null || slot.DeviceInSlot != null)
                {
                    slot = null;
                }
            }

            // The fallback takes the first empty slot of the same width. SlotNo is rewritten to
            // that slot and the quality becomes UserDefined, so a later save records where the card
            // actually sits.
            if (slot == null)
            {
                slot = SlotList.FirstOrDefault(x => x.DeviceInSlot == null && x.Width == dev.Width);
                if (slot != null)
                {
                    dev.SlotNo = (byte)slot.SlotId;
                    dev.PositionQuality = PositionQualityEnum.UserDefined;
                } 
            }

            // Only an AutoDetected placement can reach here with an occupied slot, because a
            // UserDefined slot that is taken is dropped above and the fallback search picks only empty slots.
            // The previous occupant is offered to the nearest ancestor whose CanHold accepts it.
            // If no ancestor accepts it, it is removed from this rack's device list.
            if (slot != null)
            {
                if (slot.DeviceInSlot != null)
                {
                    // Walks upward from this rack's parent through the project hierarchy until
                    // some ancestor's CanHold accepts the displaced device.
                    var prj = _projectMgr.CurrentProject;
                    var parent = prj.GetParent(this);
                    while (parent != null && !parent.CanHold(slot.DeviceInSlot))
                    {
                        parent = prj.GetParent(parent as IDevice);

                    }
                    if (parent != null)
                    {
                        prj.MoveDevice(slot.DeviceInSlot, parent);
                    }
                    else
                    {
                        _devices.Remove(slot.DeviceInSlot);
                    }
                }
                // Occupying the slot and inserting into the list are both needed: slots drive
                // selection and XML output, while the list drives the aggregates. The insert fires
                // CollectionChanged, which hooks the device's property notifications.
                slot.DeviceInSlot = dev;
                _devices.InsertSorted(dev);
            }

            RaiseDeviceListChanged();
        }

        /// <summary>
        /// Non-communication cards are always addable. Inside a system, an A6500CC card needs a
        /// SystemForA6500CC system, an A6500CP card needs a SystemForA6500CP system, and any other
        /// card type is refused. Without a system, a card is refused if the rack already holds a
        /// card of a different type. For example, a rack with an A6500CP card refuses an A6500CC
        /// card.
        /// </summary>
        public bool IsCardTypeAddable(IDevice device)
        {
            var newCardsType = device as IComCardDeviceType;
            if (newCardsType == null)
            {
                return true;
            }

            // GetParentSystem searches the current project, so this relies on ProjectMgr having a
            // current project.
            var system = this.GetParentSystem();
            if (system != null)
            {
                if (newCardsType.ComCardDeviceType == ComCardDeviceType.A6500CC)
                {
                    return system.SystemDeviceType == SystemDeviceType.SystemForA6500CC;
                }

                return newCardsType.ComCardDeviceType == ComCardDeviceType.A6500CP && system.SystemDeviceType == SystemDeviceType.SystemForA6500CP;
            }
            else if (Devices.Any(x => x is IComCardDeviceType && (x as IComCardDeviceType).ComCardDeviceType != newCardsType.ComCardDeviceType))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The device's virtual flag must match the rack's, so a virtual rack never holds a real
        /// device and the reverse also holds. Positions other than AutoDetected need a free slot of
        /// the same width, which mirrors the fallback search in AddDevice.
        /// </summary>
        public bool CanHold(IDevice device)
        {
            var dev = device as IRackMountedDevice;
            if (dev != null && dev.Key.IsVirtual == this.Key.IsVirtual)
            {
                if (!IsCardTypeAddable(device))
                {
                    return false;
                }
                else if (dev.PositionQuality == PositionQualityEnum.AutoDetected)
                {
                    // AutoDetected devices are accepted without checking for a free slot, because
                    // AddDevice will displace the current occupant.
                    return true;
                }
                else
                {
                    return SlotList.Any(x => x.DeviceInSlot == null && x.Width == dev.Width);
                }
            }

            return false;
        }

        #endregion


        /// <summary>
        /// Cleans up every device that supports ICleanUp, then drops this rack's cached view from
        /// the navigation history.
        /// </summary>
        public void CleanUp()
        {
            foreach (var device in Devices.OfType<ICleanUp>())
            {
                device.CleanUp();
            }
            ServiceLocator.Current.GetInstance<INavigationManager>()
                            .RemoveFromHistory(_view);
        }

        #region IDevice 

        [XmlIgnore]
        public IDeviceKey Key
        {
            get
            {
                return Key4Xml;
            }
        }

        /// <summary>
        /// The worst state among the devices. Any exception from the aggregation yields NA instead
        /// of reaching the binding.
        /// </summary>
        [XmlIgnore]
        public StateEnum State
        {
            get
            {
                try
                {
                    return GenericUIModule.UiStateAggregator.GetWorstState(Devices.Cast<IDevice>().Select(x => x.State));
                }
                catch
                {
                }
                return StateEnum.NA;
            }
        }

        /// <summary>
        /// The rack reports no cardinality of its own.
        /// </summary>
        [XmlIgnore]
        public int StateCardinality
        {
            get
            {
                return 0;
            }
        }

        [XmlIgnore]
        public OnlineStateEnum OnlineState
        {
            get
            {
                try
                {
                    // Same pattern as State, over the devices' online states. This value also
                    // decides whether the rack can be deleted.
                    return GenericUIModule.UiStateAggregator.GetWorstState(Devices.Select(x => x.OnlineState));
                }
                catch
                {
                }
                return OnlineStateEnum.NA;
            }
        }

        [XmlIgnore]
        public ConfigStateEnum ConfigState
        {
            get
            {
                try
                {
                    return GenericUIModule.UiStateAggregator.GetWorstState(Devices.Select(x => x.ConfigState));
                }
                catch
                {
                }
                return ConfigStateEnum.NotAvailable;
            }
        }

        /// <summary>
        /// Created on first access and then reused. DisplayName depends on it.
        /// </summary>
        private IDeviceType _deviceType;
        protected abstract IDeviceType CreateDeviceType();
        [XmlIgnore]
        public IDeviceType DeviceType
        {
            get
            {
                if (_deviceType == null)
                {
                    _deviceType = CreateDeviceType();
                }
                return _deviceType;
            }
        }

        [XmlIgnore]
        public string DisplayName
        {
            get
            {
                // Joins the type's display name and the rack id with a space. For a type named
                // "Rack" and RackId 2, this gives "Rack 2".
                return ($"{DeviceType.DisplayName} {this.RackId}");
            }
        }

        object _view;
        protected abstract FrameworkElement CreateView();
        [XmlIgnore]
        public object View
        {
            // Created once and cached. CleanUp passes this same instance to the navigation
            // history.
            get
            {
                if (_view == null)
                {
                    _view = CreateView();
                }
                return _view;
            }
        }

        object _preView;
        protected abstract FrameworkElement CreatePreView();
        [XmlIgnore]
        public object PreView
        {
            get
            {
                if (_preView == null)
                {
                    _preView = CreatePreView();
                }
                return _preView;
            }
        }

        /// <summary>
        /// Selecting a slot calls Peak on its occupant. For the rack itself, Peak does nothing.
        /// </summary>
        public void Peak()
        {
        }

        /// <summary>
        /// Gives false when the rack has no parent system, because SystemUserHasRight needs one.
        /// </summary>
        public bool IsUserAllowedToChangeFirmware()
        {
            return SystemUserHasRight(UserRights.FirmwareUpdates_KeySwitch);
        }

        #endregion

        #region IViewChangeable

        private bool _showList;
        /// <summary>
        /// The private setter is reached only through ViewStyle. It also refreshes the command's
        /// can-execute state, so the command objects must exist before ViewStyle is first set.
        /// </summary>
        public bool ShowList
        {
            get
            {
                return _showList;
            }
            private set
            {
                _showList = value;
                RaisePropertyChanged(nameof(ShowList));
                _showListCmd.RaiseCanExecuteChanged();
            }
        }

        public bool ShowDevice
        {
            get
            {
                return _showDevice;
            }
            private set
            {
                _showDevice = value;
                RaisePropertyChanged(nameof(ShowDevice));
                _showDeviceCmd.RaiseCanExecuteChanged();
            }
        }

        [XmlIgnore]
        public ICommand ShowListCmd
        {
            get
            {
                return _showListCmd;
            }
        }


        [XmlIgnore]
        public ICommand ShowDeviceCmd
        {
            get
            {
                return _showDeviceCmd;
            }
        }


        /// <summary>
        /// Only ListView and DeviceView toggle the two flags; any other value is stored without
        /// changing them. The parameterless RaisePropertyChanged takes the caller's name, so it
        /// raises ViewStyle.
        /// </summary>
        public ListViewEnum ViewStyle
        {
            get
            {
                return _viewStyle;
            }
            set
            {
                _viewStyle = value;
                switch (value)
                {
                    case ListViewEnum.ListView:
                        ShowDevice = false;
                        ShowList = true;
                        break;
                    case ListViewEnum.DeviceView:
                        ShowList = false;
                        ShowDevice = true;
                        break;
                }
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each command is disabled while its own style is active. The ShowList and ShowDevice
        /// setters re-query this, which keeps the toolbar state in sync.
        /// </summary>
        private void InitViewChangeable()
        {
            _showListCmd = new DelegateCommand(() =>
            {
                ViewStyle = ListViewEnum.ListView;
            }, () =>
            {
                return ViewStyle != ListViewEnum.ListView;

            });

            _showDeviceCmd = new DelegateCommand(() =>
            {
                ViewStyle = ListViewEnum.DeviceView;

            }, () =>
            {
                return ViewStyle != ListViewEnum.DeviceView;

            });
        }

        private DelegateCommand _showListCmd;
        private DelegateCommand _showDeviceCmd;
        #endregion

        #region Interface IXmlSerialiazble

        /// <summary>
        /// Returns null, as the IXmlSerializable contract expects.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // A missing or invalid attribute leaves the id at 0 instead of failing the load.
            byte.TryParse(reader.GetAttribute(nameof(RackId)), out byte rackId);
            this.RackId = rackId;

            reader.ReadStartElement();

            var serializer = new XmlSerializer(typeof(VirtualDeviceKey));
            // The key element is optional. Without it, the key made by the field initializer stays
            // in place.
            if (reader.IsStartElement(nameof(VirtualDeviceKey)))
            {
                Key4Xml = serializer.Deserialize(reader) as VirtualDeviceKey;
            }

            // None means the reader has reached the end of its input. The method then returns
            // without reading the closing element.
            if (reader.NodeType == XmlNodeType.None)
            {
                return;
            }

            while (reader.IsStartElement(nameof(Slot)))
            {
                var slotId = Convert.ToInt32(reader.GetAttribute(nameof(Slot.SlotId)), CultureInfo.InvariantCulture);
                // The device's CLR type name was written by WriteXml. It is searched for in every
                // loaded assembly, and the first match is used.
                var className = reader.GetAttribute(nameof(Type.FullName));

                Type type = null;
                foreach (var dom in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = dom.GetType(className);
                    if (type != null)
                    {
                        break;
                    }
                }

                // Fails the whole load when the type is not loaded or is not rack-mounted, instead
                // of skipping that device.
                if (type == null || !typeof(IRackMountedDevice).IsAssignableFrom(type))
                {
                    throw new Exception($"Unkown device type: {className}");
                }

                var devSerializer = new XmlSerializer(type);
                reader.ReadStartElement(nameof(Slot));

                // Placement goes through AddDevice, so the deserialized device's own SlotNo and
                // PositionQuality decide the slot, together with any displacement that follows
                // from them.
                this.AddDevice((IDevice)devSerializer.Deserialize(reader));
                reader.ReadEndElement();
            }

            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes the rack id as an attribute, then the key, then one Slot element for each
        /// occupied slot in SlotList order. Each Slot element carries the slot id and the runtime
        /// type name that ReadXml needs. Empty slots are not written.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString(nameof(RackId), this.RackId.ToString(CultureInfo.InvariantCulture));
            var serializer = new XmlSerializer(typeof(VirtualDeviceKey));
            serializer.Serialize(writer, this.Key4Xml);

            foreach (var slot in SlotList)
            {
                if (slot.DeviceInSlot != null)
                {
                    writer.WriteStartElement(nameof(Slot));
                    writer.WriteAttributeString(nameof(Slot.SlotId), slot.SlotId.ToString(CultureInfo.InvariantCulture));
                    writer.WriteAttributeString(nameof(Type.FullName), slot.DeviceInSlot.GetType().FullName);
                    var devSerializer = new XmlSerializer(slot.DeviceInSlot.GetType());
                    devSerializer.Serialize(writer, slot.DeviceInSlot);
                    writer.WriteEndElement();
                }
            }
        }
        #endregion

        #region Interface IDragable
        /// <summary>
        /// Only a virtual rack takes drops. The preview must be rack-mounted, allowed by the
        /// card-type rules and able to fit a free slot of its width.
        /// </summary>
        public bool AcceptsDrop(object dropObjPreview, Type dropType, DragDropEffects effects)
        {
            if (Key.IsVirtual && typeof(IRackMountedDevice).IsAssignableFrom(dropType))
            {
                var device = dropObjPreview as IRackMountedDevice;
                if (device != null && IsCardTypeAddable(device))
                {
                    return SlotList.Any(s => s.DeviceInSlot == null && s.Width == device.Width);
                }
            }
            return false;
        }

        public void Drop(object dropObj)
        {
            // The dropped object itself gets this rack's id and a UserDefined position before
            // cloning. Only the clone is added to the rack.
            if (Key.IsVirtual && dropObj is IRackMountedDevice && SlotList.Any(s => s.DeviceInSlot == null && s.Width == (dropObj as IRackMountedDevice).Width))
            {
                var d = dropObj as IRackMountedDevice;
                d.RackNo = this.RackId;
                d.PositionQuality = PositionQualityEnum.UserDefined;
                AddDevice(d.CreateVirtualClone());
            }
        }

        /// <summary>
        /// A virtual rack can be copied or moved; any other rack can only be copied.
        /// </summary>
        [XmlIgnore]
        public DragDropEffects DragSupport
        {
            get
            {
                return this.Key.IsVirtual ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.Copy;
            }
        }

        [XmlIgnore]
        public Type DragType
        {
            get
            {
                return this.GetType();
            }
        }

        /// <summary>
        /// A Move from a virtual rack detaches the rack from its parent and hands over the instance
        /// itself. Every other case, including combined flags such as Copy or Move together,
        /// returns a new virtual clone.
        /// </summary>
        public object GetDragObject(DragDropEffects effects)
        {
            if (Key.IsVirtual)
            {
                if (effects == DragDropEffects.Copy)
                {
                    return CreateVirtualClone();
                }
                if (effects == DragDropEffects.Move)
                {
                    _projectMgr.CurrentProject.GetParent(this)?.RemoveDevice(this);
                    return this;
                }
            }

            return CreateVirtualClone();
        }

        /// <summary>
        /// The preview is the live rack, not a clone.
        /// </summary>
        public object GetDragObjectPreview(DragDropEffects effects)
        {
            return this;
        }

        /// <summary>
        /// Unlike AcceptsDrop, this also requires that the device can produce a virtual clone,
        /// because Paste adds a clone.
        /// </summary>
        public bool AcceptsObject(object obj)
        {
            if (this.Key.IsVirtual)
            {
                var device = (obj as IRackMountedDevice);
                if (device != null && device.CanCreateVirtualClone() && IsCardTypeAddable(device))
                {
                    return SlotList.Any(s => s.DeviceInSlot == null && s.Width == device.Width);
                }
            }
            return false;
        }

        /// <summary>
        /// Re-checks the virtual flag and that a free slot of the same width exists, then adds a
        /// clone, so the pasted source object is left unchanged.
        /// </summary>
        public void Paste(object obj)
        {
            if (this.Key.IsVirtual)
            {
                var device = (obj as IRackMountedDevice);
                if (device != null && SlotList.Any(s => s.DeviceInSlot == null && s.Width == device.Width))
                {
                    this.AddDevice((obj as IRackMountedDevice).CreateVirtualClone());
                }
            }
        }

        public abstract bool CanCreateVirtualClone();

        public abstract IDevice CreateVirtualClone();

        /// <summary>
        /// Returns 0 by default. A rack that knows its communication card positions overrides this.
        /// </summary>
        public virtual byte GetComCardSlotPosition(WendyComCardDevice comCardDevice)
        {
            return 0;
        }

        /// <summary>
        /// Copying is the same as creating a virtual clone.
        /// </summary>
        public object Copy()
        {
            return this.CreateVirtualClone();
        }
        #endregion

        #region delete

        /// <summary>
        /// Removes the rack from its parent before cleaning up, so the view leaves the navigation
        /// history only after the rack has left the project tree.
        /// </summary>
        private void Delete()
        {
            if (CanDelete())
            {
                _projectMgr.CurrentProject.GetParent(this).RemoveDevice(this);
                CleanUp();                
            }
        }

        /// <summary>
        /// Deletion is allowed only when the aggregated online state is Offline, Missing or NA.
        /// Because the state is the worst among the devices, a rack holding a device that is
        /// reported online cannot be deleted.
        /// </summary>
        private bool CanDelete()
        {
            return this.OnlineState == OnlineStateEnum.Offline ||
            this.OnlineState == OnlineStateEnum.Missing ||
            this.OnlineState == OnlineStateEnum.NA;
        }

        /// <summary>
        /// Created on first access with Delete and CanDelete as its delegates.
        /// </summary>
        private DelegateCommand _deleteItemCmd;
        [XmlIgnore]
        public ICommand DeleteItemCmd
        {
            get
            {
                if (_deleteItemCmd == null)
                {
                    _deleteItemCmd = new DelegateCommand(Delete, CanDelete);
                }
                return _deleteItemCmd;
            }
        }
        #endregion

        #region IUserManagementDevice
        /// <summary>
        /// Gives false when there is no parent system or when the system does not grant the right.
        /// </summary>
        public bool SystemUserHasRight(UserRights rightToCheck)
        {
            var system = GetParentSystem();
            return system?.HasUserRight(rightToCheck) == true;
        }

        /// <summary>
        /// The parent is the system whose device list contains this rack. SingleOrDefault gives
        /// null when no system lists the rack and throws when more than one does.
        /// </summary>
        private IWendySystem GetParentSystem()
        {
            return this.ProjectMgr.CurrentProject.GetAllDevices<IWendySystem>(x => x.GetAllDevice().Contains(this)).SingleOrDefault();
        }

        [XmlIgnore]
        public IUserInfo CurrentUser => ((ILoggedInUser)this.GetParentSystem())?.CurrentUser;

        /// <summary>
        /// Raises OnlineState so that bindings on the rack re-query state that depends on the
        /// user's rights.
        /// </summary>
        public virtual void OnCurrentUserRightsChanged()
        {
            RaisePropertyChanged(nameof(OnlineState));
        }
        #endregion
    }
}
