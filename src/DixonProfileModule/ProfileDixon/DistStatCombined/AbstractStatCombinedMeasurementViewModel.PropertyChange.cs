/*
 * Holds the settings for a measurement that combines two sensor feeders and publishes them as
 * display metadata. The constructor stores both feeders and their linearization view models,
 * subscribes to their events, runs the Init steps in a fixed order and starts change tracking only
 * once defaults are in place. Feeder range changes refresh the evaluation list, the linearization
 * and the scalar sources, while property setters push dependent updates such as measuring range,
 * speed flags and resets of optional settings. Cross-check methods validate speed, cutoff, key and
 * evaluation choices, and WriteMetadataToContainer turns the current state into GUI and data
 * entries in an AtgContainer's status document. State shared across these paths includes the block
 * address fields, the evaluation instances, the custom-settings dictionary and the change
 * detector.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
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
using DixonProfileModule.ProfileDixon.Linearization;
using CommonProfileModule.Profile.RunUpDown;
using GenericUIModule.WidgetDescription;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

#endregion

namespace DixonProfileModule.ProfileDixon.DistStatCombined
{
    public abstract partial class AbstractStatCombinedMeasurementViewModel
    {

        #region Ctor

        /// <summary>
        /// Steps run in a fixed order. Feeders and linearization models are stored before Init
        /// because the handlers called at the end use them. RunUpDown is created before Init
        /// because InitKeySources assigns SelectedKeySource, whose setter writes
        /// RunUpDown.KeyAvailable. The handlers are then called once directly, so the evaluation
        /// list, linearization and scalar source match the feeders before any event has fired.
        /// </summary>
        protected AbstractStatCombinedMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2, LinearizationViewModel linViewModel1, LinearizationViewModel linViewModel2)
        {
            // If the message provider lookup throws, the exception is swallowed and construction
            // goes on without assigning _msgProvider.
            try
            {
                _msgProvider = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMsgProvider>();
            }
            catch { }

            _feeder1 = feeder1;
            _feeder2 = feeder2;
            // Range events lead to the full refresh in the RangesAndCo handlers. The
            // PropertyChanged subscriptions below only re-adjust linearization.
            _feeder1.RangesAndCoChanged += Feeder1_RangesAndCoChanged;
            _feeder2.RangesAndCoChanged += Feeder2_RangesAndCoChanged;
            _feeder1.PropertyChanged += Feeder1_PropertyChanged;
            _feeder2.PropertyChanged += Feeder2_PropertyChanged;

            // Each linearization model is paired with the feeder of the same number, and
            // AdjustToFeeder on it is called from both of that feeder's handlers.
            _linViewModel1 = linViewModel1;
            _linViewModel2 = linViewModel2;
            // Point moves on either linearization model rerun that channel's handler. The
            // constructor also calls these handlers once below.
            _linViewModel1.PointPositionChanged += LinViewModel1_Points_CollectionChanged;
            _linViewModel2.PointPositionChanged += LinViewModel2_Points_CollectionChanged;
            // The combined channel is fixed here. MeasureChannel only returns this field and has
            // no setter.
            _measureChannel = ChannelEnum.ChannelComb;
            RunUpDown = new RunUpDownViewModel(1, MeasureChannel);
            // RunUpDown's HasChanges is merged into this model's HasChanges by
            // RunUpDownViewModel_PropertyChanged.
            RunUpDown.PropertyChanged += RunUpDownViewModel_PropertyChanged;


            // Each subpart is given its channel number, the matching feeder and this view model as
            // owner.
            Channel1Parts = new TandemMeasurementChannelSpecificSubpart(1, _feeder1, this);
            Channel2Parts = new TandemMeasurementChannelSpecificSubpart(2, _feeder2, this);

            Init();
            // Runs before any evaluation has been chosen by UpdateAvailableEvaluations. With
            // NominalSpeed at its default of 3000 it yields SubSpeed 250, SpeedTolerance 50 and
            // OverSpeed 3500. UpperCutoffFrequency becomes 10 unless the selection is already
            // _Tandem2.
            ResetMeasurementCustomSetting();
            // Calling the handlers directly runs UpdateAvailableEvaluations, which picks the first
            // available evaluation when none is selected. That setter then resets the measurement
            // settings again while custom settings are off, so the cutoff matches the chosen
            // evaluation.
            Feeder1_RangesAndCoChanged();
            Feeder2_RangesAndCoChanged();
            LinViewModel1_Points_CollectionChanged();
            LinViewModel2_Points_CollectionChanged();
            // Must come last: the originals recorded by the detector are the values set by every
            // step above, so the initial state does not count as a change.
            InitChangeDetector();
        }

        /// <summary>
        /// Only changes of the valid DC range limits re-adjust the first linearization. Every other
        /// property name falls through the switch and is ignored.
        /// </summary>
        private void Feeder1_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ISensorInputExt.ValidDCRangeMax):
                case nameof(ISensorInputExt.ValidDCRangeMin):
                {
                    _linViewModel1.AdjustToFeeder();
                    break;
                }
            }
        }

        /// <summary>
        /// Same filter as for feeder 1, applied to the second linearization model.
        /// </summary>
        private void Feeder2_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ISensorInputExt.ValidDCRangeMax):
                case nameof(ISensorInputExt.ValidDCRangeMin):
                {
                    _linViewModel2.AdjustToFeeder();
                    break;
                }
            }
        }

        /// <summary>
        /// HasChanges is the OR of both trackers, so a pending change in either keeps it true. The
        /// change detector's callback set in InitChangeDetector combines the same two flags from
        /// its side.
        /// </summary>
        private void RunUpDownViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(RunUpDownViewModel.HasChanges):
                    {
                        HasChanges = RunUpDown.HasChanges || _changeDetector.HasChanges;
                        break;
                    }
            }
        }
        #endregion
        #region init methods
        /// <summary>
        /// Registers translated updates for both display names, then builds the fixed data. Block
        /// addresses come first because InitKeySources and InitMeasurementSources read them.
        /// Evaluations must exist before the RangesAndCo handlers run, because
        /// UpdateAvailableEvaluations assigns their units.
        /// </summary>
        protected void Init()
        {
            // DisplayName and MeasurementDisplayName are registered for updates under
            // MeasurementKey in the "TorvoZo" resource set.
            var uii18n = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
            uii18n.RegisterPropertyUpdate(this, "TorvoZo", MeasurementKey, x => x.DisplayName);
            uii18n.RegisterPropertyUpdate(this, "TorvoZo", MeasurementKey, x => x.MeasurementDisplayName);

            InitBlockAddress();
            InitEvaluations();
            InitKeySources();
            InitMeasurementSources();
            InitScalarSources();
        }

        /// <summary>
        /// Serves both as the event handler and as a constructor step. Evaluations are refreshed
        /// first, then linearization, then scalar sources, so UpdateScalarSource works from the
        /// evaluation chosen in the same pass.
        /// </summary>
        private void Feeder1_RangesAndCoChanged()
        {
            UpdateAvailableEvaluations();
            _linViewModel1.AdjustToFeeder();
            UpdateScalarSource();
        }

        /// <summary>
        /// Same sequence as for feeder 1, using the second linearization model.
        /// UpdateAvailableEvaluations looks at both feeders' units either way.
        /// </summary>
        private void Feeder2_RangesAndCoChanged()
        {
            UpdateAvailableEvaluations();
            _linViewModel2.AdjustToFeeder();
            UpdateScalarSource();
        }


        /// <summary>
        /// The setter raises PropertyChanged on every assignment, including when the same value is
        /// assigned again.
        /// </summary>
        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get { return this._measurementNotOkBlockDataSource; }
            set
            {
                this._measurementNotOkBlockDataSource = value;
                this.RaisePropertyChanged("MeasurementNotOkBlockDataSource");
            }
        }

        /// <summary>
        /// The protected setters on these four output sources are used by InitMeasurementSources,
        /// which a derived class may override with other addresses.
        /// </summary>
        public DravaRia.AtgCommunication.BlockAddress MeasurementNotOkSource
        {
            get { return this._measurementNotOkSource; }
            protected set
            {
                this._measurementNotOkSource = value;
                this.RaisePropertyChanged("MeasurementNotOkSource");
            }
        }
        public DravaRia.AtgCommunication.BlockAddress MeasurementDelayedNotOkSource
        {
            get { return this._measurementDelayedNotOkSource; }
            protected set
            {
                this._measurementDelayedNotOkSource = value;
                this.RaisePropertyChanged("MeasurementDelayedNotOkSource");
            }
        }

        public DravaRia.AtgCommunication.BlockAddress MeasurementOkSource
        {
            get { return this._measurementOkSource; }
            protected set
            {
                this._measurementOkSource = value;
                this.RaisePropertyChanged("MeasurementOkSource");
            }
        }
        public DravaRia.AtgCommunication.BlockAddress MeasurementDelayedOkSource
        {
            get { return this._measurementDelayedOkSource; }
            protected set
            {
                this._measurementDelayedOkSource = value;
                this.RaisePropertyChanged("MeasurementDelayedOkSource");
            }
        }

        /// <summary>
        /// This getter has no backing field and returns null on every call.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource
        {
            get { return null; }
        }


        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                RaisePropertyChanged(nameof(DisplayName));
            }
        }

        /// <summary>
        /// Fixed paths. MetaDataDataPath is the prefix for the main value, evaluation and channel
        /// entries written in WriteMetadataToContainer.
        /// </summary>
        public string MetaDataGuiPath { get { return ("GUI.Channels.Combined"); } }
        public string MetaDataDataPath { get { return ("Data.ChannelCombined"); } }

        /// <summary>
        /// Built on first access by CreateConfigGroups and cached, so later reads return the same
        /// sequence.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get { return _configGroups ?? (_configGroups = CreateConfigGroups()); }
        }




        /// <summary>
        /// Builds three key sources over the block address fields set by InitBlockAddress, which
        /// must therefore run first. The first entry is selected by default, so the Key1 source is
        /// active until the user changes it.
        /// </summary>
        protected void InitKeySources()
        {
            this._keySources = new List<KeySource> {
                new KeySource("lblKey1", _ba_Tach1),
                new KeySource("lblKey2", _ba_Tach2),
                new KeySource("lblTime", _ba_NoTach)
            };

            // Goes through the property setter, so UseSpeed and RunUpDown.KeyAvailable are set
            // here as part of Init.
            SelectedKeySource = this._keySources.FirstOrDefault();
        }

        /// <summary>
        /// Fills the shared block address fields. _ba_SystemState is the block every status source
        /// in UpdateMeasurementNotOkBlockDataSource and WriteMetadataToContainer reads from.
        /// _ba_Tach1 and _ba_Tach2 are the values CheckKeySetting compares the selected key source
        /// against.
        /// </summary>
        protected void InitBlockAddress()
        {
           _ba_BasisInfo = new BlockAddress(10, 1, 0);
            _ba_NoTach = new BlockAddress(0, 0, 0);
            _ba_Tach1 = new BlockAddress(16, 1, 0);
            _ba_Tach2 = new BlockAddress(16, 2, 0);
            _ba_statusManager = new BlockAddress(4, 1, 0);
            _ba_SystemState = new BlockAddress(25, 1, 0);
            _ba_DataLogReq1 = new BlockAddress(70, 1, 0);
            _ba_DataLogReq2 = new BlockAddress(70, 2, 0);
            _ba_MeasureStatic1 = new BlockAddress(3, 1, 0);
            _ba_MeasureStatic2 = new BlockAddress(3, 2, 0);
            _ba_MeasureCombStatic = new BlockAddress(21, 1, 0);
            _ba_MeasureStaticValue1 = new BlockAddress(3, 1, 12);
            _ba_MeasureStaticValue2 = new BlockAddress(3, 2, 12);
            _ba_MeasureStatic1_Speed = new BlockAddress(3, 1, 1);
        }


        /// <summary>
        /// Written as the combined channel's point id in the GUI, card info and Data sections of
        /// the metadata.
        /// </summary>
        private string _pointId = "";
        [Important(true), DisplayName("lblPointId"), Description("ttPointId")]
        [Cardinality(64, "ascii")]
        [Group("Measurement")]
        [Order(20)]
        public string PointId
        {
            get { return _pointId; }
            set
            {
                this._pointId = value;
                this.RaisePropertyChanged("PointId");
            }
        }

        [Important(true), DisplayName("lblEvaluation"), Description("ttEvaluation")]
        [Group("Measurement")]
        [Order(30)]
        [Selection(nameof(AvailableEvaluations), nameof(Evaluation.DisplayName))]
        public Evaluation SelectedEvaluation
        {
            get { return this._selectedEvaluation; }
            // Order matters. The value is stored and announced, UpdateScalarSource picks sources
            // for it, then the tandem and reset rules below run against the new value.
            set
            {
                this._selectedEvaluation = value;
                this.RaisePropertyChanged("SelectedEvaluation");
                UpdateScalarSource();

                // Choosing _Tandem2 forces automatic intersection mode on. Because
                // ActivateAutoModeIntersectionPoint is true only for _Tandem, the switch stays
                // inactive for _Tandem2, and IsIntersectionPointActive stays false.
                if (_selectedEvaluation == this._Tandem2)
                    AutoModeIntersectionPoint = true;

                // While custom settings are off, the optional measurement values follow the
                // evaluation. For example, switching to _Tandem2 resets UpperCutoffFrequency to 1,
                // and any other choice resets it to 10.
                if (!GetCustomSettings("^Measurement$"))
                    ResetCustomSetting("^Measurement$");
            }
        }

        /// <summary>
        /// The default comes from DefRangeBegin. Begin, end, shift and the shift flag all call
        /// UpdateMeasuringRange with the three current field values after notifying.
        /// </summary>
        private double _measuringBegin = DefRangeBegin;
        [DisplayName("lblMeasuringBegin"), Description("ttMeasuringBegin")]
        [Group("Measurement")]
        [Order(40)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public double MeasuringBegin
        {
            get { return _measuringBegin; }
            set
            {
                _measuringBegin = value;
                this.RaisePropertyChanged(nameof(MeasuringBegin));
                // Passes the stored fields rather than only the new value, so the range is
                // recomputed the same way whichever of the four properties changed.
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }

        private double _measuringEnd = DefRangeEnd;
        [DisplayName("lblMeasuringEnd"), Description("ttMeasuringEnd")]
        [Group("Measurement")]
        [Order(50)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public double MeasuringEnd
        {
            get { return _measuringEnd; }
            set
            {
                _measuringEnd = value;
                this.RaisePropertyChanged(nameof(MeasuringEnd));
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }

        [DisplayName("lblMeasuringShift"), Description("ttMeasuringShift")]
        [Group("Measurement")]
        [Order(60)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        public double MeasuringShift
        {
            get { return _measuringShift; }
            set
            {
                this._measuringShift = value;
                this.RaisePropertyChanged(nameof(MeasuringShift));
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }

        /// <summary>
        /// The flag is not passed as an argument. The setter only triggers UpdateMeasuringRange
        /// again after storing it.
        /// </summary>
        [Group("Measurement"), Order(61), DisplayName("lblShiftAffectsMeasuringRange"), Description("ttShiftAffectsMeasuringRange")]
        public bool ShiftAffectsMeasuringRange
        {
            get { return _shiftAffectMeasuringRange; }
            set
            {
                _shiftAffectMeasuringRange = value;
                this.RaisePropertyChanged(nameof(ShiftAffectsMeasuringRange));
                UpdateMeasuringRange(_measuringBegin, _measuringEnd, _measuringShift);
            }
        }

        /// <summary>
        /// True for both tandem variants. It selects the intersection point row in the
        /// current-values widget and feeds IsIntersectionPointActive.
        /// </summary>
        public bool IsTandemMeasuringActive
        {
            get { return SelectedEvaluation == _Tandem || SelectedEvaluation == _Tandem2; }
        }
        /// <summary>
        /// True for the addition and absolute-difference evaluations only. Subtraction and MinMax
        /// are not included.
        /// </summary>
        public bool IsAddDiffMeasuringActive
        {
            get { return SelectedEvaluation == _Add || SelectedEvaluation == _Diff; }
        }

        /// <summary>
        /// All four cone variants enable RampAngle1 through its Active attribute.
        /// </summary>
        public bool IsRampAngleActive
        {
            get { return SelectedEvaluation == _Cone1 || SelectedEvaluation == _Cone2 || SelectedEvaluation == _Cone3_DoubleCone1 || SelectedEvaluation == _DoubleCone2; }
        }

        /// <summary>
        /// Manual entry is possible only under _Tandem with auto mode switched off. Under _Tandem2
        /// the SelectedEvaluation setter forces auto mode on, so this stays false.
        /// </summary>
        public bool IsIntersectionPointActive
        {
            get { return IsTandemMeasuringActive && !AutoModeIntersectionPoint; }
        }

        [DisplayName("lblMeasuringInvert"), Description("ttMeasuringInvert")]
        [Group("Measurement")]
        [Order(70)]
        public bool MeasuringInvert
        {
            get { return _measuringInvert; }
            set
            {
                this._measuringInvert = value;
                this.RaisePropertyChanged("MeasuringInvert");
            }
        }

        /// <summary>
        /// Defaults to automatic intersection detection. It is tracked by the change detector and
        /// can only be switched while ActivateAutoModeIntersectionPoint is true.
        /// </summary>
        private bool _autoModeIntersectionPoint = true;
        [DisplayName("lblIntersectionPointAutoMode"), Description("ttIntersectionPointAutoMode")]
        [Group("Measurement")]
        [Order(80)]
        [Active("!ActivateAutoModeIntersectionPoint")]
        public bool AutoModeIntersectionPoint
        {
            get { return _autoModeIntersectionPoint; }
            set
            {
                this._autoModeIntersectionPoint = value;
                this.RaisePropertyChanged("AutoModeIntersectionPoint");
            }
        }

        /// <summary>
        /// Limits the auto-mode switch to the first tandem variant.
        /// </summary>
        public bool ActivateAutoModeIntersectionPoint
        {
            get
            {
                return SelectedEvaluation == _Tandem;
            }
        }

        /// <summary>
        /// The RangeValidator and Unit attributes use the same bounds and unit as the measuring
        /// range.
        /// </summary>
        [DisplayName("lblIntersectionPoint"), Description("ttSetIntersectionPoint")]
        [Group("Measurement")]
        [Order(82)]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        [Active("!IsIntersectionPointActive")]
        [ActionHook("GetIntersectionPoint", "M", "")]
        public double ManualIntersectionPoint
        {
            get { return _manualIntersectionPoint; }
            set
            {
                _manualIntersectionPoint = value;
                RaisePropertyChanged(nameof(ManualIntersectionPoint));
            }
        }

        /// <summary>
        /// Validated from 0 to 100 and editable only while a cone evaluation is selected.
        /// </summary>
        [DisplayName("lblRampAngle"), Description("ttRampAngle")]
        [Group("Measurement")]
        [Order(90)]
        [Unit("unit_grad", "false")]
        [RangeValidator(Min = "0", Max = "100")]
        [Active("!IsRampAngleActive")]
        public double RampAngle1
        {
            get { return _rampAngle1; }
            set
            {
                this._rampAngle1 = value;
                this.RaisePropertyChanged(nameof(RampAngle1));
            }
        }

        /// <summary>
        /// Exposes the list built by InitKeySources. It is the selection source for
        /// SelectedKeySource.
        /// </summary>
        public IEnumerable<KeySource> KeySources => _keySources;

        [DisplayName("lblTacho"), Description("ttTacho")]
        [Group("Measurement")]
        [Order(190)]
        [Selection(nameof(KeySources), nameof(KeySource.DisplayName))]
        public KeySource SelectedKeySource
        {
            get { return this._selectedKeySource; }
            // UseSpeed follows the block address Index of the chosen source: 0 turns speed off,
            // anything else turns it on. RunUpDown.KeyAvailable is updated in the same step, and
            // the speed fields below are shown only while UseSpeed is true.
            set
            {
                this._selectedKeySource = value;
                this.RaisePropertyChanged(nameof(SelectedKeySource));
                if (SelectedKeySource.Value.Index == 0)
                    UseSpeed = false;
                else
                    UseSpeed = true;
                this.RunUpDown.KeyAvailable = UseSpeed;
            }
        }

        /// <summary>
        /// The setter is protected and is driven by SelectedKeySource. The Visible("!UseSpeed")
        /// attributes on the speed fields read it.
        /// </summary>
        public bool UseSpeed
        {
            get { return this._useSpeed; }
            protected set
            {
                this._useSpeed = value;
                this.RaisePropertyChanged(nameof(UseSpeed));
            }
        }

        /// <summary>
        /// The default of 3000 is the base for the reset formulas in ResetMeasurementCustomSetting
        /// and for the speed range limits.
        /// </summary>
        private double _nominalSpeed = 3000;
        [DisplayName("lblNominalSpeed"), Description("ttNominalSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [Group("Measurement")]
        [Order(195)]
        [RangeValidator(Min = "1", Max = "65000")]
        [Visible("!UseSpeed")]
        [DecimalPlaces("0")]
        public double NominalSpeed
        {
            get { return _nominalSpeed; }
            set
            {
                _nominalSpeed = value;
                this.RaisePropertyChanged(nameof(NominalSpeed));
            }
        }

        /// <summary>
        /// Returns the flag as text because Active attributes such as "!asMeasurement" use it. The
        /// optional fields are active only after custom measurement settings have been switched on.
        /// </summary>
        public string asMeasurement()
        {
            return (GetCustomSettings("^Measurement$")) ? "true" : "false";
        }

        /// <summary>
        /// Falls back to an empty unit when no evaluation is selected, for example after the
        /// feeders' units diverged.
        /// </summary>
        public string MeasuringRangeUnit
        {
            get
            {
                return this.SelectedEvaluation != null ? this.SelectedEvaluation.Unit_id : "";
            }
        }

        /// <summary>
        /// The upper limit comes from GetRangeMax_SubSpeed, so the allowed maximum moves with
        /// NominalSpeed and SpeedTolerance.
        /// </summary>
        [DisplayName("lblSubSpeed"), Description("ttSubSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [Group("Measurement_O")]
        [Order(200)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "1", Max = "!GetRangeMax_SubSpeed")]
        [DecimalPlaces("0")]
        public double SubSpeed
        {
            get { return _subspeed; }
            set
            {
                _subspeed = value;
                this.RaisePropertyChanged(nameof(SubSpeed));
            }
        }

        /// <summary>
        /// Maximum for SubSpeed is NominalSpeed minus tolerance, raised to at least 1 and capped at
        /// 65535. For example, 3000 − 50 gives 2950; with a tolerance of 3500 the result would be
        /// 1.
        /// </summary>
        private double GetRangeMax_SubSpeed
        {
            get
            {
                return Math.Min(65535, _nominalSpeed - speedTolerance < 1 ? 1 : _nominalSpeed - speedTolerance);
            }
        }

        /// <summary>
        /// Accepts 1 to 65535. Its relation to NominalSpeed is checked separately by
        /// CheckOverSpeedSetting.
        /// </summary>
        [DisplayName("lblOverSpeed"), Description("ttOverSpeed")]
        [Group("Measurement_O")]
        [Order(210)]
        [Active("!asMeasurement")]
        [Unit("unit_rotations_per_minute", "false")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "1", Max = "65535")]
        [DecimalPlaces("0")]
        public double OverSpeed
        {
            get { return _overSpeed; }
            set
            {
                _overSpeed = value;
                this.RaisePropertyChanged(nameof(OverSpeed));
            }
        }

        /// <summary>
        /// The upper bound comes from GetRangeMax_DeltaSpeed, so the tolerance cannot exceed the
        /// smaller gap between nominal speed and the other two speeds.
        /// </summary>
        [DisplayName("lblSpeedTolerance"), Description("ttSpeedTolerance")]
        [Unit("unit_rotations_per_minute", "false")]
        [Group("Measurement_O")]
        [Order(220)]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "0", Max = "!GetRangeMax_DeltaSpeed")]
        [DecimalPlaces("0")]
        public double SpeedTolerance
        {
            get { return speedTolerance; }
            set
            {
                speedTolerance = value;
                this.RaisePropertyChanged(nameof(SpeedTolerance));
            }
        }

        /// <summary>
        /// Picks the smaller gap and clamps it to 1..65535, returned as text for the validator.
        /// Example: OverSpeed 3500, NominalSpeed 3000, SubSpeed 250 gives gaps 500 and 2750, so the
        /// result is "500".
        /// </summary>
        private string GetRangeMax_DeltaSpeed()
        {
            if (_overSpeed - _nominalSpeed < _nominalSpeed - _subspeed)
            {
                return Math.Min(65535, Math.Max(1, (_overSpeed - _nominalSpeed))).ToString();
            }
          
            return Math.Min(65535, Math.Max(1, (_nominalSpeed - _subspeed))).ToString();  
        }

        /// <summary>
        /// Hidden in the UI, yet still tracked by the change detector and reset to 4 by
        /// ResetMeasurementCustomSetting.
        /// </summary>
        [DisplayName("lblRotationsPerCycleStationary"), Description("ttRotationsPerCycleStationary")]
        [Group("Measurement_O")]
        [Order(230)]
        [Active("!asMeasurement")]
        [Visible("false")]
        [RangeValidator(Min = "1", Max = "128")]
        public short RotationsPerCycleStationary
        {
            get { return rotationsPerCycleStationary; }
            set
            {
                rotationsPerCycleStationary = value;
                this.RaisePropertyChanged(nameof(RotationsPerCycleStationary));
            }
        }

        /// <summary>
        /// Also hidden, tracked and reset, with a default of 2.
        /// </summary>
        [DisplayName("lblRotationsPerCycleInstationar"), Description("ttRotationsPerCycleInstationar")]
        [Group("Measurement_O")]
        [Order(240)]
        [Active("!asMeasurement")]
        [Visible("false")]
        [RangeValidator(Min = "1", Max = "128")]
        public short RotationsPerCycleInstationary
        {
            get { return rotationsPerCycleInstationary; }
            set
            {
                rotationsPerCycleInstationary = value;
                this.RaisePropertyChanged(nameof(RotationsPerCycleInstationary));
            }
        }

        /// <summary>
        /// Bounds come from the acquisition setting through CutoffFreqMin and CutoffFreqMax. The
        /// order of upper and lower is enforced by CheckCutoffFrequencySetting.
        /// </summary>
        [DisplayName("lblUpperCutoffFrequency"), Description("ttUpperCutoffFrequency")]
        [Unit("unit_hertz", "false")]
        [Group("Measurement_O")]
        [Order(250)]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "!CutoffFreqMin", Max = "!CutoffFreqMax")]
        public double UpperCutoffFrequency
        {
            get { return _upperCutoffFrequency; }
            set
            {
                _upperCutoffFrequency = value;
                this.RaisePropertyChanged(nameof(UpperCutoffFrequency));
            }
        }

        [DisplayName("lblLowerCutoffFrequency"), Description("ttLowerCutoffFrequency")]
        [Unit("unit_hertz", "false")]
        [Group("Measurement_O")]
        [Order(260)]
        [Active("!asMeasurement")]
        [RangeValidator(Min = "!CutoffFreqMin", Max = "!CutoffFreqMax")]
        public double LowerCutoffFrequency
        {
            get { return _lowerCutoffFrequency; }
            set
            {
                _lowerCutoffFrequency = value;
                this.RaisePropertyChanged(nameof(LowerCutoffFrequency));
            }
        }

        /// <summary>
        /// Runs only while custom measurement settings are on and reports both fields when the
        /// upper cutoff does not exceed the lower. For example, 10 and 10 fails, while 10 and 0
        /// passes. It returns null when there is nothing to report.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckCutoffFrequencySetting()
        {
            CheckResult result = null;

            if (GetCustomSettings("^Measurement$"))
                if (UpperCutoffFrequency <= LowerCutoffFrequency)
                {

                    string propertyName1 = PropertyHelper.GetDisplayName(() => UpperCutoffFrequency, "TorvoZo");
                    string propertyName2 = PropertyHelper.GetDisplayName(() => LowerCutoffFrequency, "TorvoZo");
                    result = new CheckResult();
                    result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "TorvoZo"), propertyName1, propertyName2);
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => UpperCutoffFrequency));
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => LowerCutoffFrequency));
                }

            return result;
        }

        /// <summary>
        /// Applies only with custom settings on and a speed key (Index other than 0). The limit is
        /// NominalSpeed − SpeedTolerance. Example: 3000 − 50 = 2950, so SubSpeed 3000 is reported
        /// and 250 passes. The check is skipped when that limit is not positive.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSubspeedSetting()
        {
            CheckResult result = null;

            if (GetCustomSettings("^Measurement$"))
                if (SelectedKeySource.Value.Index != 0)
                {
                    var Subspeed = NominalSpeed - SpeedTolerance;
                    if (Subspeed > 0 && SubSpeed > Subspeed)
                    {
                        string propertyName1 = PropertyHelper.GetDisplayName(() => SubSpeed, "TorvoZo");
                        string propertyName2 = PropertyHelper.GetDisplayName(() => NominalSpeed, "TorvoZo");
                        string propertyName3 = PropertyHelper.GetDisplayName(() => SpeedTolerance, "TorvoZo");
                        result = new CheckResult();
                        result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeLessThan1Including2", "TorvoZo"), propertyName1, propertyName2, propertyName3);
                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SubSpeed));
                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => NominalSpeed));
                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SpeedTolerance));
                    }
                }
            return result;
        }

        /// <summary>
        /// Same preconditions. OverSpeed must be at least NominalSpeed + SpeedTolerance: with 3000
        /// and 50, a value of 3040 is reported and 3500 passes. The positive-limit guard uses
        /// NominalSpeed − SpeedTolerance, like the sub-speed check.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckOverSpeedSetting()
        {
            CheckResult result = null;

            if (GetCustomSettings("^Measurement$"))
                if (SelectedKeySource.Value.Index != 0)
                {
                    if (NominalSpeed - SpeedTolerance > 0 && OverSpeed < NominalSpeed + SpeedTolerance)
                    {
                        string propertyName1 = PropertyHelper.GetDisplayName(() => OverSpeed, "TorvoZo");
                        string propertyName2 = PropertyHelper.GetDisplayName(() => NominalSpeed, "TorvoZo");
                        string propertyName3 = PropertyHelper.GetDisplayName(() => SpeedTolerance, "TorvoZo");
                        result = new CheckResult();
                        result.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1Including2", "TorvoZo"),
                                                   propertyName1, propertyName2, propertyName3);

                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => OverSpeed));
                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => NominalSpeed));
                        result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SpeedTolerance));
                    }
                }
            return result;
        }

        /// <summary>
        /// Both flags start true, so no error is raised when Profile is not an
        /// AbstractStatCombinedProfile. Otherwise the Key1 source needs digital input 1 enabled in
        /// Key1Fct, and the Key2 source needs digital input 2 in Key2Fct. The time source never
        /// produces a result here.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckKeySetting()
        {

            CheckResult result = null;

            var digitalPinsUsed = true;
            var digitalPinsKey2 = true;

            var profile = Profile as AbstractStatCombinedProfile;

            if (profile != null)
            {
                digitalPinsUsed = profile.DigitalInPins.Key1Fct.UseDin1;
                digitalPinsKey2 = profile.DigitalInPins.Key2Fct.UseDin2;
            }


            if (SelectedKeySource.Value == _ba_Tach1 && !digitalPinsUsed)
            {

                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", "TorvoZo"));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));

            }

            if (SelectedKeySource.Value == _ba_Tach2 && !digitalPinsKey2)
            {
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", "TorvoZo"));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));

            }

            return result;
        }

        /// <summary>
        /// Both bounds are read from acqSetting on every access, so the cutoff validators follow
        /// its current values.
        /// </summary>
        public float CutoffFreqMin => acqSetting.MeasureFreqRangeMin;
        public float CutoffFreqMax => acqSetting.MeasureFreqRangeMax;

        /// <summary>
        /// Assigns the combined output sources first, then builds the combined NotOk data source,
        /// then the per-channel OK sources. A derived class may override this to use different
        /// addresses.
        /// </summary>
        protected virtual void InitMeasurementSources()
        {
            //DigOuts
            MeasurementNotOkSource = new BlockAddress(4, 1, 19);
            MeasurementDelayedNotOkSource = new BlockAddress(4, 1, 22);
            MeasurementOkSource = new BlockAddress(4, 1, 3);
            MeasurementDelayedOkSource = new BlockAddress(4, 1, 6);

            // Must follow the address setup above because it reads _ba_SystemState and the channel
            // masks.
            UpdateMeasurementNotOkBlockDataSource();

            _channel1Ok.ChannelNotOkSource = new BlockAddress(4, 1, 17);
            _channel1Ok.ChannelDelayedNotOkSource = new BlockAddress(4, 1, 20);
            _channel1Ok.ChannelOkSource = new BlockAddress(4, 1, 1);
            _channel1Ok.ChannelDelayedOkSource = new BlockAddress(4, 1, 4);

            _channel2Ok.ChannelNotOkSource = new BlockAddress(4, 1, 18);
            _channel2Ok.ChannelDelayedNotOkSource = new BlockAddress(4, 1, 21);
            _channel2Ok.ChannelOkSource = new BlockAddress(4, 1, 2);
            _channel2Ok.ChannelDelayedOkSource = new BlockAddress(4, 1, 5);
        }

        /// <summary>
        /// Hook for the per-channel NotOk mask. The default returns the base mask, and every mask
        /// use in this file goes through this method, so one override changes the NotOk source and
        /// all channel status entries together.
        /// </summary>
        protected virtual uint GetExtendedChannelNOkDelayedMask(byte channelNo)
        {
            return GetChannelNOkDelayedMask(channelNo);
        }

        /// <summary>
        /// Combines both channels' masks with bitwise OR, so the one source reacts to bits of
        /// either channel in _SystemStatus.
        /// </summary>
        protected void UpdateMeasurementNotOkBlockDataSource()
        {
            uint mask1 = GetExtendedChannelNOkDelayedMask(1);
            uint mask2 = GetExtendedChannelNOkDelayedMask(2);


            this.MeasurementNotOkBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(this._ba_SystemState,
                blk => blk._SystemStatus, (ushort)4, mask1 | mask2);
        }

        #region Measure Channel

        public ChannelEnum MeasureChannel
        {
            get { return _measureChannel; }
        }

        #endregion

        #region Metadata paths

        /// <summary>
        /// Registered for translated updates in Init and passed as the measurement name to
        /// SetChannelInfo for both channels.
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
        /// Set in the constructor with channel numbers 1 and 2. The protected setters allow a
        /// derived class to replace them.
        /// </summary>
        public TandemMeasurementChannelSpecificSubpart Channel1Parts { get; protected set; }

        public TandemMeasurementChannelSpecificSubpart Channel2Parts { get; protected set; }


        #endregion

        /// <summary>
        /// Writes the display metadata: channel OK widgets, current values, trends, sample rates,
        /// the main data path and simulation info. ScalarSources must already hold the current
        /// evaluation's sources, because the first one becomes the main value. The simulation
        /// section is written only when the first source is numeric.
        /// </summary>
        protected virtual void WriteMetadataToContainer(AtgContainer container, PelraVia.GeneratedCode.AcquisitionStatic acqSetting1, PelraVia.GeneratedCode.AcquisitionStatic acqSetting2)
        {
            // Reads the container's current status document. All entries below are written into
            // this one document, which is stored back with SetStatusMetaData at the end.
            BsonDocument doc = ProfileHelper.GetStatusMetaData(container);

            //channel combined
            const string xds = ".DS";

            doc.SetElement($"GUI.Channels.Combined.Name{".TT"}", "lblChannelCombined");
            doc.SetElement($"GUI.Channels.Combined.PointId{".C"}", this.PointId);

            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "CHC") + ".TT", "lblPointIdCombined");
            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "CHC") + ".C", this.PointId);
            // The card value uses the first numeric scalar source. If there is none, the value
            // name, unit and data source are not written.
            if (this.ScalarSources.FirstOrDefault(x => x is WendyProfileModule.Interfaces.NumericScalarSource) is WendyProfileModule.Interfaces.NumericScalarSource scalarSource)
            {
                doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("CC", "CHV") + ".TT", "lblValue");
                doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_UNIT("CC", "CHV") + ".C", scalarSource.UnitId);
                doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("CC", "CHV") + ".DS", scalarSource.ValueSource);
            }

            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT", "lblPointId1");
            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C", this._feeder1.PointId);
            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", this._feeder2.PointId);

            // -------------------------------------------
            SystemStateConst constSystemstate = new SystemStateConst();
            // statusTxt combines the card-wide error and not-operational bits. The card health row
            // of both channels uses it.
            BlockDataSource statusTxt = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, (ushort)4,
                constSystemstate.SW_ERR | constSystemstate.HW_ERR | constSystemstate.TEMP_SHUTDOWN | constSystemstate.STATUS_NOT_OPERATIONAL);

            // Fetched through the virtual hook, so derived masks also drive the head flags and the
            // combined ChannelOK entry.
            uint mask1 = GetExtendedChannelNOkDelayedMask(1);
            uint mask2 = GetExtendedChannelNOkDelayedMask(2);

            var source1String =
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(this._ba_SystemState,
                    blk => blk._SystemStatus, (ushort)4,
                    mask1);
            var source2String =
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(this._ba_SystemState,
                    blk => blk._SystemStatus, (ushort)4,
                    mask2);
            // bothString ORs both masks. It drives the combined ChannelOK entry under
            // MetaDataDataPath.
            var bothString =
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(this._ba_SystemState,
                    blk => blk._SystemStatus, (ushort)4,
                    mask1 | mask2);
            BlockDataSource SourceIdxNOk1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(this._ba_SystemState,
                blk => blk._SystemStatus, (ushort)4,
                constSystemstate.SENSOR_IDX1_NOK | constSystemstate.SENSOR_IDX1_NOK_DELAYED);

            BlockDataSource SourceSigDCNOk1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(this._ba_SystemState,
                blk => blk._SystemStatus, (ushort)4,
                constSystemstate.SIGNAL_DC_IDX1_NOK | constSystemstate.SIGNAL_DC_IDX1_NOK_DELAYED);

            BlockDataSource SourceIdxNOk2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(this._ba_SystemState,
                blk => blk._SystemStatus, (ushort)4, constSystemstate.SENSOR_IDX2_NOK | constSystemstate.SENSOR_IDX2_NOK_DELAYED);

            BlockDataSource SourceSigDCNOk2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(this._ba_SystemState,
                blk => blk._SystemStatus, (ushort)4, constSystemstate.SIGNAL_DC_IDX2_NOK | constSystemstate.SIGNAL_DC_IDX2_NOK_DELAYED);

            // bypassS is shared by the protection rows of both channels.
            BlockDataSource bypassS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                blk => blk._SystemStatus, (ushort)4,
                constSystemstate.BYPASS);

            // -------------------------------------------

            //Channel 1
            doc.SetElement("GUI.Channels.1.Name.TT", "lblChannel1");
            doc.SetElement("GUI.Channels.1.PointId.C", this._feeder1.PointId);
            string metaDataPath = "GUI.Channels.1.Widgets" + ".COK1";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(doc, metaDataPath, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
            doc.SetElement(metaDataPath + ".HeadFlag.TrueColor.C", "ChNotOk");
            doc.SetElement(metaDataPath + ".HeadFlag.FalseColor.C", "Ok");
            doc.SetElement(metaDataPath + ".HeadFlag.State" + xds, source1String);

            // Row numbering starts at 1 for the protection row. The counter is incremented even
            // when that row is skipped, so sensor, signal and card health always land on rows 2, 3
            // and 4, and row 1 stays unwritten when bypass does not affect the channel-OK state.
            var indexchannel = 1;
            string index = indexchannel.ToString();

            // The protection row is written only when the feeder's bypass setting affects the
            // channel-OK state.
            if (this._feeder1.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", "lblProtection");
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 1) + ".DS", bypassS);
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 1) + ".C", "ChNotOk");
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 2) + ".C", true);
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 2) + ".C", "Ok");
            }
            index = (++indexchannel).ToString();

            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", "lblSensor");
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 1) + ".DS", SourceIdxNOk1);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 1) + ".C", "ChNotOk");
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 2) + ".C", true);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 2) + ".C", "Ok");
            index = (++indexchannel).ToString();

            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", "lblSignal");
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 1) + ".DS", SourceSigDCNOk1);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 1) + ".C", "ChNotOk");
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 2) + ".C", true);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 2) + ".C", "Ok");
            index = (++indexchannel).ToString();

            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", "lblCardHealth");
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 1) + ".DS", statusTxt);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 1) + ".C", "ChNotOk");
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 2) + ".C", true);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 2) + ".C", "Ok");

            //Channel 2
            doc.SetElement("GUI.Channels.2.Name.TT", "lblChannel2");
            doc.SetElement("GUI.Channels.2.PointId.C", this._feeder2.PointId);
            // Channel 2 reuses metaDataPath and the row counter, reset to 1 below, and follows the
            // same layout with its own sources.
            metaDataPath = "GUI.Channels.2.Widgets" + ".COK2";
            UIMetaDataFieldsWidgetPaths.SetUiWidget(doc, metaDataPath, 1, GuiWidgetOrder.CHANNELOK, "lblChannelOk");
            doc.SetElement(metaDataPath + ".HeadFlag.TrueColor.C", "ChNotOk");
            doc.SetElement(metaDataPath + ".HeadFlag.FalseColor.C", "Ok");
            doc.SetElement(metaDataPath + ".HeadFlag.State" + xds, source2String);
            indexchannel = 1;
            index = indexchannel.ToString();

            if (this._feeder2.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", "lblProtection");
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 1) + ".DS", bypassS);
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 1) + ".C", "ChNotOk");
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 2) + ".C", true);
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 2) + ".C", "Ok");
            }
            index = (++indexchannel).ToString();

            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", "lblSensor");
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 1) + ".DS", SourceIdxNOk2);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 1) + ".C", "ChNotOk");
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 2) + ".C", true);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 2) + ".C", "Ok");
            index = (++indexchannel).ToString();

            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", "lblSignal");
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 1) + ".DS", SourceSigDCNOk2);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 1) + ".C", "ChNotOk");
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 2) + ".C", true);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 2) + ".C", "Ok");
            index = (++indexchannel).ToString();

            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", "lblCardHealth");
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 1) + ".DS", statusTxt);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 1) + ".C", "ChNotOk");
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_DSRC(index, 2) + ".C", true);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_STATE_COLOR(index, 2) + ".C", "Ok");

            //Channel Combined
            metaDataPath = "GUI.Channels.Combined.Widgets" + ".CurrentValues";
            // Rows 1 to 5 are written with fixed indices, so each row position stays stable
            // whether or not the intersection point applies.
            UIMetaDataFieldsWidgetPaths.SetUiWidget(doc, metaDataPath, 2, GuiWidgetOrder.SCALAR, "lblValues");

            index = "1";
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", "lblSpeed");
            var tachoFrequencyBsource = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(49, 1, 0),
                s => s._TachoFrequency);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(index) + xds, tachoFrequencyBsource);
            // The speed row shows tacho frequency times 60 with no decimals. For example, 25 Hz
            // shows as 1500 rpm.
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(index) + ".S", 60.0f);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(index) + ".O", 0.0f);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(index) + ".DP", 0);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(index) + ".C", "unit_rotations_per_minute");

            index = "2";
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", "lblRotationalFrequency");
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(index) + xds, tachoFrequencyBsource);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(index) + ".DP", 1);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(index) + ".C", "unit_hertz");

            index = "3";
            // Row 3 carries the intersection point for both tandem variants. Otherwise only an
            // empty name is written, so the row has no data source.
            if (this.IsTandemMeasuringActive)
            {
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", "lblIntersectionPoint");
                var IntersectionPointBSource = BlockDataSourceHelper.CreateBlockDataSource<ServiceExtra, float>(new BlockAddress(15, 1, 0),
                    s => s._IntersectionPoint);
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(index) + xds, IntersectionPointBSource);
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(index) + ".DP", 2);
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(index) + ".C", "unit_millimeter");
            }
            else
            {
                doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".C", "");
            }

            index = "4";
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", "lblSensor1Dc");
            var voltageDCBSource1 = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(49, 1, 0),
                s => s._VoltageDC);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(index) + ".DS", voltageDCBSource1);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(index) + ".DP", 2);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(index) + ".C", "unit_volt");

            index = "5";
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME(index) + ".TT", "lblSensor2Dc");
            var voltageDCBSource2 = BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(49, 2, 0),
                s => s._VoltageDC);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(index) + xds, voltageDCBSource2);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(index) + ".DP", 2);
            doc.SetElement(metaDataPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT(index) + ".C", "unit_volt");


            // Adds one trend widget per scalar source except OffScalarSource, numbered from 1
            // without gaps. Each uses MeasuringBegin and MeasuringEnd as its value range.
            var timetrench = "GUI.Channels.Combined.TimeDataWidgets";
            var trendIndex = 1;
            foreach (WendyProfileModule.Interfaces.NumericScalarSource trendSource in this.ScalarSources.Where(x => !(x is OffScalarSource)))
            {
                var indexM = timetrench + ".Trend" + trendIndex;
                UIMetaDataTrendWidgetPaths.SetUiWidgetWithConstandName(doc, indexM, 2, GuiWidgetOrder.TREND, trendSource.DisplayName);
                doc.SetElement(indexM + ".UnitId.C", trendSource.UnitId);
                doc.SetElement(indexM + ".ValueRangeMin.C", this.MeasuringBegin);
                doc.SetElement(indexM + ".ValueRangeMax.C", this.MeasuringEnd);
                doc.SetElement(indexM + ".Value.DS", trendSource.ValueSource);
                doc.SetElement(indexM + ".Value.TD", 100);
                trendIndex++;
            }

            var uiManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            var sampleFrequencyPath = string.Format("Data.IO.SampleFrequencyCH{0}", 1);
            // The decimation rate is cast to int and then to float and stored as that channel's
            // sample frequency in hertz.
            doc.SetElement(sampleFrequencyPath + ".C", Convert.ToSingle(((int)acqSetting1.Decimationratedc)));
            doc.SetElement(sampleFrequencyPath + ".U", uiManager.GetUnitId("unit_hertz"));
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("{0}: set DecimationRateDC: {1}", MethodInfo.GetCurrentMethod().DeclaringType.Name, Convert.ToSingle(((int)acqSetting1.Decimationratedc)));
            }

            sampleFrequencyPath = string.Format("Data.IO.SampleFrequencyCH{0}", 2);
            doc.SetElement(sampleFrequencyPath + ".C", Convert.ToSingle(((int)acqSetting2.Decimationratedc)));
            doc.SetElement(sampleFrequencyPath + ".U", uiManager.GetUnitId("unit_hertz"));
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("{0}: set DecimationRateDC: {1}", MethodInfo.GetCurrentMethod().DeclaringType.Name, Convert.ToSingle(((int)acqSetting2.Decimationratedc)));
            }

            // Notification Area - Bypass Affecting Cok
            BlockDataSource bypassChannels =
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(_ba_SystemState,
                    blk => blk._SystemStatus, (ushort)4,
                    constSystemstate.BYPASS | 0x01000000u | 0x02000000u);
            // The same bypass source is written for both channels.
            doc.SetElement("Data.IO.BypassCH1.DS", bypassChannels);
            doc.SetElement("Data.IO.BypassCH2.DS", bypassChannels);


            // The main value comes from the first scalar source. If it is not numeric, the whole
            // Data block below is skipped, including the evaluation code, but the physical
            // quantity and card info are still written.
            var scalarSourceTemp = ScalarSources.FirstOrDefault() as WendyProfileModule.Interfaces.NumericScalarSource;
            if (scalarSourceTemp != null)
            {
                doc.SetElement(MetaDataDataPath + ".Value.DS", scalarSourceTemp.ValueSource);
                doc.SetElement(MetaDataDataPath + ".Value.U", uiManager.GetUnitId(scalarSourceTemp.UnitId));
                doc.SetElement(MetaDataDataPath + ".Value.IV", true);
                // Scale is written only when it differs from 1 and offset only when it differs
                // from 0, so absent entries mean an unscaled value.
                if (scalarSourceTemp.Scale != 1)
                    doc.SetElement(MetaDataDataPath + ".Value.S", scalarSourceTemp.Scale);
                if (scalarSourceTemp.Offset != 0)
                    doc.SetElement(MetaDataDataPath + ".Value.O", scalarSourceTemp.Offset);

                // Writes the Value2 entries when a second numeric source exists.
                AddSecondValueToMetaData(doc);

                double rangeMin = scalarSourceTemp.RangeMin;
                double rangeMax = scalarSourceTemp.RangeMax;

                doc.SetElement(MetaDataDataPath + ".ValueRangeMin.C", rangeMin);
                doc.SetElement(MetaDataDataPath + ".ValueRangeMin.U", uiManager.GetUnitId(scalarSourceTemp.UnitId));
                doc.SetElement(MetaDataDataPath + ".ValueRangeMax.C", rangeMax);
                doc.SetElement(MetaDataDataPath + ".ValueRangeMax.U", uiManager.GetUnitId(scalarSourceTemp.UnitId));
                doc.SetElement(MetaDataDataPath + ".ChannelOK.DS", bothString);
                doc.SetElement(MetaDataDataPath + ".ChannelOK.I", true);
                doc.SetElement(MetaDataDataPath + ".ChannelOK.IV", true);
                doc.SetElement(MetaDataDataPath + ".RotationFrequency.DS", tachoFrequencyBsource);
                doc.SetElement(MetaDataDataPath + ".RotationFrequency.U", uiManager.GetUnitId("unit_hertz"));
                doc.SetElement(MetaDataDataPath + ".RotationSpeed.DS", tachoFrequencyBsource);
                doc.SetElement(MetaDataDataPath + ".RotationSpeed.S", 60.0f); // U/s -> U/min
                doc.SetElement(MetaDataDataPath + ".RotationSpeed.U", uiManager.GetUnitId("unit_rotations_per_minute"));
                doc.SetElement(MetaDataDataPath + ".PointId.C", this.PointId);

                // unknown holds the "Data" prefix for the per-channel ChannelOK, voltage, point id
                // and value entries.
                var unknown = "Data";
                BlockDataSource ch1OkSource =
               BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(this._ba_SystemState, blk => blk._SystemStatus,
                   (ushort)4, GetExtendedChannelNOkDelayedMask(1));
                BlockDataSource ch2OkSource =
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, uint>(this._ba_SystemState, blk => blk._SystemStatus,
                    (ushort)4, GetExtendedChannelNOkDelayedMask(2));
                doc.SetElement(unknown + ".Channel1.ChannelOK.DS", ch1OkSource);
                doc.SetElement(unknown + ".Channel1.ChannelOK.I", true);
                doc.SetElement(unknown + ".Channel2.ChannelOK.DS", ch2OkSource);
                doc.SetElement(unknown + ".Channel2.ChannelOK.I", true);
                doc.SetElement(unknown + ".Channel1.VoltageDC.DS", voltageDCBSource1);
                doc.SetElement(unknown + ".Channel1.VoltageDC.U", uiManager.GetUnitId("unit_volt"));
                doc.SetElement(unknown + ".Channel2.VoltageDC.DS", voltageDCBSource2);
                doc.SetElement(unknown + ".Channel2.VoltageDC.U", uiManager.GetUnitId("unit_volt"));
                doc.SetElement(unknown + ".Channel1.PointId.C", this._feeder1.PointId);
                doc.SetElement(unknown + ".Channel2.PointId.C", this._feeder2.PointId);
                doc.SetElement(unknown + ".Channel1.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(49, 1, 0), s => s._Displacement));
                doc.SetElement(unknown + ".Channel1.Value.U", uiManager.GetUnitId("unit_volt"));
                doc.SetElement(unknown + ".Channel2.Value.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataStaticExt, float>(new BlockAddress(49, 2, 0), s => s._Displacement));
                doc.SetElement(unknown + ".Channel2.Value.U", uiManager.GetUnitId("unit_volt"));

                // The written code comes from this fixed table, not from the Evaluation's own
                // index. _Tandem (index 1) writes 21 and _MinMax writes 19, only _Tandem2
                // coincides at 49, and an unmatched or null selection writes 0.
                byte evaltype = 0;
                if (this.SelectedEvaluation == this._Tandem) evaltype = (byte)21;
                else if (this.SelectedEvaluation == this._Cone1) evaltype = (byte)22;
                else if (this.SelectedEvaluation == this._Cone2) evaltype = (byte)23;
                else if (this.SelectedEvaluation == this._Cone3_DoubleCone1) evaltype = (byte)24;
                else if (this.SelectedEvaluation == this._DoubleCone2) evaltype = (byte)25;
                else if (this.SelectedEvaluation == this._MinMax) evaltype = (byte)19;
                else if (this.SelectedEvaluation == this._Add) evaltype = (byte)26;
                else if (this.SelectedEvaluation == this._Sub) evaltype = (byte)27;
                else if (this.SelectedEvaluation == this._Diff) evaltype = (byte)28;
                else if (this.SelectedEvaluation == this._Tandem2) evaltype = (byte)49;
                doc.SetElement(this.MetaDataDataPath + ".Evaluation.C", evaltype);

            }

            // The physical quantity is derived from the selected evaluation's unit, which matches
            // the feeders' common unit for the four generic evaluations.
            doc.SetElement(this.MetaDataDataPath + ".Measurement.PhysicalQuantity.C", (byte)Units.GetPhysicalQuantity(SelectedEvaluation.Unit_id).Id);


            // --------- Card Info Notification -----------------------

            var basicViewModel = BasicViewModelHelper.GetBasicViewModel<DixonMonitorBasicViewModel>(this.Profile.ConfigGroups);
            // Device and machine names fall back to "-" when the profile has no
            // DixonMonitorBasicViewModel.
            var deviceName = basicViewModel == null ? "-" : basicViewModel.CardName;
            var machineName = basicViewModel == null ? "-" : basicViewModel.Machine;

            // Per-channel capture info takes each feeder's own Volt2SIFactor and unit and points
            // at that channel's Data ChannelOK path written above.
            CapturableChannelsMetaDataPaths.SetChannelInfo(doc, 1, _feeder1.PointId, deviceName, machineName, MeasurementDisplayName, (float)_feeder1.Volt2SIFactor, _feeder1.UnitId, Units.GetPhysicalQuantity(_feeder1.UnitId).Name, "Data.Channel1.ChannelOK");
            CapturableChannelsMetaDataPaths.SetChannelInfo(doc, 2, _feeder2.PointId, deviceName, machineName, MeasurementDisplayName, (float)_feeder2.Volt2SIFactor, _feeder2.UnitId, Units.GetPhysicalQuantity(_feeder2.UnitId).Name, "Data.Channel2.ChannelOK");

            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "CH1") + ".TT", "lblPointId1");
            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "CH1") + ".C", this._feeder1.PointId);
            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "CH2") + ".TT", "lblPointId2");
            doc.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "CH2") + ".C", this._feeder2.PointId);


            // -------------  Sim Mode Simulation -------------------------------
            if (scalarSourceTemp != null)
                simManager.WriteMetaDataToContainer(doc, this.MeasurementKey, scalarSourceTemp.RangeMin, scalarSourceTemp.RangeMax, this.GetActiveMaskSimModeByIndex);
            // A card notification is added for each channel whose bypass setting affects the
            // channel-OK state.
            if (this._feeder1.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                StatusHelper.WriteCardBypassAffectsCokNotification(doc, this._ba_SystemState, 1);
            }
            if (this._feeder2.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                StatusHelper.WriteCardBypassAffectsCokNotification(doc, this._ba_SystemState, 2);
            }

            // Stores the edited document back. Nothing written above reaches the container without
            // this call.
            ProfileHelper.SetStatusMetaData(container, doc);
        }

        /// <summary>
        /// Passed to simManager as a delegate, so a derived class can change the per-index
        /// simulation masks without overriding WriteMetadataToContainer.
        /// </summary>
        protected virtual BlockDataSource GetActiveMaskSimModeByIndex(int index)
        {
            return StatusHelper.GetActiveMaskSimModeByIndex(index);
        }

        /// <summary>
        /// Uses the second scalar source only when it exists and is numeric. Like the main value,
        /// scale and offset are written only when they differ from 1 and 0.
        /// </summary>
        protected virtual void AddSecondValueToMetaData(BsonDocument bson)
        {
            if (this.ScalarSources.ElementAtOrDefault(1) is WendyProfileModule.Interfaces.NumericScalarSource scalarSource2)
            {
                var uiManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
                bson.SetElement(MetaDataDataPath + ".Value2.DS", scalarSource2.ValueSource);
                bson.SetElement(MetaDataDataPath + ".Value2.U", uiManager.GetUnitId(scalarSource2.UnitId));
                bson.SetElement(MetaDataDataPath + ".Value2.IV", true);
                if (scalarSource2.Scale != 1)
                    bson.SetElement(MetaDataDataPath + ".Value2.S", scalarSource2.Scale);
                if (scalarSource2.Offset != 0)
                    bson.SetElement(MetaDataDataPath + ".Value2.O", scalarSource2.Offset);
            }
        }

        #region Change detection

        /// <summary>
        /// Starts tracking after the defaults are set.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<AbstractStatCombinedMeasurementViewModel>(this);
            // The callback ORs the detector's own result with RunUpDown.HasChanges, mirroring
            // RunUpDownViewModel_PropertyChanged so neither tracker can clear the other's pending
            // change.
            _changeDetector.SetHasChanges = x => HasChanges = x || RunUpDown.HasChanges;
            // Only the properties registered here count as changes. Display names, UseSpeed and
            // the derived flags are not tracked.
            _changeDetector.Add(x => x.SelectedKeySource);
            _changeDetector.Add(x => x.SelectedEvaluation);
            _changeDetector.Add(x => x.MeasuringBegin);
            _changeDetector.Add(x => x.MeasuringEnd);
            _changeDetector.Add(x => x.NominalSpeed);
            _changeDetector.Add(x => x.SubSpeed);
            _changeDetector.Add(x => x.OverSpeed);
            _changeDetector.Add(x => x.SpeedTolerance);
            _changeDetector.Add(x => x.LowerCutoffFrequency);
            _changeDetector.Add(x => x.UpperCutoffFrequency);
            _changeDetector.Add(x => x.RotationsPerCycleInstationary);
            _changeDetector.Add(x => x.RotationsPerCycleStationary);
            _changeDetector.Add(x => x.PointId);
            _changeDetector.Add(x => x.MeasuringInvert);
            _changeDetector.Add(x => x.MeasuringShift);
            _changeDetector.Add(x => x.ShiftAffectsMeasuringRange);
            _changeDetector.Add(x => x.RampAngle1);
            _changeDetector.Add(x => x.AutoModeIntersectionPoint);
            _changeDetector.Add(x => x.ManualIntersectionPoint);
            // Records the current values as the baseline that later values are compared with.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// The private setter is reached only through the two combining callbacks, so the value
        /// always reflects both trackers.
        /// </summary>
        public bool HasChanges
        {
            get { return _hasChanges; }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        #endregion

        #region Evaluations

        /// <summary>
        /// Starts empty, and UpdateAvailableEvaluations replaces the whole list on each call.
        /// </summary>
        private IEnumerable<Evaluation> _availableEvaluations = new List<Evaluation>();

        /// <summary>
        /// Creates the ten evaluation instances once. The last argument is each evaluation's own
        /// index. All start in millimeters, and the four generic ones get their unit rewritten from
        /// the feeders by UpdateAvailableEvaluations. IsTandemMeasuringActive and the other flags
        /// compare against these exact instances.
        /// </summary>
        protected virtual void InitEvaluations()
        {
            _Tandem = new Evaluation("TorvoZo", "lblTandem", "unit_millimeter", 1);
            _Cone1 = new Evaluation("TorvoZo", "lblCone1", "unit_millimeter", 2);
            _Cone2 = new Evaluation("TorvoZo", "lblCone2", "unit_millimeter", 3);
            _Cone3_DoubleCone1 = new Evaluation("TorvoZo", "lblDoubleCone1", "unit_millimeter", 4);
            _DoubleCone2 = new Evaluation("TorvoZo", "lblDoubleCone2", "unit_millimeter", 5);
            _MinMax = new Evaluation("TorvoZo", "lblMinSlashMax", "unit_millimeter", 6);
            _Add = new Evaluation("TorvoZo", "lblAddition", "unit_millimeter", 7);
            _Sub = new Evaluation("TorvoZo", "lblSubtraction", "unit_millimeter", 8);
            _Diff = new Evaluation("TorvoZo", "lblAbsoluteDifference", "unit_millimeter", 9);
            _Tandem2 = new Evaluation("TorvoZo", "lblTandemII", "unit_millimeter", 49);
        }

        protected void UpdateAvailableEvaluations()
        {
            // With equal feeder units, MinMax, addition, subtraction and difference take that
            // unit. The geometric evaluations are offered only when both feeders measure in
            // millimeters: for example, two volt feeders get just the four generic ones.
            if (_feeder1.UnitId == _feeder2.UnitId)
            {
                _MinMax.Unit_id = _feeder1.UnitId;
                _Add.Unit_id = _feeder1.UnitId;
                _Sub.Unit_id = _feeder1.UnitId;
                _Diff.Unit_id = _feeder1.UnitId;

                if (_feeder1.UnitId == "unit_millimeter")
                {
                    AvailableEvaluations = new List<Evaluation> { _Tandem, _Cone1, _Cone2, _Cone3_DoubleCone1, _DoubleCone2, _MinMax, _Add, _Sub, _Diff, _Tandem2 };
                }
                else
                {
                    AvailableEvaluations = new List<Evaluation> { _MinMax, _Add, _Sub, _Diff };
                }
            }
            else
            {
                // With different units nothing is offered and the selection is cleared. The
                // fallback below then selects from the empty list, which leaves it null.
                AvailableEvaluations = new List<Evaluation>();
                SelectedEvaluation = null;
            }

            // A missing selection is replaced by the first available evaluation through the
            // setter, which also runs UpdateScalarSource and the reset rules.
            if (SelectedEvaluation == null)
            {
                SelectedEvaluation = AvailableEvaluations.FirstOrDefault();
                return;
            }

            // An existing selection is kept even if it is no longer in the new list. Re-announcing
            // it refreshes bound views, and CheckSelectedEvaluation reports the mismatch.
            RaisePropertyChanged(nameof(SelectedEvaluation));
        }

        /// <summary>
        /// The protected setter replaces the whole sequence and notifies, so the Selection
        /// attribute on SelectedEvaluation sees the new choices.
        /// </summary>
        public IEnumerable<Evaluation> AvailableEvaluations
        {
            get { return _availableEvaluations; }
            protected set
            {
                _availableEvaluations = value;
                RaisePropertyChanged(nameof(AvailableEvaluations));
            }
        }

        /// <summary>
        /// Reports different feeder units first, then a selection missing from the list, for
        /// example _Tandem kept after both feeders switched from millimeters to another unit. It
        /// returns null when both tests pass.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedEvaluation()
        {
            if (_feeder1.UnitId != _feeder2.UnitId)
            {
                var result = new CheckResult();
                result.Message = PropertyHelper.GetLocalizedString("lblSensorsRequireSameMeasUnit_Evaluation", "TorvoZo");
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedEvaluation));
                return result;
            }

            if (!AvailableEvaluations.Contains(SelectedEvaluation))
            {
                var result = new CheckResult();
                result.Message = PropertyHelper.GetLocalizedString("lblSelectEvaluation", "TorvoZo");
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedEvaluation));
                return result;
            }

            return null;
        }

        #endregion

        #region Custom settings

        /// <summary>
        /// Keys are group names such as "^Measurement$", matched by exact dictionary lookup rather
        /// than as patterns.
        /// </summary>
        private Dictionary<string, bool> _customSettings = new Dictionary<string, bool>();

        /// <summary>
        /// Only the "^Measurement$" group has a reset, and other names are ignored.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            if (groupName == "^Measurement$")
                ResetMeasurementCustomSetting();
        }

        /// <summary>
        /// Derives the optional settings from NominalSpeed. With 3000, SubSpeed is 250 (never below
        /// 1), tolerance 50 and OverSpeed 3500, capped at 65535. With 60000, OverSpeed hits 65535
        /// and the tolerance becomes half the gap: (65535 − 60000) × 0.5 truncates to 2767.
        /// </summary>
        private void ResetMeasurementCustomSetting()
        {
            // Each value is applied through PropertyHelper.ForcePropertyChange with the setter as
            // a lambda. The int and short values convert implicitly to the double and short
            // properties.
            PropertyHelper.ForcePropertyChange((int x) => SubSpeed = x, Math.Max((int)(NominalSpeed * 0.08333333334), 1));
            PropertyHelper.ForcePropertyChange((int x) => SpeedTolerance = x, (int)(NominalSpeed * 0.01666666667));
            PropertyHelper.ForcePropertyChange((int x) => OverSpeed = x, Math.Min((int)(NominalSpeed * 1.16666666667), 65535));
            // Replaces the tolerance only when OverSpeed reached the 65535 cap, keeping
            // NominalSpeed plus tolerance at or below OverSpeed.
            if (OverSpeed >= 65535)
                PropertyHelper.ForcePropertyChange((int x) => SpeedTolerance = x, (int)((OverSpeed - NominalSpeed) * 0.5));
            PropertyHelper.ForcePropertyChange((short x) => RotationsPerCycleInstationary = x, (short)2);
            PropertyHelper.ForcePropertyChange((short x) => RotationsPerCycleStationary = x, (short)4);

            // The upper cutoff depends on the evaluation: 1 for _Tandem2 and 10 otherwise. The
            // lower cutoff is always 0, so the pair passes CheckCutoffFrequencySetting.
            if (SelectedEvaluation == _Tandem2)
                PropertyHelper.ForcePropertyChange((int x) => UpperCutoffFrequency = x, 1);
            else
                PropertyHelper.ForcePropertyChange((int x) => UpperCutoffFrequency = x, 10);

            PropertyHelper.ForcePropertyChange((int x) => LowerCutoffFrequency = x, 0);
        }

        /// <summary>
        /// Reports every group as having custom settings, whatever name is passed.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            return true;
        }

        /// <summary>
        /// An unknown group counts as not customised, so the reset rules and default-driven values
        /// apply until SetCustomSettings stores true.
        /// </summary>
        public bool GetCustomSettings(string groupName)
        {
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        /// <summary>
        /// Stores the flag, replacing any earlier value. Once it is true, asMeasurement returns
        /// "true", the cross checks run and the SelectedEvaluation setter stops resetting the
        /// optional values.
        /// </summary>
        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            RaisePropertyChanged("");
        }

        #endregion
        #endregion
    }
}
