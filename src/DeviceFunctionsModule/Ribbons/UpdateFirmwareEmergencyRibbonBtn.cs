/*
 * Implements a ribbon command that uploads a firmware package to the targeted device, and it is
 * shown only while emergency mode is active. Two sources feed CurrentDevice: the focus manager's
 * FocusedObject and the DataContext of the main region's first active view. Whichever of them
 * raised its event last decides the device the command targets. Each device change, and each
 * OnlineState change of the watched device, re-runs CanUpdateFirmware through
 * RaiseCanExecuteChanged. On execute, the user picks one .fwp file, and the upload runs as a
 * queued busy task with EmergencyFwUpdateActive set while it runs.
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
    /// Exports the button into the RibbonDeveloperGROUP ribbon group with the value 50; the other
    /// two firmware buttons in this module use 40 and 30 for the same group.
    /// </summary>
    [RibbonExport(typeof (RibbonItem), "RibbonDeveloperGROUP", 50)]
    class UpdateFirmwareEmergencyRibbonBtn : I18nRibbonItem
    {
        [Import]
        private IBootLoaderManager _bootLoaderManager;

        [Import]
        private IBusyIndicator _busyIndicator;

        [Import]
        private IServiceModeManager _serviceModeManager;

        /// <summary>
        /// Resource lookup, used once in the constructor to fetch the button's large icon.
        /// </summary>
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();

        private readonly IObjectFocusManager _objectFocusManager;
        private readonly IMainRegionWrapper mainRegionWrapper;
        private readonly DelegateCommand cmd;
        /// <summary>
        /// Backing field for CurrentDevice; only the setter writes it, so the OnlineState
        /// subscription always follows the device held here.
        /// </summary>
        private IDevice _currentDevice;

        [ImportingConstructor]
        public UpdateFirmwareEmergencyRibbonBtn(IMainRegionWrapper mainRegionWrapper, IEventAggregator eventAggregator)
            : base("DeviceFunctionsModule", "lblUpdateFirmwareEmergency")
        {
            _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            // PropertyChangedEventManager subscribes weakly, so the focus manager does not keep
            // this button alive through the handler.
            PropertyChangedEventManager.AddHandler(_objectFocusManager, OnFocusDeviceChanged, "FocusedObject");

            this.mainRegionWrapper = mainRegionWrapper;
            // Both this event and the focus change feed CurrentDevice, and the later of the two
            // wins.
            this.mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;

            LargeImage = grd["ico_update_firmware"] as ImageSource;

            // The command queries CanUpdateFirmware whenever RaiseCanExecuteChanged is called, and
            // each device-related handler below calls it.
            cmd = new DelegateCommand(UpdateFirmware, CanUpdateFirmware);
            Command = cmd;
            // Starts hidden; only OnEmergencyModeChanged can show it.
            Visibility = Visibility.Collapsed;

            eventAggregator.GetEvent<EmergencyModeChangedEvent>().Subscribe(OnEmergencyModeChanged);
        }


        private void OnEmergencyModeChanged(bool active)
        {
            // Visibility follows only the flag carried by the event, whatever the current device
            // or whether the command is enabled.
            Visibility = active ? Visibility.Visible : Visibility.Collapsed;
        }


        /// <summary>
        /// Setting a device moves the weak OnlineState subscription from the previous device to the
        /// new one; assigning null only drops the old one, so at most one device is watched at a
        /// time.
        /// </summary>
        public IDevice CurrentDevice
        {
            set
            {
                if (_currentDevice != null)
                {
                    PropertyChangedEventManager.RemoveHandler(_currentDevice, CurrentDevice_PropertyChanged, "OnlineState");
                }
                _currentDevice = value;
                if (_currentDevice != null)
                {
                    PropertyChangedEventManager.AddHandler(_currentDevice, CurrentDevice_PropertyChanged, "OnlineState");
                }
            }

            get
            {
                return _currentDevice;
            }
        }

        void CurrentDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only OnlineState changes arrive here, because of the property name given at
            // subscription.
            cmd.RaiseCanExecuteChanged();
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            CurrentDevice = _objectFocusManager.FocusedObject as IDevice;
            cmd.RaiseCanExecuteChanged();
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // When there is no active view, or the first one is not a FrameworkElement,
            // CurrentDevice is cleared and the command becomes disabled.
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
        /// Checks in order: a device exists, it is not an ISystemUpdateableDevice, the user may
        /// change firmware, its online state is allowed, and a bootloader can be created for it.
        /// </summary>
        private bool CanUpdateFirmware()
        {
            if (CurrentDevice == null)
            {
                return false;
            }

            IDevice dev = CurrentDevice;

            //do not allow the update of SU with the emergency update
            if (dev is ISystemUpdateableDevice)
            {
                return false;
            }

            // Boost and ForceFirmware states count only for ISpeedyDevice; other devices need
            // Online, OnlineNeedsMaintenance or OnlineBootloader.
            if (dev.IsUserAllowedToChangeFirmware() &&
                (dev.OnlineState == OnlineStateEnum.Online ||
                 dev.OnlineState == OnlineStateEnum.OnlineNeedsMaintenance ||
                 dev.OnlineState == OnlineStateEnum.OnlineBootloader ||
                 ((dev is ISpeedyDevice) && (dev.OnlineState == OnlineStateEnum.Boost ||
                                             dev.OnlineState == OnlineStateEnum.ForceFirmware))))
            {
                // Final gate: even a permitted device in an allowed state stays disabled unless
                // the bootloader manager can create a bootloader for it.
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

            // The device is captured now, so the background work still targets it if the focus or
            // the active view changes while the task runs.
            IDevice dev = CurrentDevice;

            OpenFileDialog ofd = new OpenFileDialog();
            // The user must pick exactly one .fwp file; cancelling the dialog ends the command
            // without queuing any work.
            ofd.Filter = @"Image|*.fwp";
            ofd.Multiselect = false;
            if (ofd.ShowDialog() == true)
            {
                // Runs as the busy indicator task and reports its outcome only through
                // t.ReportProgress; it returns null, and the completion callback passed below
                // ignores the result.
                Func<ITaskInfo, object> work = t =>
                {
                    try
                    {
                        // Set before the bootloader is created, so the flag stays on for the whole
                        // upload; the finally block clears it on every outcome.
                        _serviceModeManager.EmergencyFwUpdateActive = true;
                        IBootLoader bootLoader = _bootLoaderManager.CreateBootLoader(dev);
                        IEnumerable<IFirmwarePackage> packages = _bootLoaderManager.LoadFirmwarePackages(ofd.FileName);

                        // A null or empty package list ends with the generic failure message, and
                        // a missing bootloader ends with its own message.
                        if (packages != null && packages.Count() > 0)
                        {
                            if (bootLoader != null)
                            {
                                // Takes the first package that targets Firmware and that the
                                // bootloader accepts, and separately the first one that targets
                                // Bootloader and that it accepts.
                                IFirmwarePackage ifp =
                                        packages.FirstOrDefault(x => x.ContentDescription.TargetPart == "Firmware" && bootLoader.CanUploadImage(x.Image, x.ContentDescription));

                                IFirmwarePackage btifp =
                                    packages.FirstOrDefault(
                                        x => x.ContentDescription.TargetPart == "Bootloader" && bootLoader.CanUploadBootloaderImage(x.Image, x.ContentDescription));

                                // Picks the upload by which packages matched. Both give one
                                // combined call, and a single match gives a single upload. For
                                // example, a file whose Firmware entry is rejected but whose
                                // Bootloader entry is accepted uploads only the bootloader image.
                                if (ifp != null && btifp != null)
                                {
                                    // The bootloader reports progress as (value, text), and the
                                    // lambda reorders these for ReportProgress, which takes the
                                    // text first; the combined call uses the bootloader package's
                                    // TargetDevice.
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
                                    t.ReportProgress("Upload Failed, wrong HW", 0);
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
                        // Any exception from creating the bootloader, loading packages or
                        // uploading becomes this one message, so no exception leaves the task.
                        t.ReportProgress("Upload Failed", 0);
                    }
                    finally
                    {
                        // Cleared on every path; the task then sleeps five seconds, so it does not
                        // return until five seconds after its last progress message.
                        _serviceModeManager.EmergencyFwUpdateActive = false;
                        Thread.Sleep(5000);
                    }

                    return null;
                };

                //do the work
                _busyIndicator.QueueBusyTask(work, (e, o) => { }, "Updating firmware (Emergency)", false);           
            }            
        }
    }
}
