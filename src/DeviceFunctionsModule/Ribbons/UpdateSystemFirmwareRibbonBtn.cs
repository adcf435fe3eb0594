/*
 * Implements a ribbon command that updates firmware for a whole system instead of a single device.
 * Device tracking and re-evaluation work as in the sibling firmware buttons, but enablement is
 * decided by device type. A system-updateable device or a rack member needs a creatable
 * bootloader, and any other device needs a system bootloader of its own or one from its containing
 * IWendySystem. On execute, UpdateFirmware resolves a system device and a device list and passes
 * them to ISystemBootLoader.UpdateSystem. GetSystemDevice finds the containing system by searching
 * the current project's physical devices.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel.Composition;
using System.Collections.Generic;

using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.BootLoader;

using CommonServiceLocator;

using CommonUIInterface.Ribbon;
using CommonUIInterface.Regions;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.GlobalApplicationSettings;

using Microsoft.Win32;
using WendyBaseInterface.WendySystem;
using CommonProjectInterface.Project;
using Prism.Commands;

namespace DeviceFunctionsModule.Ribbons
{
    /// <summary>
    /// Same ribbon group as the other firmware buttons, with the value 30.
    /// </summary>
    [RibbonExport(typeof (RibbonItem), "RibbonDeveloperGROUP", 30)]
    public class UpdateSystemFirmwareRibbonBtn : I18nRibbonItem
    {
        [Import]
        private IBootLoaderManager _bootLoaderManager;

        [Import]
        private IBusyIndicator _busyIndicator;

        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
   
        private readonly IMainRegionWrapper mainRegionWrapper;
        private readonly DelegateCommand cmd;
        private readonly IObjectFocusManager _objectFocusManager;
        private IDevice _currentDevice;

        [ImportingConstructor]
        public UpdateSystemFirmwareRibbonBtn(IMainRegionWrapper mainRegionWrapper)
            : base("DeviceFunctionsModule", "lblUpdateSystemFirmware")
        {
            _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            PropertyChangedEventManager.AddHandler(_objectFocusManager, OnFocusDeviceChanged, "FocusedObject");

            this.mainRegionWrapper = mainRegionWrapper;
            this.mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;

            LargeImage = grd["ico_update_firmware"] as ImageSource;

            cmd = new DelegateCommand(UpdateFirmware, CanUpdateFirmware);
            // Nothing in this class sets Visibility, unlike the other two firmware buttons.
            Command = cmd;
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            CurrentDevice = _objectFocusManager.FocusedObject as IDevice;
            cmd.RaiseCanExecuteChanged();
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var activeAreaView = mainRegionWrapper.ActiveViews?.FirstOrDefault() as FrameworkElement;
            if (activeAreaView != null)
            {
                CurrentDevice = activeAreaView.DataContext as IDevice;
            }
            else
            {
                CurrentDevice = null;
            }

            cmd.RaiseCanExecuteChanged();
        }

        public IDevice CurrentDevice
        {
            set
            {
                if (_currentDevice != null)
                {
                    // Empty property name means every property is watched; the handler filters for
                    // OnlineState.
                    PropertyChangedEventManager.RemoveHandler(_currentDevice, CurrentDevice_PropertyChanged, string.Empty);
                }
                _currentDevice = value;
                if (_currentDevice != null)
                {
                    PropertyChangedEventManager.AddHandler(_currentDevice, CurrentDevice_PropertyChanged, string.Empty);
                }
            }

            get
            {
                return _currentDevice;
            }
        }

        private void CurrentDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OnlineState")
            {
                cmd.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Enabled for Online, OnlineNeedsMaintenance or OnlineBootloader only. A system-updateable device needs
        /// its own bootloader. A rack needs at least one member with one. Any other device needs a
        /// system bootloader of its own or one from the IWendySystem that contains it.
        /// </summary>
        private bool CanUpdateFirmware()
        {
            if (CurrentDevice == null)
            {
                return false;
            }
            var dev = CurrentDevice;
            // Non-null only when the current device is a rack; in that case its member devices are
            // checked instead of the rack itself.
            var devCont = CurrentDevice as IRackDevice; 

            if (dev != null && dev.IsUserAllowedToChangeFirmware() &&
                 (dev.OnlineState == OnlineStateEnum.Online ||
                  dev.OnlineState == OnlineStateEnum.OnlineNeedsMaintenance ||
                  dev.OnlineState == OnlineStateEnum.OnlineBootloader))
            {
                if (dev is ISystemUpdateableDevice)
                {
                    return _bootLoaderManager.CanCreateBootLoader(dev);
                }
                
                if (devCont != null)
                {
                    // An empty rack gives false; Any stops at the first member for which a
                    // bootloader can be created.
                    return devCont.Devices.Any(x => _bootLoaderManager.CanCreateBootLoader(x));
                }

                // Creates a bootloader only to inspect its type, and this runs on every CanExecute
                // re-evaluation.
                IBootLoader loader = _bootLoaderManager.CreateBootLoader(dev);
                if (loader == null)
                {
                    return false;
                }

                if (loader is ISystemBootLoader)
	            {
                    return true; //accepted here
	            }
	            else
	            {
                    // A device that no IWendySystem in the current project contains falls through
                    // to false.
                    var sys = this.GetSystemDevice<IWendySystem>(dev);
                    if (sys != null)
                    {
                        var systemLoader = GetSystemBootloader<IWendySystem>(sys); //if this resolves one ist OK
                        return systemLoader != null;
                    }	 
	            }
         
            }
            return false;
        }

        private void UpdateFirmware()
        {
            if (CurrentDevice == null)
            {
                return;
            }            

            // devs stays null unless the device is a rack or its own bootloader is not a system
            // bootloader; in that case UpdateSystem receives null.
            IEnumerable<IDevice> devs = null;
            IDevice systemDevice;
            var devCont = CurrentDevice as IRackDevice; 
            if (devCont != null)
            {
                // For a rack, the bootloader is created for the IWendySystem that contains it, and
                // all of the rack's member devices are passed along.
                systemDevice = GetSystemDevice<IWendySystem>(devCont);
                devs = ((IDeviceContainer) devCont).Devices;
            }
            else
            {
                systemDevice = CurrentDevice;
            }

            IBootLoader bootLoader = _bootLoaderManager.CreateBootLoader(systemDevice);
            if (bootLoader == null)
            {
                return;
            }

            ISystemBootLoader systemBootLoader = null;
            // Example: a plain device inside system S whose own bootloader is not a system
            // bootloader resolves S, takes S's system bootloader, and updates S with the list
            // holding just that device.
            var sysB = bootLoader as ISystemBootLoader;
            if (sysB != null)
            {
                systemBootLoader = sysB;
            }
            else
            {
                IWendySystem sysD = this.GetSystemDevice<IWendySystem>(CurrentDevice);
                if (sysD != null)
                {
                    systemBootLoader = this.GetSystemBootloader<IWendySystem>(sysD);
                    systemDevice = sysD; //ATTENTION!!! overriding the systemDevice here!!!
                    devs = new List<IDevice>() {CurrentDevice};
                }
            }
           
            // Nothing is updated if no system bootloader was found or it reports that this system
            // cannot be updated; no message is shown in either case.
            if (systemBootLoader != null && systemBootLoader.CanUpdateSystem(systemDevice))
            {
                  systemBootLoader.UpdateSystem(systemDevice, devs);
            }        
        }

        /// <summary>
        /// Creates a bootloader for the container viewed as an IDevice, and returns it only if it
        /// is an ISystemBootLoader, otherwise null.
        /// </summary>
        private ISystemBootLoader GetSystemBootloader<T>(IDeviceContainer dev) where T : IDeviceContainer
        {
            var device = dev as IDevice;
            return _bootLoaderManager.CreateBootLoader(device) as ISystemBootLoader;
        }

        private T GetSystemDevice<T>(IDevice dev) where T : IDeviceContainer
        {
            // Returns the first container of type T among the current project's physical devices
            // whose GetAllDevice result includes dev, or null when none does.
            return ServiceLocator.Current.GetInstance<IProjectManager>().CurrentProject.PhysicalDevices.Devices.OfType<T>().FirstOrDefault(d => d.GetAllDevice().Contains(dev));
        }       
    }    
}
