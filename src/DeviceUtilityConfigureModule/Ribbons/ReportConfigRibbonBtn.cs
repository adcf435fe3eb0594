/*
 * Opens a report for the focused object when that object is reportable. On each focus change it
 * picks the first imported report matching the object's supported source type, checking the relay
 * source first, then Modbus, then the config source. The command is enabled only when a reportable
 * object and a report exist and that report supports the object.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Device;
using CommonServiceLocator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using Prism.Commands;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Media;

namespace DeviceUtilityConfigureModule.Ribbons
{
    [RibbonExport(typeof(RibbonItem), "EditorRibbonReviewGroup", 5)]
    public class ReportConfigRibbonBtn : I18nRibbonItem
    {
        [ImportingConstructor]
        public ReportConfigRibbonBtn([Import] IEnumerable<IReport> allReports) 
            : base("DeviceUtilityConfigureModule", "lblReport")
        {
            this.allReports = allReports;
            LargeImage = grd["ico_report_new"] as ImageSource;

            // Default choice before any focus is known; FirstOrDefault leaves it null when no
            // matching report was imported.
            report = allReports.FirstOrDefault(r => r is AbstractReport<ConfigReportSource>);

            cmd = new DelegateCommand(() =>
            {
                // report is checked for null here and in CanExecute.
                report?.ShowReport(Reportable);
            },
                () => Reportable != null && report != null && report.IsSupportedReport(Reportable));
            Command = cmd;

            _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            PropertyChangedEventManager.AddHandler(_objectFocusManager, OnFocusDeviceChanged, nameof(IObjectFocusManager.FocusedObject));
            OnFocusDeviceChanged(null, null);
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            Reportable = _objectFocusManager.FocusedObject as IReportable;

            // When the new focus is not reportable, the previous report is kept. The Reportable
            // setter has already re-queried CanExecute, which then fails on the null object.
            if(Reportable != null)
            {
                if(Reportable.IsSupportedReportType<ConfigReportRelaySource>())
                    report = allReports.FirstOrDefault(r => r is AbstractReport<ConfigReportRelaySource>);
                else if((Reportable.IsSupportedReportType<ModbusReportSource>()))
                    report = allReports.FirstOrDefault(r => r is AbstractReport<ModbusReportSource>);
                else
                {
                    report = allReports.FirstOrDefault(r => r is AbstractReport<ConfigReportSource>);
                }

                cmd.RaiseCanExecuteChanged();
            }
        }


        private readonly IObjectFocusManager _objectFocusManager;
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private readonly DelegateCommand cmd;


        /// <summary>
        /// Moves the SupportedReportTypeChanged subscription from the old object to the new one,
        /// then re-queries CanExecute.
        /// </summary>
        protected IReportable Reportable
        {
            get { return _reportable; }
            set 
            { 
                if(_reportable != null)
                    _reportable.SupportedReportTypeChanged -= _reportable_SupportedReportTypeChanged;

                _reportable = value;

                if(_reportable != null)
                    _reportable.SupportedReportTypeChanged += _reportable_SupportedReportTypeChanged;
                cmd.RaiseCanExecuteChanged();
            }
        }
        IReportable _reportable;

        /// <summary>
        /// Only re-queries CanExecute; the report itself is chosen again only on the next focus
        /// change.
        /// </summary>
        private void _reportable_SupportedReportTypeChanged(object sender, System.EventArgs e)
        {
            if(cmd != null)
            {
                cmd.RaiseCanExecuteChanged();
            }
        }

        IReport report;
        IEnumerable<IReport> allReports;
    }
}
