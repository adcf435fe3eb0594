/*
 * Base for a ribbon button that opens a configuration comparison for the current reportable
 * object. The constructor finds the config-diff report among all registered IReport instances and
 * builds one command. That command's enabled state depends on that report, the Reportable value
 * and HasConfig. Derived classes set Reportable and implement SelectReportables as the command
 * action.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using DeviceUtilityConfigureModule.DeviceUtilityManager;
using CommonUIInterfaces.I18n;
using Prism.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;


namespace DeviceFunctionsModule.Ribbons
{
    public abstract class AbstractCompareConfigButton: I18nRibbonItem
    {

        protected IProjectManager prjManager = ServiceLocator.Current.GetInstance<IProjectManager>();
        protected IObjectFocusManager _objectFocusManager;

        protected IReport report;
        private IEnumerable<IReport> allReports;
        private DelegateCommand cmd;

        protected GlobalResourceDictionary grd = new GlobalResourceDictionary();

        private IReportable _reportable;

        public AbstractCompareConfigButton(string moduleId, string stringId)
            : base(moduleId, stringId)
        {
            LargeImage = grd["ico_compare"] as ImageSource;

            allReports = ServiceLocator.Current.GetAllInstances<IReport>();
            // Null when no registered report is an AbstractReport<ConfigDiffReportSource>, and the
            // command then stays disabled.
            report = allReports.FirstOrDefault(r => r is AbstractReport<ConfigDiffReportSource>);

            _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();

            // Enabled only when all four checks pass, in this order, so IsSupportedReport is never
            // called with a null report or a null Reportable.
            cmd = new DelegateCommand(SelectReportables, () => Reportable != null && report != null && report.IsSupportedReport(Reportable) && HasConfig);
            Command = cmd;
        }

        protected IReportable Reportable
        {
            get { return _reportable; }
            // Raises HasConfig and requeries the command, because both are computed from this
            // value.
            set
            {
                _reportable = value;
                RaisePropertyChanged("HasConfig");
                OnConfigurableDeviceChanged();
            }
        }

        public bool HasConfig
        {
            // True only for an IDevice whose ConfigState is neither Unknown nor NotAvailable; any
            // other reportable, or null, gives false.
            get
            {
                IDevice dev = Reportable as IDevice;
                
                if (dev != null && dev.ConfigState != ConfigStateEnum.Unknown && dev.ConfigState != ConfigStateEnum.NotAvailable)
                {
                    return true;
                }

                return false;
            }
        }

        protected void OnConfigurableDeviceChanged()
        {
            if (cmd != null)
            {
                cmd.RaiseCanExecuteChanged();
            }
        }

        public abstract void SelectReportables();
    }
}
