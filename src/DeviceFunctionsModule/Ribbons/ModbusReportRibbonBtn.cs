/*
 * A review ribbon button that shows the Modbus report for the focused object. It becomes visible
 * only when the focused object is an IReportable supporting both ModbusReportSource and
 * ConfigReportSource. Its command is enabled only while that object is set and the selected report
 * accepts it. Focus changes and the reportable's SupportedReportTypeChanged event both refresh the
 * command.
 */
namespace DeviceFunctionsModule.Ribbons
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;

    using CommonAdministrativeInterface.Reporting;

    using CommonDeviceInterface.Device;

    using CommonServiceLocator;

    using CommonUIInterface.GlobalResources;
    using CommonUIInterface.Regions;
    using CommonUIInterface.Ribbon;

    using Prism.Commands;

    [RibbonExport(typeof(RibbonItem), "ReviewRibbonGroup", 30)]
    public class ModbusReportRibbonBtn : I18nRibbonItem
    {
        private IObjectFocusManager _objectFocusManager;
        private DelegateCommand cmd;
        private IReport report;
        private IEnumerable<IReport> allReports;
        private IReportable _reportable;

        private GlobalResourceDictionary grd = new GlobalResourceDictionary();

        [ImportingConstructor]
        public ModbusReportRibbonBtn([Import] IEnumerable<IReport> _allReports)
            : base("DeviceFunctionsModule", "lblModbusConfiguration")
        {
            Visibility = Visibility.Collapsed;
            this.allReports = _allReports;

            this.LargeImage = grd["ico_report_modbus"] as ImageSource;
            // The report is the first imported one typed AbstractReport<ModbusReportSource>; both
            // the execute and the can-execute delegates of the command call it.
            this.report = allReports.FirstOrDefault(r => r is AbstractReport<ModbusReportSource>);

            // cmd must exist before OnFocusDeviceChanged runs below, because the Reportable setter
            // calls cmd.RaiseCanExecuteChanged.
            cmd = new DelegateCommand(() => { report.ShowReport(Reportable); }, () => Reportable != null && report.IsSupportedReport(Reportable));
            Command = cmd;
            this._objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_objectFocusManager, OnFocusDeviceChanged, "FocusedObject");
            OnFocusDeviceChanged(null, null);
        }

        void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            Reportable = _objectFocusManager.FocusedObject as IReportable;
            // When focus moves to a non-reportable object, Reportable becomes null, which disables
            // the command, but the visibility is left as it was.
            if (Reportable != null)
            {
                if (Reportable.IsSupportedReportType<ModbusReportSource>() &&
                    Reportable.IsSupportedReportType<ConfigReportSource>())
                {
                    Visibility = Visibility.Visible;
                    report = allReports.FirstOrDefault(r => r is AbstractReport<ModbusReportSource>);
                }
                else
                {
                    Visibility = Visibility.Collapsed;
                }
                cmd.RaiseCanExecuteChanged();
            }
        }

        protected IReportable Reportable
        {
            get { return _reportable; }
            set
            {
                // Unhooking the previous reportable leaves only the current one able to refresh
                // the command.
                if (_reportable != null) _reportable.SupportedReportTypeChanged -= _reportable_SupportedReportTypeChanged;
                _reportable = value;
                if (_reportable != null) _reportable.SupportedReportTypeChanged += _reportable_SupportedReportTypeChanged;
                cmd.RaiseCanExecuteChanged();
            }
        }

        void _reportable_SupportedReportTypeChanged(object sender, EventArgs e)
        {
            if (cmd != null)
                cmd.RaiseCanExecuteChanged();
        }

    }
}
