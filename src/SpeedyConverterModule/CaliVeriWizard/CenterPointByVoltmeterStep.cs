/*
 * Wizard page where the user enters a raw output voltage and a measured center-point distance, and
 * Next is enabled only while the value list view model reports CheckLevel Ok. The constructor
 * takes an IValueListViewModel from the service locator, restricts it to properties grouped as
 * "CenterPointStep" and binds it to this page, so RawUoutDac and MeasuredCenterPoint are shown and
 * checked there. NextPage passes RawUoutDac, together with the device, header and tool info, on to
 * MeasureCaliStep.
 */
using CommonAdministrativeInterface.Reporting;

using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;

using CommonDeviceInterfaces.Device;

using CommonServiceLocator;

using CommonUIInterface.Wizard;

using System.ComponentModel;

namespace SpeedyConverterModule.CaliVeriWizard
{
    [I18N("SpeedyConverterModule")]
    public class CenterPointByVoltmeterStep : AbstractWizardPage
    {
        /// <summary>
        /// Starts at -10, which lies inside the RangeValidator window of -10.05 to -9.95 on
        /// RawUoutDac.
        /// </summary>
        private double _rawUoutDac = -10;
        private CaliVeriTools _toolInfo;

        private IValueListViewModel _centerPointViewModel;

        public ICalibratableDevice CalibratableDevice { get; }
        public CaliVeriHeaderInformation Header { get; set; }
        public CaliVeriTools ToolInfo { get => _toolInfo; set { _toolInfo = value; RaisePropertyChanged(); } }




        public CenterPointByVoltmeterStep(ICalibratableDevice calibratableDevice, CaliVeriHeaderInformation header, CaliVeriTools toolInfo) : base("SpeedyConverterModule", "lblDetermineCenterPoint")
        {
            HasNext = true;
            NextIsActive = false;
            BackIsActive = true;
            CancelIsActive = true;

            Header = header;
            ToolInfo = toolInfo;
            CalibratableDevice = calibratableDevice;

            _centerPointViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            // Anchored regex: only properties whose Group is exactly "CenterPointStep" are listed,
            // which here means RawUoutDac and MeasuredCenterPoint.
            _centerPointViewModel.Groupfilter = "^CenterPointStep$";
            _centerPointViewModel.Model = this;
            // Listens through the weak-event manager and only for "CheckLevel" changes, so this
            // page does not keep itself alive via the view model's event.
            PropertyChangedEventManager.AddHandler(_centerPointViewModel, ValueListViewModel_PropertyChanged, "CheckLevel");

            // The handler only fires on a later change, so it is run once here to take the initial
            // check level.
            ValueListViewModel_PropertyChanged();
        }

        public override IWizardPage NextPage()
        {
            return new MeasureCaliStep(CalibratableDevice, Header, ToolInfo, RawUoutDac, false);
        }

        protected override object CreateContent()
        {
            return new CenterPointByVoltmeterView()
            {
                DataContext = this
            };
        }

        public IValueListViewModel CenterPointViewModel
        {
            get => _centerPointViewModel;
            set
            {
                _centerPointViewModel = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblVoltage")]
        [Description("lblVoltage")]
        [Group("CenterPointStep")]
        [Order(10), Unit("unit_volt", "false")]
        [RangeValidator(Min = "-10.05", Max = "-9.95")]
        public double RawUoutDac { get => _rawUoutDac; set { _rawUoutDac = value; RaisePropertyChanged(); } }

        [DisplayName("lblDistance")]
        [Description("lblDistance")]
        [Group("CenterPointStep")]
        [Order(20), Unit("unit_millimeter", "false")]
        public double MeasuredCenterPoint { get => ToolInfo.MeasuredCenterPoint; set { ToolInfo.MeasuredCenterPoint = value; RaisePropertyChanged(); } }

        [CrossCheckMethod]
        public CheckResult CheckMeasuredCenterPoint()
        {
            double min = 0;
            if (MeasuredCenterPoint <= min)
            {
                return new CheckResult()
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", "SpeedyConverterModule"), PropertyHelper.GetDisplayName(() => MeasuredCenterPoint, "SpeedyConverterModule"), min),
                    PropertyInfos = { PropertyHelper.GetProperty(() => MeasuredCenterPoint) }
                };
            }

            return null;
        }

        /// <summary>
        /// Both parameters default to null so the constructor can call this directly.
        /// </summary>
        private void ValueListViewModel_PropertyChanged(object sender = null, PropertyChangedEventArgs e = null)
        {
            NextIsActive = _centerPointViewModel.CheckLevel == CheckLevel.Ok;
        }
    }
}
