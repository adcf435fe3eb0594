/*
 * Configures one cylinder pressure measurement channel, 1 or 2, of the dual monitor. It holds the
 * chosen evaluation, chamber, tach key and machine geometry, checks them against each other, and
 * writes them to the device configuration container. The constructor builds, in a fixed order, the
 * block addresses, key sources, status addresses, thirteen simulation-backed scalar sources and
 * the evaluation list, then snapshots the values for change tracking. Changing the evaluation or
 * chamber reselects one scalar source and its simulation item, and changes to the evaluation,
 * geometry or feeder window recompute the allowed maximum of MeasuringRange. WriteToContainer
 * stores the config keys, fills the measure block, status manager and data log request, and then
 * adds display metadata, which ReadFromContainer reads back by the same keys.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using GenericUIModule.WidgetDescription;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using WendyBaseInterface.WendyProfile;
using WendyProfilModule.Groups;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using Wendy = WendyProfileModule.ProfileHelper;
using StatusHelper = DixonProfileModule.Common.StatusHelper;

namespace DixonProfileModule.ProfileDixon.Dual.CylinderPressure
{
    /// <summary>
    /// Configuration view model for one measurement of the Cylinder Pressure function
    /// </summary>
    [I18N("DixonProfileModule")]
    public class CylinderPressureSingleMeasurementViewModel : BindableBase, IScalarMeasurement, IChannelOk, WendyBaseInterface.WendyProfile.IResetCustomSetting, CommonDeviceInterface.Profile.IProfilePart
    {
        #region protected field members

        /// <summary>
        /// The sensor input that feeds this channel. Its valid DC window and volt-to-SI factor set
        /// the range maximum. Its source, offset and factor configure the acquisition. Its point
        /// id, unit and bypass flags are copied into the metadata at each write.
        /// </summary>
        protected ISensorInputExt feeder;
        /// <summary>
        /// Created in the constructor with the argument true. It holds one simulation item per
        /// scalar source and remembers which source of each channel type is selected.
        /// UpdateScalarSource, WriteToContainer and WriteMetadataToContainer all work through it.
        /// </summary>
        protected SimulationModeManager simManager;

        #endregion protected field members

        #region private field members


        /// <summary>
        /// Chamber 2 is the default. Until a configuration is loaded, every pressure evaluation
        /// resolves to a chamber 2 scalar source and WriteToContainer acquires chamber 2.
        /// </summary>
        private ChamberEnum _chamber = ChamberEnum.Chamber2;
        /// <summary>
        /// Stays null until InitEvaluations selects the first evaluation during construction.
        /// </summary>
        private Evaluation _selectedEvaluation;
        /// <summary>
        /// Zero until the first UpdateRangeMaxAndUnit, which the SelectedEvaluation setter runs
        /// from InitEvaluations.
        /// </summary>
        private double _measuringRangeMax;
        /// <summary>
        /// Default range of 600 in the unit of the selected evaluation. InitIScalarMeasurement
        /// copies it into every scalar source as RangeMax.
        /// </summary>
        private double _measuringRange = 600;
        private string _measuringRangeUnit;
        /// <summary>
        /// Default piston angle in degrees. It only passes through to the measure block.
        /// </summary>
        private double _pistonAngle = 45;
        /// <summary>
        /// Filled once by InitKeySources with the two tach inputs and never replaced afterwards.
        /// </summary>
        private List<KeySource> _keySources;
        private KeySource _selectedKeySource;
        /// <summary>
        /// Machine defaults in the units that the Unit attributes declare: speed in rpm, lengths
        /// and diameters in millimetres, weights in kilograms. The worked examples in
        /// UpdateRangeMaxAndUnit use these values.
        /// </summary>
        private double _nominalSpeed = 270;
        private double _strokeLength = 270;
        private double _connectionRodLength = 770;
        private double _pistonWeight = 145;
        private double _crossheadWeight = 195;
        private double _pistonDiameter = 300;
        private double _pistonRodDiameter = 95;
        private double _tailRodDiameter = 95;
        /// <summary>
        /// Standard atmospheric pressure in kPa, inside the 70 to 120 validator window.
        /// </summary>
        private double _ambientPressure = 101.325;
        /// <summary>
        /// Crosshead pin is the default, so piston and crosshead mass both count until a
        /// configuration says otherwise.
        /// </summary>
        private RodLoadEnum _rodLoad = RodLoadEnum.AtCrossHeadPin;

        /// <summary>
        /// The eight evaluation instances built by InitEvaluations. The selection logic compares
        /// SelectedEvaluation with these fields by reference, so a selection must be one of these
        /// exact objects to map to a scalar source.
        /// </summary>
        protected Evaluation _dischargePressure;
        protected Evaluation _suctionPressure;
        protected Evaluation _maximumPressure;
        protected Evaluation _minimumPressure;
        protected Evaluation _compressionRatio;
        protected Evaluation _peakRodCompression;
        protected Evaluation _peakRodTension;
        protected Evaluation _degreeOfRodReversal;
        /// <summary>
        /// Set once in the constructor to 1 or 2. Every block address, metadata path and status
        /// slot of this channel is derived from it.
        /// </summary>
        private int _channelNumber = 0;

        /// <summary>
        /// Empty until InitEvaluations runs, so CheckSelectedEvaluation reports an error for any
        /// selection made before that.
        /// </summary>
        private IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();

        /// <summary>
        /// One source per evaluation and chamber: the suffix 1 or 2 is the chamber, and the three
        /// rod values have no chamber variant. All are created in InitIScalarMeasurement, and only
        /// the one chosen by UpdateScalarSource is exposed.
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

        /// <summary>
        /// Status manager addresses for the channel OK bits. InitMeasurementSources fills them, and
        /// the IChannelOk properties expose them again.
        /// </summary>
        protected BlockAddress _measurementNotOkSource;
        protected BlockAddress _measurementDelayedNotOkSource;
        protected BlockAddress _measurementOkSource;
        protected BlockAddress _measurementDelayedOkSource;
        protected BlockAddress _additionalMeasurementOkSource;
        /// <summary>
        /// Masked view of the system status word. It is rebuilt whenever the bypass flags may have
        /// changed.
        /// </summary>
        protected BlockDataSource _measurementNotOkBlockDataSource;

        /// <summary>
        /// Holds at most one entry, the source picked by UpdateScalarSource. Each change replaces
        /// it with a new list instead of modifying it.
        /// </summary>
        private IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();
        private string _displayName;
        /// <summary>
        /// Channel1 or Channel2, matching the constructor's channel number.
        /// </summary>
        private ChannelEnum _measureChannel;
        private string _measurementDisplayName;

        /// <summary>
        /// Compares the watched properties against the last snapshot and drives HasChanges.
        /// </summary>
        protected ChangeDetector<CylinderPressureSingleMeasurementViewModel> _changeDetector;
        private bool _hasChanges;

        /// <summary>
        /// Lazy cache for ConfigGroups; null until the first read.
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;

        /// <summary>
        /// Backing field for Profile; null until the owner assigns it.
        /// </summary>
        private CommonDeviceInterface.Profile.AbstractConfigProfile _profile;

        #endregion private field members

        #region protected field variables

        /// <summary>
        /// Filled by InitBlockAddress. System state, basis info, both tach inputs and the status
        /// manager are the same for every channel. Measure, data log request and cylinder pressure
        /// status depend on the channel number.
        /// </summary>
        protected BlockAddress _ba_SystemState;
        protected BlockAddress _ba_BasisInfo;
        protected BlockAddress _ba_Tach1;
        protected BlockAddress _ba_Tach2;
        protected BlockAddress _ba_DataLogReq;
        protected BlockAddress _ba_Measure;
        /// <summary>
        /// Same block type and instance as the status addresses created in InitMeasurementSources.
        /// WriteToContainer fetches the status manager block through it.
        /// </summary>
        private BlockAddress _ba_statusManager;
        protected BlockAddress _ba_CylinderPressureStatus;

        #endregion

        #region public properties
        /// <summary>
        /// the profile this profile part belongs to
        /// </summary>
        public CommonDeviceInterface.Profile.AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            set
            {
                // Null and non-dual profiles are stored as well; they only skip the handler wiring
                // below.
                _profile = value;
                // Only the dual profile exposes the key functions. Any change to Key1Fct or
                // Key2Fct re-raises SelectedKeySource so that bindings and CrossCheckKeySetting
                // re-evaluate. The handlers are added on every set and are never removed.
                if (value is DixonMonitorDualProfile profile)
                {
                    // The lambdas ignore sender and arguments and only raise SelectedKeySource.
                    // CrossCheckKeySetting reads the key function flags itself each time it runs.
                    profile.DigitalIn.Key1Fct.PropertyChanged += (s, e) =>
                    {
                        RaisePropertyChanged(nameof(SelectedKeySource));
                    };
                    profile.DigitalIn.Key2Fct.PropertyChanged += (s, e) =>
                    {
                        RaisePropertyChanged(nameof(SelectedKeySource));
                    };
                }
            }
        }

        /// <summary>
        /// Read-only access to this channel's simulation manager for callers outside the view
        /// model.
        /// </summary>
        public SimulationModeManager SimManager => simManager;

        /// <summary>
        /// Shown first in the Measurement group and offered from AvailableEvaluations by their
        /// DisplayName.
        /// </summary>
        [Important(true)]
        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(10)]
        [Selection("AvailableEvaluations", "DisplayName")]
        public Evaluation SelectedEvaluation
        {
            get { return _selectedEvaluation; }
            set
            {
                // Setting the evaluation first rebuilds ScalarSources, then recomputes the range
                // limit. The order matters because UpdateScalarSource also reselects the
                // simulation source for this channel.
                _selectedEvaluation = value;
                // The notification goes out before the scalar source and range are updated.
                // Handlers of this event therefore still see the previous ScalarSources and
                // MeasuringRangeMax.
                RaisePropertyChanged(nameof(SelectedEvaluation)); ;
                UpdateScalarSource();
                // Needed because the evaluation fixes the unit. Switching from discharge pressure
                // to peak rod compression moves the maximum from the kPa branch to the kilonewton
                // branch.
                UpdateRangeMaxAndUnit();
            }
        }

        /// <summary>
        /// Second entry of the Measurement group. There is no validator, so any enum value is
        /// accepted.
        /// </summary>
        [DisplayName("lblChamber")]
        [Description("ttChamber")]
        [Group("Measurement")]
        [Order(20)]
        public ChamberEnum Chamber
        {
            get { return _chamber; }
            set
            {
                _chamber = value;
                RaisePropertyChanged(nameof(Chamber));
                // The chamber chooses between the chamber 1 and chamber 2 scalar sources for the
                // pressure evaluations. The rod evaluations ignore it.
                UpdateScalarSource();
            }
        }


        /// <summary>
        /// Area of a circle from its diameter, in the square of the diameter's unit. Example: 300
        /// mm gives about 70 686 mm².
        /// </summary>
        private static double CircleArea(double diameter)
        {
            // This is the radius: 300 gives 150, and 150 · 150 · pi ≈ 70 686.
            var a = diameter / 2;
            return a * a * Math.PI;
        }

        /// <summary>
        /// Recomputes the upper limit offered for MeasuringRange from the selected evaluation's
        /// unit, the sensor's valid DC window and the machine geometry. It runs whenever one of
        /// those inputs changes, so the RangeValidator on MeasuringRange always checks against a
        /// current maximum.
        /// </summary>
        private void UpdateRangeMaxAndUnit()
        {
            // With no evaluation selected the unit falls back to "unit_none", which lands in the
            // default branch and gives a maximum of 100.
            MeasuringRangeUnit = SelectedEvaluation?.Unit_id ?? "unit_none";

            // The sensor window is taken as an absolute span, so swapping min and max gives the
            // same result. Example: a 1 V to 9 V window spans 8 V.
            var deltaVoltage = Math.Abs(feeder.ValidDCRangeMax - feeder.ValidDCRangeMin);
            // Full-scale reading in SI units: the voltage span times the sensitivity. For the 8 V
            // span with a factor of 100 this gives 800.
            var si = deltaVoltage * feeder.Volt2SIFactor;

            // The unit strings come from the evaluations built in InitEvaluations: kPa for the
            // four pressures, kilonewton for the two rod loads, grad for rod reversal and none for
            // compression ratio.
            switch (MeasuringRangeUnit)
            {

                case "unit_kPa":
                    // The pressure maximum is the sensor's full-scale reading itself. The example
                    // span of 8 V with factor 100 allows ranges up to 800.
                    MeasuringRangeMax = si;
                    break;
                // Rod load maximum: full-scale pressure times piston area, plus the inertia force
                // of the reciprocating mass at the computed acceleration.
                case "unit_kilonewton":
                    {
                        // PistonDiameter is entered in millimetres and converted to metres before
                        // the area is taken. With the default of 300 mm the area is about 0.0707
                        // m², so an SI span of 800 gives about 56.5.
                        var area = si * CircleArea(PistonDiameter / 1000d);

                        // omega = nominalspeed(min-1) * 2 * PI / 60 (*PI/30)
                        var omega = 2 * Math.PI * NominalSpeed / 60;
                        // Crank radius is half the stroke, converted to metres. The default 270 mm
                        // stroke gives 0.135 m.
                        var crankRadius = (StrokeLength / 2) / 1000d;
                        // 770 mm gives 0.77 m. The acceleration on the next line sums the term
                        // omega²·r and the term omega²·r²/l. With 270 rpm (omega ≈ 28.27 rad/s), r
                        // = 0.135 and l = 0.77 that is about 107.9 + 18.9 ≈ 126.8 m/s². The
                        // absolute value keeps it positive.
                        var rodLength = ConnectionRodLength / 1000d;
                        // a = A(t) ..Kolbenbeschleunigung [m/s*s]
                        var a = Math.Abs(-(omega * omega * crankRadius * crankRadius / rodLength) - (omega * omega * crankRadius));
                        // Starts at zero, so a RodLoad value matched by neither case contributes
                        // no inertia force.
                        var factor = 0d;
                        // The moving mass depends on where the rod load is referred. At the
                        // crosshead pin both masses count; at the piston rod only the piston
                        // counts. Any other enum value leaves the factor at 0, so only the
                        // pressure term remains.
                        switch (RodLoad)
                        {
                            case RodLoadEnum.AtCrossHeadPin:
                                // With the defaults this is (195 + 145) kg · 126.9 m/s² ≈ 43 140
                                // N.
                                factor = (CrossheadWeight + PistonWeight) * a;
                                break;
                            case RodLoadEnum.AtPistonRod:
                                // Only the piston mass counts here. With the defaults this is 145
                                // kg · 126.8 m/s² ≈ 18 390 N, which lowers the total to about 18.4
                                // + 56.5 ≈ 74.9.
                                factor = PistonWeight * a;
                                break;
                        }
                        // The inertia force in newtons is divided by 1000 and added to the
                        // pressure term. With the defaults above this gives about 43.1 + 56.5 ≈
                        // 99.6.
                        var forceInN = (factor / 1000) + area;
                        // When the feeder's SI values are in kPa, both terms come out in
                        // kilonewtons. kPa times m² is kN, and newtons divided by 1000 are kN,
                        // which matches the evaluation's unit_kilonewton.
                        MeasuringRangeMax = forceInN;
                        break;
                    }
                case "unit_grad":
                    // Angles are limited to half a revolution.
                    MeasuringRangeMax = 180;
                    break;
                // Compression ratio uses unit_none and lands here. So does the "unit_none"
                // fallback when no evaluation is selected, and any unit string not listed above.
                case "unit_none":
                default:
                    MeasuringRangeMax = 100;
                    break;
            }
        }

        /// <summary>
        /// Referenced by name from the RangeValidator on MeasuringRange. Only UpdateRangeMaxAndUnit
        /// changes it through the private setter, and each change raises a notification so the
        /// validator limit follows.
        /// </summary>
        public double MeasuringRangeMax
        {
            get { return _measuringRangeMax; }
            private set
            {
                _measuringRangeMax = value;
                RaisePropertyChanged(nameof(MeasuringRangeMax));
            }
        }

        /// <summary>
        /// Named by the Unit attribute on MeasuringRange, so the range field carries the selected
        /// evaluation's unit.
        /// </summary>
        public string MeasuringRangeUnit
        {
            get { return _measuringRangeUnit; }
            private set
            {
                _measuringRangeUnit = value;
                RaisePropertyChanged(nameof(MeasuringRangeUnit));
            }
        }

        /// <summary>
        /// Min is fixed at 0. Max and the unit name MeasuringRangeMax and MeasuringRangeUnit with a
        /// leading !, the same form in both attributes.
        /// </summary>
        [Description("lblMeasuringRange")]
        [DisplayName("lblMeasuringRange")]
        [Group("Measurement")]
        [Order(30)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(
            Min = "0",
            Max = "!MeasuringRangeMax")]
        public double MeasuringRange
        {
            get { return _measuringRange; }
            set
            {
                _measuringRange = value;
                RaisePropertyChanged(nameof(MeasuringRange));
                // Pushes the new range to every scalar source, not only the selected one, so
                // switching the evaluation later keeps the same RangeMax.
                UpdateMeasuringRange();
            }
        }


        /// <summary>
        /// One decimal place, 0 to 360 degrees. It does not enter the range calculation;
        /// WriteToContainer copies it to the measure block as Pistonangle.
        /// </summary>
        [DisplayName("lblPistonAngle")]
        [Description("ttPistonAngle")]
        [Group("Measurement")]
        [Order(40)]
        [Unit("unit_grad", "false")]
        [DecimalPlaces("1")]
        [RangeValidator(Min = "0", Max = "360")]
        public double PistonAngle
        {
            get { return _pistonAngle; }
            set
            {
                _pistonAngle = value;
                RaisePropertyChanged(nameof(PistonAngle));
            }
        }

        /// <summary>
        /// Both keys are always offered. Key 1 is preselected, which keeps SelectedKeySource
        /// non-null for CrossCheckKeySetting and WriteToContainer. It must run after
        /// InitBlockAddress because the tach addresses are captured here.
        /// </summary>
        private void InitKeySources()
        {
            // Each entry pairs a text id with a tach block address. WriteToContainer stores the
            // address Index under SelectedKeySource, and ReadFromContainer matches the same Index.
            // The order of this list therefore does not affect loading.
            _keySources = new List<KeySource>
            {
                new KeySource("lblKey1", _ba_Tach1),
                new KeySource("lblKey2", _ba_Tach2)
            };
            SelectedKeySource = KeySources.FirstOrDefault();
        }

        /// <summary>
        /// The same list instance for the lifetime of the view model.
        /// </summary>
        public IEnumerable<KeySource> KeySources => _keySources;

        /// <summary>
        /// Offered from KeySources by DisplayName.
        /// </summary>
        [DisplayName("lblTacho")]
        [Description("ttTacho")]
        [Group("Measurement")]
        [Order(50)]
        [Selection("KeySources", "DisplayName")]
        public KeySource SelectedKeySource
        {
            get { return _selectedKeySource; }
            set
            {
                // The key does not affect the range limit. It only chooses the address written to
                // Tachselect, and CrossCheckKeySetting checks it.
                _selectedKeySource = value;
                RaisePropertyChanged(nameof(SelectedKeySource));
            }
        }


        /// <summary>
        /// Between 1 and 3000 rpm, no decimals. It sets omega in the kilonewton maximum. In
        /// WriteToContainer it also sets the decimation rate, the filter cutoff and the
        /// rod-reversal cutoff frequency.
        /// </summary>
        [DisplayName("lblNominalSpeed")]
        [Description("ttNominalSpeed")]
        [Group("Measurement")]
        [Order(60)]
        [RangeValidator(Min = "1", Max = "3000")]
        [Unit("unit_rotations_per_minute", "false")]
        [DecimalPlaces("0")]
        public double NominalSpeed
        {
            get { return _nominalSpeed; }
            set
            {
                _nominalSpeed = value;
                RaisePropertyChanged(nameof(NominalSpeed));
                // Speed scales the inertia term by omega². Doubling it from 270 to 540 rpm
                // quadruples the inertia part of the kilonewton maximum. For other units the
                // result is unchanged.
                UpdateRangeMaxAndUnit();
            }
        }
        /// <summary>
        /// Half of it is the crank radius in the range maximum and the Cranklength of the measure
        /// block. CrossConnectionRodLengthGreaterThanStrokeLength requires it to stay below
        /// ConnectionRodLength.
        /// </summary>
        [DisplayName("lblStrokeLength")]
        [Description("ttStrokeLength")]
        [Group("Measurement")]
        [Order(70)]
        [Unit("unit_millimeter", "false")]
        [RangeValidator(Min = "1", Max = "1000")]
        public double StrokeLength
        {
            get { return _strokeLength; }
            set
            {
                _strokeLength = value;
                RaisePropertyChanged(nameof(StrokeLength));
                UpdateRangeMaxAndUnit();
            }
        }
        /// <summary>
        /// Enters the second acceleration term as l and is written unchanged to
        /// Connectionrodlength.
        /// </summary>
        [DisplayName("lblConnectionRodLength")]
        [Description("ttConnectionRodLength")]
        [Group("Measurement")]
        [Order(80)]
        [Unit("unit_millimeter", "false")]
        [RangeValidator(Min = "1", Max = "3500")]
        public double ConnectionRodLength
        {
            get { return _connectionRodLength; }
            set
            {
                _connectionRodLength = value;
                RaisePropertyChanged(nameof(ConnectionRodLength));
                UpdateRangeMaxAndUnit();
            }
        }
        /// <summary>
        /// Counted as moving mass for both RodLoad choices, both in the range maximum and in the
        /// Weight of the measure block.
        /// </summary>
        [DisplayName("lblPistonWeight")]
        [Description("ttPistonWeight")]
        [Group("Measurement")]
        [Order(90)]
        [Unit("unit_kilogramm", "false")]
        [RangeValidator(Min = "0.1", Max = "2000")]
        public double PistonWeight
        {
            get { return _pistonWeight; }
            set
            {
                _pistonWeight = value;
                RaisePropertyChanged(nameof(PistonWeight));
                UpdateRangeMaxAndUnit();
            }
        }
        /// <summary>
        /// Counted only when RodLoad is AtCrossHeadPin, both in the range maximum and in the Weight
        /// of the measure block.
        /// </summary>
        [DisplayName("lblCrossheadWeight")]
        [Description("CrossheadWeight")]
        [Group("Measurement")]
        [Order(100)]
        [Unit("unit_kilogramm", "false")]
        [RangeValidator(Min = "0.1", Max = "2000")]
        public double CrossheadWeight
        {
            get { return _crossheadWeight; }
            set
            {
                _crossheadWeight = value;
                RaisePropertyChanged(nameof(CrossheadWeight));
                UpdateRangeMaxAndUnit();
            }
        }
        /// <summary>
        /// 0 to 1200 mm. Its circle area, converted to m², scales the pressure term of the
        /// kilonewton maximum. The same area in mm² is written as Pistonarea. Both rod diameters
        /// must stay below it.
        /// </summary>
        [DisplayName("lblPistonDiameter")]
        [Description("lblPistonDiameter")]
        [Group("Measurement")]
        [Order(110)]
        [Unit("unit_millimeter", "false")]
        [RangeValidator(Min = "0", Max = "1200")]
        public double PistonDiameter
        {
            get { return _pistonDiameter; }
            set
            {
                _pistonDiameter = value;
                RaisePropertyChanged(nameof(PistonDiameter));
                UpdateRangeMaxAndUnit();
            }
        }
        /// <summary>
        /// Its circle area in mm² is written as Rodareacrankside. CrossCheckPistonRodDiameter keeps
        /// it below PistonDiameter.
        /// </summary>
        [DisplayName("lblPistonRodDiameter")]
        [Description("lblPistonRodDiameter")]
        [Group("Measurement")]
        [Order(120)]
        [Unit("unit_millimeter", "false")]
        [RangeValidator(Min = "0", Max = "200")]
        public double PistonRodDiameter
        {
            get { return _pistonRodDiameter; }
            set
            {
                _pistonRodDiameter = value;
                RaisePropertyChanged(nameof(PistonRodDiameter));
                UpdateRangeMaxAndUnit();
            }
        }
        /// <summary>
        /// Its circle area in mm² is written as Rodareaheadside. CrossCheckTailRodDiameter keeps it
        /// below PistonDiameter.
        /// </summary>
        [DisplayName("lblTailRodDiameter")]
        [Description("lblTailRodDiameter")]
        [Group("Measurement")]
        [Order(130)]
        [Unit("unit_millimeter", "false")]
        [RangeValidator(Min = "0", Max = "200")]
        public double TailRodDiameter
        {
            get { return _tailRodDiameter; }
            set
            {
                _tailRodDiameter = value;
                RaisePropertyChanged(nameof(TailRodDiameter));
                UpdateRangeMaxAndUnit();
            }
        }
        /// <summary>
        /// 70 to 120 kPa with three decimals. WriteToContainer uses it as the constant pressure of
        /// the chamber that is not measured, and as the block's Ambientpressure.
        /// </summary>
        [DisplayName("lblAmbientPressure")]
        [Description("ttAmbientPressure")]
        [Group("Measurement")]
        [Order(140)]
        [Unit("unit_kPa", "false")]
        [RangeValidator(Min = "70", Max = "120")]
        [DecimalPlaces("3")]
        public double AmbientPressure
        {
            get { return _ambientPressure; }
            set
            {
                _ambientPressure = value;
                RaisePropertyChanged(nameof(AmbientPressure));
                UpdateRangeMaxAndUnit();
            }
        }

        /// <summary>
        /// Chooses the moving mass: piston and crosshead at the crosshead pin, piston only at the
        /// piston rod.
        /// </summary>
        [DisplayName("lblRodLoad")]
        [Description("ttRodLoad")]
        [Group("Measurement")]
        [Order(150)]
        public RodLoadEnum RodLoad
        {
            get { return _rodLoad; }
            set
            {
                _rodLoad = value;
                RaisePropertyChanged(nameof(RodLoad));
                UpdateRangeMaxAndUnit();
            }
        }

        /// <summary>
        /// The connecting rod must be strictly longer than the stroke. Equal lengths are rejected
        /// too. Returns null when the check passes.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CrossConnectionRodLengthGreaterThanStrokeLength()
        {
            CheckResult result = null;
            // Millimetres on both sides. The defaults, 770 against 270, pass; 270 against 270
            // fails.
            if (this.ConnectionRodLength <= this.StrokeLength)
            {
                var moduleName = "DixonProfileModule";
                // The display names are looked up through the property expressions, so the message
                // uses the same localized labels as the form.
                var a = PropertyHelper.GetDisplayName<double>(() => this.ConnectionRodLength, moduleName);
                var b = PropertyHelper.GetDisplayName<double>(() => this.StrokeLength, moduleName);
                result = new CheckResult();
                // The larger side is passed first to the lblMustBeGreaterThan text.
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", moduleName), a, b);
                // Both properties are attached, so both fields carry the message.
                result.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => this.ConnectionRodLength));
                result.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => this.StrokeLength));
                return result;
            }
            return result;
        }

        /// <summary>
        /// The piston rod must be thinner than the piston. Equal diameters are rejected. Returns
        /// null when the check passes.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CrossCheckPistonRodDiameter()
        {
            CheckResult result = null;
            // With the defaults, 95 against 300, this passes; 300 against 300 fails.
            if (this.PistonRodDiameter >= this.PistonDiameter)
            {
                var moduleName = "DixonProfileModule";
                // PistonDiameter is the first format argument here, as the side that must be
                // larger, although the test reads the rod diameter first.
                var a = PropertyHelper.GetDisplayName<double>(() => this.PistonDiameter, moduleName);
                var b = PropertyHelper.GetDisplayName<double>(() => this.PistonRodDiameter, moduleName);
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", moduleName), a, b);
                result.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => this.PistonDiameter));
                result.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => this.PistonRodDiameter));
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
            // The defaults, 95 against 300, pass, as in the piston rod check.
            if (this.TailRodDiameter >= this.PistonDiameter)
            {
                var moduleName = "DixonProfileModule";
                var a = PropertyHelper.GetDisplayName<double>(() => this.PistonDiameter, moduleName);
                var b = PropertyHelper.GetDisplayName<double>(() => this.TailRodDiameter, moduleName);
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", moduleName), a, b);
                result.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => this.PistonDiameter));
                result.PropertyInfos.Add(PropertyHelper.GetProperty<double>(() => this.TailRodDiameter));
                return result;
            }
            return result;
        }

        /// <summary>
        /// Rejects a key source whose key function is not driven by its digital input. Without a
        /// dual profile both keys count as usable, so the check passes.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CrossCheckKeySetting()
        {
            CheckResult result = null;
            // Both keys start as usable, which is the result when the channel part has no dual
            // profile.
            bool key1UseInput = true, key2UseInput = true;
            // The profile comes from the channel part, not from the Profile property. This check
            // therefore runs the same whether or not Profile has been assigned.
            if (ChannelPart?.Profile is DixonMonitorDualProfile profile)
            {
                // Key 1 counts as usable only if its function uses digital input 1. Key 2 counts
                // only if its function uses digital input 2.
                key1UseInput = profile.DigitalIn.Key1Fct.UseDin1;
                key2UseInput = profile.DigitalIn.Key2Fct.UseDin2;
            }


            // SelectedKeySource is dereferenced without a null test. It relies on InitKeySources
            // having set it, and on ReadFromContainer finding a matching key index.
            if (this.SelectedKeySource.Value == _ba_Tach1 && !key1UseInput)
            {
                // At most one message is produced, because the key 2 branch is reached only when
                // the selection is not the key 1 address.
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", "DixonProfileModule"));
                result.PropertyInfos.Add(PropertyHelper.GetProperty<KeySource>(() => this.SelectedKeySource));
            }
            else if (this.SelectedKeySource.Value == _ba_Tach2 && !key2UseInput)
            {
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", "DixonProfileModule"));
                result.PropertyInfos.Add(PropertyHelper.GetProperty<KeySource>(() => this.SelectedKeySource));

            }

            // Null when the selected key is usable.
            return result;
        }
        #endregion

        #region evaluation

        /// <summary>
        /// Builds the eight evaluations and their ids. The ids are what WriteToContainer stores
        /// under SelectedEvaluation, and what ReadFromContainer matches against, so they must stay
        /// stable across saved configurations.
        /// </summary>
        protected virtual void InitEvaluations()
        {
            // Ids 1 to 8 follow the list order. The unit string of each evaluation decides which
            // branch UpdateRangeMaxAndUnit takes.
            _dischargePressure = new Evaluation(nameof(DixonProfileModule), "lblDischargePressure", "unit_kPa", 1);
            _suctionPressure = new Evaluation(nameof(DixonProfileModule), "lblSuctionPressure", "unit_kPa", 2);
            _maximumPressure = new Evaluation(nameof(DixonProfileModule), "lblMaximumPressure", "unit_kPa", 3);
            _minimumPressure = new Evaluation(nameof(DixonProfileModule), "lblMinimumPressure", "unit_kPa", 4);
            _compressionRatio = new Evaluation(nameof(DixonProfileModule), "lblCompressionRatio", "unit_none", 5);
            _peakRodCompression = new Evaluation(nameof(DixonProfileModule), "lblPeakRodCompression", "unit_kilonewton", 6);
            _peakRodTension = new Evaluation(nameof(DixonProfileModule), "lblPeakRodTension", "unit_kilonewton", 7);
            _degreeOfRodReversal = new Evaluation(nameof(DixonProfileModule), "lblDegreeOfRodReversal", "unit_grad", 8);

            // The list order is the order offered in the selection, and it makes discharge
            // pressure the first item.
            AvailableEvaluations = new List<Evaluation>
            {
                _dischargePressure ,_suctionPressure , _maximumPressure, _minimumPressure, _compressionRatio, _peakRodCompression, _peakRodTension, _degreeOfRodReversal
            };

            // On first init this selects discharge pressure, which also builds ScalarSources. If
            // an evaluation was already set, only the notification is re-raised, so the existing
            // selection is kept.
            if (SelectedEvaluation == null)
            {
                // Runs the SelectedEvaluation setter. That setter builds ScalarSources, selects
                // its simulation source and computes the first MeasuringRangeMax.
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
            }
            else
            {
                // Re-raised so bindings refresh against the newly assigned AvailableEvaluations
                // list.
                RaisePropertyChanged(nameof(SelectedEvaluation));
            }
        }

        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get { return _availableEvaluations; }
            // Protected so that a derived channel can assign a different list from an overridden
            // InitEvaluations.
            protected set
            {
                _availableEvaluations = value;
                RaisePropertyChanged(nameof(AvailableEvaluations));
            }
        }

        /// <summary>
        /// Example: if ReadFromContainer reads an evaluation id that none of the eight carries,
        /// SelectedEvaluation becomes null and this check fails.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            // Fails when the selection is null or is not an instance from the current list.
            // Comparison is by reference unless Evaluation overrides equality.
            if (!AvailableEvaluations.Contains(SelectedEvaluation))
            {
                return new CheckResult
                {
                    Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", nameof(DixonProfileModule)),
                    PropertyInfos = { PropertyHelper.GetProperty<Evaluation>(() => SelectedEvaluation) }
                };
            }

            // Null means the check passed.
            return null;
        }

        #endregion

        #region construction and initialization
        /// <summary>
        /// Set once in the constructor. Only CrossCheckKeySetting reads it, to find the dual
        /// profile.
        /// </summary>
        private WendyBaseInterface.WendyProfil.AbstractSingleChannelPart ChannelPart { get; }

        /// <summary>
        /// Only channels 1 and 2 are accepted; any other number throws before any registration. The
        /// init order matters: block addresses feed the key sources and the status sources; the
        /// scalar sources must exist before InitEvaluations triggers UpdateScalarSource; the change
        /// detector snapshots last, so the defaults count as unchanged.
        /// </summary>
        public CylinderPressureSingleMeasurementViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPart channelPart, ISensorInputExt feeder, int channelNumber)
        {
            this.ChannelPart = channelPart;
            this.feeder = feeder;
            // The feeder subscription is never removed, so the feeder keeps this view model alive.
            this.feeder.PropertyChanged += Feeder_PropertyChanged;

            _channelNumber = channelNumber;
            switch (_channelNumber)
            {
                case 1:
                    _measureChannel = ChannelEnum.Channel1;
                    break;
                case 2:
                    _measureChannel = ChannelEnum.Channel2;
                    break;
                default:
                    throw new Exception("Invalid channel number");
            }

            // The localization manager comes from the service locator. DisplayName and
            // MeasurementDisplayName are both registered under this module's MeasurementKey text
            // id.
            var i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
            i18nManager.RegisterPropertyUpdate(this, nameof(DixonProfileModule), this.MeasurementKey, x => x.DisplayName);
            i18nManager.RegisterPropertyUpdate(this, nameof(DixonProfileModule), this.MeasurementKey, x => x.MeasurementDisplayName);

            // Must come first, because the key sources, the status data source and the later
            // writes all read these addresses.
            this.InitBlockAddress();

            // Created before InitIScalarMeasurement, which adds an item to it for each scalar
            // source.
            this.simManager = new SimulationModeManager(true);
            this.InitKeySources();
            this.InitMeasurementSources();
            this.InitIScalarMeasurement();
            this.InitEvaluations();
            this.InitChangeDetector();
        }


        /// <summary>
        /// Runs on every property change of the feeder for as long as the subscription lasts.
        /// </summary>
        private void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Sensor changes alter the valid window or the sensitivity, which feed the range
                // limit.
                case nameof(SensorInputViewModel.SelectedSensor):
                case nameof(feeder.ValidDCRangeMin):
                case nameof(feeder.ValidDCRangeMax):
                    // Any other property name falls through without effect.
                    UpdateRangeMaxAndUnit();
                    break;
            }
        }

        /// <summary>
        /// 1 or 2, as checked by the constructor.
        /// </summary>
        public int ChannelNumber => _channelNumber;



        /// <summary>
        /// Creates one simulation item and one scalar source per evaluation and chamber. Each value
        /// lives at block type 3 of this channel, at the listed element. Ids 36 to 48 identify the
        /// scalars, and the selected one's Id is written as the Evaluation metadata. The final
        /// UpdateMeasuringRange gives all of them the current range.
        /// </summary>
        private void InitIScalarMeasurement()
        {
            // The channel type groups this channel's simulation items. UpdateScalarSource and
            // WriteToContainer use the same mapping to find them again.
            var simulationModeChannelType = SimulationModeManager.channelToChannelType(ChannelNumber);
            // create generators 
            var simModeDischargePressure1 =
                simManager.createNewItem(
                simulationModeChannelType,
                "lblDischargePressureChamber1",
                "unit_kPa",
                new BlockAddress(3, (byte)ChannelNumber, 6)
                );
            // The Id is written as Data.ChannelN.Evaluation, so each Id must stay unique: 36 to 40
            // are chamber 1, 41 to 45 chamber 2, and 46 to 48 the rod values.
            _scalarDischargePressure1 = new(
                name: "DischargePressure1",
                moduleId: "DixonProfileModule",
                displayNameStringId: "lblDischargePressureChamber1")
            {
                ValueSource = GetSimulationModeValueSource(simModeDischargePressure1),
                UnitId = "unit_kPa",
                RangeMin = 0,
                Id = 36,
                CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual,
                CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual,
            };
            // Source is the simulation item's block, while ValueSource goes through
            // GetSimulationModeValueSource. Both come from the same simulation item.
            _scalarDischargePressure1.Source = simModeDischargePressure1.getBlock();

            var simModeSuctionPressure1 =
                simManager.createNewItem(
                    simulationModeChannelType,
                "lblSuctionPressureChamber1",
                "unit_kPa",
                new BlockAddress(3, (byte)ChannelNumber, 7)
                );
            _scalarSuctionPressure1 = new(
                name: "SuctionPressure1",
                moduleId: "DixonProfileModule",
                displayNameStringId: "lblSuctionPressureChamber1")
            {
                ValueSource = GetSimulationModeValueSource(simModeSuctionPressure1),
                UnitId = "unit_kPa",
                RangeMin = 0,
                Id = 37,
                CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual,
                CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual,
            };
            _scalarSuctionPressure1.Source = simModeSuctionPressure1.getBlock();

            var simModeMaximumPressure1 =
                simManager.createNewItem(
                    simulationModeChannelType,
                    "lblMaximumPressureChamber1",
                    "unit_kPa",
                    new BlockAddress(3, (byte)ChannelNumber, 2)
                    );
            // Maximum pressures alarm only in the positive direction and set no gauge mode, so the
            // NumericScalarSource default applies.
            _scalarMaximumPressure1 = new(
                name: "MaximumPressure1",
                moduleId: "DixonProfileModule",
                displayNameStringId: "lblMaximumPressureChamber1")
            {
                ValueSource = GetSimulationModeValueSource(simModeMaximumPressure1),
                UnitId = "unit_kPa",
                RangeMin = 0,
                Id = 38,
                CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive,
            };
            _scalarMaximumPressure1.Source = simModeMaximumPressure1.getBlock();

            var simModeMinimumPressure1 =
                simManager.createNewItem(
                    simulationModeChannelType,
                    "lblMinimumPressureChamber1",
                    "unit_kPa",
                    new BlockAddress(3, (byte)ChannelNumber, 4));
            // Minimum pressures alarm only in the negative direction, again with no gauge mode
            // set.
            _scalarMinimumPressure1 = new(
                name: "MinimumPressure1",
                moduleId: "DixonProfileModule",
                displayNameStringId: "lblMinimumPressureChamber1")
            {
                ValueSource = GetSimulationModeValueSource(simModeMinimumPressure1),
                UnitId = "unit_kPa",
                RangeMin = 0,
                Id = 39,
                CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative,
            };
            _scalarMinimumPressure1.Source = simModeMinimumPressure1.getBlock();

            var simModeCompressionRatio1 =
                simManager.createNewItem(
                    simulationModeChannelType,
                    "lblCompressionRatioChamber1",
                    "unit_none",
                    new BlockAddress(3, (byte)ChannelNumber, 8));
            // Compression ratio has no unit, matching the default branch of the range calculation.
            _scalarCompressionRatio1 = new(
                name: "CompressionRatio1",
                moduleId: "DixonProfileModule",
                displayNameStringId: "lblCompressionRatioChamber1")
            {
                ValueSource = GetSimulationModeValueSource(simModeCompressionRatio1),
                UnitId = "unit_none",
                RangeMin = 0,
                Id = 40,
                CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual,
                CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual,
            };
            _scalarCompressionRatio1.Source = simModeCompressionRatio1.getBlock();

            // The chamber 2 sources repeat the chamber 1 pattern with their own block elements and
            // Ids 41 to 45.
            var simModeDischargePressure2 =
                simManager.createNewItem(
                    simulationModeChannelType,
                    "lblDischargePressureChamber2",
                    "unit_kPa",
                    new BlockAddress(3, (byte)ChannelNumber, 13));
            _scalarDischargePressure2 = new(
                name: "DischargePressure2",
                moduleId: "DixonProfileModule",
                displayNameStringId: "lblDischargePressureChamber2")
            {
                ValueSource = GetSimulationModeValueSource(simModeDischargePressure2),
                UnitId = "unit_kPa",
                RangeMin = 0,
                Id = 41,
                CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual,
                CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual,
            };
            _scalarDischargePressure2.Source = simModeDischargePressure2.getBlock();

            var simModeSuctionPressure2 =
                simManager.createNewItem(
                    simulationModeChannelType,
                    "lblSuctionPressureChamber2",
                    "unit_kPa",
                    new BlockAddress(3, (byte)ChannelNumber, 14));
            _scalarSuctionPressure2 = new(
                name: "SuctionPressure2",
                moduleId: "DixonProfileModule",
                displayNameStringId: "lblSuctionPressureChamber2")
            {
                ValueSource = GetSimulationModeValueSource(simModeSuctionPressure2),
                UnitId = "unit_kPa",
                RangeMin = 0,
                Id = 42,
                CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual,
                CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual,
            };
            _scalarSuctionPressure2.Source = simModeSuctionPressure2.getBlock();

            var simModeMaximumPressure2 =
                simManager.createNewItem(
                    simulationModeChannelType,
                    "lblMaximumPressureChamber2",
                    "unit_kPa",
                    new BlockAddress(3, (byte)ChannelNumber, 9));
            _scalarMaximumPressure2 = new(
                name: "MaximumPressure2",
                moduleId: "DixonProfileModule",
                displayNameStringId: "lblMaximumPressureChamber2")
            {
                ValueSource = GetSimulationModeValueSource(simModeMaximumPressure2),
                UnitId = "unit_kPa",
                RangeMin = 0,
                Id = 43,
                CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive,
            };
            _scalarMaximumPressure2.Source = simModeMaximumPressure2.getBlock();

            var simModeMinimumPressure2 =
                simManager.createNewItem(
                    simulationModeChannelType,
                    "lblMinimumPressureChamber2",
                    "unit_kPa",
                    new BlockAddress(3, (byte)ChannelNumber, 11));
            _scalarMinimumPressure2 = new(
                name: "MinimumPressure2",
                moduleId: "DixonProfileModule",
                displayNameStringId: "lblMinimumPressureChamber2")
            {
                ValueSource = GetSimulationModeValueSource(simModeMinimumPressure2),
                UnitId = "unit_kPa",
                RangeMin = 0,
                Id = 44,
                CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative,
            };
            _scalarMinimumPressure2.Source = simModeMinimumPressure2.getBlock();

            var simModeCompressionRatio2 =
                simManager.createNewItem(
                    simulationModeChannelType,
                    "lblCompressionRatioChamber2",
                    "unit_none",
                    new BlockAddress(3, (byte)ChannelNumber, 15));
            _scalarCompressionRatio2 = new(
                name: "CompressionRatio2",
                moduleId: "DixonProfileModule",
                displayNameStringId: "lblCompressionRatioChamber2")
            {
                ValueSource = GetSimulationModeValueSource(simModeCompressionRatio2),
                UnitId = "unit_none",
                RangeMin = 0,
                Id = 45,
                CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Dual,
                CurrentAlarmMode = NumericScalarSource.AlarmingMode.Dual,
            };
            _scalarCompressionRatio2.Source = simModeCompressionRatio2.getBlock();

            var simModePeakRodCompression =
                simManager.createNewItem(
                    simulationModeChannelType,
                    "lblPeakRodCompression",
                    "unit_kilonewton",
                    new BlockAddress(3, (byte)ChannelNumber, 16));
            // The rod sources have no chamber variant, so UpdateScalarSource picks them regardless
            // of Chamber.
            _scalarPeakRodCompression = new(
                name: "PeakRodCompression",
                moduleId: "DixonProfileModule",
                displayNameStringId: "lblPeakRodCompression")
            {
                ValueSource = GetSimulationModeValueSource(simModePeakRodCompression),
                UnitId = "unit_kilonewton",
                RangeMin = 0,
                Id = 46,
                CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive,
            };
            _scalarPeakRodCompression.Source = simModePeakRodCompression.getBlock();

            var simModePeakRodTension =
                simManager.createNewItem(
                    simulationModeChannelType,
                    "lblPeakRodTension",
                    "unit_kilonewton",
                    new BlockAddress(3, (byte)ChannelNumber, 18));
            _scalarPeakRodTension = new(
                name: "PeakRodTension",
                moduleId: "DixonProfileModule",
                displayNameStringId: "lblPeakRodTension")
            {
                ValueSource = GetSimulationModeValueSource(simModePeakRodTension),
                UnitId = "unit_kilonewton",
                RangeMin = 0,
                Id = 47,
                CurrentAlarmMode = NumericScalarSource.AlarmingMode.Positive,
            };
            _scalarPeakRodTension.Source = simModePeakRodTension.getBlock();

            var simModeDegreeOfRodReversal =
                simManager.createNewItem(
                    simulationModeChannelType,
                    "lblDegreeOfRodReversal",
                    "unit_grad",
                    new BlockAddress(3, (byte)ChannelNumber, 20));
            // The only source with the single gauge mode; it alarms in the negative direction.
            _scalarDegreeOfRodReversal = new(
                name: "DegreeOfRodReversal",
                moduleId: "DixonProfileModule",
                displayNameStringId: "lblDegreeOfRodReversal")
            {
                ValueSource = GetSimulationModeValueSource(simModeDegreeOfRodReversal),
                UnitId = "unit_grad",
                RangeMin = 0,
                Id = 48,
                CurrentLinGaugeWidgetMode = NumericScalarSource.LinGaugeWidgetMode.Single,
                CurrentAlarmMode = NumericScalarSource.AlarmingMode.Negative,
            };
            _scalarDegreeOfRodReversal.Source = simModeDegreeOfRodReversal.getBlock();

            // Gives all thirteen sources the default MeasuringRange of 600 as RangeMax. RangeMin
            // is already 0.
            UpdateMeasuringRange();
        }

        /// <summary>
        /// Every scalar source must exist before this runs, so it must not be called before
        /// InitIScalarMeasurement has finished. The MeasuringRange setter calls it too.
        /// </summary>
        protected virtual void UpdateMeasuringRange()
        {
            // Assigns every source, not only the selected one, so all of them stay equal to
            // MeasuringRange.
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
        /// Maps the evaluation, and for pressures the chamber, to exactly one scalar source.
        /// Chamber2 and any non-Chamber1 value take the chamber 2 source. An unmatched or null
        /// evaluation leaves ScalarSources unchanged.
        /// </summary>
        protected virtual void UpdateScalarSource()
        {

            // Reference comparisons against the fields from InitEvaluations. An equal but
            // different Evaluation object matches none of the branches.
            if (SelectedEvaluation == _dischargePressure)
            {
                // Chamber1 is the only explicit test. For example, Chamber2 with suction pressure
                // yields the chamber 2 suction source.
                if (Chamber == ChamberEnum.Chamber1)
                {
                    ScalarSources = new List<AbstractScalarSource> { _scalarDischargePressure1 };
                }
                else
                {
                    ScalarSources = new List<AbstractScalarSource> { _scalarDischargePressure2 };
                }
            }
            else if (SelectedEvaluation == _suctionPressure)
            {
                if (Chamber == ChamberEnum.Chamber1)
                {
                    ScalarSources = new List<AbstractScalarSource> { _scalarSuctionPressure1 };
                }
                else
                {
                    ScalarSources = new List<AbstractScalarSource> { _scalarSuctionPressure2 };
                }
            }
            else if (SelectedEvaluation == _maximumPressure)
            {
                if (Chamber == ChamberEnum.Chamber1)
                {
                    ScalarSources = new List<AbstractScalarSource> { _scalarMaximumPressure1 };
                }
                else
                {
                    ScalarSources = new List<AbstractScalarSource> { _scalarMaximumPressure2 };
                }
            }
            else if (SelectedEvaluation == _minimumPressure)
            {
                if (Chamber == ChamberEnum.Chamber1)
                {
                    ScalarSources = new List<AbstractScalarSource> { _scalarMinimumPressure1 };
                }
                else
                {
                    ScalarSources = new List<AbstractScalarSource> { _scalarMinimumPressure2 };
                }
            }
            else if (SelectedEvaluation == _compressionRatio)
            {
                if (Chamber == ChamberEnum.Chamber1)
                {
                    ScalarSources = new List<AbstractScalarSource> { _scalarCompressionRatio1 };
                }
                else
                {
                    ScalarSources = new List<AbstractScalarSource> { _scalarCompressionRatio2 };
                }
            }
            else if (SelectedEvaluation == _peakRodCompression)
            {
                // The rod evaluations ignore Chamber entirely.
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
            // The simulation selection is per channel. The channel's previous selection is cleared
            // first, so at most one source of this channel stays selected.
            var chType = SimulationModeManager.channelToChannelType(ChannelNumber);
            // Clearing and reselecting run even when no branch matched. In that case the previous
            // entry of ScalarSources is selected again.
            simManager.deSelectSelectedSourcesOfChannel(chType);
            var item = ScalarSources.FirstOrDefault();
            if (item != null)
            {
                // Only the new source is passed; the selections of other channel types are not
                // touched.
                simManager.SetSelectedSources(new List<AbstractScalarSource>() { item });
            }
        }
        /// <summary>
        /// Public setter; the next UpdateScalarSource replaces whatever was assigned here.
        /// </summary>
        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get { return _scalarSources; }
            set
            {
                _scalarSources = value;
                RaisePropertyChanged(nameof(ScalarSources));
            }
        }
        #endregion

        #region IMeasurementValue

        /// <summary>
        /// Status manager bits for this channel. OK is at the channel number; not-OK is 16 above;
        /// the delayed pair starts at channel + 3. Channel 1 uses 1, 17, 4 and 20; channel 2 uses
        /// 2, 18, 5 and 21.
        /// </summary>
        protected virtual void InitMeasurementSources()
        {
            _measurementOkSource = new BlockAddress(4, 1, (short)(ChannelNumber));
            _measurementNotOkSource = new BlockAddress(4, 1, (short)(ChannelNumber + 16));
            _measurementDelayedOkSource = new BlockAddress(4, 1, GetStatusManagerIndexDelayed(ChannelNumber));
            _measurementDelayedNotOkSource = new BlockAddress(4, 1, (short)(GetStatusManagerIndexDelayed(ChannelNumber) + 16));
            // Reads the feeder's bypass flags as they are at construction time. WriteToContainer
            // refreshes the mask before every save.
            UpdateMeasurementNotOkBlockDataSource();
            // No additional OK source for this channel.
            _additionalMeasurementOkSource = null;
        }

        /// <summary>
        /// Rebuilt from the current bypass flags, because the mask depends on them.
        /// WriteToContainer calls this again before saving.
        /// </summary>
        protected void UpdateMeasurementNotOkBlockDataSource()
        {
            // The channel number is passed as a byte. GetExtendedChannelNOkDelayedMask defaults to
            // GetChannelNOkDelayedMask.
            var mask = GetExtendedChannelNOkDelayedMask((byte)ChannelNumber);
            // Reads the _SystemStatus word of the system state block, filtered by the mask.
            _measurementNotOkBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, 4, mask);
        }

        /// <summary>
        /// These six properties return the fields set in InitMeasurementSources, and the IChannelOk
        /// properties below map onto them.
        /// </summary>
        public BlockAddress MeasurementNotOkSource => _measurementNotOkSource;

        public BlockAddress MeasurementDelayedNotOkSource => _measurementDelayedNotOkSource;

        public BlockAddress MeasurementOkSource => _measurementOkSource;

        public BlockAddress MeasurementDelayedOkSource => _measurementDelayedOkSource;

        public BlockAddress AdditionalMeasurementOkSource => _additionalMeasurementOkSource;

        public BlockDataSource MeasurementNotOkBlockDataSource => _measurementNotOkBlockDataSource;

        #endregion

        #region ISensorInputExt

        /// <summary>
        /// For example "Cylinder pressure channel 2"; the name is not localized.
        /// </summary>
        public string Name => "Cylinder pressure channel " + ChannelNumber.ToString();

        /// <summary>
        /// Set through the localization registration in the constructor.
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
            protected set
            {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        /// <summary>
        /// Channels 3 and 4 have paths here, but the constructor only accepts 1 and 2. Any other
        /// number falls back to channel 1.
        /// </summary>
        public string MetaDataGuiPath
        {
            get
            {
                // For example, channel 2 gives GUI.Channels.2. It prefixes the CurrentValues, COK
                // and MeasOK widget paths in WriteMetadataToContainer.
                switch (_channelNumber)
                {
                    case 1:
                        return @"GUI.Channels.1";
                    case 2:
                        return @"GUI.Channels.2";
                    case 3:
                        return @"GUI.Channels.3";
                    case 4:
                        return @"GUI.Channels.4";
                    default:
                        return @"GUI.Channels.1";
                }

            }
        }

        public string MetaDataDataPath
        {
            get
            {
                // For example, channel 2 gives Data.Channel2, the prefix of all measured values
                // written in WriteMetadataToContainer.
                switch (_channelNumber)
                {
                    case 1:
                        return @"Data.Channel1";
                    case 2:
                        return @"Data.Channel2";
                    case 3:
                        return @"Data.Channel3";
                    case 4:
                        return @"Data.Channel4";
                    default:
                        return @"Data.Channel1";
                }

            }
        }

        public ChannelEnum MeasureChannel => _measureChannel;

        /// <summary>
        /// Registered for localization in the constructor and passed to SetChannelInfo when
        /// metadata is written.
        /// </summary>
        public string MeasurementDisplayName
        {
            get => _measurementDisplayName;
            set
            {
                _measurementDisplayName = value;
                RaisePropertyChanged(nameof(MeasurementDisplayName));
            }
        }

        /// <summary>
        /// Text id used for the localization registration and as the key of the simulation
        /// metadata.
        /// </summary>
        public string MeasurementKey => @"lblCylinderPressureSingleChannel";

        /// <summary>
        /// The watched properties are compared against the snapshot from SetOriginals, and
        /// HasChanges follows the result. ReadFromContainer takes a new snapshot after loading.
        /// </summary>
        private void InitChangeDetector()
        {
            // The callback routes the detector's result into the private HasChanges setter, which
            // raises the notification.
            _changeDetector = new ChangeDetector<CylinderPressureSingleMeasurementViewModel>(this)
            {
                SetHasChanges = x => HasChanges = x
            };
            // Only editable properties are watched. MeasuringRangeMax and MeasuringRangeUnit are
            // derived values and are left out.
            _changeDetector.Add(x => x.Chamber);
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
            _changeDetector.Add(x => x.MeasuringRange);
            // Taken after all defaults are applied, so a new instance reports no changes.
            _changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }

            private set
            {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }


        #endregion

        #region IChannelOk

        /// <summary>
        /// IChannelOk aliases of the measurement status addresses.
        /// </summary>
        public BlockAddress ChannelNotOkSource => MeasurementNotOkSource;

        public BlockAddress ChannelDelayedNotOkSource => MeasurementDelayedNotOkSource;

        public BlockAddress ChannelOkSource => MeasurementOkSource;

        public BlockAddress ChannelDelayedOkSource => MeasurementDelayedOkSource;


        #endregion

        #region IScalarMeasurements
        /// <summary>
        /// One static address from the dual profile, the same for both channels.
        /// </summary>
        public BlockAddress GlobalCardWarning => DixonMonitorDualProfile.BA_TemperaturAlarm;
        #endregion

        #region Configuration

        /// <summary>
        /// Only channels 1 and 2 get a group. The regex pair selects the "Measurement" attribute
        /// group and its "_O" variant.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> profileConfigGroups = new List<ProfileConfigGroup>();
            switch (this.ChannelNumber)
            {
                case 1:
                    // Title lblMeasurement1, the Processing overview column and the measuring
                    // group type. Channel 2 differs only in its title and channel value.
                    profileConfigGroups.Add(new WendyDavConfigGroup(this, "^Measurement$", "^Measurement_O$", nameof(DixonProfileModule),
                        "lblMeasurement1", OverviewColumn.Processing, (ChannelEnum)(ushort)this.ChannelNumber, GroupType.Measuring));
                    break;
                case 2:
                    profileConfigGroups.Add(new WendyDavConfigGroup(this, "^Measurement$", "^Measurement_O$", nameof(DixonProfileModule),
                        "lblMeasurement2", OverviewColumn.Processing, (ChannelEnum)(ushort)this.ChannelNumber, GroupType.Measuring));
                    break;
            }

            // Empty for any other channel number.
            return profileConfigGroups;
        }

        /// <summary>
        /// Created lazily once and cached, so later changes of the channel do not rebuild it.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // The first access builds the groups; later reads return the same instance.
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }
        #endregion

        #region channel blockaddresse
        /// <summary>
        /// Shared addresses are fixed. Measure, data log request and cylinder pressure status use
        /// instance 1 or 2 by channel. Any other channel leaves them null.
        /// </summary>
        private void InitBlockAddress()
        {
            // Shared addresses, identical for both channels.
            _ba_SystemState = new BlockAddress(25, 1, 0);
            _ba_BasisInfo = new BlockAddress(10, 1, 0);
            // The two tach inputs differ only in their instance; KeySources wraps both.
            _ba_Tach1 = new BlockAddress(16, 1, 0);
            _ba_Tach2 = new BlockAddress(16, 2, 0);
            _ba_statusManager = new BlockAddress(4, 1, 0);
            var channelNo = ChannelNumber;
            switch (channelNo)
            {
                case 1:
                    // Channel 1 uses instance 1 of each per-channel block, and channel 2 uses
                    // instance 2.
                    _ba_Measure = new BlockAddress(3, 1, 0);
                    _ba_DataLogReq = _ba_DataLogReq = new BlockAddress(70, 1, 0);
                    _ba_CylinderPressureStatus = new BlockAddress(24, 1, 0);
                    break;
                case 2:
                    _ba_Measure = new BlockAddress(3, 2, 0);
                    _ba_DataLogReq = _ba_DataLogReq = new BlockAddress(70, 2, 0);
                    _ba_CylinderPressureStatus = new BlockAddress(24, 2, 0);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Delayed entries sit three slots after the direct ones: channel 1 maps to 4 and channel 2
        /// to 5.
        /// </summary>
        protected short GetStatusManagerIndexDelayed(int chNo)
        {
            // Plain arithmetic without a range check; channel 4 would give 7.
            return (short)(chNo + 3);
        }

        /// <summary>
        /// Not-OK mask written to the status manager. Board-wide errors always count. A bypass bit
        /// counts only when the feeder says that bypass affects channel OK. The sensor and DC
        /// signal bits are added for the given channel only. A channel other than 1 or 2 gets only
        /// the shared bits.
        /// </summary>
        public virtual uint GetChannelNOkDelayedMask(int channelNo)
        {
            // The constants are instance members, so each call creates a holder.
            var hlp = new PelraVia.GeneratedCode.SystemStateConst();
            // Starts empty, and each bit below is ORed in.
            uint mask = 0;

            // Card-wide errors, added for every channel number.
            mask |= hlp.SW_ERR;
            mask |= hlp.HW_ERR;
            mask |= hlp.STATUS_NOT_OPERATIONAL;
            mask |= hlp.TEMP_SHUTDOWN;
            mask |= hlp.ERR_DELAYED;

            // The Bypass1and2 flag adds BYPASS_CH1 and the Bypass4and5 flag adds BYPASS_CH2, each
            // only when the feeder enables it.
            if (feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
            {
                mask |= hlp.BYPASS_CH1;
            }
            if (feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
            {
                mask |= hlp.BYPASS_CH2;
            }

            // Channel 1 adds its immediate and delayed sensor and DC signal bits; channel 2 adds
            // the IDX2 counterparts.
            if (channelNo == 1)
            {
                mask |= hlp.SENSOR_IDX1_NOK;
                mask |= hlp.SENSOR_IDX1_NOK_DELAYED;
                mask |= hlp.SIGNAL_DC_IDX1_NOK;
                mask |= hlp.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            else if (channelNo == 2)
            {
                mask |= hlp.SENSOR_IDX2_NOK;
                mask |= hlp.SENSOR_IDX2_NOK_DELAYED;
                mask |= hlp.SIGNAL_DC_IDX2_NOK;
                mask |= hlp.SIGNAL_DC_IDX2_NOK_DELAYED;
            }

            return mask;
        }

        /// <summary>
        /// Only the delayed variants, used for the delayed status entry. An unknown channel yields
        /// just ERR_DELAYED.
        /// </summary>
        public uint GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            var hlp = new PelraVia.GeneratedCode.SystemStateConst();
            uint mask = 0;

            // Card-wide delayed error, present for every channel number.
            mask |= hlp.ERR_DELAYED;

            // Unlike the full mask, these are two separate if tests. Because the channel number is
            // a single value, at most one of them matches.
            if (channelNo == 1)
            {
                mask |= hlp.SENSOR_IDX1_NOK_DELAYED;
                mask |= hlp.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                mask |= hlp.SENSOR_IDX2_NOK_DELAYED;
                mask |= hlp.SIGNAL_DC_IDX2_NOK_DELAYED;
            }

            return mask;
        }

        /// <summary>
        /// The values are read back from the same keys WriteToContainer uses. The order matters:
        /// each geometry setter recomputes the range limit; key and evaluation are resolved by id,
        /// and an unknown id gives null; Chamber follows the evaluation so the scalar source is
        /// picked with both known; MeasuringRange comes last so its validator sees the final
        /// maximum. The snapshot is then reset so a load does not count as a change.
        /// </summary>
        public virtual void ReadFromContainer(AtgContainer configContainer)
        {
            // Read from the loaded container. The keys below are the ones WriteToContainer stores.
            var metaData = Wendy.GetStatusMetaData(configContainer);
            // For example "Config.CylinderPressure.Channel_2", the same prefix that
            // WriteToContainer builds.
            var configBaseAddress = $"Config.CylinderPressure.Channel_{ChannelNumber.ToString()}";
            // Each geometry setter here except PistonAngle reruns UpdateRangeMaxAndUnit, so the
            // maximum is recalculated several times during one load.
            AmbientPressure = metaData.GetElementValue<double>(configBaseAddress + ".AmbientPressure.C");
            PistonAngle = metaData.GetElementValue<double>(configBaseAddress + ".PistonAngle.C");
            StrokeLength = metaData.GetElementValue<double>(configBaseAddress + ".StrokeLength.C");
            ConnectionRodLength = metaData.GetElementValue<double>(configBaseAddress + ".ConnectionRodLength.C");
            PistonWeight = metaData.GetElementValue<double>(configBaseAddress + ".PistonWeight.C");
            CrossheadWeight = metaData.GetElementValue<double>(configBaseAddress + ".CrossheadWeight.C");
            PistonDiameter = metaData.GetElementValue<double>(configBaseAddress + ".PistonDiameter.C");
            PistonRodDiameter = metaData.GetElementValue<double>(configBaseAddress + ".PistonRodDiameter.C");
            TailRodDiameter = metaData.GetElementValue<double>(configBaseAddress + ".TailRodDiameter.C");
            NominalSpeed = metaData.GetElementValue<double>(configBaseAddress + ".NominalSpeed.C");
            // Both ids are stored as bytes; evaluation ids run from 1 to 8.
            var evaluationId = metaData.GetElementValue<byte>(configBaseAddress + ".SelectedEvaluation.C");
            var keyId = metaData.GetElementValue<byte>(configBaseAddress + ".SelectedKeySource.C");
            // A stored key index without a match leaves SelectedKeySource null, which later
            // dereferences in the checks and the write will not tolerate.
            SelectedKeySource = KeySources.FirstOrDefault(x => x.Value.Index == keyId);
            // Setting the evaluation rebuilds ScalarSources while Chamber still holds its value
            // from before the load.
            SelectedEvaluation = this.AvailableEvaluations.FirstOrDefault(x => x.EvaluationId == evaluationId);
            // The byte is cast to the enum without a range test.
            RodLoad = (RodLoadEnum)metaData.GetElementValue<byte>(configBaseAddress + ".RodLoad.C");
            // Setting Chamber reruns UpdateScalarSource, now with the loaded evaluation.
            this.Chamber = (ChamberEnum)metaData.GetElementValue<byte>(configBaseAddress + ".Chamber.C");
            // Pushes the loaded range to all scalar sources.
            this.MeasuringRange = metaData.GetElementValue<double>(configBaseAddress + ".MeasuringRange.C");
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Writes display and status metadata: per-chamber fields, rod fields, current values,
        /// channel OK, the result-valid flag, the speed notification, the time-data widgets and the
        /// Data.ChannelN values. It reads the selected scalar source, so ScalarSources must hold at
        /// least one entry.
        /// </summary>
        protected virtual void WriteMetadataToContainer(AtgContainer container)
        {
            // Localization manager used to turn unit text ids into unit ids.
            var i18n = ServiceLocator.Current.GetInstance<Ii18nManager>();
            var metaData = Wendy.GetStatusMetaData(container); //  metadata container is allocated block by block.
            // pfdWidgetPath holds the FFT widget path and fftWidgetPath holds the trend widget
            // path. Both stay empty for channel numbers other than 1 and 2.
            var pfdWidgetPath = "";
            var fftWidgetPath = "";
            switch (ChannelNumber)
            {
                case 1:
                    pfdWidgetPath = "GUI.Channels.1.TimeDataWidgets.FFT";
                    fftWidgetPath = "GUI.Channels.1.TimeDataWidgets.Trend";
                    // Channel name text id and point id for channel 1's GUI entries.
                    metaData.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
                    metaData.SetElement("GUI.Channels.1.PointId.C", feeder.PointId);
                    // Card info field that names the point id for channel 1.
                    metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1")+ ".TT", "lblPointId1");
                    metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1")+ ".C", feeder.PointId);
                    break;
                case 2:
                    pfdWidgetPath = "GUI.Channels.2.TimeDataWidgets.FFT";
                    fftWidgetPath = "GUI.Channels.2.TimeDataWidgets.Trend";
                    metaData.SetElement("GUI.Channels.2.Name.TT", "lblChannel2");
                    metaData.SetElement("GUI.Channels.2.PointId.C", feeder.PointId);
                    metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
                    metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", feeder.PointId);
                    break;
                default:
                    break;
            }

            // All start null. For a Chamber value outside the two cases they stay null, and those
            // fields get no source.
            BlockDataSource suctionPressureDataSource = null;
            BlockDataSource dischargePressureDataSource = null;
            BlockDataSource maximumPressureDataSource = null;
            BlockDataSource maximumPressurePositionDataSource = null;
            BlockDataSource minimumPressureDataSource = null;
            BlockDataSource minimumPressurePositionDataSource = null;
            BlockDataSource compressionRatioDataSource = null;
            BlockDataSource voltageDataSource = null;
            // Only the configured chamber's status fields are shown. Voltage follows the chamber
            // as well.
            switch (Chamber)
            {
                // Chamber 1 reads the chamber 1 fields of the cylinder pressure status block,
                // including its sensor voltage.
                case ChamberEnum.Chamber1:
                    suctionPressureDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._SuctionPressureChamber1);
                    dischargePressureDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._DischargePressureChamber1);
                    maximumPressureDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._MaxPressureChamber1);
                    maximumPressurePositionDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._MaxPressurePosChamber1);
                    minimumPressureDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._MinPressureChamber1);
                    minimumPressurePositionDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._MinPressurePosChamber1);
                    compressionRatioDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._CompressionRatioChamber1);
                    voltageDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, s => s._Voltage1);
                    break;
                case ChamberEnum.Chamber2:
                    suctionPressureDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._SuctionPressureChamber2);
                    dischargePressureDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._DischargePressureChamber2);
                    maximumPressureDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._MaxPressureChamber2);
                    maximumPressurePositionDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._MaxPressurePosChamber2);
                    minimumPressureDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._MinPressureChamber2);
                    minimumPressurePositionDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._MinPressurePosChamber2);
                    compressionRatioDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, blk => blk._CompressionRatioChamber2);
                    voltageDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                        _ba_CylinderPressureStatus, s => s._Voltage2);
                    break;
            }
            // Tacho frequency from the status block. The speed fields scale it by 60.
            var speedDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                    _ba_CylinderPressureStatus, s => s._TachoFrequency);
            // The rod load values come from the same status block and do not depend on Chamber.
            var maxRodLoadDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                _ba_CylinderPressureStatus, blk => blk._MaxRodLoad);
            var maxRodLoadPositionDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                _ba_CylinderPressureStatus, blk => blk._MaxRodLoadPos);
            var minRodLoadDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                _ba_CylinderPressureStatus, blk => blk._MinRodLoad);
            var minRodLoadPositionDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                _ba_CylinderPressureStatus, blk => blk._MinRodLoadPos);
            var degreesOfRodReversalDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, float>(
                _ba_CylinderPressureStatus, blk => blk._DegreesOfRodReversal);
            // The result-valid flag, an int field. It drives the MeasOK widget, the speed
            // notification and Data.ChannelN.MeasureResultValid.
            var isResultValidDataSource = BlockDataSourceHelper.CreateBlockDataSource<CylinderPressureStatus, int>(
                _ba_CylinderPressureStatus, blk => blk._IsResultValid, 2, 1);

            // For the selected evaluation, the simulation-aware value source replaces the direct
            // status field, so displays follow simulation mode when it is active.
            var scalarSource = ScalarSources.FirstOrDefault() as NumericScalarSource;
            // Every source this class puts into ScalarSources is a NumericScalarSource, so this is
            // non-null whenever such an entry is present.
            if (scalarSource != null)
            {
                // Exactly one status field is replaced for the selected evaluation; the others
                // keep the direct status block fields.
                if (SelectedEvaluation == _suctionPressure)
                {
                    suctionPressureDataSource = scalarSource.ValueSource;
                }
                else if (SelectedEvaluation == this._dischargePressure)
                {
                    dischargePressureDataSource = scalarSource.ValueSource;
                }
                else if (SelectedEvaluation == this._maximumPressure)
                {
                    maximumPressureDataSource = scalarSource.ValueSource;
                }
                else if (SelectedEvaluation == this._minimumPressure)
                {
                    minimumPressureDataSource = scalarSource.ValueSource;
                }
                else if (SelectedEvaluation == this._compressionRatio)
                {
                    compressionRatioDataSource = scalarSource.ValueSource;
                }
                else if (SelectedEvaluation == this._peakRodCompression)
                {
                    // Peak rod compression is shown in the maximum rod load field, and peak rod
                    // tension in the minimum rod load field.
                    maxRodLoadDataSource = scalarSource.ValueSource;
                }
                else if (SelectedEvaluation == _peakRodTension)
                {
                    minRodLoadDataSource = scalarSource.ValueSource;
                }
                else if (SelectedEvaluation == this._degreeOfRodReversal)
                {
                    degreesOfRodReversalDataSource = scalarSource.ValueSource;
                }
            }

            // Defaults to the channel 1 widgets for any other channel number.
            var uiPath = @"GUI.Channels.1.Widgets";
            switch (ChannelNumber)
            {
                case 1:
                    uiPath = @"GUI.Channels.1.Widgets";
                    break;
                case 2:
                    uiPath = @"GUI.Channels.2.Widgets";
                    break;
            }
            // Defaults to the Chamber1 path when Chamber is neither case. Only the two cases also
            // create the widget.
            var chamberUiPath = $@"{uiPath}.Chamber1";

            switch (Chamber)
            {
                case ChamberEnum.Chamber1:
                    chamberUiPath = $@"{uiPath}.Chamber1";
                    // Registers the widget with priority 2 in scalar order, titled with the
                    // chamber.
                    UIMetaDataFieldsWidgetPaths.SetUiWidget(metaData, chamberUiPath, 2, GuiWidgetOrder.SCALAR, "lblChamber1");
                    break;
                case ChamberEnum.Chamber2:
                    chamberUiPath = $@"{uiPath}.Chamber2";
                    UIMetaDataFieldsWidgetPaths.SetUiWidget(metaData, chamberUiPath, 2, GuiWidgetOrder.SCALAR, "lblChamber2");
                    break;
            }
            // Field layout: 1 suction, 2 discharge, 3 compression ratio, 4 maximum pressure, 5 its
            // angle, 7 minimum pressure, 8 its angle. Text ids go under .TT, data sources under
            // .DS and constants under .C.
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblSuctionPressure");
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DS", suctionPressureDataSource);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DP", 1);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1") + ".C", "unit_kPa");
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT", "lblDischargePressure");
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DS", dischargePressureDataSource);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DP", 1);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2") + ".C", "unit_kPa");
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("3") + ".TT", "lblCompressionRatio");
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DS", compressionRatioDataSource);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DP", 1);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3") + ".C", "unit_none");
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("4") + ".TT", "lblMaximumPressure");
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DS", maximumPressureDataSource);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DP", 1);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("4") + ".C", "unit_kPa");
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("5") + ".TT", "lblMaximumPressurePos");
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5") + ".DS", maximumPressurePositionDataSource);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5") + ".DP", 1);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("5") + ".C", "unit_grad");
            // Field 6 only gets an empty name constant, with no data source or unit.
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("6") + ".C", "");
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("7") + ".TT", "lblMinimumPressure");
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("7") + ".DS", minimumPressureDataSource);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("7") + ".DP", 1);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("7") + ".C", "unit_kPa");
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("8") + ".TT", "lblMinimumPressurePos");
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("8") + ".DS", minimumPressurePositionDataSource);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("8") + ".DP", 1);
            metaData.SetElement(chamberUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("8") + ".C", "unit_grad");

            // The rod widget is written for either chamber, under the channel's widget path.
            var RodUiPath = $@"{uiPath}.Rod";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(metaData, RodUiPath, 2, GuiWidgetOrder.SCALAR, "lblRodLoad");
            // Rod field layout: 1 maximum rod load, 2 its angle, 3 rod reversal, 4 minimum rod
            // load, 5 its angle. Loads are in kilonewtons and angles in degrees.
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblMaxRodLoad");
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DS", maxRodLoadDataSource);
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DP", 2);
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1") + ".C", "unit_kilonewton");
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT", "lblMaxRodLoadPos");
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DS", maxRodLoadPositionDataSource);
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DP", 1);
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2") + ".C", "unit_grad");
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("3") + ".TT", "lblDegreeOfRodReversal");
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DS", degreesOfRodReversalDataSource);
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DP", 1);
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3") + ".C", "unit_grad");
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("4") + ".TT", "lblMinRodLoad");
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DS", minRodLoadDataSource);
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DP", 2);
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("4") + ".C", "unit_kilonewton");
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("5") + ".TT", "lblMinRodLoadPos");
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5") + ".DS", minRodLoadPositionDataSource);
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5") + ".DP", 1);
            metaData.SetElement(RodUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("5") + ".C", "unit_grad");

            // Current values widget: speed in rpm, the same frequency in Hz, and the sensor
            // voltage of the configured chamber.
            var valuesUiPath = $@"{MetaDataGuiPath}.Widgets.CurrentValues";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(metaData, valuesUiPath, 2, GuiWidgetOrder.SCALAR, "lblValues");
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblSpeed");
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DS", speedDataSource);
            // The tacho frequency is in Hz and is scaled by 60 to rpm. Example: 4.5 Hz shows as
            // 270 rpm. The second field shows the same source unscaled in Hz.
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".S", 60f);
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".O", 0f);
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DP", 0);
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1") + ".C", "unit_rotations_per_minute");
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT", "lblRotationalFrequency");
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DS", speedDataSource);
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DP", 1);
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2") + ".C", "unit_hertz");
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("3") + ".TT", "lblSensorVoltage");
            // Null when Chamber matched neither case above.
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DS", voltageDataSource);
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DP", 2);
            metaData.SetElement(valuesUiPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3") + ".C", "unit_volt");

            // cok ///////////////////////////////////////////////
            var cokState = new SystemStateConst();
            // Board health covers only the card-wide bits. The head flag uses the full channel
            // mask, including bypass and the sensor and signal bits.
            BlockDataSource ch1StateDataSource = null, sensorsStateDataSource = null, signalStateDataSource = null, boardHealthDataSource = null;
            // Board health keeps only SW_ERR, HW_ERR, TEMP_SHUTDOWN and STATUS_NOT_OPERATIONAL,
            // without ERR_DELAYED, bypass or channel bits.
            boardHealthDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, 4, cokState.SW_ERR | cokState.HW_ERR | cokState.TEMP_SHUTDOWN | cokState.STATUS_NOT_OPERATIONAL);
            // The full channel mask, the same one used for MeasurementNotOkBlockDataSource.
            var allstates = GetExtendedChannelNOkDelayedMask((byte)ChannelNumber);
            ch1StateDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, 4, allstates);
            // The sensor and signal rows each combine the immediate and delayed bits of this
            // channel. Other channel numbers leave them null.
            switch (ChannelNumber)
            {
                case 1:
                sensorsStateDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, 4, cokState.SENSOR_IDX1_NOK | cokState.SENSOR_IDX1_NOK_DELAYED);
                signalStateDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, 4, cokState.SIGNAL_DC_IDX1_NOK | cokState.SIGNAL_DC_IDX1_NOK_DELAYED);
                break;
                case 2:
                sensorsStateDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, 4, cokState.SENSOR_IDX2_NOK | cokState.SENSOR_IDX2_NOK_DELAYED);
                signalStateDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, 4, cokState.SIGNAL_DC_IDX2_NOK | cokState.SIGNAL_DC_IDX2_NOK_DELAYED);
                break;
                default:
                break;
            }
            
            // Channel OK widget with priority 1, in channel OK order.
            var cokGuiPath = $@"{MetaDataGuiPath}.Widgets.COK";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(metaData, cokGuiPath, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
            // A true state is shown in the ChNotOk color and false in Ok, the reverse of the
            // MeasOK widget below.
            metaData.SetElement(cokGuiPath + ".HeadFlag.TrueColor.C", "ChNotOk");
            metaData.SetElement(cokGuiPath + ".HeadFlag.FalseColor.C", "Ok");
            metaData.SetElement(cokGuiPath + ".HeadFlag.State.DS", ch1StateDataSource);
            // Field numbers are consecutive from 1. Each bypass row is inserted only when it
            // affects channel OK, so the sensor, signal and health rows shift down accordingly.
            var fieldIndex = 0;
            if (feeder.BypassAffectsCokViewModel.Bypass1and2AffectsCok)
            {
                // Example: with both bypass rows present, the sensor, signal and health rows
                // become 3, 4 and 5; with neither they are 1, 2 and 3.
                var i = ++fieldIndex + "";
                var bypass1and2DataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                    blk => blk._SystemStatus, 4, cokState.BYPASS_CH1);
                metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(i)+ ".TT", "lblNoBypass1To2");
                // Each row has two states. The first reads the masked status bit and is colored
                // ChNotOk; the second is a constant true colored Ok.
                metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(i,1)+ ".DS", bypass1and2DataSource);
                metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(i,1)+ ".C", "ChNotOk");
                metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(i,2)+ ".C", true);
                metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(i,2)+ ".C", "Ok");
                // Adds the matching notification for a bypass that affects channel OK.
                StatusHelper.WriteBypass1and2AffectsCokNotification(metaData, _ba_SystemState, _channelNumber);
            }
            if (feeder.BypassAffectsCokViewModel.Bypass4and5AffectsCok)
            {
                var i = ++fieldIndex + "";
                var bypass4and5DataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                    blk => blk._SystemStatus, 4, cokState.BYPASS_CH2);
                metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(i)+ ".TT", "lblNoBypass4To5");
                metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(i,1)+ ".DS", bypass4and5DataSource);
                metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(i,1)+ ".C", "ChNotOk");
                metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(i,2)+ ".C", true);
                metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(i,2)+ ".C", "Ok");
                StatusHelper.WriteBypass4and5AffectsCokNotification(metaData, _ba_SystemState, _channelNumber);
            }

            var i1 = ++fieldIndex + "";
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(i1)+ ".TT", "lblSensor");
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(i1,1)+ ".DS", sensorsStateDataSource);
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(i1,1)+ ".C", "ChNotOk");
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(i1,2)+ ".C", true);
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(i1,2)+ ".C", "Ok");
            var fieldId = $"{++fieldIndex}";
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldId)+ ".TT", "lblSignal");
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId,1) + ".DS", signalStateDataSource);
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId,1) + ".C", "ChNotOk");
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId,2)+ ".C", true);
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId,2)+ ".C", "Ok");
            fieldId = $"{++fieldIndex}";
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(fieldId)+ ".TT", "lblCardHealth");
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId,1) + ".DS", boardHealthDataSource);
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId,1) + ".C", "ChNotOk");
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(fieldId,2)+ ".C", true);
            metaData.SetElement(cokGuiPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(fieldId,2)+ ".C", "Ok");

            // flags
            var measOkGuiPath = $@"{MetaDataGuiPath}.Widgets.MeasOK";
            // Flag widget with the same priority and order as the channel OK widget, driven by the
            // result-valid flag.
            UIMetaDataFlagsWidgetPaths.SetUiWidget(metaData, measOkGuiPath, priority: 1, order: GuiWidgetOrder.CHANNELOK, titleId: "lblMeasureResultValid");
            // True means a valid result here, so the colors are the opposite of the COK head flag.
            metaData.SetElement(measOkGuiPath + ".HeadFlag.TrueColor.C", "Ok");
            metaData.SetElement(measOkGuiPath + ".HeadFlag.FalseColor.C", "ChNotOk");
            metaData.SetElement(measOkGuiPath + ".HeadFlag.State.DS", isResultValidDataSource);
            // A single flag entry that repeats the head flag's source and colors.
            var flagIndex = 1;
            var flagId = $"{flagIndex}";
            metaData.SetElement(measOkGuiPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagId)+ ".TT", "lblMeasureResultValid");
            metaData.SetElement(measOkGuiPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagId)+ ".C", "Ok");
            metaData.SetElement(measOkGuiPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagId)+ ".C", "ChNotOk");
            metaData.SetElement(measOkGuiPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagId)+ ".DS", isResultValidDataSource);

            // notification 
            var notificationInfo = $"OutOfSpeedRangeRodDrop{ChannelNumber}";
            // The notification is named with the channel number, for example
            // OutOfSpeedRangeRodDrop2, and its state is the result-valid flag.
            metaData.SetElement($"GUI.Notification.Info.{notificationInfo}.State.{1}.State" + ".DS", isResultValidDataSource);
            metaData.SetElement($"GUI.Notification.Info.{notificationInfo}.State.{1}.State" + ".I", true);

            metaData.SetElement($"GUI.Notification.Info.{notificationInfo}.Text" + ".TT", "lblOutOfSpeedRange_X_of_Y");
            // Text parameters are the channel number and the display name of the selected source,
            // or the evaluation name when no source is selected.
            metaData.SetElement($"GUI.Notification.Info.{notificationInfo}.Text" + ".TTP0", $"{ChannelNumber}");
            metaData.SetElement($"GUI.Notification.Info.{notificationInfo}.Text" + ".TTP1", GetDisplayNameForNotification());
            // Sort order of the notification.
            metaData.SetElement($"GUI.Notification.Info.{notificationInfo}.Order" + ".C", 600);

            // Time data for the channel comes from block type 71 of this channel, with 2068 as the
            // size argument.
            var pfdDataSource = BlockDataSourceHelper.CreateTimeDataBlockDataSource(
                new BlockAddress(71, (byte)ChannelNumber, 0), 2068);
            // The FFT widget reads the channel's time data from the data source built above.
            metaData.SetElement(pfdWidgetPath + ".UIType.Name.C", "FFT");
            metaData.SetElement(pfdWidgetPath + ".UIType.Version.C", 1);
            metaData.SetElement(pfdWidgetPath + ".UIPriority.C", 1);
            metaData.SetElement(pfdWidgetPath + ".UIOrder.C", 20);
            metaData.SetElement(pfdWidgetPath + ".Name.C", "");
            // Labelled with the feeder's unit, not the evaluation's unit.
            metaData.SetElement(pfdWidgetPath + ".UnitId.C", feeder.UnitId);
            // Fixed spectrum and value range constants, independent of MeasuringRange.
            metaData.SetElement(pfdWidgetPath + ".SpectrumRange.C", 1000);
            metaData.SetElement(pfdWidgetPath + ".ValueRangeMin.C", -1000);
            metaData.SetElement(pfdWidgetPath + ".ValueRangeMax.C", 1000);
            metaData.SetElement(pfdWidgetPath + ".Data.DS", pfdDataSource);
            metaData.SetElement(pfdWidgetPath + ".Data.OA", true);

            // Dereferenced below without a null test, so ScalarSources must hold an entry. Every
            // source this class puts there is a NumericScalarSource, so the cast succeeds.
            var udrScalarSource = ScalarSources.FirstOrDefault() as NumericScalarSource;
            metaData.SetElement(fftWidgetPath + ".UIType.Name.C", "Trend");
            metaData.SetElement(fftWidgetPath + ".UIType.Version.C", 1);
            metaData.SetElement(fftWidgetPath + ".UIPriority.C", 2);
            metaData.SetElement(fftWidgetPath + ".UIOrder.C", 10);
            // The trend widget follows the selected source's name, unit and simulation-aware value
            // source.
            metaData.SetElement(fftWidgetPath + ".Name.TT", udrScalarSource.DisplayNameStringId);
            metaData.SetElement(fftWidgetPath + ".UnitId.C", udrScalarSource.UnitId);
            metaData.SetElement(fftWidgetPath + ".ValueRangeMin.C", -1000);
            metaData.SetElement(fftWidgetPath + ".ValueRangeMax.C", 1000);
            metaData.SetElement(fftWidgetPath + ".Value.DS", udrScalarSource.ValueSource);
            metaData.SetElement(fftWidgetPath + ".Value.TD", 100);

            // Data.ChannelN.ChannelOK uses the full channel mask, the same source as the COK head
            // flag.
            metaData.SetElement(MetaDataDataPath + ".ChannelOK.DS", ch1StateDataSource);
            metaData.SetElement(MetaDataDataPath + ".ChannelOK.I", true);
            metaData.SetElement(MetaDataDataPath + ".ChannelOK.IV", true);

            metaData.SetElement(MetaDataDataPath + ".PointId.C", feeder.PointId);
            // Speed is scaled by 60 from Hz to rpm, as in the current values widget.
            metaData.SetElement(MetaDataDataPath + ".Speed.DS", speedDataSource);
            metaData.SetElement(MetaDataDataPath + ".Speed.S", 60f);
            metaData.SetElement(MetaDataDataPath + ".Speed.U", i18n.GetUnitId("unit_rotations_per_minute"));

            // These Data entries reuse the sources of the widgets, including the simulation-aware
            // source for the selected evaluation.
            metaData.SetElement(MetaDataDataPath + ".SuctionPressure.DS", suctionPressureDataSource);
            metaData.SetElement(MetaDataDataPath + ".SuctionPressure.U", i18n.GetUnitId("unit_kPa"));
            metaData.SetElement(MetaDataDataPath + ".SuctionPressure.IV", true);
            metaData.SetElement(MetaDataDataPath + ".DischargePressure.DS", dischargePressureDataSource);
            metaData.SetElement(MetaDataDataPath + ".DischargePressure.U", i18n.GetUnitId("unit_kPa"));
            metaData.SetElement(MetaDataDataPath + ".DischargePressure.IV", true);
            // Compression ratio has no unit entry.
            metaData.SetElement(MetaDataDataPath + ".CompressionRatio.DS", compressionRatioDataSource);
            metaData.SetElement(MetaDataDataPath + ".CompressionRatio.IV", true);
            metaData.SetElement(MetaDataDataPath + ".MaximumPressure.DS", maximumPressureDataSource);
            metaData.SetElement(MetaDataDataPath + ".MaximumPressure.U", i18n.GetUnitId("unit_kPa"));
            metaData.SetElement(MetaDataDataPath + ".MaximumPressure.IV", true);
            metaData.SetElement(MetaDataDataPath + ".MaximumPressureAngle.DS", maximumPressurePositionDataSource);
            metaData.SetElement(MetaDataDataPath + ".MaximumPressureAngle.U", i18n.GetUnitId("unit_grad"));
            metaData.SetElement(MetaDataDataPath + ".MaximumPressureAngle.IV", true);
            metaData.SetElement(MetaDataDataPath + ".MinimumPressure.DS", minimumPressureDataSource);
            metaData.SetElement(MetaDataDataPath + ".MinimumPressure.U", i18n.GetUnitId("unit_kPa"));
            metaData.SetElement(MetaDataDataPath + ".MinimumPressure.IV", true);
            metaData.SetElement(MetaDataDataPath + ".MinimumPressureAngle.DS", minimumPressurePositionDataSource);
            metaData.SetElement(MetaDataDataPath + ".MinimumPressureAngle.U", i18n.GetUnitId("unit_grad"));
            metaData.SetElement(MetaDataDataPath + ".MinimumPressureAngle.IV", true);
            // Peak rod compression and tension map onto the maximum and minimum rod load sources
            // and their angles.
            metaData.SetElement(MetaDataDataPath + ".PeakRodCompression.DS", maxRodLoadDataSource);
            metaData.SetElement(MetaDataDataPath + ".PeakRodCompression.U", i18n.GetUnitId("unit_kilonewton"));
            metaData.SetElement(MetaDataDataPath + ".PeakRodCompression.IV", true);
            metaData.SetElement(MetaDataDataPath + ".PeakRodCompressionAngle.DS", maxRodLoadPositionDataSource);
            metaData.SetElement(MetaDataDataPath + ".PeakRodCompressionAngle.U", i18n.GetUnitId("unit_grad"));
            metaData.SetElement(MetaDataDataPath + ".PeakRodCompressionAngle.IV", true);
            metaData.SetElement(MetaDataDataPath + ".PeakRodTension.DS", minRodLoadDataSource);
            metaData.SetElement(MetaDataDataPath + ".PeakRodTension.U", i18n.GetUnitId("unit_kilonewton"));
            metaData.SetElement(MetaDataDataPath + ".PeakRodTension.IV", true);
            metaData.SetElement(MetaDataDataPath + ".PeakRodTensionAngle.DS", minRodLoadPositionDataSource);
            metaData.SetElement(MetaDataDataPath + ".PeakRodTensionAngle.U", i18n.GetUnitId("unit_grad"));
            metaData.SetElement(MetaDataDataPath + ".PeakRodTensionAngle.IV", true);
            metaData.SetElement(MetaDataDataPath + ".DegreesOfRodReversal.DS", degreesOfRodReversalDataSource);
            metaData.SetElement(MetaDataDataPath + ".DegreesOfRodReversal.U", i18n.GetUnitId("unit_grad"));
            metaData.SetElement(MetaDataDataPath + ".DegreesOfRodReversal.IV", true);

            // Current measuring range, stored as a constant.
            metaData.SetElement(MetaDataDataPath + ".MeasuringRange.C", MeasuringRange);
            // First throws on an empty list. For example, chamber 2 discharge pressure stores Id
            // 41.
            metaData.SetElement(MetaDataDataPath + ".Evaluation.C", ScalarSources.First().Id);

            metaData.SetElement(MetaDataDataPath + ".MeasureResultValid.DS", isResultValidDataSource);


            // Any channel other than 1 uses the channel 2 bypass bit. The general BYPASS bit is
            // always included.
            uint statusBypassBasedOnCH = (ChannelNumber == 1) ? cokState.BYPASS_CH1 : cokState.BYPASS_CH2;

            // Combines the general BYPASS bit with this channel's bypass bit.
            var bypassMetadataDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState, blk => blk._SystemStatus, 4, cokState.BYPASS | statusBypassBasedOnCH);
            // For example, Data.IO.BypassCH2 for channel 2.
            var bypassPropertyPath = $@"Data.IO.BypassCH{ChannelNumber}";
            metaData.SetElement(bypassPropertyPath + ".DS", bypassMetadataDataSource);

            // The physical quantity is written only when a numeric scalar source is selected.
            if (scalarSource != null)
            {
                // The physical quantity is looked up from the selected source's unit and stored as
                // a byte id.
                metaData.SetElement(MetaDataDataPath + ".Measurement.PhysicalQuantity.C", (byte)Units.GetPhysicalQuantity(scalarSource.UnitId).Id);
            }

            // Requires Profile to be set before writing. Missing basic details show as "-".
            var detail = BasicViewModelHelper.GetBasicViewModel<DixonMonitorBasicViewModel>(Profile.ConfigGroups);
            var cardNameText = detail?.CardName ?? "-";
            var machineText = detail?.Machine ?? "-";
            // The channel info combines point id, card, machine, display name, sensitivity, and
            // the feeder's unit and physical quantity. Its OK state points at the
            // Data.ChannelN.ChannelOK entry written above.
            CapturableChannelsMetaDataPaths.SetChannelInfo(metaData, (byte)ChannelNumber, feeder.PointId, cardNameText, machineText, MeasurementDisplayName,
                (float)feeder.Volt2SIFactor, feeder.UnitId, Units.GetPhysicalQuantity(feeder.UnitId).Name, $@"Data.Channel{ChannelNumber}.ChannelOK");
            // Simulation metadata uses the range of the selected numeric source, which
            // UpdateMeasuringRange keeps equal to MeasuringRange.
            var rangeSource = ScalarSources.OfType<NumericScalarSource>().FirstOrDefault();
            // The range limits come from the selected source. The active mask callback is passed
            // as a method group.
            simManager.WriteMetaDataToContainer(metaData, MeasurementKey, rangeSource.RangeMin, rangeSource.RangeMax, this.GetActiveMaskSimModeByIndex);
            // Stores the extended metadata back into the container.
            Wendy.SetStatusMetaData(container, metaData);
        }

        /// <summary>
        /// Virtual, and called from InitIScalarMeasurement during construction. An override
        /// therefore runs before a derived constructor body has set its own fields.
        /// </summary>
        public virtual BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            return StatusHelper.GetSimulationModeValueSource(simItem);
        }
        /// <summary>
        /// Virtual hook that is passed to the simulation manager when metadata is written.
        /// </summary>
        protected virtual BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return StatusHelper.GetActiveMaskSimModeByIndex(index);
        }

        /// <summary>
        /// Extension point for derived channels. The same mask feeds both the not-OK data source
        /// and the channel OK head flag.
        /// </summary>
        protected virtual uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            // The default adds nothing beyond GetChannelNOkDelayedMask.
            return GetChannelNOkDelayedMask(channelNo);
        }

        /// <summary>
        /// Falls back to the evaluation's name when no scalar source is selected.
        /// </summary>
        private string GetDisplayNameForNotification()
        {
            var ss = ScalarSources.FirstOrDefault();
            if (ss == null)
            {
                // Requires SelectedEvaluation to be non-null on this path.
                return SelectedEvaluation.DisplayNameId;
            }
            return ss.DisplayNameStringId;
        }

        /// <summary>
        /// Stores the configuration keys, fills the cylinder pressure block, sets up the status
        /// manager and data log request, and then writes the display metadata. The status metadata
        /// is stored before WriteMetadataToContainer reads it back, so the config keys are kept
        /// alongside the display entries.
        /// </summary>
        public virtual void WriteToContainer(AtgContainer configContainer)
        {
            // Rebuilt first, so the not-OK source follows bypass flags that changed since
            // construction.
            this.UpdateMeasurementNotOkBlockDataSource();
            var metaData = Wendy.GetStatusMetaData(configContainer); //  metadata container is allocated block by block.
            var configBaseAddress = $"Config.CylinderPressure.Channel_{ChannelNumber.ToString()}";
            // SelectedKeySource must be set; its address Index is the id that ReadFromContainer
            // matches.
            metaData.SetElement(configBaseAddress + ".SelectedKeySource.C", SelectedKeySource.Value.Index);
            metaData.SetElement(configBaseAddress + ".AmbientPressure.C", AmbientPressure);
            metaData.SetElement(configBaseAddress + ".PistonAngle.C", PistonAngle);
            metaData.SetElement(configBaseAddress + ".StrokeLength.C", StrokeLength);
            metaData.SetElement(configBaseAddress + ".ConnectionRodLength.C", ConnectionRodLength);
            metaData.SetElement(configBaseAddress + ".PistonWeight.C", PistonWeight);
            metaData.SetElement(configBaseAddress + ".CrossheadWeight.C", CrossheadWeight);
            metaData.SetElement(configBaseAddress + ".PistonDiameter.C", PistonDiameter);
            metaData.SetElement(configBaseAddress + ".PistonRodDiameter.C", PistonRodDiameter);
            metaData.SetElement(configBaseAddress + ".TailRodDiameter.C", TailRodDiameter);
            metaData.SetElement(configBaseAddress + ".AmbientPressure.C", AmbientPressure);
            // SelectedEvaluation must be set; its EvaluationId, 1 to 8, is stored as the config
            // value.
            metaData.SetElement(configBaseAddress + ".SelectedEvaluation.C", SelectedEvaluation.EvaluationId);
            metaData.SetElement(configBaseAddress + ".NominalSpeed.C", NominalSpeed);
            // RodLoad and Chamber are stored as bytes, and ReadFromContainer casts them back.
            metaData.SetElement(configBaseAddress + ".RodLoad.C", (byte)RodLoad);
            metaData.SetElement(configBaseAddress + ".Chamber.C", (byte)this.Chamber);
            metaData.SetElement(configBaseAddress + ".MeasuringRange.C", MeasuringRange);

            // The channel's measure block, at the per-channel address from InitBlockAddress.
            var measurement = configContainer.GetBlock<PelraVia.GeneratedCode.CylinderPressure>(_ba_Measure);
            // decimation rate
            var decimationrate = this.chooseDecimationrate(NominalSpeed);
            // cutoff frequency
            var cutoffFreq = this.chooseCutoffFreq(decimationrate);

            // Both stay null if Chamber matches neither case.
            AcqPressure AcquisitionElementChamberToConfig = null;
            AcqPressure AcquisitionElementChamberToNotConfig = null;
            // Only one chamber is measured. The other chamber is held at a constant ambient
            // pressure, while the measured chamber's constant is zeroed.
            switch (this.Chamber)
            {
                case ChamberEnum.Chamber1:
                    AcquisitionElementChamberToConfig = measurement.Acqchamber1;
                    AcquisitionElementChamberToNotConfig = measurement.Acqchamber2;
                    measurement.Constantvaluechamber1 = 0;
                    measurement.Constantvaluechamber2 = (float)AmbientPressure;
                    break;
                case ChamberEnum.Chamber2:
                    AcquisitionElementChamberToConfig = measurement.Acqchamber2;
                    AcquisitionElementChamberToNotConfig = measurement.Acqchamber1;
                    measurement.Constantvaluechamber2 = 0;
                    measurement.Constantvaluechamber1 = (float)AmbientPressure;
                    break;
            }
            // acq
            AcquisitionElementChamberToConfig.Datasource = feeder.Source;
            // The offset is stored negated, so the device adds it to cancel the sensor offset.
            AcquisitionElementChamberToConfig.Voltageoffset = -feeder.VoltageOffset;
            // The measured chamber takes the feeder's source, its negated offset and this
            // volt-to-SI factor, the same factor that sets the range maximum.
            AcquisitionElementChamberToConfig.Sensitivityfactorvolttosi = (float)feeder.Volt2SIFactor;
            // Readings outside the feeder's valid DC window are flagged as too low or too high.
            VoltageRangeHelper.SetVoltageRange(AcquisitionElementChamberToConfig.Validvoltagerange, (float)feeder.ValidDCRangeMin, (float)feeder.ValidDCRangeMax, 0, CheckMethod.WINDOW_INSIDE);
            // filter
            SetFilter(AcquisitionElementChamberToConfig.Antialiasingfilter, cutoffFreq);

            // acq element unused! because no channel2 is available!
            AcquisitionElementChamberToNotConfig.Datasource = new BlockAddress(0, 0, 0);
            // The unused acquisition gets neutral values (no source, unity gain, zero offset, no
            // range check), so it produces no channel faults.
            AcquisitionElementChamberToNotConfig.Sensitivityfactorvolttosi = 1;
            // Zero offset on the unused chamber.
            AcquisitionElementChamberToNotConfig.Voltageoffset = 0;
            // Check method 0 on the unused chamber, unlike WINDOW_INSIDE on the measured one.
            AcquisitionElementChamberToNotConfig.Validvoltagerange.Checkmethod = 0;
            // Both chambers get the same anti-aliasing filter.
            SetFilter(AcquisitionElementChamberToNotConfig.Antialiasingfilter, cutoffFreq);

            // decimation
            measurement.Decimationrate = decimationrate;

            // speedsettings
            measurement.Speedsettings.Tachmode = TachModeEnum.TACH_MODE_KEY;
            // Key tach mode with one tooth.
            measurement.Speedsettings.Numberofteeth = 1;
            measurement.Speedsettings.Timeout = 10;
            // The default start trigger uses FIXTIME with 10000 and 0. Slot 0 uses KEYTRIGGER_NX
            // with 1 and 1, and slots 1 to 4 use the same mode with int.MaxValue as the last
            // argument.
            SpeedSettingsExtHelper.SetTriggerMode(measurement.Speedsettings.Speedstarttriggermodedefault, TriggerModeTypesExt.FIXTIME, 10000, 0);
            SpeedSettingsExtHelper.SetTriggerMode(measurement.Speedsettings.Speedstarttriggermode[0], TriggerModeTypesExt.KEYTRIGGER_NX, 1, 1);
            SpeedSettingsExtHelper.SetTriggerMode(measurement.Speedsettings.Speedstarttriggermode[1], TriggerModeTypesExt.KEYTRIGGER_NX, 1, int.MaxValue);
            SpeedSettingsExtHelper.SetTriggerMode(measurement.Speedsettings.Speedstarttriggermode[2], TriggerModeTypesExt.KEYTRIGGER_NX, 1, int.MaxValue);
            SpeedSettingsExtHelper.SetTriggerMode(measurement.Speedsettings.Speedstarttriggermode[3], TriggerModeTypesExt.KEYTRIGGER_NX, 1, int.MaxValue);
            SpeedSettingsExtHelper.SetTriggerMode(measurement.Speedsettings.Speedstarttriggermode[4], TriggerModeTypesExt.KEYTRIGGER_NX, 1, int.MaxValue);
            // The tach address of the selected key, Tach1 or Tach2.
            measurement.Speedsettings.Tachselect = this.SelectedKeySource.Value;
            measurement.Pistonangle = (float)PistonAngle;
            // The areas are in mm² from millimetre diameters. The default piston gives about 70
            // 686 mm², and the rods about 7 088 mm² each.
            measurement.Pistonarea = (float)(CircleArea(PistonDiameter));
            // The crank-side rod area comes from PistonRodDiameter and the head-side area from
            // TailRodDiameter.
            measurement.Rodareacrankside = (float)(CircleArea(PistonRodDiameter));
            measurement.Rodareaheadside = (float)(CircleArea(TailRodDiameter));
            // The crank length is half the stroke: 270 mm gives 135 mm.
            measurement.Cranklength = (float)StrokeLength / 2f;
            measurement.Connectionrodlength = (float)ConnectionRodLength;

            // No offset force is configured.
            measurement.Offsetforce = 0;
            measurement.Ambientpressure = (float)AmbientPressure;
            // Twice the rotation frequency. Example: 270 rpm gives 4.5 Hz · 2 = 9 Hz.
            measurement.Uppercutofffreqfordegreesofrodreversal = (float)(NominalSpeed / 60d) * 2;
            // The moving mass follows the same rule as the range calculation. At the defaults this
            // gives 340 kg at the crosshead pin or 145 kg at the piston rod.
            switch (RodLoad)
            {
                case RodLoadEnum.AtCrossHeadPin:
                    measurement.Weight = (float)(CrossheadWeight + PistonWeight);
                    break;
                case RodLoadEnum.AtPistonRod:
                    measurement.Weight = (float)PistonWeight;
                    break;
            }

            // Same channel type as in UpdateScalarSource, so only this channel's selected
            // simulation source is redirected.
            var chType = SimulationModeManager.channelToChannelType(ChannelNumber);
            // The selected simulation sources of this channel are pointed at the measure block, so
            // the simulated values replace the measured ones.
            simManager.getEnumeratorOfSelectedSources(chType).ForEach(x =>
            {
                x.setDataSource(configContainer, this._ba_Measure);
            });

            // Status manager block shared by both channels. Each channel writes only its own two
            // slots.
            var sm = configContainer.GetBlock<StatusManager>(_ba_statusManager);
            // Status manager slots are zero-based, so channel N uses slot N-1 for the direct mask
            // and slot N+2 for the delayed-only mask. Channel 1 uses 0 and 3.
            sm.Internalstate[ChannelNumber - 1].Expectationvalue = (short)(0);
            // The uint mask is cast to int for the field. The cast keeps the bit pattern.
            sm.Internalstate[ChannelNumber - 1].Internalstatusmask = (int)GetChannelNOkDelayedMask(ChannelNumber);
            // Delayed slot: channel 1 uses GetStatusManagerIndexDelayed(1) - 1 = 3, and channel 2
            // uses 4.
            sm.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Expectationvalue = (short)(0);
            sm.Internalstate[GetStatusManagerIndexDelayed(ChannelNumber) - 1].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(ChannelNumber);

            // Data log request for this channel, pointing at element 3 of block type 3 at the
            // channel's instance.
            DataLogReqHelper.SetDataLogReq(configContainer.GetBlock<DataLogReq>(_ba_DataLogReq), new BlockAddress(3, (byte)ChannelNumber, 3));

            Wendy.SetStatusMetaData(configContainer, metaData);
            WriteMetadataToContainer(configContainer);
        }

        /// <summary>
        /// A third-order low pass; the lower cutoff, damping and ripple are unused and set to zero.
        /// </summary>
        private static void SetFilter(DigitalFilter filter, float cutoffFreq)
        {
            filter.Type = FilterType.BUTT_LOWPASS;
            // The cutoff from chooseCutoffFreq goes into the high cutoff, and the low cutoff is
            // zero.
            filter.Cutofffrequencyhigh = cutoffFreq;
            filter.Cutofffrequencylow = 0;
            filter.Order = 3;
            filter.Damping = 0;
            filter.Ripple = 0;
        }

        /// <summary>
        /// Picks the smallest rate at least equal to the needed scan time. It assumes 360 samples
        /// per revolution and a 0.5 Hz bandwidth. Example: 270 rpm gives 4.5·360 = 1620 Hz and a
        /// scan time of 3240, so _4000 is chosen. Above 24000 it uses _48000.
        /// </summary>
        private PelraVia.GeneratedCode.Decimation chooseDecimationrate(double speed)
        {
            // bandwith 0.5 Hz
            var totalHz = speed / 60 * 360;
            var bandwith = 0.5;
            // Samples per second at 360 per revolution, divided by the 0.5 Hz bandwidth.
            var scanTime = totalHz / bandwith;
            // without decimation, we collect 60[s/min]*48000 points per minute, so we need to to speed*60*48000/TotalHz >= scantime

            if (scanTime <= 1000) { return PelraVia.GeneratedCode.Decimation.FREQ_1000HZ; }
            // Thresholds run from 1000 to 24000. Example: 100 rpm gives 600 Hz and 1200, so
            // FREQ_2000HZ. Above 2000 rpm the scan time exceeds 24000 and FREQ_48000HZ is
            // returned; the 3000 rpm maximum gives 36000.
            if (scanTime <= 2000) { return PelraVia.GeneratedCode.Decimation.FREQ_2000HZ; }
            if (scanTime <= 3000) { return PelraVia.GeneratedCode.Decimation.FREQ_3000HZ; }
            if (scanTime <= 4000) { return PelraVia.GeneratedCode.Decimation.FREQ_4000HZ; }
            if (scanTime <= 6000) { return PelraVia.GeneratedCode.Decimation.FREQ_6000HZ; }
            if (scanTime <= 8000) { return PelraVia.GeneratedCode.Decimation.FREQ_8000HZ; }
            if (scanTime <= 12000) { return PelraVia.GeneratedCode.Decimation.FREQ_12000HZ; }
            if (scanTime <= 24000) { return PelraVia.GeneratedCode.Decimation.FREQ_24000HZ; }
            return PelraVia.GeneratedCode.Decimation.FREQ_48000HZ;
        }
        /// <summary>
        /// The cutoff is the integer value of the decimation enum divided by 2.56, leaving headroom
        /// below half the sample rate.
        /// </summary>
        private float chooseCutoffFreq(PelraVia.GeneratedCode.Decimation decimation)
        {
            // col is decimation rate 1000 2000 3000, results are shown in hz
            var cutoffFreq = (int)decimation / 2.56f;
            // An integer value of 4000 gives 4000 / 2.56 = 1562.5.
            return cutoffFreq;
        }

        /// <summary>
        /// Minimum speed for a decimation, assuming a 300 Hz cutoff and 12 segments per revolution.
        /// </summary>
        private double getMinSpeed(PelraVia.GeneratedCode.Decimation decimation, double SegmentPerRevolution = 12)
        {
            // Example: an integer value of 12000 gives 12000 / 300 = 40. Divided by 12 segments
            // that is about 3.33, and times 60 it gives 200.
            var maxCutofffrequency = 300d;
            return ((int)decimation / maxCutofffrequency) / SegmentPerRevolution * 60d;
        }

        #endregion

        #region IResetCustomSetting
        /// <summary>
        /// shall be implemented in profile parts which can switch between different settings for a group
        /// </summary>
        /// <param name="groupName">The group names which shall be resetted must be in a predefined or configurable list.</param>
        public void ResetCustomSetting(string groupName)
        {
        }

        /// <summary>
        /// has the specifed custom setting been changed by the user
        /// </summary>
        /// <returns></returns>
        public bool HasCustomSettings(string groupName)
        {
            // This part has no custom settings, so there is never anything to reset.
            return false;
        }
        #endregion

        #region IResetCustomSetting
        /// <summary>
        /// This part keeps no custom settings, so there is never a value to report.
        /// </summary>
        public bool GetCustomSettings(string groupName)
        {
            return false;
        }

        /// <summary>
        /// Nothing is stored; the value is ignored.
        /// </summary>
        public void SetCustomSettings(string groupName, bool value)
        {
        }
        #endregion
    }
}
