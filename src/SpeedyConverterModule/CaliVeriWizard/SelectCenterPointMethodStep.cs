/*
 * Wizard page where the user picks how the center point is found: MachineStudio point detection or
 * a voltmeter. The choice is bound to the view and read in NextPage. NextPage builds the matching
 * measurement page and puts a PrepareCaliVeriStep in front of it, so preparation always comes
 * before measuring. Header, ToolInfo and the device are handed on as the same instances, so later
 * pages see the values entered earlier.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.I18n;

namespace SpeedyConverterModule.CaliVeriWizard
{
    public class SelectCenterPointMethodStep : AbstractWizardPage
    {
        private static Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        public CaliVeriHeaderInformation Header { get; }
        public CaliVeriTools ToolInfo { get; }
        public ICalibratableDevice CalibratableDevice { get; }

        /// <summary>
        /// Starts as true, so MachineStudio detection stays selected unless the user switches it.
        /// </summary>
        private bool _useMachineStudioPointDetection = true;

        public SelectCenterPointMethodStep(
            ICalibratableDevice calibratableDevice,
            CaliVeriHeaderInformation header,
            CaliVeriTools toolInfo)
            : base("SpeedyConverterModule", "lblSelectMeasuringDevice")
        {
            this.Header = header;
            this.ToolInfo = toolInfo;
            this.CalibratableDevice = calibratableDevice;

            HasNext = true;
            NextIsActive = true;
            BackIsActive = true;
            CancelIsActive = true;
        }

        /// <summary>
        /// Builds new page objects from the current choice on every call, so going back and
        /// changing the selection leads to the other measurement page.
        /// </summary>
        public override IWizardPage NextPage()
        {
            IWizardPage newPage;

            if (UseMachineStudioPointDetection)
            {
                newPage = new CenterPointByMachineStudioStep(CalibratableDevice, Header, ToolInfo);
            }
            else
            {
                newPage = new CenterPointByVoltmeterStep(CalibratableDevice, Header, ToolInfo);
            }

            return new PrepareCaliVeriStep(CalibratableDevice, Header, ToolInfo, newPage);
        }

        protected override object CreateContent()
        {
            return new SelectCenterPointMethodView
            {
                DataContext = this
            };
        }

        public string Description => string.Format(i18nManager.GetResourceDictionary("SpeedyConverterModule")["lblSelectMeasurementEquipment"] as string,
            i18nManager.GetUnitName("unit_millimeter"));

        public bool UseMachineStudioPointDetection
        {
            get => _useMachineStudioPointDetection;
            set
            {
                _useMachineStudioPointDetection = value;
                // Raises the change so the bound radio choice and this flag stay in sync.
                RaisePropertyChanged(nameof(UseMachineStudioPointDetection));
            }
        }
    }
}
