/*
 * Drives a calibration wizard page that lets the user enter a measured center-point distance while
 * the device's U-OUT DAC output is polled. A WinForms timer reads the device every 400 ms while
 * the page is shown. Each reading is rounded, range-checked, and combined with the value list view
 * model's check level to enable or disable Next. The entered distance is kept in the shared
 * ToolInfo object. The last reading is then passed to the measurement page.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterfaces.Device;
using CommonAdministrativeInterface.Reporting;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Forms;
using CommonUIInterface.Wizard;
using CommonServiceLocator;

namespace SpeedyConverterModule.CaliVeriWizard
{
    [I18N("SpeedyConverterModule")]
    public class CenterPointByMachineStudioStep : AbstractWizardPage
    {
		/// <summary>
		/// Shown until the first timer tick replaces it with a measured value.
		/// </summary>
		private double _rawUoutDac = 9.6;
		private CaliVeriTools _toolInfo;

        /// <summary>
        /// Timer to update current U-OUT DAC Voltage.
        /// </summary>
        Timer updateVoltageTimer;
        bool _rawUOutValidRange;
        private IValueListViewModel _centerPointViewModel;

        public ICalibratableDevice CalibratableDevice { get; }
        public CaliVeriHeaderInformation Header { get; set; }
        public CaliVeriTools ToolInfo
        {
            get => _toolInfo;
            set
            {
                _toolInfo = value;
                RaisePropertyChanged("ToolInfo");
            }
        }

        public CenterPointByMachineStudioStep(ICalibratableDevice calibratableDevice,
                                            CaliVeriHeaderInformation header,
                                            CaliVeriTools toolInfo)
            	: base("SpeedyConverterModule", "lblDetermineCenterPoint")
        {
            HasNext = true;
            NextIsActive = false;
            BackIsActive = true;
            CancelIsActive = true;

            this.Header = header;
            this.ToolInfo = toolInfo;
            CalibratableDevice = calibratableDevice;

            // The group filter becomes the pattern "^CenterPointStep$", which matches the Group
            // attribute on MeasuredCenterPoint; setting Model to this page gives the view model
            // the object whose properties it lists.
            _centerPointViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            _centerPointViewModel.Groupfilter = string.Format("^{0}$", "CenterPointStep");
            _centerPointViewModel.Model = this;

            updateVoltageTimer = new Timer();
            // At 400 ms the device is read about two and a half times per second.
            updateVoltageTimer.Interval = 400;
            updateVoltageTimer.Tick += UpdateVoltageTimer_Tick;
            // Measures only while the page is shown: the page is built before the preparation page
            // and is entered again when the user comes back to it.
            OnPageEnter += (s, e) => updateVoltageTimer.Start();
            OnPageLeave += (s, e) => updateVoltageTimer.Stop();
            OnPageBack += (s, e) => updateVoltageTimer.Stop();
        }

        public override void Canceled()
        {
            // The timer is disposed only on cancel; leaving or going back merely stops it.
            updateVoltageTimer.Dispose();
        }

        private void UpdateVoltageTimer_Tick(object sender, EventArgs e)
        {
            // Rounding happens before the range test, so a raw -10.054 becomes -10.05 and passes,
            // while -10.056 becomes -10.06 and fails.
            RawUoutDac = Math.Round(CalibratableDevice.MeasureValue(), 2);
            RawUOutValidRange = (RawUoutDac >= -10.05 && RawUoutDac <= -9.95);
            // Next is re-evaluated on every tick, so it is enabled only when the input check is Ok
            // and the last reading lies in -10.05 to -9.95.
            NextIsActive = CenterPointViewModel.CheckLevel == CheckLevel.Ok && RawUOutValidRange;
        }

        public bool RawUOutValidRange
        {
            get => _rawUOutValidRange;
            set
            {
                // Change notification is raised only when the flag actually flips.
                if (_rawUOutValidRange != value)
                {
                    _rawUOutValidRange = value;
                    RaisePropertyChanged("RawUOutValidRange");
                }
            }
        }

        public double RawUoutDac
        {
            get => _rawUoutDac;
            set
            {
                _rawUoutDac = value;
                // Notification is raised on every set, so the view refreshes on each tick even
                // when the reading is unchanged.
                RaisePropertyChanged("RawUoutDac");
            }
        }

        public override IWizardPage NextPage()
        {
            // The most recent rounded reading is handed to the measurement page.
            return new MeasureCaliStep(CalibratableDevice, Header, ToolInfo, RawUoutDac, true);
        }

        protected override object CreateContent()
        {
            return new CenterPointByMachineStudioView { DataContext = this };
        }

        [DisplayName("lblDistance")]
        [Description("lblDistance")]
        [Group("CenterPointStep")]
        [Order(10)]
        [Unit("unit_millimeter", "false")]
        public double MeasuredCenterPoint
        {
            get
            {
                return ToolInfo.MeasuredCenterPoint;
            }
            set
            {
                ToolInfo.MeasuredCenterPoint = value;
                RaisePropertyChanged("MeasuredCenterPoint");
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckMeasuredCenterPoint()
        {
            var minX = 0.0d;
            // Zero counts as invalid; for example 0.0 is rejected and 0.01 passes.
            if (MeasuredCenterPoint <= minX)
            {
                return new CheckResult { Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", "SpeedyConverterModule"),
                                                                 PropertyHelper.GetDisplayName<double>(() => MeasuredCenterPoint, "SpeedyConverterModule"),
                                                                 minX),
                                PropertyInfos = { PropertyHelper.GetProperty<double>(() => MeasuredCenterPoint) } };
            }

            // Null signals that the value passed the check.
            return null;
        }

        public IValueListViewModel CenterPointViewModel
        {
            get => _centerPointViewModel;
            set
            {
                // Replacing the view model does not copy the group filter or Model set in the
                // constructor.
                _centerPointViewModel = value;
                RaisePropertyChanged("CenterPointViewModel");
            }
        }
    }
}
