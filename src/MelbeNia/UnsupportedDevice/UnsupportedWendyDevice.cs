/*
 * Stands in for a rack device that could not be turned into a real device model, and shows a
 * localized label chosen by UDState plus the rack and slot position. UpdateData starts at most one
 * background scan, guarded by ScanThreadMutex. The scan waits, then asks the factory manager to
 * build a device from the current socket, position and key. If it gets a real device, it removes
 * this placeholder from the project on the GUI thread; if it gets another placeholder, it adopts
 * that placeholder's state. A lost connection clears AtgSocket, so the next scan reports NoSocket.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using Prism.Commands;
using Prism.Mvvm;
using GenericUIModule.ViewModels;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.Regions;
using CommonUIInterfaces.I18n;
using WendyBaseInterface;
using CommonUIInterface.UiTaskHandler;
using System.Threading;
using CommonDAVFramework.Helper;
using log4net;
using System.Xml.Serialization;

namespace MelbeNia.UnsupportedDevice
{
    /// <summary>
    /// Each value selects which localized label DisplayName uses.
    /// </summary>
    public enum UnsupportedDeviceState
    {
        NoSocket,
        LimitedConnection,
        UnknownDeviceType
    }

    /// <summary>
    /// Most device interface members return fixed values, because a placeholder has no live status,
    /// type or configuration.
    /// </summary>
    public class UnsupportedWendyDevice : BindableBase, IWendyDevice
    {
        #region private/protected attributes

        private IWendyDeviceFactoryManager _wendyDeviceFactoryManager;
        private IProjectManager _projectMgr;
        private UnsupportedDeviceState _udstate;
                /// <summary>
                /// Non-null only while a scan thread is running; ScanTask sets it back to null when
                /// it finishes.
                /// </summary>
                private Thread ScanThread;
        /// <summary>
        /// Guards every read and write of ScanThread, so UpdateData and the ending scan cannot both
        /// see an idle state and start two threads.
        /// </summary>
        private readonly object ScanThreadMutex = new object();
        private bool _isMarked;
        private bool _isExpanded;
        private IAtgSocket _atgSocket;
        private AtgDeviceKey _key;
        private View _view;
        private object _preView;
        private IRackDevice _parent;
        private byte _slotNo;
        private byte _rackNo;
        private PositionQualityEnum _positionQuality;
        private Brush _frontPanelView;
        private DelegateCommand _deleteItemCmd;

        #endregion

        #region constructors

        /// <summary>
        /// Every instance resolves its services through ServiceLocator, so the locator must be set
        /// up before any instance is created.
        /// </summary>
        public UnsupportedWendyDevice()
        {
            InitDeleteItem();
            InitUsefullServices();
        }


        private void InitUsefullServices()
        {
            _projectMgr = ServiceLocator.Current.GetInstance<IProjectManager>();
            _wendyDeviceFactoryManager = ServiceLocator.Current.GetInstance<IWendyDeviceFactoryManager>();
        }

        #endregion

        #region public interface

        [XmlIgnore]
        public IWendyDeviceFactoryManager WendyDeviceFactoryManager
        {
            get { return _wendyDeviceFactoryManager; }
        }

        [XmlIgnore]
        public IProjectManager ProjectMgr
        {
            get { return _projectMgr; }
        }

        /// <summary>
        /// The setter also raises DisplayName and Headline1, because both are computed from this
        /// state. The scan thread can call this setter as well as the GUI.
        /// </summary>
        public UnsupportedDeviceState UDState 
        {
            get
            {
                return _udstate;
            }
            set
            {
                _udstate = value;
                RaisePropertyChanged("UDState");
                RaisePropertyChanged("DisplayName");
                RaisePropertyChanged("Headline1");
            }
        }
        
        /// <summary>
        /// Runs on its own thread. Errors from the factory or from deletion are swallowed, so a
        /// failed scan only leaves the current state in place until the next UpdateData.
        /// </summary>
        private void ScanTask()
        {
            // Wait for device to boot
            Thread.Sleep(10000);

            try
            {
                            // The property is read once into a local, because the ConnectionLost
                            // handler can set it to null from another thread between the check and
                            // the use.
                            var atgSocket = AtgSocket;
            if (atgSocket != null)
            {
                // Uses the same rack, slot and key, so a successful result describes the device at
                // this exact position.
                var device = WendyDeviceFactoryManager.CreateDevice(atgSocket, RackNo, SlotNo, Key);

                            if (device != null)
            {
                        // If there are no breaking conditions we will substitute ourselves by the device
                        if (!(device is UnsupportedWendyDevice))
                        {
                            // The device is removed from the project on the GUI thread, and the
                            // scan thread waits for that to finish. The returned device itself is
                            // not stored here.
                            UiTaskHandler.DoInGUISync(() =>
            {
                            Delete();
                            });
                        }
                        else
                        {
                            // The factory may report a placeholder again, for example with
                            // LimitedConnection or UnknownDeviceType; its state is copied so the
                            // label updates.
                            UDState = ((UnsupportedWendyDevice)device).UDState;
                        }
            }
            }
            else
            {
                UDState = UnsupportedDeviceState.NoSocket;
            }


            }
            catch
            {
            }
            finally
            {
                // Runs even after an exception, so a failed scan never blocks later scans.
                lock (ScanThreadMutex)
                {
                    ScanThread = null;
                }
            }
        }

        #region IActiveWendyDevice implementation

        /// <summary>
        /// Starts a background rescan of the device unless one is already running
        /// </summary>
        /// <param name="timestamp"></param>
        public void UpdateData(DateTime timestamp)
        {
            // The timestamp is not used; each call only starts a scan if none is running.
            lock (ScanThreadMutex)
            {
                if (ScanThread == null)
                {
                    ScanThread = new Thread(ScanTask);

                    ScanThread.Start();
                }
            }
        }

        [XmlIgnore]
        public bool IsMarked
        {
            get
            {
                return _isMarked;
            }
            set
            {
                _isMarked = value;
                RaisePropertyChanged("IsMarked");
            }
        }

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
                RaisePropertyChanged("IsExpanded");
            }
        }

        [XmlIgnore]
        public IAtgSocket AtgSocket
        {
            get { return _atgSocket; }
            // The ConnectionLost subscription moves from the old socket to the new one, so only
            // the current socket can clear this property.
            set
            {
                if (_atgSocket != null)
                {
                    _atgSocket.ConnectionLost -= _atgSocket_ConnectionLost;
                }
                _atgSocket = value;
                if (_atgSocket != null)
                {
                    _atgSocket.ConnectionLost += _atgSocket_ConnectionLost;
                }
            }
        }

        /// <summary>
        /// Clearing the socket is the only reaction here; UDState changes to NoSocket only when the
        /// next scan runs.
        /// </summary>
        private void _atgSocket_ConnectionLost(object sender, Exception e)
        {
            AtgSocket = null;
        }

        public AbstractStatusElement StatusRoot { get { return null; } }

        /// <summary>
        /// Holds the key in its concrete type for storage. It raises "Key" because the Key property
        /// reads through this one.
        /// </summary>
        public AtgDeviceKey XmlKey
        {
            get { return _key; }
            set
            {
                _key = value;
                RaisePropertyChanged("Key");
            }
        }

        


        #endregion

        #region IDevice implementation

        [XmlIgnore]
        public IDeviceKey Key
        {
            get { return XmlKey; }
            set
            {
                // A key that is not an AtgDeviceKey is stored as null.
                XmlKey = value as AtgDeviceKey;
                RaisePropertyChanged("Key");

            }
        }


        [XmlIgnore]
        public StateEnum State
        {
            get
            {
                return StateEnum.NA;
            }

        }

        [XmlIgnore]
        public int StateCardinality
        {
            get
            {
                return 1;
            }
        }

        [XmlIgnore]
        public OnlineStateEnum OnlineState
        {
            get
            {
                return OnlineStateEnum.OnlineError;
            }
        }

        [XmlIgnore]
        public ConfigStateEnum ConfigState
        {
            get
            {
                return ConfigStateEnum.Unconfigured;
            }
        }

        [XmlIgnore]
        public IDeviceType DeviceType
        {
            get { return null; }
        }

        [XmlIgnore]
        public string DisplayName
        {
            // A new resource dictionary is created on every read. If a lookup yields no string,
            // the label key itself is shown.
            get
            {
                var rd = new I18NResourceDictionary() { ModuleId = "MelbeNia" };

				var res = "";
				switch (UDState)
				{
					case UnsupportedDeviceState.LimitedConnection:
						res = rd["lblUnreachableDevice"] as string ?? "lblUnreachableDevice";
						break;
					case UnsupportedDeviceState.NoSocket:
						res = rd["lblOfflineDevice"] as string ?? "lblOfflineDevice";
						break;
					case UnsupportedDeviceState.UnknownDeviceType:
						res = rd["lblUnsupportedDevice"] as string ?? "lblUnsupportedDevice";
						break;
				}
                // Add a slot / rack string even when offline!
                if (Parent != null)
                {
                    // For example, rack 1 and slot 3 give " (R1 S03) " after the label. The slot
                    // is padded to two digits and a trailing space is kept. Without a Parent, only
                    // the label is returned.
                    res += String.Format(" (R{0} S{1:00}) ", RackNo, SlotNo);
                }

				return res;
            }
        }

        [XmlIgnore]
        public object View
        {
            get
            {
                // The view is created on first access, bound to this instance and cached
                // afterwards.
                if (_view == null)
                {
                    _view = new View { DataContext = this };
                }
                return _view;
            }
        }

        /// <summary>
        /// Subclasses can override this to supply a different preview; the PreView property calls
        /// it only once and caches the result.
        /// </summary>
        protected virtual object CreatePreView()
        {
            return new PreView();
        }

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
        /// Viewing the device clears its mark.
        /// </summary>
        public void Peak()
        {
            IsMarked = false;
        }

        public bool CanCreateVirtualClone()
        {
            return false;
        }

        public IDevice CreateVirtualClone()
        {
            return null;
        }

        public bool IsUserAllowedToChangeFirmware()
        {
            return false;
        }

        #endregion

        #region INavigationNode implementation

        /// <summary>
        /// Follows DisplayName, which is why the UDState, SlotNo and RackNo setters also raise a
        /// change for Headline1.
        /// </summary>
        [XmlIgnore]
        public virtual object Headline1 { get { return DisplayName; } }

        /// <summary>
        /// Both activating and deactivating the view clear the mark, because the flag is ignored.
        /// </summary>
        public virtual void GetsActiveView(bool active)
        {
            Peak();
        }

        #endregion

        #region IRackmountedDevice implementation

        [XmlIgnore]
        public IRackDevice Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        [XmlIgnore]
        public int Width
        {
            get
            {
                // The placeholder always reports a fixed width of 6.
                return 6;
            }
        }

        /// <summary>
        /// The setters for SlotNo and RackNo also notify DisplayName, because the position suffix
        /// is built from these values.
        /// </summary>
        public byte SlotNo
        {
            get
            {
                return _slotNo;
            }
            set
            {
                _slotNo = value;
                RaisePropertyChanged("SlotNo");
                RaisePropertyChanged("DisplayName");
                RaisePropertyChanged("Headline1");
            }
        }

        public byte RackNo
        {
            get
            {
                return _rackNo;
            }
            set
            {
                _rackNo = value;
                RaisePropertyChanged("RackNo");
                RaisePropertyChanged("DisplayName");
                RaisePropertyChanged("Headline1");
            }
        }

        public PositionQualityEnum PositionQuality
        {
            get
            {
                return _positionQuality;
            }
            set
            {
                // Unlike the other setters, this one raises no change notification.
                _positionQuality = value;
            }
        }

        private FrameworkElement CreateFrontPanelView()
        {
            return new FrontView { DataContext = this };
        }

        [XmlIgnore]
        public Brush FrontPanelView
        {
            get
            {
                if (_frontPanelView == null)
                {
                    // The front view is wrapped in a VisualBrush so it can be painted as a panel;
                    // it is built once and reused.
                    _frontPanelView = new VisualBrush() { Visual = CreateFrontPanelView() };
                }
                return _frontPanelView;
            }
        }

        #endregion

        #region IDeleteItem

        private void InitDeleteItem()
        {
            // The command asks CanDelete whether it may run, and Delete checks CanDelete again, so
            // direct calls from ScanTask pass the same check.
            _deleteItemCmd = new DelegateCommand(Delete, CanDelete);
        }




        private void Delete()
        {
            if (CanDelete())
            {
                // The project finds the parent that holds this device and removes it from there;
                // this requires a current project.
                _projectMgr.CurrentProject.GetParent(this).RemoveDevice(this);
            }
        }

        private bool CanDelete()
        {
            // OnlineState is always OnlineError for this class, so this check is always true here.
            return (OnlineState == OnlineStateEnum.Offline
                || OnlineState == OnlineStateEnum.Connecting
                || OnlineState == OnlineStateEnum.OnlineError);
        }

        [XmlIgnore]
        public ICommand DeleteItemCmd
        {
            get
            {
                return _deleteItemCmd;
            }
        }
        #endregion

        #endregion
    }
}
