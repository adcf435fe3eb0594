/*
 * Report button that shows a configuration report for the focused IReportable. The constructor
 * picks a ConfigReportSource report from the imported reports. If none exists, no command and no
 * focus subscription are created, and the button does nothing. On each focus change the report is
 * re-chosen by the first supported source type, in the order relay config, config, Modbus.
 * Can-execute needs a reportable, a selected report that supports it, and HasConfig.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using Prism.Commands;
using WendyBaseInterface;

namespace DeviceFunctionsModule.Ribbons
{
    [RibbonExport(typeof(RibbonItem), "ReviewRibbonGroup", 10)]
    public class ReportConfigRibbonBtn : I18nRibbonItem
    {
        #region Fields

        private readonly IEnumerable<IReport> allReports;
        private readonly DelegateCommand cmd;
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private readonly IObjectFocusManager _objectFocusManager;
        private IReport report;
        private IReportable _reportable;

        [ImportingConstructor]
        public ReportConfigRibbonBtn([ImportMany] IEnumerable<IReport> allReports) : base("DeviceFunctionsModule", "lblReport")
        {
            this.allReports = allReports;
            LargeImage = grd["ico_report_new"] as System.Windows.Media.ImageSource;
            // Default report; it also decides whether the command and the focus handling exist at
            // all.
            report = allReports.FirstOrDefault(r => r is AbstractReport<ConfigReportSource>);

            if (report != null)
            {
                // The lambdas read the report field when called, so reassignments in
                // OnFocusDeviceChanged take effect without rebuilding the command.
                cmd = new DelegateCommand(() => report.ShowReport(Reportable),
                    () => Reportable != null && report != null && report.IsSupportedReport(Reportable) && HasConfig);
                Command = cmd;

                _objectFocusManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IObjectFocusManager>();
                PropertyChangedEventManager.AddHandler(_objectFocusManager, new EventHandler<PropertyChangedEventArgs>(OnFocusDeviceChanged), "FocusedObject");
                OnFocusDeviceChanged(null, null);
            }
        }
        #endregion

        #region Methods
        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            // The setter already re-queries can-execute, but the report is chosen afterwards, so
            // the query further down is needed as well.
            Reportable = _objectFocusManager.FocusedObject as IReportable;
            if (Reportable != null)
            {
                if (Reportable.IsSupportedReportType<ConfigReportRelaySource>())
                {
                    // When no report of the needed kind is imported, FirstOrDefault gives null and
                    // the command's report != null check disables it. If the reportable supports
                    // none of the three types, the previous report stays selected and
                    // IsSupportedReport decides.
                    report = allReports.FirstOrDefault(r => r is AbstractReport<ConfigReportRelaySource>);
                }
                else if (Reportable.IsSupportedReportType<ConfigReportSource>())
                {
                    report = allReports.FirstOrDefault(r => r is AbstractReport<ConfigReportSource>);
                }
                else if (Reportable.IsSupportedReportType<ModbusReportSource>())
                {
                    report = allReports.FirstOrDefault(r => r is AbstractReport<ModbusReportSource>);
                }
                cmd.RaiseCanExecuteChanged();
            }
        }

        public bool HasConfig
        {
            get
            {
                IDevice d = Reportable as IDevice;
                // Computed on demand rather than stored. For example, a device whose ConfigState
                // is Unknown gives false, and so does any reportable that is not an IDevice.
                return d != null && d.ConfigState != ConfigStateEnum.Unknown && d.ConfigState != ConfigStateEnum.NotAvailable;
            }
        }
        #endregion // Methods

        #region Reportable
        protected IReportable Reportable
        {
            get { return _reportable; }
            set
            {
                if (_reportable != null)
                {
                    // Unhooks the old reportable before replacing it; the ordinary event would
                    // otherwise let it keep re-querying this command.
                    _reportable.SupportedReportTypeChanged -= Reportable_SupportedReportTypeChanged;
                }
                _reportable = value;
                RaisePropertyChanged("HasConfig");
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
