/*
 * Adds a developer ribbon button that runs Profile.InterpolationTest.RunTests as a busy-indicator
 * task. It tracks a current device from two sources: the focus manager's FocusedObject and the
 * DataContext of the first active view in the main region. Whichever source changed last sets
 * CurrentDevice. Focus changes, view changes and the device's OnlineState changes all raise
 * CanExecuteChanged. CanStartInterpolationTest always returns true, so the button is always
 * enabled whatever the device.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.UiMessages;
using log4net;
using Prism.Commands;

namespace SpeedyConverterModule.Ribbon
{
    [RibbonExport(typeof(RibbonItem), "RibbonDeveloperConfigGROUP", 210)]
    public class InterpolationTestRibbonBtn : I18nRibbonItem
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// MEF fills these field imports after the constructor finishes, so they cannot be used
        /// inside the constructor.
        /// </summary>
        [Import]
        IMsgProvider _msgProvider;
        [Import]
        IBusyIndicator _busyIndicator;
        [Import]
        IDatabase _componentDatabase;

        private readonly IMainRegionWrapper mainRegionWrapper;

        DelegateCommand cmd = null;
        IDevice _currentDevice = null;

        GlobalResourceDictionary grd = new GlobalResourceDictionary();

        private IObjectFocusManager _objectFocusManager;

        [ImportingConstructor]
        public InterpolationTestRibbonBtn(IMainRegionWrapper mainRegionWrapper)
            : base("SpeedyConverterModule", "lblInterpolationTest")
        {
            // Resolved through ServiceLocator rather than imported, so it is available to the
            // constructor.
            _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();

            // Listens only for FocusedObject changes, through a weak event subscription.
            PropertyChangedEventManager.AddHandler(_objectFocusManager, OnFocusDeviceChanged,
                nameof(_objectFocusManager.FocusedObject));

            this.mainRegionWrapper = mainRegionWrapper;
            // Active-view changes also reset CurrentDevice, competing with focus changes.
            this.mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;

            // Icon in the ribbon
            LargeImage = grd["ico_device_view"] as ImageSource;

            // The command is created after both subscriptions, but the handlers call cmd without a
            // null check.
            cmd = new DelegateCommand(StartInterpolationTest, CanStartInterpolationTest);
            Command = cmd;
            
        }


        /// <summary>
        /// The device for the current tab.
        /// </summary>
        public IDevice CurrentDevice
        {
            get { return _currentDevice; }
            set
            {
                if (_currentDevice != null)
                {
                    // An empty property name subscribes to every property change; the handler
                    // filters for OnlineState.
                    PropertyChangedEventManager.RemoveHandler(_currentDevice, CurrentDevice_PropertyChanged, string.Empty);
                }

                _currentDevice = value;

                if (_currentDevice != null)
                {
                    PropertyChangedEventManager.AddHandler(_currentDevice, CurrentDevice_PropertyChanged, string.Empty);
                }
            }
        }
        private void CurrentDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IDevice.OnlineState))
                cmd.RaiseCanExecuteChanged();
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            // A focused object that is not an IDevice sets CurrentDevice to null.
            CurrentDevice = _objectFocusManager.FocusedObject as IDevice;
            cmd.RaiseCanExecuteChanged();
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Let's assume there is only one view active at a time

            if (mainRegionWrapper.ActiveViews?.FirstOrDefault() is FrameworkElement content)
            {
                CurrentDevice = content.DataContext as IDevice;
            }
            else
            {
                CurrentDevice = null;
            }
            cmd.RaiseCanExecuteChanged();
        }

        bool CanStartInterpolationTest()
        {
            return true;
        }


        void StartInterpolationTest()
        {
            Func<ITaskInfo, object> taskFunc = new Func<ITaskInfo, object>((t) =>
            {
                // Exceptions are caught inside the task and logged, so the empty error callback
                // below receives nothing from the tests.
                try
                {
                    Profile.InterpolationTest.RunTests();
                }

                catch (Exception e)
                {
                    // The exception serves as both the log message and the attached exception.
                    Log.Error(e, e);
                }
                // The busy task's result is not used, so null is returned.
                return null;
            });

            _busyIndicator.QueueBusyTask(taskFunc, (e, obj) =>
            {
                // error callback
            }, "Interpolation Test running");

        }
    }
}
