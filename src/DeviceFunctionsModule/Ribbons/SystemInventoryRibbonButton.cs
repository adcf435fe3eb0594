/*
 * Developer button that shows a system inventory report for the focused object, but only when that
 * object is an IWendySystem. It tracks the focused object as an IDevice, for online-state changes,
 * and as an IReportable, for changes to its supported report types. Each such change re-queries
 * can-execute. The command is enabled when the device is reachable and the
 * SystemInventoryReportSource report supports the reportable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using Prism.Commands;
using WendyBaseInterface;
using WendyBaseInterface.WendySystem;
using SeldaRen;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonItem), "RibbonDeveloperGROUP", 21)]
    public class SystemInventoryRibbonButton : I18nRibbonItem
    {
        #region Fields

        private readonly IObjectFocusManager _objectFocusManager;
        private readonly DelegateCommand cmd;
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private IReport report;
        private readonly IEnumerable<IReport> _allReports;
        private IDevice _currentDevice;
        private IReportable _reportable;

        [ImportingConstructor]
        public SystemInventoryRibbonButton([ImportMany] IEnumerable<IReport> allReports) : base("DeviceFunctionsModule", "lblHeaderSystemInventoryReport")
        {
            _allReports = allReports;
            LargeImage = grd["ico_report_new"] as System.Windows.Media.ImageSource;
            report = allReports.FirstOrDefault(r => r is AbstractReport<SystemInventoryReportSource>);
            // The command must exist before the focus handler runs below, because the Reportable
            // setter calls cmd.RaiseCanExecuteChanged.
            cmd = new DelegateCommand(ShowInventory, CanShowInventory);
            Command = cmd;

            _objectFocusManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            PropertyChangedEventManager.AddHandler(_objectFocusManager, new EventHandler<PropertyChangedEventArgs>(OnFocusDeviceChanged), "FocusedObject");
            // Initial evaluation so the button reflects the object focused at construction.
            OnFocusDeviceChanged(null, null);
        }


        #endregion // Fields

        #region Methods

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            // Any focused object that is not a system clears both references; the Reportable
            // setter re-queries can-execute on this path.
            if (!(_objectFocusManager.FocusedObject is IWendySystem))
            {
                CurrentDevice = null;
                Reportable = null;
                return;
            }

            // Both casts are of the same object; either can be null if the system does not
            // implement that interface, which disables the command.
            CurrentDevice = _objectFocusManager.FocusedObject as IDevice;
            Reportable = _objectFocusManager.FocusedObject as IReportable;
            if (Reportable != null && Reportable.IsSupportedReportType<SystemInventoryReportSource>())
            {
                // Picks the same report the constructor chose, fetched again from the imported
                // list.
                report = _allReports.FirstOrDefault(r => r is AbstractReport<SystemInventoryReportSource>);
            }

            cmd.RaiseCanExecuteChanged();
        }

        #endregion // Methods

        #region CurrentDevice

        public IDevice CurrentDevice
        {
            get { return _currentDevice; }
            set
            {
                if (_currentDevice != null)
                {
                    // Subscription limited to OnlineState, so the handler needs no property-name
                    // check.
                    PropertyChangedEventManager.RemoveHandler(_currentDevice, CurrentDevice_OnlineStateChanged, "OnlineState");
                }
                _currentDevice = value;
                if (_currentDevice != null)
                {
                    PropertyChangedEventManager.AddHandler(_currentDevice, CurrentDevice_OnlineStateChanged, "OnlineState");
                }
            }
        }


        private void CurrentDevice_OnlineStateChanged(object sender, PropertyChangedEventArgs e)
        {
            cmd.RaiseCanExecuteChanged();
        }

        private bool CanShowInventory()
        {
            // Online, OnlineNeedsMaintenance and OnlineBootloader all count as reachable; any other
            // state disables the button.
            if (CurrentDevice != null && (CurrentDevice.OnlineState == OnlineStateEnum.Online || CurrentDevice.OnlineState == OnlineStateEnum.OnlineNeedsMaintenance || CurrentDevice.OnlineState == OnlineStateEnum.OnlineBootloader))
            {
                // Without a reportable the button stays disabled even for a reachable device.
                return Reportable != null ? report.IsSupportedReport(Reportable) : false;
            }
            return false;
        }

        private void ShowInventory()
        {
            // Relies on can-execute having confirmed Reportable and report support before the
            // command can run.
            report.ShowReport(Reportable);
        }
        #endregion

        #region Reportable

        protected IReportable Reportable
        {
            get { return _reportable; }
            set
            {
                if (_reportable != null)
                {
                    // Unhooks the old reportable so it no longer re-queries this command after
                    // focus moves away.
                    _reportable.SupportedReportTypeChanged -= Reportable_SupportedReportTypeChanged;
                }
                _reportable = value;
                if (_reportable != null)
                {
                    _reportable.SupportedReportTypeChanged += Reportable_SupportedReportTypeChanged;
                }
                cmd.RaiseCanExecuteChanged();
            }
        }

        private void Reportable_SupportedReportTypeChanged(object sender, EventArgs e)
        {
            cmd?.RaiseCanExecuteChanged();
        }

        #endregion //Reportable
    }
}
