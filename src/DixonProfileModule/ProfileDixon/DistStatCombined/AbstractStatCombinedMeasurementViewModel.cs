/*
 * Serves as the view model for a measurement that combines two sensor channels into one value: it
 * holds the two feeders, their linearization tables, the block addresses and the UI values, and
 * builds the scalar sources shown for each evaluation. InitScalarSources creates every source
 * once, and UpdateScalarSource then publishes the subset for SelectedEvaluation and moves the
 * simulation selection to it. CalctypeFromEvaluation and EvaluationFromCalctype translate between
 * evaluations and card calculation types, with Tandem as the fallback in both directions.
 * UpdateMeasuringRange puts one window on all combined sources, while the two linearization
 * handlers keep the raw channel sources equal to their tables and signal MRangeMax and MRangeMin.
 * AdjustToEvaluation shifts table points in place according to evaluation and sensor type.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.AcquisitionSetting;
using DixonProfileModule.ProfileDixon.Linearization;
using CommonProfileModule.Profile.RunUpDown;
using GenericUIModule.WidgetDescription;
using log4net;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using StatusHelper = DixonProfileModule.Common.StatusHelper;

#endregion

namespace DixonProfileModule.ProfileDixon.DistStatCombined
{
    [I18N("TorvoZo")]
    public abstract partial class AbstractStatCombinedMeasurementViewModel : BindableBase, IScalarMeasurement, ITandemMeasurementWithChannelSubparts
    {
        #region Logging

        /// <summary>
        /// Obtained once through reflection on the static initializer's declaring type, so derived
        /// classes share this logger.
        /// </summary>
        static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        #endregion

        #region Services

        /// <summary>
        /// Filled by MEF composition through the Import attribute; it stays null in an instance
        /// created without composition.
        /// </summary>
        [Import]
        protected IMsgProvider _msgProvider;

        #endregion

        #region Fields

        #region Fields for secondary view model

        /// <summary>
        /// Channel 1 and channel 2 sensor inputs. Units, sensor types, DC ranges, Volt2SIFactor and
        /// source are read from them when sources are built and when the container is written or
        /// read, so both must be set before those calls.
        /// </summary>
        protected ISensorInputExt _feeder1;
        protected ISensorInputExt _feeder2;

        protected string _displayName;
        /// <summary>
        /// Linearization view models per channel. Their min and max positions set the raw channel
        /// sources' ranges and MRangeMax, and AdjustToEvaluation edits their points in place.
        /// </summary>
        private readonly LinearizationViewModel _linViewModel1;
        private readonly LinearizationViewModel _linViewModel2;

        protected IEnumerable<ProfileConfigGroup> _configGroups;

        #endregion

        #region Fields for Parameters

        /// <summary>
        /// Used only for the cutoff-frequency bounds (CutoffFreqMin/CutoffFreqMax); the setting
        /// actually written to the card comes from GetAcquisitionSetting for the selected
        /// evaluation.
        /// </summary>
        private readonly AbstractDistStatAcquisitionSetting acqSetting = new DistStatAcq();

        #endregion

        #region Fields for BlockAddresses

        /// <summary>
        /// Default measuring window in millimetres, used to seed MeasuringBegin and MeasuringEnd
        /// before anything is read from a container.
        /// </summary>
        public const double DefRangeBegin = -2;
        public const double DefRangeEnd = 2;

        #region DigOuts

        #region Combined State

        private BlockDataSource _measurementNotOkBlockDataSource;

        private BlockAddress _measurementNotOkSource;
        private BlockAddress _measurementDelayedNotOkSource;
        private BlockAddress _measurementOkSource;
        private BlockAddress _measurementDelayedOkSource;

        #endregion

        #endregion

        #region Configheader

        /// <summary>
        /// Candidate key sources. ReadFromContainer picks the entry whose Index and Component match
        /// channel 1's tach selection, else the first entry with Index 0, the time-based source.
        /// </summary>
        private List<KeySource> _keySources;
        private BlockAddress _ba_statusManager;

        #endregion

        #region SystemState

        protected BlockAddress _ba_SystemState;

        #endregion

        #region DataLog

        /// <summary>
        /// Per-channel data-log request blocks; WriteToContainer fills them with the fixed
        /// addresses (3,1,12) and (3,2,12) and ReadFromContainer checks those same addresses.
        /// </summary>
        private BlockAddress _ba_DataLogReq1;
        private BlockAddress _ba_DataLogReq2;

        #endregion

        #region Basisinfo

        private BlockAddress _ba_BasisInfo;
        private BlockAddress _ba_NoTach;
        private BlockAddress _ba_Tach1;
        private BlockAddress _ba_Tach2;

        #endregion

        #region MeasureStatic

        /// <summary>
        /// Per-channel static measurement blocks holding measurement, acquisition and speed
        /// settings; the container methods and GetLinTableCh1/Ch2 fetch them as MeasureStaticExt.
        /// </summary>
        private BlockAddress _ba_MeasureStatic1;

        private BlockAddress _ba_MeasureStatic2;

        #endregion

        #region MeasureCombStatic

        /// <summary>
        /// Combined calculation block; WriteToContainer points its two data sources at the two
        /// value addresses below, channel 1 first.
        /// </summary>
        private BlockAddress _ba_MeasureCombStatic;
        private BlockAddress _ba_MeasureStaticValue1;
        private BlockAddress _ba_MeasureStaticValue2;

        #endregion

        #region MeasuringChannel 1

        /// <summary>
        /// Channel 1's speed block, passed to RunUpDown on both write and read; channel 2 has no
        /// counterpart.
        /// </summary>
        private BlockAddress _ba_MeasureStatic1_Speed;

        #endregion

        #endregion

        #region UI fields

        /// <summary>
        /// Backing fields for the UI values exchanged with the container; ReadFromContainer assigns
        /// through the properties, not these fields.
        /// </summary>
        private Evaluation _selectedEvaluation;
        private double _measuringShift;
        private bool _shiftAffectMeasuringRange;
        private bool _measuringInvert;
        private double _manualIntersectionPoint;
        private double _rampAngle1;
        private KeySource _selectedKeySource;
        private bool _useSpeed;
        private double _subspeed;
        private double _overSpeed;
        private double speedTolerance;
        private short rotationsPerCycleStationary;
        private short rotationsPerCycleInstationary;
        private double _upperCutoffFrequency;
        private double _lowerCutoffFrequency;

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Fixed to the combined channel; the constructor assigns the same value again, so this
        /// type never reports channel 1 or 2.
        /// </summary>
        private readonly ChannelEnum _measureChannel = ChannelEnum.ChannelComb;

        /// <summary>
        /// Holds the simulation items created in InitScalarSources and their selection per channel
        /// type; UpdateScalarSource changes the selection and WriteToContainer binds the selected
        /// items to blocks.
        /// </summary>
        private readonly SimulationModeManager simManager = new SimulationModeManager(true);

        public abstract string MeasurementKey { get; }

        public abstract string Name { get; }

        public RunUpDownViewModel RunUpDown { get; }

        public SimulationModeManager SimManager => simManager;

        /// <summary>
        /// Each derived class maps an evaluation to its acquisition setting; both container methods
        /// call it with SelectedEvaluation and use the result for both channels.
        /// </summary>
        protected abstract AbstractDistStatAcquisitionSetting GetAcquisitionSetting(Evaluation evaluation);

        protected abstract IEnumerable<ProfileConfigGroup> CreateConfigGroups();

        /// <summary>
        /// Upper bound for begin, end, shift and manual intersection point. With voltage inputs on
        /// both channels it is twice the largest absolute linearization position, for example
        /// positions of -3 and 2.5 mm give 6 mm; any other sensor type falls back to 1000.
        /// </summary>
        public virtual double MRangeMax
        {
            get
            {
                // Exact type comparison on both feeders: a subclass of VoltageInputComponent, or a
                // voltage input on only one channel, takes the fallback.
                if (_feeder1.SelectedSensorType == typeof(VoltageInputComponent) &&
                    _feeder2.SelectedSensorType == typeof(VoltageInputComponent))
                {
                    // The magnitudes are taken first so a table reaching further negative than
                    // positive still widens the range; the factor 2 leaves room for two channels
                    // combined into one value.
                    return new double[] { _linViewModel1.MaxPositionValue, _linViewModel2.MaxPositionValue, _linViewModel1.MinPositionValue, _linViewModel2.MinPositionValue}.Select(x => Math.Abs(x)).Max() * 2f;
                }
                else
                {
                    // Used whenever either channel is not a plain voltage input, whatever its
                    // table holds.
                    return 1000;
                }
            }
        }

        /// <summary>
        /// The range is always symmetric around zero.
        /// </summary>
        public virtual double MRangeMin => -MRangeMax;

        #region Metadata paths

        private string _measurementDisplayName;

        #endregion

        #endregion

        #region methods
        #region methods for ScalarSource
        /// <summary>
        /// Created once in InitScalarSources and reused; UpdateScalarSource only swaps these
        /// references into ScalarSources.
        /// </summary>
        private WendyProfileModule.Interfaces.NumericScalarSource _scalarOff;
        private NumericScalarSourceExtended _scalarDisplacementCh1;
        private NumericScalarSourceExtended _scalarDisplacementCh2;
        private WendyProfileModule.Interfaces.NumericScalarSource _scalarTandem;
        private WendyProfileModule.Interfaces.NumericScalarSource _scalarCone1;
        private WendyProfileModule.Interfaces.NumericScalarSource _scalarCone2;
        private WendyProfileModule.Interfaces.NumericScalarSource _scalarDoubleCone1;
        private WendyProfileModule.Interfaces.NumericScalarSource _scalarDoubleCone2;
        private NumericScalarSourceExtended _scalarMin;
        private NumericScalarSourceExtended _scalarMax;
        private WendyProfileModule.Interfaces.NumericScalarSource _scalarAdd;
        private WendyProfileModule.Interfaces.NumericScalarSource _scalarSub;
        private WendyProfileModule.Interfaces.NumericScalarSource _scalarDiff;
        private WendyProfileModule.Interfaces.NumericScalarSource _scalarTandem2;

        /// <summary>
        /// Builds one scalar source per evaluation plus the two raw channels and "Off";
        /// UpdateScalarSource then publishes only the subset that belongs to the selected
        /// evaluation. _feeder1 must already be set because Min, Max, Add, Sub and Diff take its
        /// unit.
        /// </summary>
        private void InitScalarSources()
        {
            // Every combined source reads the same block and element; only the sub-index tells
            // displacement values from min/max values apart.
            const byte indexDisplayValue = 1;
            // Element ids within a block. Element 12 serves both the raw channel blocks (3,1) and
            // (3,2) and combined block 21; Min reads element 13 and Max element 14 of block 21, so
            // only Min and Max differ in address from the other combined sources.
            const short IDDisplacementCh1 = 12, IDMinID = 13, IDMinMaxID = 14;

            // Off has no simulation item and Id 0, and comes last in every list UpdateScalarSource
            // publishes; UpdateMeasuringRange gives it the same window as the combined sources.
            _scalarOff = new OffScalarSource("Off", "TorvoZo", "lblOff")
            {
                Source = new BlockAddress(0, 0, 0),
                Id = 0,
            };

            // The raw channel sources point at each channel's own static measurement block, so in
            // simulation mode they stay separate from the combined channel.
            var simItem = this.simManager.createNewItem(SimChannelType.Me_Ch_1,
                                                              "lblDisplacementCh1", "unit_millimeter",
                                                              new BlockAddress(3, 1, IDDisplacementCh1));

            // Ids 0 to 13 are assigned in creation order and are unique across all fourteen
            // sources. RangeMin 0 is a starting value: the linearization handler sets it to the
            // table minimum when they differ, and UnitId is replaced from _feeder1 on each
            // UpdateScalarSource.
            _scalarDisplacementCh1 = new NumericScalarSourceExtended("DisplacementCh1", "TorvoZo", "lblDisplacementCh1")
            {
                ValueSource = GetSimulationModeValueSource(simItem),
                UnitId = "unit_millimeter",
                RangeMin = 0,
                CurrentAlarmMode = WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative,
                Source = simItem.getBlock(),
                MetaDataGuiPath = "GUI.Channels.1",
                CurrentLinGaugeWidgetMode = WendyProfileModule.Interfaces.NumericScalarSource.LinGaugeWidgetMode.Unknown,
                Id = 1
            };

            // simItem is reassigned for each source, and every source keeps the value source and
            // block of the item created just before it; channel 2 uses block (3,2) and its own GUI
            // path.
            simItem = this.simManager.createNewItem(SimChannelType.Me_Ch_2,
                                                      "lblDisplacementCh2", "unit_millimeter",
                                                       new BlockAddress(3, 2, IDDisplacementCh1));

            _scalarDisplacementCh2 = new NumericScalarSourceExtended("DisplacementCh2", "TorvoZo", "lblDisplacementCh2")
            {
                ValueSource = GetSimulationModeValueSource(simItem),
                UnitId = "unit_millimeter",
                RangeMin = 0,
                CurrentAlarmMode = WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative,
                Source = simItem.getBlock(),
                MetaDataGuiPath = "GUI.Channels.2",
                CurrentLinGaugeWidgetMode = WendyProfileModule.Interfaces.NumericScalarSource.LinGaugeWidgetMode.Unknown,
                Id = 2
            };

            // Tandem, cone, double cone, add, sub, diff and tandem II all share one combined
            // address; only one of them is selected at a time, so they do not conflict on the
            // card.
            simItem = this.simManager.createNewItem(SimChannelType.Me_Ch_C,
                                                              "lblTandem", "unit_millimeter",
                                                              new BlockAddress(21, indexDisplayValue, IDDisplacementCh1));

            // RangeMin 0 is only a starting value; UpdateMeasuringRange overwrites RangeMin and
            // RangeMax of every combined source with the measuring window.
            _scalarTandem = new WendyProfileModule.Interfaces.NumericScalarSource("Tandem", "TorvoZo", "lblTandem")
            {
                ValueSource = GetSimulationModeValueSource(simItem),
                UnitId = "unit_millimeter",
                RangeMin = 0,
                CurrentAlarmMode = WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative,
                CurrentLinGaugeWidgetMode = WendyProfileModule.Interfaces.NumericScalarSource.LinGaugeWidgetMode.Unknown,
                Source = simItem.getBlock(),
                Id = 3
            };

            simItem = this.simManager.createNewItem(SimChannelType.Me_Ch_C,
                                                              "lblCone1", "unit_millimeter",
                                                              new BlockAddress(21, indexDisplayValue, IDDisplacementCh1));

            _scalarCone1 = new WendyProfileModule.Interfaces.NumericScalarSource("Cone 1", "TorvoZo", "lblCone1")
            {
                ValueSource = GetSimulationModeValueSource(simItem),
                UnitId = "unit_millimeter",
                RangeMin = 0,
                CurrentAlarmMode = WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative,
                CurrentLinGaugeWidgetMode = WendyProfileModule.Interfaces.NumericScalarSource.LinGaugeWidgetMode.Unknown,
                Source = simItem.getBlock(),
                Id = 4
            };

            simItem = this.simManager.createNewItem(SimChannelType.Me_Ch_C,
                                                              "lblCone2", "unit_millimeter",
                                                               new BlockAddress(21, indexDisplayValue, IDDisplacementCh1));

            _scalarCone2 = new WendyProfileModule.Interfaces.NumericScalarSource("Cone 2", "TorvoZo", "lblCone2")
            {
                ValueSource = GetSimulationModeValueSource(simItem),
                UnitId = "unit_millimeter",
                RangeMin = 0,
                CurrentAlarmMode = WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative,
                CurrentLinGaugeWidgetMode = WendyProfileModule.Interfaces.NumericScalarSource.LinGaugeWidgetMode.Unknown,
                Source = simItem.getBlock(),
                Id = 5
            };

            simItem = this.simManager.createNewItem(SimChannelType.Me_Ch_C,
                                                              "lblDoubleCone1", "unit_millimeter",
                                                              new BlockAddress(21, indexDisplayValue, IDDisplacementCh1));

            _scalarDoubleCone1 = new WendyProfileModule.Interfaces.NumericScalarSource("Double cone 1", "TorvoZo", "lblDoubleCone1")
            {
                ValueSource = GetSimulationModeValueSource(simItem),
                UnitId = "unit_millimeter",
                RangeMin = 0,
                CurrentAlarmMode = WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative,
                CurrentLinGaugeWidgetMode = WendyProfileModule.Interfaces.NumericScalarSource.LinGaugeWidgetMode.Unknown,
                Source = simItem.getBlock(),
                Id = 6
            };

            simItem = this.simManager.createNewItem(SimChannelType.Me_Ch_C,
                                                              "lblDoubleCone2", "unit_millimeter",
                                                              new BlockAddress(21, indexDisplayValue, IDDisplacementCh1));

            // Published alone like the other single-value evaluations; its DOUBLE_CONE calculation
            // type is the one that makes WriteToContainer set Angle2.
            _scalarDoubleCone2 = new WendyProfileModule.Interfaces.NumericScalarSource("Double cone 2", "TorvoZo", "lblDoubleCone2")
            {
                ValueSource = GetSimulationModeValueSource(simItem),
                UnitId = "unit_millimeter",
                RangeMin = 0,
                CurrentAlarmMode = WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative,
                CurrentLinGaugeWidgetMode = WendyProfileModule.Interfaces.NumericScalarSource.LinGaugeWidgetMode.Unknown,
                Source = simItem.getBlock(),
                Id = 7
            };

            // Max stays on the first combined simulation channel, while Min below uses the second
            // one so both values of a min/max evaluation can be simulated at the same time.
            simItem = this.simManager.createNewItem(SimChannelType.Me_Ch_C,
                                                              "lblMax", _feeder1.UnitId,
                                                              new BlockAddress(21, indexDisplayValue, IDMinMaxID));

            // Only Min and Max set SelectableForDigitalOutputs and the combined GUI path; the
            // other combined sources leave both at their defaults.
            _scalarMax = new NumericScalarSourceExtended("Max", "TorvoZo", "lblMax")
            {
                ValueSource = GetSimulationModeValueSource(simItem),
                UnitId = _feeder1.UnitId,
                RangeMin = 0,
                CurrentAlarmMode = WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative,
                CurrentLinGaugeWidgetMode = WendyProfileModule.Interfaces.NumericScalarSource.LinGaugeWidgetMode.Unknown,
                Source = simItem.getBlock(),
                SelectableForDigitalOutputs = true,
                MetaDataGuiPath = "GUI.Channels.Combined",
                Id = 8
            };

            // Min is the only source on the second combined simulation channel; the Ids of Max (8)
            // and Min (9) also run in the opposite order to their list order in
            // UpdateScalarSource.
            simItem = this.simManager.createNewItem(SimChannelType.Me_Ch_C_2,
                                                              "lblMin", _feeder1.UnitId,
                                                              new BlockAddress(21, indexDisplayValue, IDMinID));

            _scalarMin = new NumericScalarSourceExtended("Min", "TorvoZo", "lblMin")
            {
                ValueSource = GetSimulationModeValueSource(simItem),
                UnitId = _feeder1.UnitId,
                RangeMin = 0,
                CurrentAlarmMode = WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative,
                CurrentLinGaugeWidgetMode = WendyProfileModule.Interfaces.NumericScalarSource.LinGaugeWidgetMode.Unknown,
                Source = simItem.getBlock(),
                SelectableForDigitalOutputs = true,
                MetaDataGuiPath = "GUI.Channels.Combined",
                Id = 9
            };

            simItem = this.simManager.createNewItem(SimChannelType.Me_Ch_C,
                                                              "lblAddition", _feeder1.UnitId,
                                                              new BlockAddress(21, indexDisplayValue, IDDisplacementCh1));

            // Add, Sub and Diff take _feeder1's unit at creation, while Tandem, the cones and
            // Tandem2 stay in millimetres; UpdateScalarSource copies _feeder1's unit again
            // whenever it publishes Add, Sub or Diff.
            _scalarAdd = new WendyProfileModule.Interfaces.NumericScalarSource("Add", "TorvoZo", "lblAddition")
            {
                ValueSource = GetSimulationModeValueSource(simItem),
                UnitId = _feeder1.UnitId,
                RangeMin = 0,
                CurrentAlarmMode = WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative,
                CurrentLinGaugeWidgetMode = WendyProfileModule.Interfaces.NumericScalarSource.LinGaugeWidgetMode.Unknown,
                Source = simItem.getBlock(),
                Id = 10
            };

            simItem = this.simManager.createNewItem(SimChannelType.Me_Ch_C,
                                                              "lblSubtraction", _feeder1.UnitId,
                                                              new BlockAddress(21, indexDisplayValue, IDDisplacementCh1));

            _scalarSub = new WendyProfileModule.Interfaces.NumericScalarSource("Sub", "TorvoZo", "lblSubtraction")
            {
                ValueSource = GetSimulationModeValueSource(simItem),
                UnitId = _feeder1.UnitId,
                RangeMin = 0,
                CurrentAlarmMode = WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative,
                CurrentLinGaugeWidgetMode = WendyProfileModule.Interfaces.NumericScalarSource.LinGaugeWidgetMode.Unknown,
                Source = simItem.getBlock(),
                Id = 11
            };

            simItem = this.simManager.createNewItem(SimChannelType.Me_Ch_C,
                                                              "lblAbsoluteDifference", _feeder1.UnitId,
                                                              new BlockAddress(21, indexDisplayValue, IDDisplacementCh1));

            _scalarDiff = new WendyProfileModule.Interfaces.NumericScalarSource("Diff", "TorvoZo", "lblAbsoluteDifference")
            {
                ValueSource = GetSimulationModeValueSource(simItem),
                UnitId = _feeder1.UnitId,
                RangeMin = 0,
                CurrentAlarmMode = WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative,
                CurrentLinGaugeWidgetMode = WendyProfileModule.Interfaces.NumericScalarSource.LinGaugeWidgetMode.Unknown,
                Source = simItem.getBlock(),
                Id = 12
            };

            simItem = this.simManager.createNewItem(SimChannelType.Me_Ch_C,
                                                              "lblTandemII", "unit_millimeter",
                                                              new BlockAddress(21, indexDisplayValue, IDDisplacementCh1));

            // Tandem2 gets the highest Id, 13, and the same combined address as Tandem;
            // UpdateScalarSource tests it last among the evaluations.
            _scalarTandem2 = new WendyProfileModule.Interfaces.NumericScalarSource("Tandem2", "TorvoZo", "lblTandemII")
            {
                ValueSource = GetSimulationModeValueSource(simItem),
                UnitId = "unit_millimeter",
                RangeMin = 0,
                CurrentAlarmMode = WendyProfileModule.Interfaces.NumericScalarSource.AlarmingMode.Negative,
                CurrentLinGaugeWidgetMode = WendyProfileModule.Interfaces.NumericScalarSource.LinGaugeWidgetMode.Unknown,
                Source = simItem.getBlock(),
                Id = 13
            };


            // Publishes the initial source set; SelectedEvaluation is already set by then, because
            // InitEvaluations and the feeder setup run before this method.
            UpdateScalarSource();
        }

        /// <summary>
        /// Virtual, so a derived class can return another value source for a simulation item; the
        /// base delegates to StatusHelper.
        /// </summary>
        public virtual BlockDataSource GetSimulationModeValueSource(SimulationModeItem simItem)
        {
            return StatusHelper.GetSimulationModeValueSource(simItem);
        }

        /// <summary>
        /// Republishes ScalarSources for the current evaluation. The combined source always comes
        /// first, because metadata writing treats element 0 as the main value and element 1 as the
        /// second value. If the evaluation is null or unknown, ScalarSources keeps its old value
        /// while the combined simulation channels are still deselected.
        /// </summary>
        protected void UpdateScalarSource()
        {
            var temp = new List<WendyProfileModule.Interfaces.AbstractScalarSource>();

            // The raw channel units follow the feeders each time, since a sensor change can switch
            // a channel from millimetres to another unit.
            this._scalarDisplacementCh1.UnitId = this._feeder1.UnitId;
            // Channel 2's unit comes from _feeder2 independently, so the raw sources may show
            // different units while derived evaluations use channel 1's.
            this._scalarDisplacementCh2.UnitId = this._feeder2.UnitId;

            // Both combined simulation channels are cleared first, so that a source from the
            // previous evaluation cannot stay selected next to the new one.
            this.simManager.deSelectSelectedSourcesOfChannel(SimChannelType.Me_Ch_C);
            this.simManager.deSelectSelectedSourcesOfChannel(SimChannelType.Me_Ch_C_2);

            // Branches test SelectedEvaluation with == against the evaluation fields in a fixed
            // order; if two fields held the same instance only the earlier branch would run.
            if (this.SelectedEvaluation == this._Tandem)
            {
                this.ScalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>
                                   {
                                       (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarTandem,
                                       (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh1,
                                       (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh2,
                                       (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarOff,
                                   };
                // temp holds only the combined source, so the raw channel sources never become
                // part of the simulation selection made below.
                temp = new List<WendyProfileModule.Interfaces.AbstractScalarSource> { (WendyProfileModule.Interfaces.AbstractScalarSource)_scalarTandem };
            }
            else if (SelectedEvaluation == _Cone1)
            {
                ScalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>
                                   {
                                       (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarCone1,
                                       (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh1,
                                       (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh2,
                                       (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarOff,
                                   };
                temp = new List<WendyProfileModule.Interfaces.AbstractScalarSource> { (WendyProfileModule.Interfaces.AbstractScalarSource)_scalarCone1 };
            }
            else if (SelectedEvaluation == _Cone2)
            {
                ScalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>
                                   {
                                       (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarCone2,
                                       (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh1,
                                       (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh2,
                                       (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarOff,
                                   };
                temp = new List<WendyProfileModule.Interfaces.AbstractScalarSource> { (WendyProfileModule.Interfaces.AbstractScalarSource)_scalarCone2 };
            }
            else if (SelectedEvaluation == _Cone3_DoubleCone1)
            {
                ScalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>
                                    {
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDoubleCone1,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh1,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh2,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarOff,
                                    };
                temp = new List<WendyProfileModule.Interfaces.AbstractScalarSource> { (WendyProfileModule.Interfaces.AbstractScalarSource)_scalarDoubleCone1 };
            }
            else if (SelectedEvaluation == _DoubleCone2)
            {
                ScalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>
                                    {
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDoubleCone2,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh1,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh2,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarOff,
                                    };
                temp = new List<WendyProfileModule.Interfaces.AbstractScalarSource> { (WendyProfileModule.Interfaces.AbstractScalarSource)_scalarDoubleCone2 };
            }
            else if (SelectedEvaluation == _MinMax)
            {
                // Derived evaluations take channel 1's unit; UpdateAvailableEvaluations offers
                // them only when both feeders share one unit.
                this._scalarMin.UnitId = this._feeder1.UnitId;
                this._scalarMax.UnitId = this._feeder1.UnitId;
                // Min is listed before Max, so Min is element 0 and Max element 1, although Max
                // was created first and has the lower Id.
                ScalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>
                                    {
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarMin,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarMax,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh1,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh2,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarOff,
                                    };
                // The only branch that selects two simulation sources at once.
                temp = new List<WendyProfileModule.Interfaces.AbstractScalarSource> { (WendyProfileModule.Interfaces.AbstractScalarSource)_scalarMin, (WendyProfileModule.Interfaces.AbstractScalarSource)_scalarMax };
            }
            else if (SelectedEvaluation == _Add)
            {
                this._scalarAdd.UnitId = this._feeder1.UnitId;
                ScalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>
                                    {
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarAdd,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh1,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh2,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarOff,
                                    };
                temp = new List<WendyProfileModule.Interfaces.AbstractScalarSource> { (WendyProfileModule.Interfaces.AbstractScalarSource)_scalarAdd };
            }
            else if (SelectedEvaluation == _Sub)
            {
                this._scalarSub.UnitId = this._feeder1.UnitId;
                ScalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>
                                    {
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarSub,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh1,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh2,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarOff,
                                    };
                temp = new List<WendyProfileModule.Interfaces.AbstractScalarSource> { (WendyProfileModule.Interfaces.AbstractScalarSource)_scalarSub };
            }
            else if (SelectedEvaluation == _Diff)
            {
                this._scalarDiff.UnitId = this._feeder1.UnitId;
                ScalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>
                                    {
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDiff,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh1,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarDisplacementCh2,
                                        (WendyProfileModule.Interfaces.AbstractScalarSource)this._scalarOff,
                                    };
                temp = new List<WendyProfileModule.Interfaces.AbstractScalarSource> { (WendyProfileModule.Interfaces.AbstractScalarSource)_scalarDiff };
            }
            else if (SelectedEvaluation == _Tandem2)
            {
                this.ScalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>
                                   {
                                       this._scalarTandem2,
                                       this._scalarDisplacementCh1,
                                       this._scalarDisplacementCh2,
                                       this._scalarOff,
                                   };
                temp = new List<WendyProfileModule.Interfaces.AbstractScalarSource> { this._scalarTandem2 };
            }

            // temp stays empty only when no evaluation matched, and then the simulation selection
            // and units are left untouched.
            if (temp.Count > 0)
            {
                // SetSelectedSources receives only the combined sources in temp, while SetUnit
                // receives the whole published list including the raw channels and Off.
                simManager.SetSelectedSources(temp);
                simManager.SetUnit(ScalarSources);
            }
        }
        #endregion

        #region misc

        /// <summary>
        /// Maps the selected evaluation to the calculation type written to the card. A null or
        /// unknown evaluation falls back to Tandem here, so the card is always given a valid type.
        /// </summary>
        protected PelraVia.GeneratedCode.CalculationTypeExt CalctypeFromEvaluation()
        {
            // Tested in the same order as UpdateScalarSource. For example _DoubleCone2 gives
            // DOUBLE_CONE, the one type for which WriteToContainer sets Angle2, and a null
            // evaluation ends in TANDEM.
            if (SelectedEvaluation == _Tandem)
                return PelraVia.GeneratedCode.CalculationTypeExt.TANDEM;
            else if (SelectedEvaluation == _Cone1)
                return PelraVia.GeneratedCode.CalculationTypeExt.CONE1;
            else if (SelectedEvaluation == _Cone2)
                return PelraVia.GeneratedCode.CalculationTypeExt.CONE2;
            else if (SelectedEvaluation == _Cone3_DoubleCone1)
                return PelraVia.GeneratedCode.CalculationTypeExt.CONE3;
            else if (SelectedEvaluation == _DoubleCone2)
                return PelraVia.GeneratedCode.CalculationTypeExt.DOUBLE_CONE;
            else if (SelectedEvaluation == _MinMax)
                return PelraVia.GeneratedCode.CalculationTypeExt.MIN_MAX;
            else if (SelectedEvaluation == _Add)
                return PelraVia.GeneratedCode.CalculationTypeExt.ADD;
            else if (SelectedEvaluation == _Sub)
                return PelraVia.GeneratedCode.CalculationTypeExt.SUB;
            else if (SelectedEvaluation == _Diff)
                return PelraVia.GeneratedCode.CalculationTypeExt.DIFF;
            else if (SelectedEvaluation == _Tandem2)
                return PelraVia.GeneratedCode.CalculationTypeExt.TANDEM2;
            else
                return PelraVia.GeneratedCode.CalculationTypeExt.TANDEM;
        }
        /// <summary>
        /// Inverse of CalctypeFromEvaluation. An unknown type read from a container becomes Tandem,
        /// so a round trip of an unknown value does not survive.
        /// </summary>
        protected Evaluation EvaluationFromCalctype(PelraVia.GeneratedCode.CalculationTypeExt calcType)
        {
            // CONE3 maps to _Cone3_DoubleCone1 and DOUBLE_CONE to _DoubleCone2, matching
            // CalctypeFromEvaluation, so every listed type survives a write and read;
            // ReadFromContainer assigns the result straight to SelectedEvaluation.
            if (calcType == PelraVia.GeneratedCode.CalculationTypeExt.TANDEM) return _Tandem;
            else if (calcType == PelraVia.GeneratedCode.CalculationTypeExt.CONE1) return _Cone1;
            else if (calcType == PelraVia.GeneratedCode.CalculationTypeExt.CONE2) return _Cone2;
            else if (calcType == PelraVia.GeneratedCode.CalculationTypeExt.CONE3) return _Cone3_DoubleCone1;
            else if (calcType == PelraVia.GeneratedCode.CalculationTypeExt.DOUBLE_CONE) return _DoubleCone2;
            else if (calcType == PelraVia.GeneratedCode.CalculationTypeExt.MIN_MAX) return _MinMax;
            else if (calcType == PelraVia.GeneratedCode.CalculationTypeExt.ADD) return _Add;
            else if (calcType == PelraVia.GeneratedCode.CalculationTypeExt.SUB) return _Sub;
            else if (calcType == PelraVia.GeneratedCode.CalculationTypeExt.DIFF) return _Diff;
            else if (calcType == PelraVia.GeneratedCode.CalculationTypeExt.TANDEM2) return _Tandem2;
            else return _Tandem;
        }




        #endregion
        #endregion
        #region Properties

        /// <summary>
        /// Starts as an empty list, so ScalarSources is not null before UpdateScalarSource first
        /// runs.
        /// </summary>
        protected IEnumerable<WendyProfileModule.Interfaces.AbstractScalarSource> _scalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>();

        /// <summary>
        /// The setter notifies on every assignment, with no equality check, so each
        /// UpdateScalarSource branch raises a change.
        /// </summary>
        public IEnumerable<WendyProfileModule.Interfaces.AbstractScalarSource> ScalarSources
        {
            get { return _scalarSources; }
            set
            {
                _scalarSources = value;
                RaisePropertyChanged(nameof(ScalarSources));
            }
        }

        /// <summary>
        /// Applies one measuring window to every combined source, whether or not it is currently
        /// published, so switching evaluation needs no recalculation. When the shift affects the
        /// range, the window moves against the shift: begin -2, end 2 and shift 0.5 give -2.5 to
        /// 1.5. The raw channel sources are not touched here; they follow their linearization
        /// tables.
        /// </summary>
        public void UpdateMeasuringRange(double rangeMin, double rangeMax, double shift)
        {
            // With ShiftAffectsMeasuringRange false the shift is ignored: begin -2 and end 2 stay
            // -2 to 2 for any shift. Both bounds move by the same amount, so the window width
            // rangeMax - rangeMin is kept.
            rangeMin -= ShiftAffectsMeasuringRange ? shift : 0;
            rangeMax -= ShiftAffectsMeasuringRange ? shift : 0;

            // Off gets the same limits as the combined value listed beside it.
            this._scalarOff.DisplayRangeMin = rangeMin;
            this._scalarTandem.DisplayRangeMin = rangeMin;
            this._scalarCone1.DisplayRangeMin = rangeMin;
            this._scalarCone2.DisplayRangeMin = rangeMin;
            this._scalarDoubleCone1.DisplayRangeMin = rangeMin;
            this._scalarDoubleCone2.DisplayRangeMin = rangeMin;
            this._scalarMin.DisplayRangeMin = rangeMin;
            this._scalarMax.DisplayRangeMin = rangeMin;
            this._scalarAdd.DisplayRangeMin = rangeMin;
            this._scalarSub.DisplayRangeMin = rangeMin;
            this._scalarDiff.DisplayRangeMin = rangeMin;
            this._scalarTandem2.DisplayRangeMin = rangeMin;

            this._scalarOff.DisplayRangeMax = rangeMax;
            this._scalarTandem.DisplayRangeMax = rangeMax;
            this._scalarCone1.DisplayRangeMax = rangeMax;
            this._scalarCone2.DisplayRangeMax = rangeMax;
            this._scalarDoubleCone1.DisplayRangeMax = rangeMax;
            this._scalarDoubleCone2.DisplayRangeMax = rangeMax;
            this._scalarMin.DisplayRangeMax = rangeMax;
            this._scalarMax.DisplayRangeMax = rangeMax;
            this._scalarAdd.DisplayRangeMax = rangeMax;
            this._scalarSub.DisplayRangeMax = rangeMax;
            this._scalarDiff.DisplayRangeMax = rangeMax;
            this._scalarTandem2.DisplayRangeMax = rangeMax;

            // Value ranges are set equal to the display ranges for every combined source.
            this._scalarOff.RangeMin = rangeMin;
            this._scalarTandem.RangeMin = rangeMin;
            this._scalarCone1.RangeMin = rangeMin;
            this._scalarCone2.RangeMin = rangeMin;
            this._scalarDoubleCone1.RangeMin = rangeMin;
            this._scalarDoubleCone2.RangeMin = rangeMin;
            this._scalarMin.RangeMin = rangeMin;
            this._scalarMax.RangeMin = rangeMin;
            this._scalarAdd.RangeMin = rangeMin;
            this._scalarSub.RangeMin = rangeMin;
            this._scalarDiff.RangeMin = rangeMin;
            this._scalarTandem2.RangeMin = rangeMin;

            this._scalarOff.RangeMax = rangeMax;
            this._scalarTandem.RangeMax = rangeMax;
            this._scalarCone1.RangeMax = rangeMax;
            this._scalarCone2.RangeMax = rangeMax;
            this._scalarDoubleCone1.RangeMax = rangeMax;
            this._scalarDoubleCone2.RangeMax = rangeMax;
            this._scalarMin.RangeMax = rangeMax;
            this._scalarMax.RangeMax = rangeMax;
            this._scalarAdd.RangeMax = rangeMax;
            this._scalarSub.RangeMax = rangeMax;
            this._scalarDiff.RangeMax = rangeMax;
            this._scalarTandem2.RangeMax = rangeMax;
        }
        #endregion


        /// <summary>
        /// Keeps channel 1's displayed range equal to its linearization table and tells validators
        /// that MRangeMax/MRangeMin may have changed. Each bound is written only when it differs,
        /// to avoid needless change notifications.
        /// </summary>
        private void LinViewModel1_Points_CollectionChanged()
        {
            // Only RangeMin is compared; when it differs, DisplayRangeMin and RangeMin are both
            // set to the table minimum. A table from -1.5 to 3.0 mm leaves channel 1's source with
            // range -1.5 to 3.0.
            double min1 = _linViewModel1.MinPositionValue;
            if (min1 != this._scalarDisplacementCh1.RangeMin)
            {
                this._scalarDisplacementCh1.DisplayRangeMin = min1;
                this._scalarDisplacementCh1.RangeMin = min1;
            }

            double max1 = _linViewModel1.MaxPositionValue;
            if (max1 != this._scalarDisplacementCh1.RangeMax)
            {
                this._scalarDisplacementCh1.DisplayRangeMax = max1;
                this._scalarDisplacementCh1.RangeMax = max1;
            }


            // Raised on every call, whether or not a bound changed; MRangeMax reads both tables,
            // so an edit in channel 1 alone can change the symmetric range.
            RaisePropertyChanged(nameof(MRangeMax));
            RaisePropertyChanged(nameof(MRangeMin));
        }

        /// <summary>
        /// Same as for channel 1, applied to channel 2's source and table.
        /// </summary>
        private void LinViewModel2_Points_CollectionChanged()
        {
            double min2 = _linViewModel2.MinPositionValue;
            if (min2 != this._scalarDisplacementCh2.RangeMin)
            {
                this._scalarDisplacementCh2.DisplayRangeMin = min2;
                this._scalarDisplacementCh2.RangeMin = min2;
            }

            double max2 = _linViewModel2.MaxPositionValue;
            if (max2 != this._scalarDisplacementCh2.RangeMax)
            {
                this._scalarDisplacementCh2.DisplayRangeMax = max2;
                this._scalarDisplacementCh2.RangeMax = max2;
            }

            RaisePropertyChanged(nameof(MRangeMax));
            RaisePropertyChanged(nameof(MRangeMin));
        }

        /// <summary>
        /// Shifts linearization points by one table value for geometric evaluations. Eddy-current
        /// sensors add the first point's position to both the first and last point; inductive and
        /// LVDT sensors add the last point's position. For example, first 1 and last 5 become 2 and
        /// 6 (eddy current) or 6 and 10 (inductive). The tables must not be empty, because First()
        /// and Last() throw on an empty list. Each call shifts again, so repeated calls keep
        /// adding.
        /// </summary>
        public void AdjustToEvaluation()
        {
            // Single cone evaluations adjust channel 1 only.
            if (this.SelectedEvaluation == _Cone1 || this.SelectedEvaluation == _Cone2)
            {
                // radius is read before the first point changes, so the last point gets the first
                // position as it was: first 1 and last 5 give radius 1 and become 2 and 6. Only
                // the first and last points move; points between them are not changed.
                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(this._feeder1.SelectedSensorType))
                {
                    var radius = this._linViewModel1.Points.First().PositionInMm;
                    this._linViewModel1.Points.First().PositionInMm += radius;
                    this._linViewModel1.Points.Last().PositionInMm += radius;
                }

                // A separate test, not an else branch; for a sensor type matching neither rule,
                // channel 1's table stays as it is.
                if (this._feeder1.SelectedSensorType == typeof(InductiveSensor) || this._feeder1.SelectedSensorType == typeof(CommonDeviceInterface.ComponentsDatabase.LVDTSensor))
                {
                    // diameter is read before either point changes: first 1 and last 5 give
                    // diameter 5 and become 6 and 10, so the last point always ends at twice its
                    // old position.
                    var diameter = this._linViewModel1.Points.Last().PositionInMm;
                    this._linViewModel1.Points.First().PositionInMm += diameter;
                    this._linViewModel1.Points.Last().PositionInMm += diameter;
                }
            }

            // Double cone and both tandem evaluations adjust both channels.
            if (this.SelectedEvaluation == _Cone3_DoubleCone1 || this.SelectedEvaluation == this._DoubleCone2 || this.SelectedEvaluation == this._Tandem || this.SelectedEvaluation == this._Tandem2)
            {
                // Same rules as the single-cone branch, applied to channel 1 and then channel 2;
                // MinMax, Add, Sub and Diff meet neither condition, so this method leaves both
                // tables unchanged for them.
                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(this._feeder1.SelectedSensorType))
                {
                    var radius1 = this._linViewModel1.Points.First().PositionInMm;
                    this._linViewModel1.Points.First().PositionInMm += radius1;
                    this._linViewModel1.Points.Last().PositionInMm += radius1;
                }

                if (this._feeder1.SelectedSensorType == typeof(InductiveSensor) || this._feeder1.SelectedSensorType == typeof(CommonDeviceInterface.ComponentsDatabase.LVDTSensor))
                {
                    var diameter = this._linViewModel1.Points.Last().PositionInMm;
                    this._linViewModel1.Points.First().PositionInMm += diameter;
                    this._linViewModel1.Points.Last().PositionInMm += diameter;
                }

                // Channel 2 is tested against its own feeder type, so with an eddy-current sensor
                // on channel 1 and an inductive one on channel 2 the tables shift by different
                // rules.
                if (typeof(AbstractEddyCurrentSensor).IsAssignableFrom(this._feeder2.SelectedSensorType))
                {
                    var radius2 = this._linViewModel2.Points.First().PositionInMm;
                    this._linViewModel2.Points.First().PositionInMm += radius2;
                    this._linViewModel2.Points.Last().PositionInMm += radius2;
                }

                if (this._feeder2.SelectedSensorType == typeof(InductiveSensor) || this._feeder2.SelectedSensorType == typeof(CommonDeviceInterface.ComponentsDatabase.LVDTSensor))
                {
                    var diameter = this._linViewModel2.Points.Last().PositionInMm;
                    this._linViewModel2.Points.First().PositionInMm += diameter;
                    this._linViewModel2.Points.Last().PositionInMm += diameter;
                }
            }
        }
    }
}
