/*
 * Implements the regular firmware-update ribbon command for the targeted device, using the same
 * device tracking and upload flow as the emergency button. Visibility depends on service mode: the
 * button shows for an ISpeedyDevice while service mode is active, or for any device while service
 * and emergency mode are both active. The flag is recomputed on either mode event and on focus
 * changes. EmergencyFwUpdateActive is set during the upload only for an ISpeedyDevice in Boost or
 * ForceFirmware. Known device-state exceptions become specific failure messages.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Threading;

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
using DravaRia.AtgCommunication;
using Prism.Commands;
using Prism.Events;
using CommonUIInterface.AppHandling;

namespace DeviceFunctionsModule.Ribbons
{
    /// <summary>
    /// Same ribbon group as the emergency button, with the value 40.
    /// </summary>
    [RibbonExport(typeof (RibbonItem), "RibbonDeveloperGROUP", 40)]
    class UpdateFirmwareRibbonBtn : I18nRibbonItem
    {
        [Import]
        private IBootLoaderManager _bootLoaderManager;

        [Import]
        private IBusyIndicator _busyIndicator;

        [Import]
        private IServiceModeManager _serviceModeManager;

        /// <summary>
        /// Backing field for CurrentDevice; only the setter writes it, and the setter keeps the
        /// weak subscription on it.
        /// </summary>
        private IDevice _currentDevice;

        private readonly IObjectFocusManager _objectFocusManager;
        private readonly IMainRegionWrapper mainRegionWrapper;
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private readonly DelegateCommand cmd;

        [ImportingConstructor]
        public UpdateFirmwareRibbonBtn(IMainRegionWrapper mainRegionWrapper, IEventAggregator eventAggregator)
            : base("DeviceFunctionsModule", "lblUpdateFirmware")
        {
            _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            // Weak subscription, so the focus manager does not keep the button alive.
            PropertyChangedEventManager.AddHandler(_objectFocusManager, OnFocusDeviceChanged, "FocusedObject");

            this.mainRegionWrapper = mainRegionWrapper;
            this.mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;
            LargeImage = grd["ico_update_firmware"] as ImageSource;

            cmd = new DelegateCommand(UpdateFirmware, CanUpdateFirmware);
            Command = cmd;

            // Starts collapsed; after any mode event or focus change the button becomes Visible or
            // Hidden, never Collapsed again, so a hidden button keeps its layout space.
            Visibility = Visibility.Collapsed;

            eventAggregator.GetEvent<EmergencyModeChangedEvent>().Subscribe(ButtonIsVisible);
            // Both events go to ButtonIsVisible, which ignores the payload and reads the current
            // state from the service mode manager.
            eventAggregator.GetEvent<ServiceModeChangedEvent>().Subscribe(ButtonIsVisible);

        }

        /// <summary>
        /// Subscribes with an empty property name, which PropertyChangedEventManager treats as
        /// every property, so the handler below filters for OnlineState.
        /// </summary>
        public IDevice CurrentDevice
        {
            set
            {
                if (_currentDevice != null)
                {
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

        void CurrentDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OnlineState")
            {
                cmd.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Examples: with service mode on and an ISpeedyDevice targeted, the button shows even when
        /// emergency mode is off. With service and emergency mode both on, it shows for any device
        /// or none. With service mode off, it is always hidden.
        /// </summary>
        private void ButtonIsVisible(bool x)
        {
            bool firmwareUpdateVisible = _serviceModeManager.ServiceModeActive && CurrentDevice is ISpeedyDevice;
            bool emergencyFirmwareUpdateVisible = _serviceModeManager.ServiceModeActive && _serviceModeManager.EmergencyModeActive;
            
            Visibility = (firmwareUpdateVisible || emergencyFirmwareUpdateVisible) ? Visibility.Visible : Visibility.Hidden;
        }


        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            CurrentDevice = _objectFocusManager.FocusedObject as IDevice;
            cmd.RaiseCanExecuteChanged();
            // Visibility is recomputed here because it depends on the device type; the active-view
            // handler below changes CurrentDevice without recomputing it.
            ButtonIsVisible(false);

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

        /// <summary>
        /// Same gate as the emergency button: a device exists, it is not an
        /// ISystemUpdateableDevice, the user may change firmware, the state is allowed, and a
        /// bootloader can be created. Boost and ForceFirmware count only for an ISpeedyDevice.
        /// </summary>
        private bool CanUpdateFirmware()
        {
            if (CurrentDevice == null)
            {
                return false;
            }

            IDevice dev = CurrentDevice;
            
            //do not allow the update of SU with the normal update
            if (dev is ISystemUpdateableDevice)
            {
                return false;
            }

            if (dev.IsUserAllowedToChangeFirmware() &&
                (dev.OnlineState == OnlineStateEnum.Online ||
                 dev.OnlineState == OnlineStateEnum.OnlineNeedsMaintenance ||
                 dev.OnlineState == OnlineStateEnum.OnlineBootloader ||                 
                 ((dev is ISpeedyDevice) && (dev.OnlineState == OnlineStateEnum.Boost || 
                 dev.OnlineState == OnlineStateEnum.ForceFirmware))))
            {
                return _bootLoaderManager.CanCreateBootLoader(dev);
            }

            return false;
        }

        private void UpdateFirmware()
        {
            if (CurrentDevice == null)
            {
                return;
            }

            // Captured so the queued work keeps its target if focus or the active view changes
            // meanwhile.
            IDevice dev = CurrentDevice;

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = @"Image|*.fwp";
            ofd.Multiselect = false;
            // Cancelling the dialog or leaving it without a choice queues nothing.
            if (ofd.ShowDialog() == true)
            {
                Func<ITaskInfo, object> work = t =>
                {
                    try
                    {
                        // The flag is set only when an ISpeedyDevice is in Boost or ForceFirmware
                        // at the moment the work starts. In any other state the update runs
                        // without it, although the finally block still clears it.
                        if (dev is ISpeedyDevice)
                        {
                            if (dev.OnlineState == OnlineStateEnum.Boost ||
                                 dev.OnlineState == OnlineStateEnum.ForceFirmware)
                            {
                                _serviceModeManager.EmergencyFwUpdateActive = true;
                            }
                        }

                        IBootLoader bootLoader = _bootLoaderManager.CreateBootLoader(dev);
                        IEnumerable<IFirmwarePackage> packages = _bootLoaderManager.LoadFirmwarePackages(ofd.FileName);

                        // Any() stops at the first package; a null or empty sequence gives the
                        // generic failure message.
                        if (packages != null && packages.Any())
                        {
                            if (bootLoader != null)
                            {
                                // First accepted Firmware package and first accepted Bootloader
                                // package, chosen independently of each other.
                                IFirmwarePackage ifp =
                                        packages.FirstOrDefault(x => x.ContentDescription.TargetPart == "Firmware" && bootLoader.CanUploadImage(x.Image, x.ContentDescription));

                                IFirmwarePackage btifp =
                                    packages.FirstOrDefault(
                                        x => x.ContentDescription.TargetPart == "Bootloader" && bootLoader.CanUploadBootloaderImage(x.Image, x.ContentDescription));

                                // The inner handlers turn the two known device-state exceptions
                                // into specific messages; any other exception from the upload goes
                                // on to the outer catch and its generic message.
                                try
                                {
                                    if (ifp != null && btifp != null)
                                    {
                                        // The bootloader image goes first and its TargetDevice is
                                        // used; the lambda reorders the bootloader's (value, text)
                                        // progress for ReportProgress.
                                        bootLoader.UploadBootloaderImageAndImage((i, s) => t.ReportProgress(s, i), btifp.Image, ifp.Image,
                                                                                 btifp.ContentDescription.TargetDevice);
                                    }
                                    else if (ifp != null)
                                    {
                                        bootLoader.UploadImage((i, s) => t.ReportProgress(s, i), ifp.Image, ifp.ContentDescription.TargetDevice);
                                    }
                                    else if (btifp != null)
                                    {
                                        bootLoader.UploadBootloaderImage((i, s) => t.ReportProgress(s, i), btifp.Image, btifp.ContentDescription.TargetDevice);
                                    }
                                    else // no match
                                    {
                                        // Reached when neither package type was accepted by this
                                        // bootloader.
                                        t.ReportProgress("Upload Failed, wrong HW", 0);
                                    }
                                }
                                catch (InvalidSysProgStateException)
                                {
                                    t.ReportProgress("Upload Failed, key switch locked", 0);
                                }
                                catch (InvalidDataDiodeStateException)
                                {
                                    t.ReportProgress("Upload Failed, data diode is active", 0);
                                }
                            }
                            else
                            {
                                t.ReportProgress("Upload Failed, no bootloader", 0);
                            }
                        }
                        else
                        {
                            t.ReportProgress("Upload Failed", 0);
                        }
                    }
                    catch
                    {
                        // Catches everything the inner block does not, including failures in
                        // CreateBootLoader and LoadFirmwarePackages.
                        t.ReportProgress("Upload Failed", 0);
                    }
                    finally
                    {
                        // Clears the flag whether or not this run set it, then waits five seconds
                        // before the task returns.
                        _serviceModeManager.EmergencyFwUpdateActive = false;
                        Thread.Sleep(5000);
                    }

                    return null;
                };

                //do the work
                _busyIndicator.QueueBusyTask(work, (e, o) => { }, "Updating firmware", false);           
            }            
        }       
    }
}
