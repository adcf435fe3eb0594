/*
 * Wizard page that shows preparation instructions for the verification tool, then moves on to
 * whichever page its creator passed in. Because the next page is passed in, the same step can come
 * before either center-point method. The Header, ToolInfo and device objects are carried along
 * unchanged as the same instances.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.I18n;

namespace SpeedyConverterModule.CaliVeriWizard
{
    public class PrepareCaliVeriStep : AbstractWizardPage
    {
        /// <summary>
        /// Resolved once per type from the service locator, so the locator must be configured
        /// before this class is first used.
        /// </summary>
        private static Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        public CaliVeriHeaderInformation Header { get; }
        public CaliVeriTools ToolInfo { get; }
        public ICalibratableDevice CalibratableDevice { get; }
        public IWizardPage FollowingPage { get; }

        public PrepareCaliVeriStep(
            ICalibratableDevice calibratableDevice,
            CaliVeriHeaderInformation header,
            CaliVeriTools toolInfo,
            IWizardPage followingPage)
            : base("SpeedyConverterModule", "lblPrepareVerificationTool")
        {
            this.Header = header;
            this.ToolInfo = toolInfo;
            this.CalibratableDevice = calibratableDevice;
            this.FollowingPage = followingPage;

            HasNext = true;
            NextIsActive = true;
            BackIsActive = true;
            CancelIsActive = true;
        }

        public override IWizardPage NextPage()
        {
            return FollowingPage;
        }

        protected override object CreateContent()
        {
            return new PrepareCaliVeriView
            {
                DataContext = this
            };
        }

        /// <summary>
        /// Puts the localized millimeter unit name into the resource text's placeholder, so the
        /// instructions show the current language's unit.
        /// </summary>
        public string Description => string.Format(i18nManager.GetResourceDictionary("SpeedyConverterModule")["lblCaliVeriPrepareDescription"] as string,
            i18nManager.GetUnitName("unit_millimeter"));
    }
}
