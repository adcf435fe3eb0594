/*
 * Configures a combined cylinder-pressure measurement that draws on two sensor inputs and writes
 * it into an AtgContainer. The view model holds the compressor geometry and speed, one selected
 * evaluation out of thirteen, a key source and a measuring range; property setters keep the
 * allowed range maximum, the shown unit and the active scalar source in step. WriteToContainer
 * fills the acquisition, status and data-log blocks and then calls WriteMetadataToContainer to
 * describe widgets, notifications and data paths in the status metadata document.
 * ReadFromContainer restores the same values through the property setters. The constructor must
 * receive both feeders before Init runs, because setting the first evaluation already reads feeder
 * ranges and bypass flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.Dual.CylinderPressure;
using GenericUIModule.WidgetDescription;
using log4net;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;
using WendyProfileModule.Common;
using StatusHelper = DixonProfileModule.Common.StatusHelper;
// ReSharper disable StringLiteralTypo


namespace DixonProfileModule.ProfileDixon.CylinderPressureCombined
{
    /// <summary>
    /// The string given to the attribute is the same module key that every localized lookup in this
    /// class passes, so labels and property names resolve in one text domain.
    /// </summary>
    [I18NAttribute("TorvoZo")]
    public class CylinderPressureMeasurementViewModel : BindableBase, IScalarMeasurement, IMeasurement, INotifyPropertyChanged, IProfilePart, IResetCustomSetting
    {
        /// <summary>
        /// The two sensor inputs. Their valid DC range and Volt2SIFactor set the pressure range
        /// maximum, their bypass flags extend the status masks, and Input1 decides which of them
        /// feeds acquisition chamber 1.
        /// </summary>
        protected ISensorInputExt _feeder1;
        protected ISensorInputExt _feeder2;

        /// <summary>
        /// Status bit addresses for the combined measurement, filled in by InitMeasurementSources
        /// and exposed read-only through the Measurement*Source properties.
        /// </summary>
        protected BlockAddress _measurementNotOkSource;
        protected BlockAddress _measurementDelayedNotOkSource;
        protected BlockAddress _measurementOkSource;
        protected BlockAddress _measurementDelayedOkSource;
        protected BlockDataSource _measurementNotOkBlockDataSource;
        /// <summary>
        /// Both channel-OK holders start with the same card warning address; their OK, delayed OK,
        /// not OK and delayed not OK addresses are set later in InitMeasurementSources.
        /// </summary>
        protected ChannelOk _channel1Ok = new ChannelOk { GlobalCardWarning = new BlockAddress(4, 1, 32) };
        protected ChannelOk _channel2Ok = new ChannelOk { GlobalCardWarning = new BlockAddress(4, 1, 32) };
        protected string _displayName;
        protected IEnumerable<ProfileConfigGroup> _configGroups;
        private Ii18nManager _i18nMgr;
        
        /// <summary>
        /// Block addresses are assigned in InitBlockAddress. Init runs that first, because the key
        /// sources, the not-OK data source and every container read or write use these fields.
        /// </summary>
        private BlockAddress _ba_statusManager;
        protected BlockAddress _ba_SystemState;
        private BlockAddress _ba_DataLogReq1;
        private BlockAddress _ba_DataLogReq2;
        private BlockAddress _ba_BasisInfo;
        private BlockAddress _ba_NoTach;
        protected BlockAddress _ba_Tach1;
        protected BlockAddress _ba_Tach2;
        protected BlockAddress _ba_Measure;
        protected BlockAddress _ba_CylinderPressureStatus;

        /// <summary>
        /// Tracks the simulation-mode items created in InitScalarSources; UpdateScalarSource marks
        /// which of them is selected and WriteToContainer binds only the selected ones to the
        /// measurement block.
        /// </summary>
        public SimulationModeManager SimManager => simManager;
        private SimulationModeManager simManager = new SimulationModeManager(true);

        /// <summary>
        /// The chosen evaluation. Its Unit_id drives MeasuringRangeUnit and MeasuringRangeMax, and
        /// its identity picks the single active scalar source.
        /// </summary>
        private Evaluation _selectedEvaluation;
        /// <summary>
        /// Computed by UpdateRangeMaxAndUnit and used as the upper bound of the MeasuringRange
        /// validator.
        /// </summary>
        private double _measuringRangeMax;
        private string _measuringRangeUnit;

        /// <summary>
        /// Holds the two key sources built in InitKeySources; the selected one goes to the
        /// measurement block as the tacho selection.
        /// </summary>
        private List<KeySource> _keySources;
        private KeySource _selectedKeySource;
        private string _pointId = "";
        private string _measurementDisplayName;

        /// <summary>
        /// Input1 names the chamber fed by the first sensor; _input2 only holds the localized
        /// display name of the other chamber, kept in step by UpdateInput2.
        /// </summary>
        private ChamberEnum _input1 = ChamberEnum.Chamber1;
        private string _input2 = "";

        /// <summary>
        /// Defaults for the geometry and operating point. They pass all three geometry cross
        /// checks: rod length 770 exceeds stroke 290, and both rod diameters of 95 stay below the
        /// piston diameter of 300.
        /// </summary>
        private double _measuringRange = 600;
        private double _pistonAngle = 45;
        private double _nominalSpeed = 270;
        private double _strokeLength = 290;
        private double _connectionRodLength = 770;
        private double _pistonWeight = 145;
        private double _crossheadWeight = 195;
        private double _pistonDiameter = 300;
        private double _pistonRodDiameter = 95;
        private double _tailRodDiameter = 95;
        private double _ambientPressure = 101.325;
        private RodLoadEnum _rodLoad = RodLoadEnum.AtCrossHeadPin;

        /// <summary>
        /// One scalar source per evaluation, created in InitScalarSources with Ids 36 to 48 that
        /// match the evaluation ids. _scalarSources holds only the one matching the current
        /// evaluation.
        /// </summary>
        private NumericScalarSource _scalarDischargePressure1;
        private NumericScalarSource _scalarSuctionPressure1;
        private NumericScalarSource _scalarMaximumPressure1;
        private NumericScalarSource _scalarMinimumPressure1;
        private NumericScalarSource _scalarCompressionRatio1;
        private NumericScalarSource _scalarDischargePressure2;
        private NumericScalarSource _scalarSuctionPressure2;
        private NumericScalarSource _scalarMaximumPressure2;
        private NumericScalarSource _scalarMinimumPressure2;
        private NumericScalarSource _scalarCompressionRatio2;
        private NumericScalarSource _scalarPeakRodCompression;
        private NumericScalarSource _scalarPeakRodTension;
        private NumericScalarSource _scalarDegreeOfRodReversal;
        protected IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();

        /// <summary>
        /// Watches the listed configuration properties and reports through HasChanges whether they
        /// differ from the values captured by the last SetOriginals call.
        /// </summary>
        private ChangeDetector<CylinderPressureMeasurementViewModel> _changeDetector;
        private bool _hasChanges;

        /// <summary>
        /// The thirteen evaluations are compared by reference in UpdateScalarSource and
        /// WriteMetadataToContainer, so SelectedEvaluation must be one of these exact instances for
        /// any mapping to apply.
        /// </summary>
        protected Evaluation _dischargePressureChamber1;
        protected Evaluation _suctionPressureChamber1;
        protected Evaluation _maximumPressureChamber1;
        protected Evaluation _minimumPressureChamber1;
        protected Evaluation _compressionRatioChamber1;
        protected Evaluation _dischargePressureChamber2;
        protected Evaluation _suctionPressureChamber2;
        protected Evaluation _maximumPressureChamber2;
        protected Evaluation _minimumPressureChamber2;
        protected Evaluation _compressionRatioChamber2;
        protected Evaluation _peakRodCompression;
        protected Evaluation _peakRodTension;
        protected Evaluation _degreeOfRodReversal;
        /// <summary>
        /// Starts empty and is replaced with the full list in InitEvaluations.
        /// </summary>
        private IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();
        private AbstractConfigProfile _profile;

        /// <summary>
        /// Order matters: both feeders must be set before Init, since setting the first evaluation
        /// calls UpdateRangeMaxAndUnit, which reads feeder ranges, and the status masks read each
        /// feeder's bypass flag.
        /// </summary>
        public CylinderPressureMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2)
        {
            // Needs only Input1 and localization, so it can run before the feeders are stored;
            // with the default Chamber1 it sets Input2 to the localized Chamber2 name.
            UpdateInput2();
            _feeder1 = feeder1;
            _feeder2 = feeder2;

            // The weak event manager with an empty property name forwards every property change of
            // the feeder, without the feeder holding a strong reference to this view model.
            PropertyChangedEventManager.AddHandler(_feeder1, Feeder_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_feeder2, Feeder_PropertyChanged, "");
            Init();
            // Runs after Init, so the change detector takes the defaults and the first evaluation
            // as its originals.
            InitChangeDetector();
        }
        
        /// <summary>
        /// Recomputes the range maximum and unit whenever a feeder's valid DC range or selected
        /// sensor changes, since both enter the pressure and force limits.
        /// </summary>
        private void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var senderField = sender as ISensorInputExt;

            switch (e.PropertyName)
            {
                // nameof only yields the member name as a string; senderField is never
                // dereferenced, so a sender of another type still matches by name.
                case nameof(senderField.ValidDCRangeMin):
                case nameof(senderField.ValidDCRangeMax):
                case nameof(SensorInputViewModel.SelectedSensor):
                    UpdateRangeMaxAndUnit();
                    break;
            }
        }

        /// <summary>
        /// Name and MeasurementKey return the same key; MeasurementKey is also the key for
        /// localized titles and for the simulation-mode metadata.
        /// </summary>
        public string Name => @"lblCylinderPressureCombined";

        public string MeasurementKey => @"lblCylinderPressureCombined";

        /// <summary>
        /// Fills the object in dependency order: addresses, then status sources that read them,
        /// then scalar sources, then evaluations whose first selection needs the scalar sources,
        /// then key sources that use the tacho addresses.
        /// </summary>
        protected void Init()
        {
            _i18nMgr = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // Both display names are filled in and refreshed by the i18n manager from
            // MeasurementKey; MeasurementDisplayName is also passed to SetChannelInfo for both
            // channels.
            _i18nMgr.RegisterPropertyUpdate<CylinderPressureMeasurementViewModel>(this, "TorvoZo", MeasurementKey, x => x.DisplayName);
            _i18nMgr.RegisterPropertyUpdate<CylinderPressureMeasurementViewModel>(this, "TorvoZo", MeasurementKey, x => x.MeasurementDisplayName); // Title of SingleWidget/ Trend

            InitBlockAddress();
            InitMeasurementSources();
            // Must run before InitEvaluations: selecting the first evaluation calls
            // UpdateScalarSource, which only finds a source once these fields exist.
            InitScalarSources();
            InitEvaluations();
            InitKeySources();
        }

        /// <summary>
        /// Status addresses for the measurement as a whole; no additional OK source is provided.
        /// </summary>
        public BlockDataSource MeasurementNotOkBlockDataSource => _measurementNotOkBlockDataSource;
        public BlockAddress MeasurementNotOkSource => _measurementNotOkSource;
        public BlockAddress MeasurementDelayedNotOkSource => _measurementDelayedNotOkSource;
        public BlockAddress MeasurementOkSource => _measurementOkSource;
        public BlockAddress MeasurementDelayedOkSource => _measurementDelayedOkSource;
        public BlockAddress AdditionalMeasurementOkSource => null;

        public IChannelOk Channel1Ok => _channel1Ok;
        public IChannelOk Channel2Ok => _channel2Ok;

        public string DisplayName
        {
            get => _displayName;
            set
            {
                _displayName = value;
                RaisePropertyChanged();
            }
        }

        public string MetaDataGuiPath => "GUI.Channels.Combined";
        public string MetaDataDataPath => "Data.ChannelCombined";

        /// <summary>
        /// Built on first access and cached, so CreateConfigGroups runs at most once per instance.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups => _configGroups ?? (_configGroups = CreateConfigGroups());

        /// <summary>
        /// A single measuring group whose patterns match the group named exactly Measurement and
        /// its _O variant; every property tagged with Group("Measurement") belongs to it. Derived
        /// classes can return other groups.
        /// </summary>
        protected virtual IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            return new List<ProfileConfigGroup>
            {
                new WendyDavConfigGroup(this,
                    "^Measurement$",
                    "^Measurement_O$",
                    "TorvoZo",
                    "lblMeasurement",
                    OverviewColumn.Processing,
                    this.MeasureChannel,
                    GroupType.Measuring)
            };
        }

        public ChannelEnum MeasureChannel => ChannelEnum.ChannelComb;

        /// <summary>
        /// Fixed addresses of the blocks this measurement reads and writes. _ba_Tach1 and _ba_Tach2
        /// double as the values of the two key sources.
        /// </summary>
        protected void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress(10, 1);
            _ba_NoTach = new BlockAddress(0, 0);
            _ba_Tach1 = new BlockAddress(16, 1);
            _ba_Tach2 = new BlockAddress(16, 2);
            _ba_statusManager = new BlockAddress(4, 1);
            _ba_SystemState = new BlockAddress(25, 1);
            _ba_DataLogReq1 = new BlockAddress(70, 1);
            _ba_DataLogReq2 = new BlockAddress(70, 2);
            _ba_Measure = new BlockAddress(3, 1);
            _ba_CylinderPressureStatus = new BlockAddress(24, 1);
        }
        #region Properties of the CylinderPressureMeasurement

        /// <summary>
        /// Stored in BasisInfo under PointIdCombined and shown in the combined channel's metadata;
        /// limited to 64 ASCII characters by the attribute.
        /// </summary>
        [Important(true)]
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Cardinality(64, "ascii")]
        [Group("Measurement")]
        [Order(11)]
        public string PointId
        {
            get => _pointId;
            set
            {
                _pointId = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Hidden text form of the selected evaluation; yields an empty string while nothing is
        /// selected.
        /// </summary>
        [Important(true)]
        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(21)]
        [Visible("false")]
        public string Evaluation => _selectedEvaluation == null ? "" : _selectedEvaluation.DisplayName;

        /// <summary>
        /// The setter updates the range unit and maximum before switching the scalar source, then
        /// notifies; an evaluation outside the known thirteen leaves ScalarSources unchanged.
        /// </summary>
        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(20)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public Evaluation SelectedEvaluation
        {
            get => _selectedEvaluation;
            set
            {
                _selectedEvaluation = value;
                UpdateRangeMaxAndUnit();
                UpdateScalarSource();
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Only an actual change updates Input2 and raises a notification, so writing the same
        /// chamber again is silent.
        /// </summary>
        [DisplayName("lblInput1")]
        [Description("lblInput1")]
        [Group("Measurement")]
        [Order(30)]
        public ChamberEnum Input1
        {
            get => _input1;
            set
            {
                if (_input1 != value)
                {
                    _input1 = value;
                    UpdateInput2();
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Shows the chamber not chosen as Input1. Any value other than Chamber1 or Chamber2 falls
        /// back to the Chamber2 name, as Chamber1 does.
        /// </summary>
        private void UpdateInput2()
        {
            switch (Input1)
            {
                case ChamberEnum.Chamber1:
                    Input2 = PropertyHelper.GetLocalizedString(PropertyHelper.GetEnumItemDisplayName(ChamberEnum.Chamber2), "TorvoZo");
                    break;
                case ChamberEnum.Chamber2:
                    Input2 = PropertyHelper.GetLocalizedString(PropertyHelper.GetEnumItemDisplayName(ChamberEnum.Chamber1), "TorvoZo");
                    break;
                default:
                    Input2 = PropertyHelper.GetLocalizedString(PropertyHelper.GetEnumItemDisplayName(ChamberEnum.Chamber2), "TorvoZo");
                    break;
            }
        }

        /// <summary>
        /// Read-only in the UI; only UpdateInput2 sets it. WriteMetadataToContainer derives the
        /// enum value of the second chamber separately.
        /// </summary>
        [DisplayName("lblInput2")]
        [Description("lblInput2")]
        [Group("Measurement")]
        [Order(40)]
        [ReadOnly(true)]
        public string Input2
        {
            get => _input2;
            set
            {
                _input2 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// looks which feeder value has the bigger properties for RangeValidator and Unit, take them for Pressure
        /// If ForceMeasuring then calculate the biggest force with the bigger Pressure and take this for the RangeMax
        /// </summary>
        private void UpdateRangeMaxAndUnit()
        {
            // Without a selected evaluation the unit becomes unit_none, which lands in the default
            // case with a maximum of 100.
            MeasuringRangeUnit = SelectedEvaluation?.Unit_id ?? "unit_none";

            // Pressure span each feeder can deliver, for example a valid range of 1 V to 5 V with
            // a factor of 250 gives 4 × 250 = 1000. Math.Abs keeps a reversed range positive.
            double feederPressureMax1 = Math.Abs(_feeder1.ValidDCRangeMax - _feeder1.ValidDCRangeMin) * _feeder1.Volt2SIFactor;
            double feederPressureMax2 = Math.Abs(_feeder2.ValidDCRangeMax - _feeder2.ValidDCRangeMin) * _feeder2.Volt2SIFactor;
            switch (MeasuringRangeUnit)
            {
                case "unit_kPa":
                    {
                        // For pressure evaluations the larger of the two feeder spans is the
                        // limit, since either chamber may hold the selected value.
                        MeasuringRangeMax = Math.Max(feederPressureMax1, feederPressureMax2);
                        break;
                    }

                case "unit_kilonewton":
                    {
                        // Gas force in kN from kPa times piston area in m², the diameter being
                        // converted from mm. With 1000 kPa and a 300 mm piston: 1000 × 0.0707 =
                        // 70.69 kN.
                        double force1 = (Math.Max(feederPressureMax1, feederPressureMax2) * CircleArea(PistonDiameter / 1000));
                        // Angular speed in rad/s from rpm; the default 270 rpm gives 2π × 4.5 =
                        // 28.27 rad/s.
                        double fourierFrequency = 2 * Math.PI * NominalSpeed / 60;
                        // Crank radius is half the stroke, converted to metres: 290 mm gives 0.145
                        // m; the rod length of 770 mm becomes 0.77 m.
                        double crankLength = (StrokeLength / 2) / 1000;
                        double connectionLength = ConnectionRodLength / 1000;
                        // Magnitude of ω²r + ω²r²/l. With the defaults: 799.44 × 0.145 = 115.92
                        // plus 799.44 × 0.021025 / 0.77 = 21.83, so 137.75 m/s².
                        double accel = Math.Abs(-(fourierFrequency * fourierFrequency * crankLength * crankLength / connectionLength) -
                                                (fourierFrequency * fourierFrequency * crankLength));

                        double weight = 0;
                        // Inertia force in N as moving mass times acceleration. At the crosshead
                        // pin both masses count, (195 + 145) × 137.75 = 46 835 N; at the piston
                        // rod only the piston mass does.
                        switch (RodLoad)
                        {
                            case RodLoadEnum.AtCrossHeadPin:
                                weight = (CrossheadWeight + PistonWeight) * accel;
                                break;
                            case RodLoadEnum.AtPistonRod:
                                weight = (PistonWeight) * accel;
                                break;
                        }
                        // Converts the inertia force to kN and adds it to the gas force; with the
                        // numbers above 70.69 + 46.84 gives a maximum of about 117.5 kN.
                        double force2 = (weight / 1000);
                        double forceMax = force1 + force2;
                        MeasuringRangeMax = forceMax;
                        break;
                    }
                // Angle evaluations are capped at 180 degrees.
                case "unit_grad":
                    {
                        MeasuringRangeMax = 180;
                        break;
                    }
                // Unitless evaluations such as the compression ratio, and any unit not listed, get
                // a fixed maximum of 100.
                case "unit_none":
                default:
                    {
                        MeasuringRangeMax = 100;
                        break;
                    }
            }
        }

        /// <summary>
        /// Set only by UpdateRangeMaxAndUnit; the MeasuringRange validator names this property as
        /// its upper bound.
        /// </summary>
        public double MeasuringRangeMax
        {
            get => _measuringRangeMax;
            private set
            {
                _measuringRangeMax = value;
                RaisePropertyChanged();
            }
        }

        public string MeasuringRangeUnit
        {
            get => _measuringRangeUnit;
            private set
            {
                _measuringRangeUnit = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// One range value shared by all thirteen scalar sources regardless of their unit, so it is
        /// checked against the current evaluation's maximum only.
        /// </summary>
        [DisplayName("lblMeasuringRange")]
        [Description("lblMeasuringRange")]
        [Group("Measurement")]
        [Order(50)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "0", Max = "!MeasuringRangeMax")]
        public double MeasuringRange
        {
            get => _measuringRange;
            set
            {
                _measuringRange = value;
                RaisePropertyChanged();
                // Pushes the new value into every scalar source's RangeMax; the scalar sources
                // must exist before this setter is used.
                UpdateMeasuringRange();
            }
        }

        /// <summary>
        /// Passed unchanged to the measurement block as Pistonangle; it does not enter the range
        /// calculation.
        /// </summary>
        [DisplayName("lblPistonAngle")]
        [Description("ttPistonAngle")]
        [Group("Measurement")]
        [Order(60)]
        [Unit("unit_grad", "false")]
        [DecimalPlaces("1")]
        [RangeValidator(Min = "0", Max = "360")]
        public double PistonAngle
        {
            get => _pistonAngle;
            set
            {
                _pistonAngle = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Exactly two key sources, one per tacho address, and the first becomes the default
        /// selection.
        /// </summary>
        protected void InitKeySources()
        {
            _keySources = new List<KeySource>
            {
                new KeySource("lblKey1", _ba_Tach1),
                new KeySource("lblKey2", _ba_Tach2),
            };
            SelectedKeySource = KeySources.FirstOrDefault();
        }

        public IEnumerable<KeySource> KeySources => _keySources;

        /// <summary>
        /// Its Value is written as the tacho selection of the measurement block and its Index is
        /// persisted, so ReadFromContainer can find it again by that Index.
        /// </summary>
        [DisplayName("lblTacho")]
        [Description("ttTacho")]
        [Group("Measurement")]
        [Order(70)]
        [Selection("KeySources", "DisplayName")]
        public KeySource SelectedKeySource
        {
            get => _selectedKeySource;
            set
            {
                _selectedKeySource = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Besides the force limit it sets the decimation rate, the filter cutoff and the upper
        /// cutoff for degrees of rod reversal in WriteToContainer.
        /// </summary>
        [Important(true)]
        [DisplayName("lblNominalSpeed")]
        [Description("ttNominalSpeed")]
        [Group("Measurement")]
        [Order(80)]
        [RangeValidator(Min = "1", Max = "3000")]
        [Unit("unit_rotations_per_minute", "false")]
        [DecimalPlaces("0")]
        public double NominalSpeed
        {
            get => _nominalSpeed;
            set
            {
                _nominalSpeed = value;
                RaisePropertyChanged();
                UpdateRangeMaxAndUnit();
            }
        }

        /// <summary>
        /// Half of this is the crank length, both in the force limit and in the measurement block.
        /// </summary>
        [DisplayName("lblStrokeLength")]
        [Description("ttStrokeLength")]
        [Group("Measurement")]
        [Order(90)]
        [Unit("unit_millimeter", "false")]
        [RangeValidator(Min = "1", Max = "1000")]
        public double StrokeLength
        {
            get => _strokeLength;
            set
            {
                _strokeLength = value;
                RaisePropertyChanged();
                UpdateRangeMaxAndUnit();
            }
        }

        /// <summary>
        /// Must stay greater than StrokeLength, as enforced by
        /// CrossConnectionRodLengthGreaterThanStrokeLength.
        /// </summary>
        [DisplayName("lblConnectionRodLength")]
        [Description("ttConnectionRodLength")]
        [Group("Measurement")]
        [Order(100)]
        [Unit("unit_millimeter", "false")]
        [RangeValidator(Min = "1", Max = "3500")]
        public double ConnectionRodLength
        {
            get => _connectionRodLength;
            set
            {
                _connectionRodLength = value;
                RaisePropertyChanged();
                UpdateRangeMaxAndUnit();
            }
        }

        /// <summary>
        /// Counts in the inertia force for both rod-load positions.
        /// </summary>
        [DisplayName("lblPistonWeight")]
        [Description("ttPistonWeight")]
        [Group("Measurement")]
        [Order(110)]
        [Unit("unit_kilogramm", "false")]
        [RangeValidator(Min = "0.1", Max = "2000")]
        public double PistonWeight
        {
            get => _pistonWeight;
            set
            {
                _pistonWeight = value;
                RaisePropertyChanged();
                UpdateRangeMaxAndUnit();
            }
        }

        /// <summary>
        /// Counts in the inertia force and in the written weight only when the rod load is taken at
        /// the crosshead pin.
        /// </summary>
        [DisplayName("lblCrossheadWeight")]
        [Description("ttCrossheadWeight")]
        [Group("Measurement")]
        [Order(120)]
        [Unit("unit_kilogramm", "false")]
        [RangeValidator(Min = "0.1", Max = "2000")]
        public double CrossheadWeight
        {
            get => _crossheadWeight;
            set
            {
                _crossheadWeight = value;
                RaisePropertyChanged();
                UpdateRangeMaxAndUnit();
            }
        }

        /// <summary>
        /// Upper bound for both rod diameters through the cross checks; its circle area is written
        /// as the piston area.
        /// </summary>
        [DisplayName("lblPistonDiameter")]
        [Description("lblPistonDiameter")]
        [Group("Measurement")]
        [Order(130)]
        [Unit("unit_millimeter", "false")]
        [RangeValidator(Min = "0", Max = "1200")]
        public double PistonDiameter
        {
            get => _pistonDiameter;
            set
            {
                _pistonDiameter = value;
                RaisePropertyChanged();
                UpdateRangeMaxAndUnit();
            }
        }

        /// <summary>
        /// Its circle area goes to the measurement block as the crank-side rod area.
        /// </summary>
        [DisplayName("lblPistonRodDiameter")]
        [Description("lblPistonRodDiameter")]
        [Group("Measurement")]
        [Order(140)]
        [Unit("unit_millimeter", "false")]
        [RangeValidator(Min = "0", Max = "200")]
        public double PistonRodDiameter
        {
            get => _pistonRodDiameter;
            set
            {
                _pistonRodDiameter = value;
                RaisePropertyChanged();
                UpdateRangeMaxAndUnit();
            }
        }

        /// <summary>
        /// Its circle area goes to the measurement block as the head-side rod area.
        /// </summary>
        [DisplayName("lblTailRodDiameter")]
        [Description("lblTailRodDiameter")]
        [Group("Measurement")]
        [Order(150)]
        [Unit("unit_millimeter", "false")]
        [RangeValidator(Min = "0", Max = "200")]
        public double TailRodDiameter
        {
            get => _tailRodDiameter;
            set
            {
                _tailRodDiameter = value;
                RaisePropertyChanged();
                UpdateRangeMaxAndUnit();
            }
        }

        /// <summary>
        /// Allowed between 70 and 120 kPa; written unchanged to the measurement block.
        /// </summary>
        [DisplayName("lblAmbientPressure")]
        [Description("ttAmbientPressure")]
        [Group("Measurement")]
        [Order(160)]
        [Unit("unit_kPa", "false")]
        [RangeValidator(Min = "70", Max = "120")]
        [DecimalPlaces("3")]
        public double AmbientPressure
        {
            get => _ambientPressure;
            set
            {
                _ambientPressure = value;
                RaisePropertyChanged();
                UpdateRangeMaxAndUnit();
            }
        }

        /// <summary>
        /// Selects which masses make up the moving weight, both in the force limit and in the block
        /// written by WriteToContainer.
        /// </summary>
        [DisplayName("lblRodLoad")]
        [Description("ttRodLoad")]
        [Group("Measurement")]
        [Order(170)]
        public RodLoadEnum RodLoad
        {
            get => _rodLoad;
            set
            {
                _rodLoad = value;
                RaisePropertyChanged();
                UpdateRangeMaxAndUnit();
            }
        }

        /// <summary>
        /// Returns null when the rule holds; otherwise a result naming both properties with a
        /// localized message whose first argument is the one that must be greater.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CrossConnectionRodLengthGreaterThanStrokeLength()
        {
            CheckResult result = null;
            // Equal lengths also fail, so 290 against 290 is rejected while the defaults 770 and
            // 290 pass.
            if (ConnectionRodLength <= StrokeLength)
            {
                var descriptionDomain = "TorvoZo";
                var nameConnectionRodLength = PropertyHelper.GetDisplayName(propertyExpression: () => ConnectionRodLength, moduleKey: descriptionDomain);
                var nameStrokeLength = PropertyHelper.GetDisplayName(propertyExpression: () => StrokeLength, moduleKey: descriptionDomain);
                result = new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", descriptionDomain), nameConnectionRodLength, nameStrokeLength),
                };
                result.PropertyInfos.Add(PropertyHelper.GetProperty(selector: () => ConnectionRodLength));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(selector: () => StrokeLength));

                return result;
            }

            return result;
        }

        /// <summary>
        /// Rejects a piston rod as wide as or wider than the piston; the defaults 95 and 300 pass.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CrossCheckPistonRodDiameter()
        {
            CheckResult result = null;
            if (PistonRodDiameter >= PistonDiameter)
            {
                var descriptionDomain = "TorvoZo";
                var namePistonDiameter = PropertyHelper.GetDisplayName(propertyExpression: () => PistonDiameter, moduleKey: descriptionDomain);
                var namePistonRodDiameter = PropertyHelper.GetDisplayName(propertyExpression: () => PistonRodDiameter, moduleKey: descriptionDomain);
                result = new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", descriptionDomain), namePistonDiameter, namePistonRodDiameter),
                };
                result.PropertyInfos.Add(PropertyHelper.GetProperty(selector: () => PistonDiameter));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(selector: () => PistonRodDiameter));

                return result;
            }

            return result;
        }

        /// <summary>
        /// Same rule for the tail rod against the piston diameter.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CrossCheckTailRodDiameter()
        {
            CheckResult result = null;
            if (TailRodDiameter >= PistonDiameter)
            {
                var descriptionDomain = "TorvoZo";
                var namePistonDiameter = PropertyHelper.GetDisplayName(propertyExpression: () => PistonDiameter, moduleKey: descriptionDomain);
                var nameTailRodDiameter = PropertyHelper.GetDisplayName(propertyExpression: () => TailRodDiameter, moduleKey: descriptionDomain);
                result = new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", descriptionDomain), namePistonDiameter, nameTailRodDiameter),
                };
                result.PropertyInfos.Add(PropertyHelper.GetProperty(selector: () => PistonDiameter));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(selector: () => TailRodDiameter));

                return result;
            }

            return result;
        }

        /// <summary>
        /// Reports an error when the chosen key source relies on a digital input that the combined
        /// profile does not mark as used. It assumes a key source is selected.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CrossCheckKeySetting()
        {
            CheckResult result = null;
            bool usePin1 = true;
            bool usePin2 = true;
            // Without a combined profile both pins count as used, so the check passes.
            var D2D = Profile as CylinderPressureCombinedProfile;
            if (D2D != null)
            {
                usePin1 = D2D.DigitalInPins.Key1Fct.UseDin1;
                usePin2 = D2D.DigitalInPins.Key2Fct.UseDin2;
            }
            // Key source values are compared with the tacho address fields; after InitKeySources
            // they are the same instances.
            if (SelectedKeySource.Value == _ba_Tach1
                && !usePin1)
            {
                result = new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", "TorvoZo")),
                };
                result.PropertyInfos.Add(PropertyHelper.GetProperty(selector: () => SelectedKeySource));
            }
            else if (SelectedKeySource.Value == _ba_Tach2
                     && !usePin2)
            {
                result = new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", "TorvoZo")),
                };
                result.PropertyInfos.Add(PropertyHelper.GetProperty(selector: () => SelectedKeySource));
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Within each group the third argument runs channel 1, channel 2, then the whole
        /// measurement: OK at 1 to 3, delayed OK at 4 to 6, not OK at 17 to 19 and delayed not OK
        /// at 20 to 22.
        /// </summary>
        protected virtual void InitMeasurementSources()
        {
            _measurementNotOkSource = new BlockAddress(4, 1, 19);
            _measurementDelayedNotOkSource = new BlockAddress(4, 1, 22);
            _measurementOkSource = new BlockAddress(4, 1, 3);
            _measurementDelayedOkSource = new BlockAddress(4, 1, 6);

            _channel1Ok.ChannelNotOkSource = new BlockAddress(4, 1, 17);
            _channel1Ok.ChannelDelayedNotOkSource = new BlockAddress(4, 1, 20);
            _channel1Ok.ChannelOkSource = new BlockAddress(4, 1, 1);
            _channel1Ok.ChannelDelayedOkSource = new BlockAddress(4, 1, 4);

            _channel2Ok.ChannelNotOkSource = new BlockAddress(4, 1, 18);
            _channel2Ok.ChannelDelayedNotOkSource = new BlockAddress(4, 1, 21);
            _channel2Ok.ChannelOkSource = new BlockAddress(4, 1, 2);
            _channel2Ok.ChannelDelayedOkSource = new BlockAddress(4, 1, 5);

            // Needs _ba_SystemState, so InitBlockAddress must have run; WriteToContainer calls it
            // again because the masks depend on the feeders' current bypass flags.
            UpdateMeasurementNotOkBlockDataSource();
        }

        /// <summary>
        /// Extension point for derived classes; by default it returns the plain per-channel not-OK
        /// mask.
        /// </summary>
        protected virtual uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            return GetChannelNOkDelayedMask(channelNo);
        }

        protected void UpdateMeasurementNotOkBlockDataSource()
        {
            uint m1NOkMask = GetExtendedChannelNOkDelayedMask(1);
            uint m2NOkMask = GetExtendedChannelNOkDelayedMask(2);

            // The measurement counts as not OK when any bit from either channel's mask is set in
            // the system status word.
            uint mask = m1NOkMask | m2NOkMask;

            _measurementNotOkBlockDataSource =
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, mask);

        }

        public string MeasurementDisplayName
        {
            get => _measurementDisplayName;
            set
            {
                _measurementDisplayName = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Writes widget, notification, data-path and simulation metadata into the status document
        /// and stores the document back at the end.
        /// </summary>
        protected virtual void WriteMetadataToContainer(AtgContainer container)
        {
            // The document is edited in place and written back through SetStatusMetaData as the
            // last step of this method.
            var doc = container.GetStatusMetaData();

            doc.SetElement("GUI.Channels.Combined.Name.TT", "lblChannelCombined");
            doc.SetElement("GUI.Channels.Combined.PointId.C", PointId);

            doc.SetElement($"{UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "CHC")}.TT", "lblPointIdCombined");
            doc.SetElement($"{UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "CHC")}.C", PointId);

            // Per-channel status sources built with the same extended masks as the measurement's
            // not-OK source.
            BlockDataSource channelOk = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, x => x._SystemStatus, 4, GetExtendedChannelNOkDelayedMask(1));
            BlockDataSource channelOk2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, x => x._SystemStatus, 4, GetExtendedChannelNOkDelayedMask(2));

            // Default sources read the raw result fields of the cylinder pressure status block;
            // the one for the selected evaluation may be swapped below.
            BlockDataSource suctionPressureChamber1 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._SuctionPressureChamber1);
            BlockDataSource dischargePressureChamber1 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._DischargePressureChamber1);
            BlockDataSource maxPressureAngleChamber1 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._MaxPressureChamber1);
            BlockDataSource maxPressurePosAngleChamber1 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._MaxPressurePosChamber1);
            BlockDataSource minPressureAngleChamber1 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._MinPressureChamber1);
            BlockDataSource minPressurePosAngleChamber1 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._MinPressurePosChamber1);
            BlockDataSource compressionRatioChamber1 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._CompressionRatioChamber1);

            BlockDataSource dischargePressureChamber2 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._DischargePressureChamber2);
            BlockDataSource suctionPressureChamber2 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._SuctionPressureChamber2);
            BlockDataSource maxPressureAngleChamber2 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._MaxPressureChamber2);
            BlockDataSource maxPressurePosAngleChamber2 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._MaxPressurePosChamber2);
            BlockDataSource minPressureAngleChamber2 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._MinPressureChamber2);
            BlockDataSource minPressurePosAngleChamber2 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._MinPressurePosChamber2);
            BlockDataSource compressionRatioChamber2 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._CompressionRatioChamber2);

            BlockDataSource MaxRodLoad = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._MaxRodLoad);
            BlockDataSource MaxRodLoadAngle = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._MaxRodLoadPos);
            BlockDataSource MinRodLoad = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._MinRodLoad);
            BlockDataSource MinRodLoadAngle = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._MinRodLoadPos);
            BlockDataSource DegreeOfRodReversal = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, blk => blk._DegreesOfRodReversal);

            BlockDataSource speedValue = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, s => s._TachoFrequency);
            BlockDataSource voltageValue = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, s => s._Voltage1);
            BlockDataSource voltageValue2 = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(_ba_CylinderPressureStatus, s => s._Voltage2);

            // Tests bit 0x0001 of the result-valid field; this one source drives the validity
            // widget, its notification and the MeasureResultValid data entry.
            BlockDataSource channelValidData = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, int>(_ba_CylinderPressureStatus, blk => blk._IsResultValid, 2, 0x0001);

            // The field that matches the selected evaluation shows the scalar source's value
            // source instead, which comes from GetSimulationModeValueSource, so widgets and data
            // paths show the same value as the active scalar.
            if (ScalarSources.FirstOrDefault() is NumericScalarSource selectedScalarSource)
            {
                if (SelectedEvaluation == _suctionPressureChamber1)
                {
                    suctionPressureChamber1 = selectedScalarSource.ValueSource;
                }
                else if (SelectedEvaluation == _dischargePressureChamber1)
                {
                    dischargePressureChamber1 = selectedScalarSource.ValueSource;
                }
                else if (SelectedEvaluation == _maximumPressureChamber1)
                {
                    maxPressureAngleChamber1 = selectedScalarSource.ValueSource;
                }
                else if (SelectedEvaluation == _minimumPressureChamber1)
                {
                    minPressureAngleChamber1 = selectedScalarSource.ValueSource;
                }
                else if (SelectedEvaluation == _compressionRatioChamber1)
                {
                    compressionRatioChamber1 = selectedScalarSource.ValueSource;
                }
                // A second chain for chamber 2 and rod values. Since the evaluation equals at most
                // one instance, at most one local is replaced across both chains.
                if (SelectedEvaluation == _suctionPressureChamber2)
                {
                    suctionPressureChamber2 = selectedScalarSource.ValueSource;
                }
                else if (SelectedEvaluation == _dischargePressureChamber2)
                {
                    dischargePressureChamber2 = selectedScalarSource.ValueSource;
                }
                else if (SelectedEvaluation == _maximumPressureChamber2)
                {
                    maxPressureAngleChamber2 = selectedScalarSource.ValueSource;
                }
                else if (SelectedEvaluation == _minimumPressureChamber2)
                {
                    minPressureAngleChamber2 = selectedScalarSource.ValueSource;
                }
                else if (SelectedEvaluation == _compressionRatioChamber2)
                {
                    compressionRatioChamber2 = selectedScalarSource.ValueSource;
                }
                else if (SelectedEvaluation == _peakRodCompression)
                {
                    MaxRodLoad = selectedScalarSource.ValueSource;
                }
                else if (SelectedEvaluation == _peakRodTension)
                {
                    MinRodLoad = selectedScalarSource.ValueSource;
                }
                else if (SelectedEvaluation == _degreeOfRodReversal)
                {
                    DegreeOfRodReversal = selectedScalarSource.ValueSource;
                }
            }

            //
            // channel Widgets
            //
            var lblChamber1 = "GUI.Channels.Combined.Widgets.Chamber1";
            // Chamber 1 widget: eight scalar fields with pressures in kPa, the ratio without unit
            // and angle positions in degrees.
            UIMetaDataFieldsWidgetPaths.SetUiWidget(doc, lblChamber1, 2, GuiWidgetOrder.SCALAR, "lblChamber1");
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("1")}.TT", "lblSuctionPressure");
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1")}.DS", suctionPressureChamber1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1")}.DP", 1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1")}.C", "unit_kPa");

            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("2")}.TT", "lblDischargePressure");
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2")}.DS", dischargePressureChamber1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2")}.DP", 1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2")}.C", "unit_kPa");

            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("3")}.TT", "lblCompressionRatio");
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3")}.DS", compressionRatioChamber1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3")}.DP", 1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3")}.C", "unit_none");

            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("4")}.TT", "lblMaximumPressure");
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4")}.DS", maxPressureAngleChamber1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4")}.DP", 1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("4")}.C", "unit_kPa");

            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("5")}.TT", "lblMaximumPressurePos");
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5")}.DS", maxPressurePosAngleChamber1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5")}.DP", 1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("5")}.C", "unit_grad");

            // Slot 6 gets only an empty caption and no value, leaving that slot blank between the
            // maximum and minimum groups.
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("6")}.C", "");

            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("7")}.TT", "lblMinimumPressure");
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("7")}.DS", minPressureAngleChamber1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("7")}.DP", 1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("7")}.C", "unit_kPa");

            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("8")}.TT", "lblMinimumPressurePos");
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("8")}.DS", minPressurePosAngleChamber1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("8")}.DP", 1);
            doc.SetElement($"{lblChamber1}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("8")}.C", "unit_grad");

            // Mirrors the chamber 1 layout field by field for chamber 2's sources.
            var lblChamber2 = "GUI.Channels.Combined.Widgets.Chamber2";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(doc, lblChamber2, 2, GuiWidgetOrder.SCALAR, "lblChamber2");
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("1")}.TT", "lblSuctionPressure");
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1")}.DS", suctionPressureChamber2);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1")}.DP", 1);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1")}.C", "unit_kPa");

            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("2")}.TT", "lblDischargePressure");
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2")}.DS", dischargePressureChamber2);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2")}.DP", 1);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2")}.C", "unit_kPa");

            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("3")}.TT", "lblCompressionRatio");
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3")}.DS", compressionRatioChamber2);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3")}.DP", 1);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3")}.C", "unit_none");

            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("4")}.TT", "lblMaximumPressure");
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4")}.DS", maxPressureAngleChamber2);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4")}.DP", 1);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("4")}.C", "unit_kPa");

            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("5")}.TT", "lblMaximumPressurePos");
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5")}.DS", maxPressurePosAngleChamber2);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5")}.DP", 1);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("5")}.C", "unit_grad");

            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("6")}.C", "");

            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("7")}.TT", "lblMinimumPressure");
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("7")}.DS", minPressureAngleChamber2);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("7")}.DP", 1);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("7")}.C", "unit_kPa");

            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("8")}.TT", "lblMinimumPressurePos");
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("8")}.DS", minPressurePosAngleChamber2);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("8")}.DP", 1);
            doc.SetElement($"{lblChamber2}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("8")}.C", "unit_grad");

            // Rod widget: forces in kN with two decimals, angles in degrees with one.
            var lblRod = "GUI.Channels.Combined.Widgets.Rod";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(doc, lblRod, 2, GuiWidgetOrder.SCALAR, "lblRodLoad");
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("1")}.TT", "lblMaxRodLoad");
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1")}.DS", MaxRodLoad);
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1")}.DP", 2);
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1")}.C", "unit_kilonewton");

            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("2")}.TT", "lblMaxRodLoadPos");
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2")}.DS", MaxRodLoadAngle);
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2")}.DP", 1);
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2")}.C", "unit_grad");

            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("3")}.TT", "lblDegreeOfRodReversal");
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3")}.DS", DegreeOfRodReversal);
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3")}.DP", 1);
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3")}.C", "unit_grad");

            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("4")}.TT", "lblMinRodLoad");
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4")}.DS", MinRodLoad);
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4")}.DP", 2);
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("4")}.C", "unit_kilonewton");

            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("5")}.TT", "lblMinRodLoadPos");
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5")}.DS", MinRodLoadAngle);
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5")}.DP", 1);
            doc.SetElement($"{lblRod}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("5")}.C", "unit_grad");

            // Current values widget under the combined GUI path: speed, rotational frequency and
            // both sensor voltages.
            var lblCurrentValues = $"{this.MetaDataGuiPath}.Widgets.CurrentValues";

            UIMetaDataFieldsWidgetPaths.SetUiWidget(doc, lblCurrentValues, 2, GuiWidgetOrder.SCALAR, "lblValues");
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("1")}.TT", "lblSpeed");
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1")}.DS", speedValue);
            // Speed and rotational frequency share one source; the .S value of 60 pairs with the
            // rpm unit, so 4.5 Hz shows as 270 rpm, while field 2 shows the source unscaled in
            // hertz.
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1")}.S", 60f);
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1")}.O", 0f);
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1")}.DP", 0);
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1")}.C", "unit_rotations_per_minute");

            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("2")}.TT", "lblRotationalFrequency");
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2")}.DS", speedValue);
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2")}.DP", 1);
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2")}.C", "unit_hertz");

            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("3")}.TT", "lblSensorVoltageChamber1");
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3")}.DS", voltageValue);
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3")}.DP", 2);
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3")}.C", "unit_volt");

            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_NAME("4")}.TT", "lblSensorVoltageChamber2");
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4")}.DS", voltageValue2);
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4")}.DP", 2);
            doc.SetElement($"{lblCurrentValues}{UIMetaDataFieldsWidgetPaths.FIELD_UNIT("4")}.C", "unit_volt");


            #region Notifications

            // A fresh constants object used only to name the status bits combined below.
            var mask = new SystemStateConst();

            // Card health state: software or hardware error, temperature shutdown or not
            // operational, regardless of channel.
            BlockDataSource channelNotOk = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, mask.SW_ERR | mask.HW_ERR | mask.TEMP_SHUTDOWN | mask.STATUS_NOT_OPERATIONAL);
            var channelNokMask = GetExtendedChannelNOkDelayedMask(1);
            var channelNokMask2 = GetExtendedChannelNOkDelayedMask(2);

            BlockDataSource channelNOkChannelOKWidget = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, channelNokMask);
            BlockDataSource channelNOkChannelOKWidget2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, channelNokMask2);

            // The combined channel's OK state uses the union of both channel masks, the same mask
            // as the measurement's not-OK source.
            BlockDataSource stateOk1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, channelNokMask | channelNokMask2);
            BlockDataSource sensorState1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, mask.SENSOR_IDX1_NOK | mask.SENSOR_IDX1_NOK_DELAYED);
            BlockDataSource signalState1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, mask.SIGNAL_DC_IDX1_NOK | mask.SIGNAL_DC_IDX1_NOK_DELAYED);
            BlockDataSource sensorState2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, mask.SENSOR_IDX2_NOK | mask.SENSOR_IDX2_NOK_DELAYED);
            BlockDataSource signalState2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, mask.SIGNAL_DC_IDX2_NOK | mask.SIGNAL_DC_IDX2_NOK_DELAYED);
            BlockDataSource internBypassState1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, mask.BYPASS);

            // Channel OK widget for channel 1; its head state is the channel 1 not-OK mask, so
            // true is coloured ChNotOk.
            var lblChannelOk = "GUI.Channels.1.Widgets.COK1";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(doc, lblChannelOk, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
            doc.SetElement($"{lblChannelOk}.HeadFlag.TrueColor.C", @"ChNotOk");
            doc.SetElement($"{lblChannelOk}.HeadFlag.FalseColor.C", @"Ok");
            doc.SetElement($"{lblChannelOk}.HeadFlag.State.DS", channelNOkChannelOKWidget);

            // Rows are numbered from 1; the protection row uses index 1 only when bypass affects
            // channel OK, otherwise the first written row is 2.
            int index = 1;
            string indexString = index.ToString();

            // Each row has a data-driven first state coloured ChNotOk and a constant true second
            // state coloured Ok.
            if (_feeder1.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(indexString)}.TT", "lblProtection");
                doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 1)}.DS", internBypassState1);
                doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 1)}.C", @"ChNotOk");
                doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 2)}.C", true);
                doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 2)}.C", @"Ok");
            }

            // Sensor, signal and card health rows always take indexes 2, 3 and 4.
            index++;
            indexString = index.ToString();
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(indexString)}.TT", "lblSensor");
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 1)}.DS", sensorState1);
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 1)}.C", @"ChNotOk");
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 2)}.C", true);
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 2)}.C", @"Ok");

            index++;
            indexString = index.ToString();
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(indexString)}.TT", "lblSignal");
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 1)}.DS", signalState1);
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 1)}.C", @"ChNotOk");
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 2)}.C", true);
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 2)}.C", @"Ok");

            index++;
            indexString = index.ToString();
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(indexString)}.TT", "lblCardHealth");
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 1)}.DS", channelNotOk);
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 1)}.C", @"ChNotOk");
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 2)}.C", true);
            doc.SetElement($"{lblChannelOk}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 2)}.C", @"Ok");

            // Same layout for channel 2 with its own sensor and signal sources; card health is
            // shared with channel 1.
            var lblChannelOk2 = "GUI.Channels.2.Widgets.COK2";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(doc, lblChannelOk2, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
            doc.SetElement($"{lblChannelOk2}.HeadFlag.TrueColor.C", @"ChNotOk");
            doc.SetElement($"{lblChannelOk2}.HeadFlag.FalseColor.C", @"Ok");
            doc.SetElement($"{lblChannelOk2}.HeadFlag.State.DS", channelNOkChannelOKWidget2);

            index = 1;
            indexString = index.ToString();

            if (_feeder2.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(indexString)}.TT", "lblProtection");
                doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 1)}.DS", internBypassState1);
                doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 1)}.C", @"ChNotOk");
                doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 2)}.C", true);
                doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 2)}.C", @"Ok");
            }

            index++;
            indexString = index.ToString();
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(indexString)}.TT", "lblSensor");
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 1)}.DS", sensorState2);
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 1)}.C", @"ChNotOk");
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 2)}.C", true);
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 2)}.C", @"Ok");

            index++;
            indexString = index.ToString();
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(indexString)}.TT", "lblSignal");
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 1)}.DS", signalState2);
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 1)}.C", @"ChNotOk");
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 2)}.C", true);
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 2)}.C", @"Ok");

            index++;
            indexString = index.ToString();
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_NAME(indexString)}.TT", "lblCardHealth");
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 1)}.DS", channelNotOk);
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 1)}.C", @"ChNotOk");
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(indexString, 2)}.C", true);
            doc.SetElement($"{lblChannelOk2}{UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(indexString, 2)}.C", @"Ok");


            // Result validity widget; unlike the channel OK widgets, a true state here is coloured
            // Ok.
            var test = $"{this.MetaDataGuiPath}.Widgets.MeasOK";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(doc, test, 1, GuiWidgetOrder.CHANNELOK, "lblMeasureResultValid");
            doc.SetElement($"{test}.HeadFlag.TrueColor.C", @"Ok");
            doc.SetElement($"{test}.HeadFlag.FalseColor.C", @"ChNotOk");
            doc.SetElement($"{test}.HeadFlag.State.DS", channelValidData);

            index = 1;
            indexString = index.ToString();
            doc.SetElement($"{test}{UIMetaDataFlagsWidgetPaths.FLAG_NAME(indexString)}.TT", "lblMeasureResultValid");
            doc.SetElement($"{test}{UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(indexString)}.C", @"Ok");
            doc.SetElement($"{test}{UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(indexString)}.C", @"ChNotOk");
            doc.SetElement($"{test}{UIMetaDataFlagsWidgetPaths.FLAG_STATE(indexString)}.DS", channelValidData);

            //Notification
            var dataItemName = "OutOfSpeedRangeRodDrop";

            // Info notification driven by the result-valid source, with text parameters naming
            // both channels and the active evaluation.
            doc.SetElement($"{string.Format("GUI.Notification.Info.{0}.State.{1}.State", dataItemName, 1)}.DS", channelValidData);
            doc.SetElement($"{string.Format("GUI.Notification.Info.{0}.State.{1}.State", dataItemName, 1)}.I", true);
            doc.SetElement($"{string.Format("GUI.Notification.Info.{0}.Text", dataItemName)}.TT", "lblOutOfSpeedRange_X_of_Y");
            doc.SetElement($"{string.Format("GUI.Notification.Info.{0}.Text", dataItemName)}.TTP0", "1&2");
            doc.SetElement($"{string.Format("GUI.Notification.Info.{0}.Text", dataItemName)}.TTP1", GetDisplayNameForNotification());
            doc.SetElement($"{string.Format("GUI.Notification.Info.{0}.Order", dataItemName)}.C", 600);

            // Trend widget for the active scalar source, taking unit, display range and value from
            // it.
            var trend = $"GUI.Channels.Combined.TimeDataWidgets.Trend";
            UIMetaDataTrendWidgetPaths.SetUiWidget(doc, trend, 2, GuiWidgetOrder.TREND, "");
            // Assumes the first scalar source is numeric and present, which holds once a known
            // evaluation has been selected.
            var ScalarSourceForWidget = ScalarSources.FirstOrDefault() as NumericScalarSource;
            doc.SetElement($"{trend}.UnitId.C", ScalarSourceForWidget.UnitId);
            doc.SetElement($"{trend}.ValueRangeMin.C", ScalarSourceForWidget.DisplayRangeMin);
            doc.SetElement($"{trend}.ValueRangeMax.C", ScalarSourceForWidget.DisplayRangeMax);
            doc.SetElement($"{trend}.Value.DS", ScalarSourceForWidget.ValueSource);
            doc.SetElement($"{trend}.Value.TD", 100);
            #endregion

            // ---------------------------------------------
            // Channel specific configuration
            // ---------------------------------------------

            
            // Channel 1
            doc.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
            // Per-channel names and point ids come straight from each feeder.
            doc.SetElement("GUI.Channels.1.PointId.C", _feeder1.PointId);

            var fft1 = "GUI.Channels.1.TimeDataWidgets.FFT1";
            // Raw time data for the FFT widget of channel 1; channel 2 uses the next second
            // address value and a later UI order.
            BlockDataSource timeData1 = BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress(0x47, 0x01), 2068);
            doc.SetElement($"{fft1}.UIType.Name.C", "FFT");
            doc.SetElement($"{fft1}.UIType.Version.C", 1);
            doc.SetElement($"{fft1}.UIPriority.C", 1);
            doc.SetElement($"{fft1}.UIOrder.C", 20);
            doc.SetElement($"{fft1}.UnitId.C", _feeder1.UnitId);
            doc.SetElement($"{fft1}.SpectrumRange.C", 1000);
            doc.SetElement($"{fft1}.ValueRangeMin.C", -1000);
            doc.SetElement($"{fft1}.ValueRangeMax.C", 1000);
            doc.SetElement($"{fft1}.Data.DS", timeData1);
            doc.SetElement($"{fft1}.Data.OA", true);

            // Channel 2
            doc.SetElement("GUI.Channels.2.Name.TT", "lblChannel2");
            doc.SetElement("GUI.Channels.2.PointId.C", _feeder2.PointId);

            var fft2 = "GUI.Channels.2.TimeDataWidgets.FFT2";
            BlockDataSource timeData2 = BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress(0x47, 0x02), 2068);
            doc.SetElement($"{fft2}.UIType.Name.C", "FFT");
            doc.SetElement($"{fft2}.UIType.Version.C", 1);
            doc.SetElement($"{fft2}.UIPriority.C", 1);
            doc.SetElement($"{fft2}.UIOrder.C", 30);
            doc.SetElement($"{fft2}.UnitId.C", _feeder2.UnitId);
            doc.SetElement($"{fft2}.SpectrumRange.C", 1000);
            doc.SetElement($"{fft2}.ValueRangeMin.C", -1000);
            doc.SetElement($"{fft2}.ValueRangeMax.C", 1000);
            doc.SetElement($"{fft2}.Data.DS", timeData2);
            doc.SetElement($"{fft2}.Data.OA", true);

            // One source covers the bypass data entries of both channels.
            BlockDataSource bypassMask = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4,
                mask.BYPASS | 0x01000000u | 0x02000000u);

            doc.SetElement("Data.IO.BypassCH1.DS", bypassMask);
            doc.SetElement("Data.IO.BypassCH2.DS", bypassMask);

            var CE = "Data";

            // Exported channel OK states for each channel use the per-channel masks built near the
            // top.
            doc.SetElement($"{CE}.Channel1.ChannelOK.DS", channelOk);
            doc.SetElement($"{CE}.Channel1.ChannelOK.I", true);
            doc.SetElement($"{CE}.Channel1.ChannelOK.IV", true);
            doc.SetElement($"{CE}.Channel2.ChannelOK.DS", channelOk2);
            doc.SetElement($"{CE}.Channel2.ChannelOK.I", true);
            doc.SetElement($"{CE}.Channel2.ChannelOK.IV", true);

            doc.SetElement($"{CE}.Channel1.PointId.C", _feeder1.PointId);
            doc.SetElement($"{CE}.Channel2.PointId.C", _feeder2.PointId);

            // Data paths for chamber 1 values; the local name channel2 is only a path variable.
            // Units are resolved through the i18n manager.
            var channel2 = $"{CE}.ChannelCombined.Chamber1";
            doc.SetElement($"{channel2}.SuctionPressure.DS", suctionPressureChamber1);
            doc.SetElement($"{channel2}.SuctionPressure.U", _i18nMgr.GetUnitId("unit_kPa"));
            doc.SetElement($"{channel2}.SuctionPressure.IV", true);
            doc.SetElement($"{channel2}.DischargePressure.DS", dischargePressureChamber1);
            doc.SetElement($"{channel2}.DischargePressure.U", _i18nMgr.GetUnitId("unit_kPa"));
            doc.SetElement($"{channel2}.DischargePressure.IV", true);
            doc.SetElement($"{channel2}.MaximumPressure.DS", maxPressureAngleChamber1);
            doc.SetElement($"{channel2}.MaximumPressure.U", _i18nMgr.GetUnitId("unit_kPa"));
            doc.SetElement($"{channel2}.MaximumPressure.IV", true);
            doc.SetElement($"{channel2}.MaximumPressureAngle.DS", maxPressurePosAngleChamber1);
            doc.SetElement($"{channel2}.MaximumPressureAngle.U", _i18nMgr.GetUnitId("unit_grad"));
            doc.SetElement($"{channel2}.MaximumPressureAngle.IV", true);
            doc.SetElement($"{channel2}.MinimumPressure.DS", minPressureAngleChamber1);
            doc.SetElement($"{channel2}.MinimumPressure.U", _i18nMgr.GetUnitId("unit_kPa"));
            doc.SetElement($"{channel2}.MinimumPressure.IV", true);
            doc.SetElement($"{channel2}.MinimumPressureAngle.DS", minPressurePosAngleChamber1);
            doc.SetElement($"{channel2}.MinimumPressureAngle.U", _i18nMgr.GetUnitId("unit_grad"));
            doc.SetElement($"{channel2}.MinimumPressureAngle.IV", true);
            doc.SetElement($"{channel2}.CompressionRatio.DS", compressionRatioChamber1);
            doc.SetElement($"{channel2}.CompressionRatio.IV", true);

            var channel4 = $"{CE}.ChannelCombined.Chamber2";
            doc.SetElement($"{channel4}.SuctionPressure.DS", suctionPressureChamber2);
            doc.SetElement($"{channel4}.SuctionPressure.U", _i18nMgr.GetUnitId("unit_kPa"));
            doc.SetElement($"{channel4}.SuctionPressure.IV", true);
            doc.SetElement($"{channel4}.DischargePressure.DS", dischargePressureChamber2);
            doc.SetElement($"{channel4}.DischargePressure.U", _i18nMgr.GetUnitId("unit_kPa"));
            doc.SetElement($"{channel4}.DischargePressure.IV", true);
            doc.SetElement($"{channel4}.MaximumPressure.DS", maxPressureAngleChamber2);
            doc.SetElement($"{channel4}.MaximumPressure.U", _i18nMgr.GetUnitId("unit_kPa"));
            doc.SetElement($"{channel4}.MaximumPressure.IV", true);
            doc.SetElement($"{channel4}.MaximumPressureAngle.DS", maxPressurePosAngleChamber2);
            doc.SetElement($"{channel4}.MaximumPressureAngle.U", _i18nMgr.GetUnitId("unit_grad"));
            doc.SetElement($"{channel4}.MaximumPressureAngle.IV", true);
            doc.SetElement($"{channel4}.MinimumPressure.DS", minPressureAngleChamber2);
            doc.SetElement($"{channel4}.MinimumPressure.U", _i18nMgr.GetUnitId("unit_kPa"));
            doc.SetElement($"{channel4}.MinimumPressure.IV", true);
            doc.SetElement($"{channel4}.MinimumPressureAngle.DS", minPressurePosAngleChamber2);
            doc.SetElement($"{channel4}.MinimumPressureAngle.U", _i18nMgr.GetUnitId("unit_grad"));
            doc.SetElement($"{channel4}.MinimumPressureAngle.IV", true);
            doc.SetElement($"{channel4}.CompressionRatio.DS", compressionRatioChamber2);
            doc.SetElement($"{channel4}.CompressionRatio.IV", true);


            // Data paths for the combined channel: overall OK, speed, rod loads and the
            // configuration values.
            var channel = $"{CE}.ChannelCombined";
            doc.SetElement($"{channel}.ChannelOK.DS", stateOk1);
            doc.SetElement($"{channel}.ChannelOK.I", true);
            doc.SetElement($"{channel}.ChannelOK.IV", true);

            doc.SetElement($"{channel}.Speed.DS", speedValue);
            // Uses the same 60 factor as the widget, so the exported speed is in rpm.
            doc.SetElement($"{channel}.Speed.S", 60f);
            doc.SetElement($"{channel}.Speed.U", _i18nMgr.GetUnitId("unit_rotations_per_minute"));

            doc.SetElement($"{channel}.PeakRodCompression.DS", MaxRodLoad);
            doc.SetElement($"{channel}.PeakRodCompression.U", _i18nMgr.GetUnitId("unit_kilonewton"));
            doc.SetElement($"{channel}.PeakRodCompression.IV", true);
            doc.SetElement($"{channel}.PeakRodCompressionAngle.DS", MaxRodLoadAngle);
            doc.SetElement($"{channel}.PeakRodCompressionAngle.U", _i18nMgr.GetUnitId("unit_grad"));
            doc.SetElement($"{channel}.PeakRodCompressionAngle.IV", true);
            doc.SetElement($"{channel}.PeakRodTension.DS", MinRodLoad);
            doc.SetElement($"{channel}.PeakRodTension.U", _i18nMgr.GetUnitId("unit_kilonewton"));
            doc.SetElement($"{channel}.PeakRodTension.IV", true);
            doc.SetElement($"{channel}.PeakRodTensionAngle.DS", MinRodLoadAngle);
            doc.SetElement($"{channel}.PeakRodTensionAngle.U", _i18nMgr.GetUnitId("unit_grad"));
            doc.SetElement($"{channel}.PeakRodTensionAngle.IV", true);
            doc.SetElement($"{channel}.DegreesOfRodReversal.DS", DegreeOfRodReversal);
            doc.SetElement($"{channel}.DegreesOfRodReversal.U", _i18nMgr.GetUnitId("unit_grad"));
            doc.SetElement($"{channel}.DegreesOfRodReversal.IV", true);

            // The active scalar source's Id, which equals the selected evaluation id (36 to 48).
            // Throws if ScalarSources is empty.
            doc.SetElement($"{channel}.Evaluation.C", ScalarSources.First().Id);
            doc.SetElement($"{channel}.ChamberInput1.C", (byte)Input1);

            // The local enum named Input2 hides the string property; it is always the chamber
            // opposite Input1, e.g. Chamber1 gives Chamber2.
            ChamberEnum Input2 = Input1 == ChamberEnum.Chamber1 ? ChamberEnum.Chamber2 : ChamberEnum.Chamber1;
            doc.SetElement($"{channel}.ChamberInput2.C", (byte)Input2);

            doc.SetElement($"{channel}.MeasuringRange.C", MeasuringRange);

            doc.SetElement($"{channel}.MeasureResultValid.DS", channelValidData);

            // Requires a selected evaluation; its unit decides the physical quantity written.
            doc.SetElement($"{channel}.Measurement.PhysicalQuantity.C", (byte)Units.GetPhysicalQuantity(SelectedEvaluation.Unit_id).Id);
            // Reads card and machine names from the profile's basic view model, falling back to
            // "-" when either is absent. Profile must be set before this runs.
            var basicProfile = BasicViewModelHelper.GetBasicViewModel<DixonMonitorBasicViewModel>(Profile.ConfigGroups);
            string cardName = basicProfile?.CardName ?? "-";
            string machine = basicProfile?.Machine ?? "-";

            // Registers both raw channels with their scaling and unit, each pointing at its own
            // ChannelOK data path.
            CapturableChannelsMetaDataPaths.SetChannelInfo(doc, 1, _feeder1.PointId, cardName, machine, this.MeasurementDisplayName, (float)_feeder1.Volt2SIFactor, _feeder1.UnitId, Units.GetPhysicalQuantity(_feeder1.UnitId).Name, $"{CE}.Channel1.ChannelOK");
            CapturableChannelsMetaDataPaths.SetChannelInfo(doc, 2, _feeder2.PointId, cardName, machine, this.MeasurementDisplayName, (float)_feeder2.Volt2SIFactor, _feeder2.UnitId, Units.GetPhysicalQuantity(_feeder2.UnitId).Name, $"{CE}.Channel2.ChannelOK");


            // Simulation mode
            var currentSource = ScalarSources.OfType<NumericScalarSource>().FirstOrDefault(); // Take core channel from all sources
            // The simulation metadata uses the active source's range limits and the virtual mask
            // hook.
            simManager.WriteMetaDataToContainer(doc, MeasurementKey, currentSource.RangeMin, currentSource.RangeMax, GetActiveMaskSimModeByIndex);

            // Bypass notifications are added only for feeders whose bypass affects channel OK, one
            // per channel.
            if (_feeder1.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                StatusHelper.WriteCardBypassAffectsCokNotification(doc, _ba_SystemState, 1);
            }

            if (_feeder2.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                StatusHelper.WriteCardBypassAffectsCokNotification(doc, _ba_SystemState, 2);
            }
            container.SetStatusMetaData(doc);
        }

        /// <summary>
        /// Extension point; by default delegates to the shared status helper.
        /// </summary>
        protected virtual BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return StatusHelper.GetActiveMaskSimModeByIndex(index);
        }

        /// <summary>
        /// Prefers the active scalar source's label id and falls back to the evaluation's id only
        /// when no source is active.
        /// </summary>
        private string GetDisplayNameForNotification()
        {
            var source = ScalarSources.FirstOrDefault();
            if (source == null)
            {
                return SelectedEvaluation.DisplayNameId;
            }

            return source.DisplayNameStringId;
        }

        /// <summary>
        /// Creates one simulation item and one scalar source per evaluation, each sharing the
        /// measurement block address with a field index. Ends by applying the current range and
        /// selection.
        /// </summary>
        private void InitScalarSources()
        {
            // Discharge pressure of chamber 1 sits at field index 6 of the measurement block; the
            // other items follow the same pattern with their own index.
            var sim = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblDischargePressureChamber1", "unit_kPa", new BlockAddress(0x03, 0x01, 6));
            
            _scalarDischargePressure1 = new NumericScalarSource("DischargePressure1", "TorvoZo", "lblDischargePressureChamber1");
            _scalarDischargePressure1.ValueSource = GetSimulationModeValueSource(sim);
            _scalarDischargePressure1.UnitId = "unit_kPa";
            _scalarDischargePressure1.RangeMin = 0;
            _scalarDischargePressure1.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual;
            _scalarDischargePressure1.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual;

            // Ids match the evaluation ids so the written Evaluation value and
            // SelectedEvaluation.EvaluationId agree.
            _scalarDischargePressure1.Id = 36;
            // The raw block of the simulation item, separate from ValueSource, which goes through
            // the simulation hook.
            _scalarDischargePressure1.Source = sim.getBlock();
            var sim2 = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblSuctionPressureChamber1", "unit_kPa", new BlockAddress(0x03, 0x01, 7));

            _scalarSuctionPressure1 = new NumericScalarSource("SuctionPressure1", "TorvoZo", "lblSuctionPressureChamber1");
            _scalarSuctionPressure1.ValueSource = GetSimulationModeValueSource(sim2);
            _scalarSuctionPressure1.UnitId = "unit_kPa";
            _scalarSuctionPressure1.RangeMin = 0;
            _scalarSuctionPressure1.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual;
            _scalarSuctionPressure1.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual;

            _scalarSuctionPressure1.Id = 37;
            _scalarSuctionPressure1.Source = sim2.getBlock();
            var sim3 = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblMaximumPressureChamber1", "unit_kPa", new BlockAddress(0x03, 0x01, 2));

            _scalarMaximumPressure1 = new NumericScalarSource("MaximumPressure1", "TorvoZo", "lblMaximumPressureChamber1");
            _scalarMaximumPressure1.ValueSource = GetSimulationModeValueSource(sim3);
            _scalarMaximumPressure1.UnitId = "unit_kPa";
            _scalarMaximumPressure1.RangeMin = 0;
            // Maximum-type results use a single gauge and alarm on the high side. Minimum-type results
            // alarm on the low side.
            _scalarMaximumPressure1.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Single;
            _scalarMaximumPressure1.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;

            _scalarMaximumPressure1.Id = 38;
            _scalarMaximumPressure1.Source = sim3.getBlock();
            var sim4 = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblMinimumPressureChamber1", "unit_kPa", new BlockAddress(0x03, 0x01, 4));

            _scalarMinimumPressure1 = new NumericScalarSource("MinimumPressure1", "TorvoZo", "lblMinimumPressureChamber1");
            _scalarMinimumPressure1.ValueSource = GetSimulationModeValueSource(sim4);
            _scalarMinimumPressure1.UnitId = "unit_kPa";
            _scalarMinimumPressure1.RangeMin = 0;
            _scalarMinimumPressure1.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Single;
            _scalarMinimumPressure1.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;

            _scalarMinimumPressure1.Id = 39;
            _scalarMinimumPressure1.Source = sim4.getBlock();
            var sim5 = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblCompressionRatioChamber1", "unit_none", new BlockAddress(0x03, 0x01, 8));

            _scalarCompressionRatio1 = new NumericScalarSource("CompressionRatio1", "TorvoZo", "lblCompressionRatioChamber1");
            _scalarCompressionRatio1.ValueSource = GetSimulationModeValueSource(sim5);
            _scalarCompressionRatio1.UnitId = "unit_none";
            _scalarCompressionRatio1.RangeMin = 0;
            _scalarCompressionRatio1.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual;
            _scalarCompressionRatio1.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual;

            _scalarCompressionRatio1.Id = 40;
            _scalarCompressionRatio1.Source = sim5.getBlock();


            var sim6 = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblDischargePressureChamber2", "unit_kPa", new BlockAddress(0x03, 0x01, 13));

            _scalarDischargePressure2 = new NumericScalarSource("DischargePressure2", "TorvoZo", "lblDischargePressureChamber2");
            _scalarDischargePressure2.ValueSource = GetSimulationModeValueSource(sim6);
            _scalarDischargePressure2.UnitId = "unit_kPa";
            _scalarDischargePressure2.RangeMin = 0;
            _scalarDischargePressure2.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual;
            _scalarDischargePressure2.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual;

            _scalarDischargePressure2.Id = 41;
            _scalarDischargePressure2.Source = sim6.getBlock();
            var sim7 = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblSuctionPressureChamber2", "unit_kPa", new BlockAddress(0x03, 0x01, 14));

            _scalarSuctionPressure2 = new NumericScalarSource("SuctionPressure2", "TorvoZo", "lblSuctionPressureChamber2");
            _scalarSuctionPressure2.ValueSource = GetSimulationModeValueSource(sim7);
            _scalarSuctionPressure2.UnitId = "unit_kPa";
            _scalarSuctionPressure2.RangeMin = 0;
            _scalarSuctionPressure2.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual;
            _scalarSuctionPressure2.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual;

            _scalarSuctionPressure2.Id = 42;
            _scalarSuctionPressure2.Source = sim7.getBlock();
            var sim8 = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblMaximumPressureChamber2", "unit_kPa", new BlockAddress(0x03, 0x01, 9));

            _scalarMaximumPressure2 = new NumericScalarSource("MaximumPressure2", "TorvoZo", "lblMaximumPressureChamber2");
            _scalarMaximumPressure2.ValueSource = GetSimulationModeValueSource(sim8);
            _scalarMaximumPressure2.UnitId = "unit_kPa";
            _scalarMaximumPressure2.RangeMin = 0;
            _scalarMaximumPressure2.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Single;
            _scalarMaximumPressure2.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;

            _scalarMaximumPressure2.Id = 43;
            _scalarMaximumPressure2.Source = sim8.getBlock();
            var sim9 = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblMinimumPressureChamber2", "unit_kPa", new BlockAddress(0x03, 0x01, 11));

            _scalarMinimumPressure2 = new NumericScalarSource("MinimumPressure2", "TorvoZo", "lblMinimumPressureChamber2");
            _scalarMinimumPressure2.ValueSource = GetSimulationModeValueSource(sim9);
            _scalarMinimumPressure2.UnitId = "unit_kPa";
            _scalarMinimumPressure2.RangeMin = 0;
            _scalarMinimumPressure2.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Single;
            _scalarMinimumPressure2.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;

            _scalarMinimumPressure2.Id = 44;
            _scalarMinimumPressure2.Source = sim9.getBlock();
            // Chamber 2 fields sit seven indexes after their chamber 1 counterparts, so this is index 15.
            var sim10 = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblCompressionRatioChamber2", "unit_none", new BlockAddress(0x03, 0x01, 15));

            _scalarCompressionRatio2 = new NumericScalarSource("CompressionRatio2", "TorvoZo", "lblCompressionRatioChamber2");
            _scalarCompressionRatio2.ValueSource = GetSimulationModeValueSource(sim10);
            _scalarCompressionRatio2.UnitId = "unit_none";
            _scalarCompressionRatio2.RangeMin = 0;
            _scalarCompressionRatio2.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual;
            _scalarCompressionRatio2.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual;

            _scalarCompressionRatio2.Id = 45;
            _scalarCompressionRatio2.Source = sim10.getBlock();

            var sim11 = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblPeakRodCompression", "unit_kilonewton", new BlockAddress(0x03, 0x01, 16));

            _scalarPeakRodCompression = new NumericScalarSource("PeakRodCompression", "TorvoZo", "lblPeakRodCompression");
            _scalarPeakRodCompression.ValueSource = GetSimulationModeValueSource(sim11);
            _scalarPeakRodCompression.UnitId = "unit_kilonewton";
            _scalarPeakRodCompression.RangeMin = 0;
            _scalarPeakRodCompression.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Single;
            _scalarPeakRodCompression.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;

            _scalarPeakRodCompression.Id = 46;
            _scalarPeakRodCompression.Source = sim11.getBlock();
            var sim12 = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblPeakRodTension", "unit_kilonewton", new BlockAddress(0x03, 0x01, 18));

            _scalarPeakRodTension = new NumericScalarSource("PeakRodTension", "TorvoZo", "lblPeakRodTension");
            _scalarPeakRodTension.ValueSource = GetSimulationModeValueSource(sim12);
            _scalarPeakRodTension.UnitId = "unit_kilonewton";
            _scalarPeakRodTension.RangeMin = 0;
            _scalarPeakRodTension.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Single;
            _scalarPeakRodTension.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive;

            _scalarPeakRodTension.Id = 47;
            _scalarPeakRodTension.Source = sim12.getBlock();
            var sim13 = simManager.createNewItem(SimChannelType.Me_Ch_C, "lblDegreeOfRodReversal", "unit_grad", new BlockAddress(0x03, 0x01, 20));

            _scalarDegreeOfRodReversal = new NumericScalarSource("DegreeOfRodReversal", "TorvoZo", "lblDegreeOfRodReversal");
            _scalarDegreeOfRodReversal.ValueSource = GetSimulationModeValueSource(sim13);
            _scalarDegreeOfRodReversal.UnitId = "unit_grad";
            _scalarDegreeOfRodReversal.RangeMin = 0;
            _scalarDegreeOfRodReversal.CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Single;
            _scalarDegreeOfRodReversal.CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative;

            _scalarDegreeOfRodReversal.Id = 48;
            _scalarDegreeOfRodReversal.Source = sim13.getBlock();
            // At this point no evaluation is selected yet, so UpdateScalarSource leaves the list
            // empty; InitEvaluations fills it.
            UpdateMeasuringRange();
            UpdateScalarSource();
        }

        /// <summary>
        /// Virtual so derived classes can supply a different simulation-aware value source.
        /// </summary>
        public virtual BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            return StatusHelper.GetSimulationModeValueSource(simItem);
        }

        /// <summary>
        /// Same span formula as in UpdateRangeMaxAndUnit, exposed per feeder.
        /// </summary>
        public double Presure1RangeMax
        {
            get => Math.Abs(_feeder1.ValidDCRangeMax - _feeder1.ValidDCRangeMin) * _feeder1.Volt2SIFactor;
        }
        public double Presure2RangeMax
        {
            get => Math.Abs(_feeder2.ValidDCRangeMax - _feeder2.ValidDCRangeMin) * _feeder2.Volt2SIFactor;
        }

        /// <summary>
        /// The larger of the two feeder spans, e.g. 1000 and 800 give 1000.
        /// </summary>
        public double PresureRangeMax
        {
            get => Math.Max(Presure1RangeMax, Presure2RangeMax);
        }
        /// <summary>
        /// limit the scalarSources
        /// cause of the range, => uiwidgets, cause of the Alarmvalues
        /// </summary>
        protected virtual void UpdateMeasuringRange()
        {
            // All thirteen sources get the same upper range; RangeMin stays at the 0 set in
            // InitScalarSources.
            _scalarDischargePressure1.RangeMax = MeasuringRange;
            _scalarSuctionPressure1.RangeMax = MeasuringRange;
            _scalarMaximumPressure1.RangeMax = MeasuringRange;
            _scalarMinimumPressure1.RangeMax = MeasuringRange;
            _scalarCompressionRatio1.RangeMax = MeasuringRange;
            _scalarDischargePressure2.RangeMax = MeasuringRange;
            _scalarSuctionPressure2.RangeMax = MeasuringRange;
            _scalarMaximumPressure2.RangeMax = MeasuringRange;
            _scalarMinimumPressure2.RangeMax = MeasuringRange;
            _scalarCompressionRatio2.RangeMax = MeasuringRange;
            _scalarPeakRodCompression.RangeMax = MeasuringRange;
            _scalarPeakRodTension.RangeMax = MeasuringRange;
            _scalarDegreeOfRodReversal.RangeMax = MeasuringRange;
        }

        /// <summary>
        /// Replaces ScalarSources with a one-element list for the matching evaluation; with null or
        /// an unknown evaluation the current list stays.
        /// </summary>
        protected void UpdateScalarSource()
        {
            if (SelectedEvaluation == _dischargePressureChamber1)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarDischargePressure1 };  
            }
            else if (SelectedEvaluation == _dischargePressureChamber2)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarDischargePressure2 };
            }
            else if (SelectedEvaluation == _suctionPressureChamber1)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarSuctionPressure1 };
            }
            else if (SelectedEvaluation == _suctionPressureChamber2)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarSuctionPressure2 };
            }
            else if (SelectedEvaluation == _maximumPressureChamber1)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarMaximumPressure1 };
            }
            else if (SelectedEvaluation == _maximumPressureChamber2)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarMaximumPressure2 };
            }
            else if (SelectedEvaluation == _minimumPressureChamber1)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarMinimumPressure1 };
            }
            else if (SelectedEvaluation == _minimumPressureChamber2)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarMinimumPressure2 };
            }
            else if (SelectedEvaluation == _compressionRatioChamber1)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarCompressionRatio1 };
            }
            else if (SelectedEvaluation == _compressionRatioChamber2)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarCompressionRatio2 };
            }
            else if (SelectedEvaluation == _peakRodCompression)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarPeakRodCompression };
            }
            else if (SelectedEvaluation == _peakRodTension)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarPeakRodTension };
            }
            else if (SelectedEvaluation == _degreeOfRodReversal)
            {
                ScalarSources = new List<AbstractScalarSource> { _scalarDegreeOfRodReversal };
            }
            
            // Clears every selection on this channel type first, so afterwards only the current
            // source is selected; nothing is selected while the list is empty.
            simManager.deSelectSelectedSourcesOfChannel(SimChannelType.Me_Ch_C);
            if( ScalarSources.FirstOrDefault() != null)
            {
                simManager.SetSelectedSources(ScalarSources);
            }
            
        }

        /// <summary>
        /// Setting it notifies bindings; UpdateScalarSource always assigns a new list instead of
        /// changing the old one.
        /// </summary>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get => _scalarSources;
            set
            {
                _scalarSources = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The setter callback turns the detector's result into HasChanges. MeasuringRange is not
        /// in the list.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<CylinderPressureMeasurementViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;
            _changeDetector.Add(x => x.PointId);
            _changeDetector.Add(x => x.RodLoad);
            _changeDetector.Add(x => x.CrossheadWeight);
            _changeDetector.Add(x => x.SelectedKeySource);
            _changeDetector.Add(x => x.AmbientPressure);
            _changeDetector.Add(x => x.PistonAngle);
            _changeDetector.Add(x => x.StrokeLength);
            _changeDetector.Add(x => x.ConnectionRodLength);
            _changeDetector.Add(x => x.PistonWeight);
            _changeDetector.Add(x => x.PistonDiameter);
            _changeDetector.Add(x => x.PistonRodDiameter);
            _changeDetector.Add(x => x.TailRodDiameter);
            _changeDetector.Add(x => x.AmbientPressure);
            _changeDetector.Add(x => x.SelectedEvaluation);
            _changeDetector.Add(x => x.NominalSpeed);
            _changeDetector.Add(x => x.Input1);
            // Captures the current values as the baseline that later edits are compared against.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Set only by the change detector callback.
        /// </summary>
        public bool HasChanges
        {
            get => _hasChanges;
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Builds the thirteen evaluations with ids 36 to 48 and units matching their scalar
        /// sources; derived classes can replace the set.
        /// </summary>
        protected virtual void InitEvaluations()
        {
            _dischargePressureChamber1 = new Evaluation("TorvoZo", "lblDischargePressureChamber1", "unit_kPa", (byte)36);
            _suctionPressureChamber1 = new Evaluation("TorvoZo", "lblSuctionPressureChamber1", "unit_kPa", (byte)37);
            _maximumPressureChamber1 = new Evaluation("TorvoZo", "lblMaximumPressureChamber1", "unit_kPa", (byte)38);
            _minimumPressureChamber1 = new Evaluation("TorvoZo", "lblMinimumPressureChamber1", "unit_kPa", (byte)39);
            _compressionRatioChamber1 = new Evaluation("TorvoZo", "lblCompressionRatioChamber1", "unit_none", (byte)40);

            _dischargePressureChamber2 = new Evaluation("TorvoZo", "lblDischargePressureChamber2", "unit_kPa", (byte)41);
            _suctionPressureChamber2 = new Evaluation("TorvoZo", "lblSuctionPressureChamber2", "unit_kPa", (byte)42);
            _maximumPressureChamber2 = new Evaluation("TorvoZo", "lblMaximumPressureChamber2", "unit_kPa", (byte)43);
            _minimumPressureChamber2 = new Evaluation("TorvoZo", "lblMinimumPressureChamber2", "unit_kPa", (byte)44);
            _compressionRatioChamber2 = new Evaluation("TorvoZo", "lblCompressionRatioChamber2", "unit_none", (byte)45);

            _peakRodCompression = new Evaluation("TorvoZo", "lblPeakRodCompression", "unit_kilonewton", (byte)46);
            _peakRodTension = new Evaluation("TorvoZo", "lblPeakRodTension", "unit_kilonewton", (byte)47);
            _degreeOfRodReversal = new Evaluation("TorvoZo", "lblDegreeOfRodReversal", "unit_grad", (byte)48);

            AvailableEvaluations = new List<Evaluation>
            {
                _dischargePressureChamber1,
                _suctionPressureChamber1,
                _maximumPressureChamber1,
                _minimumPressureChamber1,
                _compressionRatioChamber1,

                _dischargePressureChamber2,
                _suctionPressureChamber2,
                _maximumPressureChamber2,
                _minimumPressureChamber2,
                _compressionRatioChamber2,

                _peakRodCompression,
                _peakRodTension,
                _degreeOfRodReversal
            };

            // First run picks discharge pressure of chamber 1, which through the setter sets
            // range, unit and the active scalar source; a preset selection is only announced
            // again.
            if (SelectedEvaluation == null)
            {
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
            }
            else
            {
                RaisePropertyChanged("SelectedEvaluation");
            }
        }

        /// <summary>
        /// Protected setter so only initialization, here or in a derived class, replaces the list.
        /// </summary>
        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get => _availableEvaluations;
            protected set
            {
                _availableEvaluations = value;
                RaisePropertyChanged();
            }
        }

        #region IResetCustomSetting
        /// <summary>
        /// Reports no custom settings for any group and ignores resets and writes.
        /// </summary>
        public void ResetCustomSetting(string groupName) {}

        public bool HasCustomSettings(string groupName)
        {
            return false;
        }

        public bool GetCustomSettings(string groupName)
        {
            return false;
        }

        public void SetCustomSettings(string groupName, bool value) {}
        #endregion

        protected string EvaluationMetaPath => "Measurement.Evaluation";
        protected string MeasurementRangeMetaPath => "Measurement.Range";
        protected string MeasurementCustomSettingsMetaPath => "MeasurementCS";

        /// <summary>
        /// Area from diameter in the caller's unit: 300 mm gives 70 685.8 mm², while 0.3 m gives
        /// 0.0707 m².
        /// </summary>
        private static double CircleArea(double diameter)
        {
            double d2 = diameter / 2;
            return d2 * d2 * Math.PI;
        }

        /// <summary>
        /// Writes configuration values, the measurement block, status control and data log
        /// requests, then the display metadata. Needs a selected key source and evaluation.
        /// </summary>
        public virtual void WriteToContainer(AtgContainer configContainer)
        {
            // Rebuilt first so the not-OK source reflects the feeders' current bypass settings.
            UpdateMeasurementNotOkBlockDataSource();

            configContainer.GetBlock<BasisInfo>(_ba_BasisInfo).SetValue("PointIdCombined", this.PointId);

            var doc = configContainer.GetStatusMetaData();

            // Values under this root are read back by ReadFromContainer from the same paths.
            string root = @"Config.CylinderPressure.Channel_Combined";

            // Only the key source's Index is stored; ReadFromContainer matches on it.
            doc.SetElement($"{root}.SelectedKeySource.C", SelectedKeySource.Value.Index);
            doc.SetElement($"{root}.AmbientPressure.C", AmbientPressure);
            doc.SetElement($"{root}.PistonAngle.C", PistonAngle);
            doc.SetElement($"{root}.StrokeLength.C", StrokeLength);
            doc.SetElement($"{root}.ConnectionRodLength.C", ConnectionRodLength);
            doc.SetElement($"{root}.PistonWeight.C", PistonWeight);
            doc.SetElement($"{root}.CrossheadWeight.C", CrossheadWeight);
            doc.SetElement($"{root}.PistonDiameter.C", PistonDiameter);
            doc.SetElement($"{root}.PistonRodDiameter.C", PistonRodDiameter);
            doc.SetElement($"{root}.TailRodDiameter.C", TailRodDiameter);
            doc.SetElement($"{root}.AmbientPressure.C", AmbientPressure);
            doc.SetElement($"{root}.SelectedEvaluation.C", SelectedEvaluation.EvaluationId);
            doc.SetElement($"{root}.NominalSpeed.C", NominalSpeed);
            doc.SetElement($"{root}.RodLoad.C", (byte)RodLoad);
            doc.SetElement($"{root}.MeasuringRange.C", MeasuringRange);

            doc.SetElement($"{root}.Input1.C", (byte)Input1);

            CylinderPressure measureConfig = configContainer.GetBlock<CylinderPressure>(_ba_Measure);
            // Decimation comes from the nominal speed and the filter cutoff from the decimation,
            // so both chambers share one filter setting.
            Decimation decimation = chooseDecimationrate(NominalSpeed);
            float cutoffFreq = chooseCutoffFreq(decimation);

            // Both constant chamber values are cleared before the inputs are assigned.
            measureConfig.Constantvaluechamber2 = 0;
            measureConfig.Constantvaluechamber1 = 0;

            // Chamber1 routes feeder 1 to acquisition chamber 1 and feeder 2 to chamber 2;
            // Chamber2 swaps them. Each chamber takes its source, scale, offset, range and filter
            // from the same feeder.
            switch (Input1)
            {
                case ChamberEnum.Chamber1:
                    {
                        measureConfig.Acqchamber1.Datasource = _feeder1.Source;
                        measureConfig.Acqchamber1.Sensitivityfactorvolttosi = (float)_feeder1.Volt2SIFactor;
                        // The feeder's voltage offset is written with the opposite sign.
                        measureConfig.Acqchamber1.Voltageoffset = -(float)_feeder1.VoltageOffset;
                        VoltageRangeHelper.SetVoltageRange(measureConfig.Acqchamber1.Validvoltagerange, (float)_feeder1.ValidDCRangeMin, (float)_feeder1.ValidDCRangeMax, 0.0f);
                        SetFilter(measureConfig.Acqchamber1.Antialiasingfilter, cutoffFreq);
                        measureConfig.Acqchamber2.Datasource = _feeder2.Source;
                        measureConfig.Acqchamber2.Sensitivityfactorvolttosi = (float)_feeder2.Volt2SIFactor;
                        measureConfig.Acqchamber2.Voltageoffset = -(float)_feeder2.VoltageOffset;

                        VoltageRangeHelper.SetVoltageRange(measureConfig.Acqchamber2.Validvoltagerange, (float)_feeder2.ValidDCRangeMin, (float)_feeder2.ValidDCRangeMax, 0.0f);
                        SetFilter(measureConfig.Acqchamber2.Antialiasingfilter, cutoffFreq);
                        break;
                    }
                case ChamberEnum.Chamber2:
                    {
                        measureConfig.Acqchamber1.Datasource = _feeder2.Source;
                        measureConfig.Acqchamber1.Sensitivityfactorvolttosi = (float)_feeder2.Volt2SIFactor;
                        measureConfig.Acqchamber1.Voltageoffset = -(float)_feeder2.VoltageOffset;
                        VoltageRangeHelper.SetVoltageRange(measureConfig.Acqchamber1.Validvoltagerange, (float)_feeder2.ValidDCRangeMin, (float)_feeder2.ValidDCRangeMax, 0.0f);
                        SetFilter(measureConfig.Acqchamber1.Antialiasingfilter, cutoffFreq);
                        measureConfig.Acqchamber2.Datasource = _feeder1.Source;
                        measureConfig.Acqchamber2.Sensitivityfactorvolttosi = (float)_feeder1.Volt2SIFactor;
                        measureConfig.Acqchamber2.Voltageoffset = -(float)_feeder1.VoltageOffset;
                        VoltageRangeHelper.SetVoltageRange(measureConfig.Acqchamber2.Validvoltagerange, (float)_feeder1.ValidDCRangeMin, (float)_feeder1.ValidDCRangeMax, 0.0f);
                        SetFilter(measureConfig.Acqchamber2.Antialiasingfilter, cutoffFreq);
                        break;
                    }
            }

            measureConfig.Decimationrate = decimation;
            // Speed comes from a key signal with one pulse per revolution.
            measureConfig.Speedsettings.Tachmode = TachModeEnum.TACH_MODE_KEY;
            measureConfig.Speedsettings.Numberofteeth = 1;
            measureConfig.Speedsettings.Timeout = 10;

            // The default start trigger is fixed-time; slot 0 uses a key trigger with 1 and 1, and
            // slots 1 to 4 use 1 and int.MaxValue.
            SpeedSettingsExtHelper.SetTriggerMode(measureConfig.Speedsettings.Speedstarttriggermodedefault, TriggerModeTypesExt.FIXTIME, 10000, 0);
            SpeedSettingsExtHelper.SetTriggerMode(measureConfig.Speedsettings.Speedstarttriggermode[0], TriggerModeTypesExt.KEYTRIGGER_NX, 1, 1);
            SpeedSettingsExtHelper.SetTriggerMode(measureConfig.Speedsettings.Speedstarttriggermode[1], TriggerModeTypesExt.KEYTRIGGER_NX, 1, int.MaxValue);
            SpeedSettingsExtHelper.SetTriggerMode(measureConfig.Speedsettings.Speedstarttriggermode[2], TriggerModeTypesExt.KEYTRIGGER_NX, 1, int.MaxValue);
            SpeedSettingsExtHelper.SetTriggerMode(measureConfig.Speedsettings.Speedstarttriggermode[3], TriggerModeTypesExt.KEYTRIGGER_NX, 1, int.MaxValue);
            SpeedSettingsExtHelper.SetTriggerMode(measureConfig.Speedsettings.Speedstarttriggermode[4], TriggerModeTypesExt.KEYTRIGGER_NX, 1, int.MaxValue);


            // The key source's value is one of the two tacho addresses.
            measureConfig.Speedsettings.Tachselect = SelectedKeySource.Value;
            measureConfig.Pistonangle = (float)PistonAngle;

            // Areas are written in mm² because the diameters are passed in mm, unlike the m² used
            // for the range limit.
            measureConfig.Pistonarea = (float)CircleArea(PistonDiameter);
            measureConfig.Rodareacrankside = (float)CircleArea(PistonRodDiameter);
            measureConfig.Rodareaheadside = (float)CircleArea(TailRodDiameter);

            // Crank length is half the stroke, e.g. 290 mm gives 145 mm.
            measureConfig.Cranklength = (float)StrokeLength / 2;
            measureConfig.Connectionrodlength = (float)ConnectionRodLength;

            measureConfig.Offsetforce = 0;
            measureConfig.Ambientpressure = (float)AmbientPressure;
            // Twice the rotational frequency: 270 rpm gives 4.5 × 2 = 9 Hz.
            measureConfig.Uppercutofffreqfordegreesofrodreversal = (float)(NominalSpeed / 60) * 2;

            // Same weight choice as in the range calculation: 340 kg at the crosshead pin with the
            // defaults, 145 kg at the piston rod.
            switch (RodLoad)
            {
                case RodLoadEnum.AtCrossHeadPin:
                    measureConfig.Weight = (float) (CrossheadWeight + PistonWeight);
                    break;
                case RodLoadEnum.AtPistonRod:
                    measureConfig.Weight = (float)PistonWeight;
                    break;
            }

            // Only simulation items marked selected by UpdateScalarSource get bound to the
            // measurement block.
            simManager.getEnumeratorOfSelectedSources(SimChannelType.Me_Ch_C).ForEach(x =>
            {
                x.setDataSource(configContainer, _ba_Measure);
            });


            // Set Status control
            StatusManager statusControl = configContainer.GetBlock<StatusManager>(_ba_statusManager);

            // Six internal states, all expecting 0: channel 1, channel 2 and both for the full
            // masks, then the same order for the delayed-only masks.
            statusControl.Internalstate[0].Expectationvalue = 0;
            statusControl.Internalstate[0].Internalstatusmask = (int)GetChannelNOkDelayedMask(1);
            statusControl.Internalstate[1].Expectationvalue = 0;
            statusControl.Internalstate[1].Internalstatusmask = (int)GetChannelNOkDelayedMask(2);
            statusControl.Internalstate[2].Expectationvalue = 0;
            statusControl.Internalstate[2].Internalstatusmask = (int)(GetChannelNOkDelayedMask(1) | GetChannelNOkDelayedMask(2));
            statusControl.Internalstate[3].Expectationvalue = 0;
            statusControl.Internalstate[3].Internalstatusmask = (int)(GetChannelNOkDelayedOnlyMask(1));
            statusControl.Internalstate[4].Expectationvalue = 0;
            statusControl.Internalstate[4].Internalstatusmask = (int)(GetChannelNOkDelayedOnlyMask(2));
            statusControl.Internalstate[5].Expectationvalue = 0;
            statusControl.Internalstate[5].Internalstatusmask = (int)(GetChannelNOkDelayedOnlyMask(1) | GetChannelNOkDelayedOnlyMask(2));

            // Stores the config entries now; WriteMetadataToContainer fetches the document again
            // and adds display metadata to it.
            configContainer.SetStatusMetaData(doc);

            // Datalog
            DataLogReq datalogReq = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq1);
            // One data log request per channel, each pointing at its own second address value.
            DataLogReq datalogReq2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq2);

            DataLogReqHelper.SetDataLogReq(datalogReq, new BlockAddress(0x03, 0x01, 3));
            DataLogReqHelper.SetDataLogReq(datalogReq2, new BlockAddress(0x03, 0x02, 3));

            // Runs last, after the scalar source and status masks are current.
            WriteMetadataToContainer(configContainer);
        }

        /// <summary>
        /// Sets the filter type with order 3, the given upper cutoff, a zero lower cutoff and no
        /// damping or ripple.
        /// </summary>
        private static void SetFilter(DigitalFilter filter, float cutoffFreq)
        {
            filter.Type = FilterType.BUTT_LOWPASS;
            filter.Cutofffrequencyhigh = cutoffFreq;
            filter.Cutofffrequencylow = 0;
            filter.Order = 3;
            filter.Damping = 0;
            filter.Ripple = 0;
        }
        /// <summary>
        /// Chooses the smallest rate step that still gives at least 0.5° per sample at the nominal
        /// speed. For example, 270 rpm is 1620 °/s, which needs 3240 samples, so the result is
        /// FREQ_4000HZ. Above 24 000 samples the result is FREQ_48000HZ.
        /// </summary>
        private Decimation chooseDecimationrate(double speed)
        {
            // Degrees turned per second, e.g. 270 rpm gives 4.5 × 360 = 1620.
            double rotationAngle = (speed / 60) * 360; // [° per sec]

            const double degreePerSegmentMin = 0.5;

            double maxSamples = rotationAngle / degreePerSegmentMin;
            if (maxSamples <= 1000) { return Decimation.FREQ_1000HZ; }
            if (maxSamples <= 2000) { return Decimation.FREQ_2000HZ; }
            if (maxSamples <= 3000) { return Decimation.FREQ_3000HZ; }
            if (maxSamples <= 4000) { return Decimation.FREQ_4000HZ; }
            if (maxSamples <= 6000) { return Decimation.FREQ_6000HZ; }
            if (maxSamples <= 8000) { return Decimation.FREQ_8000HZ; }
            if (maxSamples <= 12000) { return Decimation.FREQ_12000HZ; }
            if (maxSamples <= 24000) { return Decimation.FREQ_24000HZ; }
            return Decimation.FREQ_48000HZ;
        }
        private float chooseCutoffFreq(Decimation decimation)
        {
            // Divides the decimation's numeric value by 2.56; a value of 4000 would give 1562.5.
            return (int)decimation / 2.56f;
        }

        /// <summary>
        /// With the default 12 segments each spans 30 degrees, and segments per second come from
        /// integer division of the numeric decimation value by 10; a value of 4000 gives 400 / 30 ×
        /// 60 = 800.
        /// </summary>
        private double getMinSpeed(Decimation decimation, double SegmentPerRevolution = 12)
        {
            double degreePerSegment = 360.0 / SegmentPerRevolution; // revolution per sec
            int segmentsPerSecond = (int)decimation / 10;
            return (double)segmentsPerSecond / degreePerSegment * 60;
        }

        /// <summary>
        /// Restores values through the property setters, so each geometry setter recalculates the
        /// range limit and the evaluation setter switches the scalar source.
        /// </summary>
        public virtual void ReadFromContainer(AtgContainer configContainer)
        {
            BasisInfo m = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            // PointId is read only when the entry exists; otherwise the current value stays.
            if (m.PathExist("PointIdCombined"))
            {
                PointId = m.GetValue<string>("PointIdCombined");
            }

            var docStatus = configContainer.GetStatusMetaData();

            var root = @"Config.CylinderPressure.Channel_Combined";

            // Values are read as stored by WriteToContainer under the same root path.
            AmbientPressure = docStatus.GetElementValue<double>($"{root}.AmbientPressure.C");
            PistonAngle = docStatus.GetElementValue<double>($"{root}.PistonAngle.C");
            StrokeLength = docStatus.GetElementValue<double>($"{root}.StrokeLength.C");
            ConnectionRodLength = docStatus.GetElementValue<double>($"{root}.ConnectionRodLength.C");
            PistonWeight = docStatus.GetElementValue<double>($"{root}.PistonWeight.C");
            CrossheadWeight = docStatus.GetElementValue<double>($"{root}.CrossheadWeight.C");
            PistonDiameter = docStatus.GetElementValue<double>($"{root}.PistonDiameter.C");
            PistonRodDiameter = docStatus.GetElementValue<double>($"{root}.PistonRodDiameter.C");
            TailRodDiameter = docStatus.GetElementValue<double>($"{root}.TailRodDiameter.C");
            AmbientPressure = docStatus.GetElementValue<double>($"{root}.AmbientPressure.C");
            NominalSpeed = docStatus.GetElementValue<double>($"{root}.NominalSpeed.C");

            var evaluationId = docStatus.GetElementValue<byte>($"{root}.SelectedEvaluation.C");
            var keyId = docStatus.GetElementValue<byte>($"{root}.SelectedKeySource.C");

            // FirstOrDefault leaves the selection null when no stored Index or id matches.
            SelectedKeySource = KeySources.FirstOrDefault(x => x.Value.Index == keyId);
            SelectedEvaluation = AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evaluationId);
            RodLoad = (RodLoadEnum)docStatus.GetElementValue<byte>($"{root}.RodLoad.C");
            // The measuring range is read after the evaluation, so the scalar sources already
            // exist when their range is applied.
            MeasuringRange = docStatus.GetElementValue<double>($"{root}.MeasuringRange.C");

            // Through the setter, Input2 is refreshed only if the stored chamber differs from the
            // current one.
            Input1 = (ChamberEnum)docStatus.GetElementValue<byte>($"{root}.Input1.C");

            // The loaded values become the baseline for change detection.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Always contains the card-wide error bits; channel 1 or 2 adds its own sensor and DC
        /// signal bits, now and delayed. Other channel numbers get only the card-wide bits.
        /// </summary>
        public virtual uint GetChannelNOkDelayedMask(byte channelNo)
        {
            var mask = new SystemStateConst();
            uint bitmask = 0x0;

            bitmask |= mask.SW_ERR;
            bitmask |= mask.HW_ERR;
            bitmask |= mask.TEMP_SHUTDOWN;
            bitmask |= mask.STATUS_NOT_OPERATIONAL;
            
            // Bypass and delayed error count as not OK only for a channel whose feeder says bypass
            // affects channel OK.
            if ((channelNo == 1 && _feeder1.BypassAffectsCokViewModel.BypassAffectsCok)
                || (channelNo == 2 && _feeder2.BypassAffectsCokViewModel.BypassAffectsCok))
            {
                bitmask |= mask.BYPASS;
                bitmask |= mask.ERR_DELAYED;
            }

            if (channelNo == 1) 
            {
                bitmask |= mask.SENSOR_IDX1_NOK;
                bitmask |= mask.SENSOR_IDX1_NOK_DELAYED;
                bitmask |= mask.SIGNAL_DC_IDX1_NOK;
                bitmask |= mask.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            else if (channelNo == 2) 
            { 
                bitmask |= mask.SENSOR_IDX2_NOK;
                bitmask |= mask.SENSOR_IDX2_NOK_DELAYED;
                bitmask |= mask.SIGNAL_DC_IDX2_NOK;
                bitmask |= mask.SIGNAL_DC_IDX2_NOK_DELAYED;
            }
            return bitmask;
        }


        /// <summary>
        /// Only the delayed bits: the general delayed error plus the channel's delayed sensor and
        /// signal bits, or just the general bit for other channel numbers.
        /// </summary>
        public uint GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            uint bitmask = 0x0;
            var mask = new SystemStateConst();

            bitmask |= mask.ERR_DELAYED;

            if (channelNo == 1)
            {
                bitmask |= mask.SENSOR_IDX1_NOK_DELAYED;
                bitmask |= mask.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            else if (channelNo == 2)
            {
                bitmask |= mask.SENSOR_IDX2_NOK_DELAYED;
                bitmask |= mask.SIGNAL_DC_IDX2_NOK_DELAYED;
            }
            return bitmask;
        }

        /// <summary>
        /// Keeps the profile used by the key cross check and by the metadata's basic view model
        /// lookup.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get => _profile;
            set
            {
                _profile = value;

                // When either digital-input key function changes, SelectedKeySource is announced
                // again so listeners pick up the changed key validity.
                if (value is CylinderPressureCombinedProfile combined)
                {
                    combined.DigitalInPins.Key1Fct.PropertyChanged += (s, e) =>
                    {
                        RaisePropertyChanged(nameof(SelectedKeySource));
                    };
                    combined.DigitalInPins.Key2Fct.PropertyChanged += (s, e) =>
                    {
                        RaisePropertyChanged(nameof(SelectedKeySource));
                    };
                }
            }
        }
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    }

}
