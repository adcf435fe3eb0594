/*
 * First page of the calibration/verification report wizard. It collects sensor, cable, tool and
 * tolerance data and writes each value straight into the shared Header and ToolInfo objects that
 * later pages receive. Two value-list view models render this page's attributed properties: one
 * for the FirstStep group and one for the collapsible FirstStepOptional group. Next is enabled
 * only while neither list reports an Error, and methods marked CrossCheckMethod add checks that
 * span properties.
 */
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.Wizard;
using CommonUIInterfaces.I18n;
using Prism.Mvvm;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace SpeedyConverterModule.CaliVeriWizard
{
    [I18N("SpeedyConverterModule")]
    public class StartCaliVeriStep : AbstractWizardPage
    {
        private IValueListViewModel _firstStepViewModel;
        private IValueListViewModel _firstStepOptionalViewModel;
        /// <summary>
        /// Backs whether the optional group is shown expanded; the constructor sets it from the
        /// linearity tolerance.
        /// </summary>
        private bool _isOptionalExpanded;

        public CaliVeriHeaderInformation Header { get; set; }
        public CaliVeriTools ToolInfo { get; set; }
        public ICalibratableDevice CalibratableDevice { get; }
        /// <summary>
        /// Module resource dictionary, loaded by the field initializer before the constructor body
        /// runs. It supplies the no-extension-cable label and the validation message texts.
        /// </summary>
        private readonly ResourceDictionary res = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("SpeedyConverterModule");

        public StartCaliVeriStep(
            ICalibratableDevice calibratableDevice,
            CaliVeriTools toolInfo,
            CaliVeriHeaderInformation header) : base("SpeedyConverterModule", "lblNewCaliVeriReport")
        {
            this.CalibratableDevice = calibratableDevice;
            this.ToolInfo = toolInfo;
            this.Header = header;
            // A strong subscription to the shared header, so Remarks changes made outside this
            // page reach the view.
            Header.PropertyChanged += Header_PropertyChanged;

            _firstStepViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            // The anchors make the filter match exactly FirstStep. Without them it would also
            // match FirstStepOptional, and the optional fields would appear in both lists.
            _firstStepViewModel.Groupfilter = "^FirstStep$";
            // Setting Model to this page lets the list read the attributed properties declared
            // below.
            _firstStepViewModel.Model = this;
            // PropertyChangedEventManager subscribes weakly, so the view model does not keep this
            // page alive through the handler. The handler fires only for CheckLevel changes.
            PropertyChangedEventManager.AddHandler(FirstStepViewModel, CheckLevelChanged, nameof(FirstStepViewModel.CheckLevel));

            _firstStepOptionalViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            _firstStepOptionalViewModel.Groupfilter = "^FirstStepOptional$";
            _firstStepOptionalViewModel.Model = this;
            PropertyChangedEventManager.AddHandler(FirstStepOptionalViewModel, CheckLevelChanged, nameof(FirstStepOptionalViewModel.CheckLevel));

            HasNext = true;
            // Back stays disabled on this page, unlike on the following steps.
            BackIsActive = false;
            CancelIsActive = true;

            // Sets the initial NextIsActive, because no CheckLevel change has fired yet; the
            // handler ignores its arguments.
            CheckLevelChanged(null, null);

            // A positive linearity tolerance of zero is below that field's 0.001 minimum, so the
            // optional group opens expanded while the tolerance is zero and collapsed otherwise.
            IsOptionalExpanded = ToolInfo.PositiveLinearityTolerance == 0;
        }

        /// <summary>
        /// Both lists must report a CheckLevel other than Error; an error in either one disables
        /// Next.
        /// </summary>
        private void CheckLevelChanged(object sender = null, PropertyChangedEventArgs e = null)
        {
            NextIsActive = FirstStepViewModel.CheckLevel != CheckLevel.Error
                           && FirstStepOptionalViewModel.CheckLevel != CheckLevel.Error;
        }

        /// <summary>
        /// Replacing this view model does not move the CheckLevel subscription, which stays on the
        /// instance created in the constructor.
        /// </summary>
        public IValueListViewModel FirstStepViewModel
        {
            get => _firstStepViewModel;
            set
            {
                _firstStepViewModel = value;
                RaisePropertyChanged(nameof(FirstStepViewModel));
            }
        }

        /// <summary>
        /// Feeds the collapsible optional section and is wired to CheckLevelChanged the same way as
        /// the first list.
        /// </summary>
        public IValueListViewModel FirstStepOptionalViewModel
        {
            get => _firstStepOptionalViewModel;
            set
            {
                _firstStepOptionalViewModel = value;
                RaisePropertyChanged(nameof(FirstStepOptionalViewModel));
            }
        }

        public override IWizardPage NextPage()
        {
            // Header, ToolInfo and the device go on as the same instances, so everything entered
            // here reaches the later steps.
            return new SelectCenterPointMethodStep(CalibratableDevice, Header, ToolInfo);
        }

        protected override object CreateContent()
        {
            return new StartCaliVeriView
            {
                DataContext = this
            };
        }

        /// <summary>
        /// True when the cable type differs from the localized no-extension-cable label. It
        /// controls the cable fields' visibility and whether CheckEmptyCableSerial applies.
        /// </summary>
        public bool CablePropsVisible => Header.CableType != res["lblNoExtensionCable"] as string;

        /// <summary>
        /// Each bindable property below reads and writes Header or ToolInfo directly, so input
        /// needs no copying. The attributes give the value list its label, group, order and limits.
        /// </summary>
        [DisplayName("lblSensor")]
        [Description("lblSensor")]
        [Group("FirstStep")]
        [Cardinality(40, "ascii")]
        [Order(10)]
        public string SensorName
        {
            get => Header.SensorName;
            set
            {
                Header.SensorName = value;
                RaisePropertyChanged(nameof(SensorName));
            }
        }

        [DisplayName("lblSensorSerial")]
        [Description("lblSensorSerial")]
        [Group("FirstStep")]
        [Cardinality(40, "ascii")]
        [Order(20)]
        public string SensorSerial
        {
            get => Header.SensorSerial;
            set
            {
                Header.SensorSerial = value;
                RaisePropertyChanged(nameof(SensorSerial));
            }
        }

        /// <summary>
        /// Read-only here (Active false); its value is what CablePropsVisible compares against the
        /// no-cable label.
        /// </summary>
        [DisplayName("lblCable")]
        [Description("lblCable")]
        [Group("FirstStep")]
        [Visible("!CablePropsVisible")]
        [Active("false")]
        [Order(30)]
        public string CableType
        {
            get => Header.CableType;
            set
            {
                Header.CableType = value;
                RaisePropertyChanged(nameof(CableType));
            }
        }

        [DisplayName("lblCableSerial")]
        [Description("lblCableSerial")]
        [Group("FirstStep")]
        [Cardinality(40, "ascii")]
        [Visible("!CablePropsVisible")]
        [Order(40)]
        public string CableSerial
        {
            get => Header.CableSerial;
            set
            {
                Header.CableSerial = value;
                RaisePropertyChanged(nameof(CableSerial));
            }
        }

        [DisplayName("lblInspectedBy")]
        [Description("lblInspectedBy")]
        [Group("FirstStep")]
        [Cardinality(40, "ascii")]
        [Order(50)]
        public string InspectedBy
        {
            get => Header.InscpectedBy;
            set
            {
                Header.InscpectedBy = value;
                RaisePropertyChanged(nameof(InspectedBy));
            }
        }

        [DisplayName("lblVerificationToolBrandAndModel")]
        [Description("lblVerificationToolBrandAndModel")]
        [Group("FirstStep")]
        [Cardinality(40, "ascii")]
        [Order(60)]
        public string VerificationToolBrandAndModel
        {
            get => ToolInfo.VerificationToolBrandAndModel;
            set
            {
                ToolInfo.VerificationToolBrandAndModel = value;
                RaisePropertyChanged(nameof(VerificationToolBrandAndModel));
            }
        }

        [DisplayName("lblVerificationToolSerial")]
        [Description("lblVerificationToolSerial")]
        [Group("FirstStep")]
        [Cardinality(40, "ascii")]
        [Order(70)]
        public string VerificationToolSerial
        {
            get => ToolInfo.VerificationToolSerial;
            set
            {
                ToolInfo.VerificationToolSerial = value;
                RaisePropertyChanged(nameof(VerificationToolSerial));
            }
        }

        [DisplayName("lblTargetShape")]
        [Description("lblTargetShape")]
        [Group("FirstStep")]
        [Cardinality(40, "ascii")]
        [Order(80)]
        public string TargetShape
        {
            get => ToolInfo.TargetShape;
            set
            {
                ToolInfo.TargetShape = value;
                RaisePropertyChanged(nameof(TargetShape));
            }
        }

        [DisplayName("lblRemarksForReport")]
        [Description("lblRemarksForReport")]
        [Group("FirstStep")]
        [Cardinality(150, "ascii")]
        [Order(90)]
        public string Remarks
        {
            get => Header.Remarks;
            set
            {
                Header.Remarks = value;
                RaisePropertyChanged(nameof(Remarks));
            }
        }

        /// <summary>
        /// Re-raises only Remarks, so among header changes made outside this page, only a Remarks
        /// change refreshes the view.
        /// </summary>
        private void Header_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Remarks))
            {
                RaisePropertyChanged(nameof(Remarks));
            }
        }

        /// <summary>
        /// A cross-check returns a CheckResult naming the failing property, or null when the data
        /// passes. A null or empty sensor serial always fails.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckEmptySensorSerial()
        {
            if (string.IsNullOrEmpty(SensorSerial))
            {
                // Uses the property's localized display name, so the message names the field as
                // the user sees it.
                string emptyPropertyName = PropertyHelper.GetDisplayName(() => SensorSerial, "SpeedyConverterModule");
                return new CheckResult
                {
                    Message = string.Format(res["msgPropX_CantBeEmpty"] as string, emptyPropertyName),
                    PropertyInfos = { PropertyHelper.GetProperty(() => SensorSerial) }
                };
            }
            return null;
        }

        [CrossCheckMethod]
        public CheckResult CheckEmptyCableSerial()
        {
            // The cable serial is required only while a cable is in use; with the
            // no-extension-cable label selected, an empty serial passes.
            if (CablePropsVisible && string.IsNullOrEmpty(CableSerial))
            {
                string emptyPropertyName = PropertyHelper.GetDisplayName(() => CableSerial, "SpeedyConverterModule");
                return new CheckResult
                {
                    Message = string.Format(res["msgPropX_CantBeEmpty"] as string, emptyPropertyName),
                    PropertyInfos = { PropertyHelper.GetProperty(() => CableSerial) }
                };
            }
            return null;
        }

        public bool IsOptionalExpanded
        {
            get
            {
                return _isOptionalExpanded;
            }
            set
            {
                _isOptionalExpanded = value;
                RaisePropertyChanged(nameof(IsOptionalExpanded));
            }
        }

        /// <summary>
        /// Range 0.001 to 50 mm; this value also scales the micrometer previews of both linearity
        /// tolerances.
        /// </summary>
        [DisplayName("lblMessbereich")]
        [Description("lblMessbereich")]
        [Group("FirstStepOptional")]
        [Order(10)]
        [RangeValidator(Min = "0.001", Max = "50")]
        [Unit("unit_millimeter", "false")]
        [DecimalPlaces("3")]
        public double MeasuringRange
        {
            get => Header.MeasuringRange;
            set
            {
                Header.MeasuringRange = value;
                RaisePropertyChanged(nameof(MeasuringRange));
            }
        }

        /// <summary>
        /// Range 0.001 to 5 mm, stored as a float on the header, unlike the double fields around
        /// it.
        /// </summary>
        [DisplayName("lblDesiredAirGap")]
        [Description("lblDesiredAirGap")]
        [Group("FirstStepOptional")]
        [Order(20)]
        [RangeValidator(Min = "0.001", Max = "5")]
        [Unit("unit_millimeter", "false")]
        [DecimalPlaces("3")]
        public float ExpectedInitialAirGap
        {
            get => Header.ExpectedInitialAirGap;
            set
            {
                Header.ExpectedInitialAirGap = value;
                RaisePropertyChanged(nameof(ExpectedInitialAirGap));
            }
        }

        /// <summary>
        /// Zero is allowed here, unlike the measuring range and air gap, whose minimum is 0.001.
        /// </summary>
        [DisplayName("lblReferenceSensitivity")]
        [Description("lblReferenceSensitivity")]
        [Group("FirstStepOptional")]
        [Order(30)]
        [RangeValidator(Min = "0", Max = "20")]
        [Unit("unit_millivolts_per_micrometer", "false")]
        [DecimalPlaces("2")]
        public double ReferenceSensitivity
        {
            get => Header.ReferenceSensitivity;
            set
            {
                Header.ReferenceSensitivity = value;
                RaisePropertyChanged(nameof(ReferenceSensitivity));
            }
        }

        [DisplayName("lblPositiveCenterPointTolerance")]
        [Description("lblPositiveCenterPointTolerance")]
        [Group("FirstStepOptional")]
        [Order(40)]
        [RangeValidator(Min = "0", Max = "5000")]
        [Unit("unit_millimeter", "false")]
        [DecimalPlaces("3")]
        public double PositiveCenterPointTolerance
        {
            get => ToolInfo.PositiveCenterPointTolerance;
            set
            {
                ToolInfo.PositiveCenterPointTolerance = value;
                RaisePropertyChanged(nameof(PositiveCenterPointTolerance));
            }
        }

        /// <summary>
        /// The -5000 to 0 range keeps this bound non-positive, mirroring the positive tolerance.
        /// </summary>
        [DisplayName("lblNegativeCenterPointTolerance")]
        [Description("lblNegativeCenterPointTolerance")]
        [Group("FirstStepOptional")]
        [Order(41)]
        [RangeValidator(Min = "-5000", Max = "0")]
        [Unit("unit_millimeter", "false")]
        [DecimalPlaces("3")]
        public double NegativeCenterPointTolerance
        {
            get => ToolInfo.NegativeCenterPointTolerance;
            set
            {
                ToolInfo.NegativeCenterPointTolerance = value;
                RaisePropertyChanged(nameof(NegativeCenterPointTolerance));
            }
        }

        /// <summary>
        /// The Description refers to PositiveLinearityToleranceMicro rather than a resource key, so
        /// the hint shows the tolerance in micrometers.
        /// </summary>
        [DisplayName("lblPositiveDslTolerance")]
        [Description("!PositiveLinearityToleranceMicro")]
        [Group("FirstStepOptional")]
        [Order(50)]
        [RangeValidator(Min = "0.001", Max = "100")]
        [Unit("unit_percent", "false")]
        [DecimalPlaces("3")]
        public double PositiveLinearityTolerance
        {
            get => ToolInfo.PositiveLinearityTolerance;
            set
            {
                ToolInfo.PositiveLinearityTolerance = value;
                RaisePropertyChanged(nameof(PositiveLinearityTolerance));
            }
        }

        /// <summary>
        /// Percent of the range in mm times 10 gives micrometers: 0.5 % of a 2 mm range is 0.5 × 2
        /// × 10 = 10 μm.
        /// </summary>
        public string PositiveLinearityToleranceMicro
            => $"{ToolInfo.PositiveLinearityTolerance * Header.MeasuringRange * 10} μm";

        /// <summary>
        /// The -100 to -0.001 range keeps the negative tolerance strictly below zero.
        /// </summary>
        [DisplayName("lblNegativeDslTolerance")]
        [Description("!NegativeLinearityToleranceMicro")]
        [Group("FirstStepOptional")]
        [Order(51)]
        [RangeValidator(Min = "-100", Max = "-0.001")]
        [Unit("unit_percent", "false")]
        [DecimalPlaces("3")]
        public double NegativeLinearityTolerance
        {
            get => ToolInfo.NegativeLinearityTolerance;
            set
            {
                ToolInfo.NegativeLinearityTolerance = value;
                RaisePropertyChanged(nameof(NegativeLinearityTolerance));
            }
        }

        /// <summary>
        /// Same conversion as the positive tolerance, so the result is negative: -0.5 % of 2 mm
        /// gives -10 μm.
        /// </summary>
        public string NegativeLinearityToleranceMicro
            => $"{ToolInfo. NegativeLinearityTolerance * Header.MeasuringRange * 10} μm";

        [DisplayName("lblIsfValidation")]
        [Description("lblIsfValidation")]
        [Group("FirstStepOptional")]
        [Order(70)]
        [DecimalPlaces("3")]
        public ISFValidationEnum IsfValidationMode
        {
            // Stored on the header as a byte and cast back to the enum when read.
            get => (ISFValidationEnum)Header.IsfValidationMode;
            set
            {
                Header.IsfValidationMode = (byte)value;
                RaisePropertyChanged(nameof(IsfValidationMode));
            }
        }

        /// <summary>
        /// Feeds IsfTolerance's Active attribute, so the tolerance can be edited only while ISF
        /// validation is not Off.
        /// </summary>
        public bool IsfToleranceActive => IsfValidationMode != ISFValidationEnum.Off; 

        [DisplayName("lblIsfTolerance")]
        [Description("lblIsfTolerance")]
        [Group("FirstStepOptional")]
        [Order(80)]
        [DecimalPlaces("3")]
        [Active("!IsfToleranceActive")]
        [Unit("unit_percent", "false")]
        [RangeValidator(Min = "0", Max = "100")]
        public double IsfTolerance
        {
            get => ToolInfo.IsfTolerance;
            set
            {
                ToolInfo.IsfTolerance = value;
                RaisePropertyChanged(nameof(IsfTolerance));
            }
        }
    }
}
