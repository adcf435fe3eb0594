/*
 * Adds an out-of-speed-range suppression mode to the eccentricity measurement view model. There
 * are two modes: evaluation only, and evaluation plus current output. The selected mode is written
 * to and read from BasisInfo under a per-channel path. It decides which simulation source is used
 * and which log event ids are emitted, and it shapes the GUI flags and warning notification
 * written into the BSON document. UpdateAvailableOutOfSpeedRangeSuppressionModes builds the mode
 * list, which ReadAdditionalSpecialProperties and ResetSpeedCustomSetting then search, so the list
 * has to exist before either runs. The change detector tracks the mode with the base speed and
 * filter settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUIInterface;
using Prism.Events;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Linearization;
using DixonProfileModule.Interfaces;
using DravaRia.AtgCommunication;
using BsonParser;
using PelraVia.GeneratedCode;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using DixonProfileModule.Common;
using WendyProfileModule;
using WendyProfileModule.Common;
using System.CodeDom;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using System.ComponentModel;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using DixonProfileModule.ProfileDixon.DistStatCombined;
using DixonProfileModule.ProfileDixon.Dual.Eccentricity;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using System.Windows;
using log4net;
using System.Linq.Expressions;
using GenericUIModule.WidgetDescription;
using CommonUIInterface.Extensions;

namespace GalriLio.ProfileDixon.Dual.Eccentricity
{
    [I18N("GalriLio")]
    public class Dixon4EccentricityMeasurementViewModel
        : EccentricityMeasurementViewModel, IOutOfSpeedRangeSource
    {
        /// <summary>
        /// Tag given to the logic block allocated in WriteOutOfSpeedRangeMetaData; it is set only
        /// for channels 1 and 2.
        /// </summary>
        private readonly ushort tag;

        /// <summary>
        /// Slot in the status manager's Internalstate array that receives the extra not-operational
        /// state.
        /// </summary>
        protected const int STATUS_NOT_OPERATIONAL_INDEX = 14;

        public Dixon4EccentricityMeasurementViewModel(WendyBaseInterface.WendyProfil.AbstractSingleChannelPart parent,
                                                        DixonProfileModule.Interfaces.ISensorInputExt feeder,
                                                        int channelNumber,
                                                        LinearizationViewModel linViewModel)
            : base(parent, feeder, channelNumber, linViewModel)

        {
            // Channel 1 gets 0x85 and channel 2 gets 0x86; any other channel number leaves tag at
            // its default of 0.
            switch (_channelNumber)
            {
                case 1:
                    tag = 0x85;
                    break;
                case 2:
                    tag = 0x86;
                    break;
            }
        }

        #region Metadata Write Config

        /// <summary>
        /// Example: channel 2 yields "Measurement2.OutOfSpeedRangeSuppression", the same path
        /// ReadAdditionalSpecialProperties reads back.
        /// </summary>
        protected string OutOfSpeedRangeSuppressionMetaPath => "Measurement" + ChannelNumber + ".OutOfSpeedRangeSuppression";

        protected override void WriteAdditionalMetaData(BasisInfo basisInfo)
        {
            // Stores the mode's enum value as uint and needs a selected mode; a null selection
            // fails here.
            basisInfo.SetValue(OutOfSpeedRangeSuppressionMetaPath, (uint)SelectedOutOfSpeedRangeSuppressionMode.Type);
        }

        protected override void SetSimulationDataSource(AtgContainer configContainer, SimulationModeItem simModeItem)
        {
            // Only the evaluation-and-current mode reroutes the simulated value through the
            // channel's value switch; the evaluation-only mode keeps the base routing.
            if (SelectedOutOfSpeedRangeSuppressionType == OutOfSpeedRangeSuppressionType.EvaluationAndCurrentOut)
            {
                // result for simulation has to be 1 for analog out
                ValueSwitch simResult = configContainer.GetBlock<ValueSwitch>(BlockAddress.COMPONENT_VALUE_SWITCH, (byte)ChannelNumber);
                // Valueid is read here before it is overwritten with 1 below, so these two steps
                // cannot swap.
                simResult.Datasource = _ba_MeasureDistStat.GetValueAddr(simModeItem.Valueid);
                // The switch is driven by the additional measurement-ok source with its input
                // inverted, and its switch value is MeasuringBegin cast to float.
                simResult.Switchsource = AdditionalMeasurementOkSource;
                simResult.Switchvalue = (float)MeasuringBegin;
                simResult.Invertswitchsource = 1;
                simModeItem.Valueid = 1;
                // The simulation item is then pointed at the switch's own address instead of the
                // measured value.
                simModeItem.setDataSource(configContainer, simResult.Address);
            }
            else
            {
                base.SetSimulationDataSource(configContainer, simModeItem);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Filled by UpdateAvailableOutOfSpeedRangeSuppressionModes, with evaluation-only at index
        /// 0 and evaluation-and-current at index 1.
        /// </summary>
        public IEnumerable<OutOfSpeedRangeSuppressionMode> AvailableOutOfSpeedRangeSuppressionModes { get; set; }

        OutOfSpeedRangeSuppressionMode _selectedOutOfSpeedRangeSuppressionMode;
        [DisplayName("lblOutOfSpeedRangeSuppressionMode")]
        [Description("lblOutOfSpeedRangeSuppressionMode")]
        [Group("Measurement_O")]
        [Order(65)]
        [Visible("!IsSelectedKeyTacho")]
        [Active("!asMeasurement")]
        [Selection("AvailableOutOfSpeedRangeSuppressionModes", "DisplayName")]
        public OutOfSpeedRangeSuppressionMode SelectedOutOfSpeedRangeSuppressionMode
        {
            get { return _selectedOutOfSpeedRangeSuppressionMode; }
            set
            {
                _selectedOutOfSpeedRangeSuppressionMode = value;
                // Raising the notification lets the UI and the change detector pick up the new
                // selection.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Reads through the selected mode, so it needs a non-null selection, as do the event-id
        /// getters that use it.
        /// </summary>
        public OutOfSpeedRangeSuppressionType SelectedOutOfSpeedRangeSuppressionType => SelectedOutOfSpeedRangeSuppressionMode.Type;

        #endregion

        protected override void WriteOutOfSpeedRangeMetaData(AtgContainer container, BsonDocument bson,
            BlockDataSource outOfSpeedRangeSource, BlockDataSource notOperationalBds, string notificationPath, string notificationTextId,
            SystemStateConst ssc)
        {
            bson.SetElement(MetaDataDataPathAnalysisGap + ".OutOfSpeedRange.DS", outOfSpeedRangeSource);
            bson.SetElement(MetaDataDataPathAnalysisGap + ".OutOfSpeedRange.I", true);

            // Add an additional state not operational for out of speed range.
            PelraVia.GeneratedCode.StatusManager statusManager = container.GetBlock<PelraVia.GeneratedCode.StatusManager>(this._ba_statusManager);
            // Expectation 0 together with the not-operational mask from ssc defines the added
            // internal state in slot 14.
            statusManager.Internalstate[STATUS_NOT_OPERATIONAL_INDEX].Expectationvalue = 0;
            statusManager.Internalstate[STATUS_NOT_OPERATIONAL_INDEX].Internalstatusmask = (int)ssc.STATUS_NOT_OPERATIONAL;
            // Value 15 of the status manager block is taken as the device status input for the
            // logic block.
            BlockAddress _ba_deviceStatus = this._ba_statusManager.GetValueAddr((short)15);

            // Any channel other than 1 is logged as Channel2.
            LogChannelType channel = _channelNumber == 1 ? LogChannelType.Channel1 : LogChannelType.Channel2;
            
            // Allocates one logic block tagged with this channel's tag and takes the single
            // element returned.
            var lb = ProfileHelper.AllocBlocks<LogicBlock>(container, BlockAddress.COMPONENT_LOGIC, 1, x => { x.Tag = tag; })[0];
            // ANDs the additional measurement-ok source, with input 1 inverted, with the device
            // status.
            LogicBlockHelper.SetAnd(lb, LogicBlockHelper.InversionEnum.Input1, new BlockAddress[] { AdditionalMeasurementOkSource, _ba_deviceStatus });
           
            // The log-event block watches value 1 of the logic block's output; active and inactive
            // entries are then registered on it with the mode-dependent event ids.
            var log_evt_Block_id = LogEvtHelper.AddLogEvt(container, lb.Address.GetValueAddr(1));
            LogEvtHelper.AddLogEvt(bson, log_evt_Block_id, 3, channel, GetEventIdSpeedRangeSuppressionActive(), 1);
            LogEvtHelper.AddLogEvt(bson, log_evt_Block_id, 2, channel, GetEventIdSpeedRangeSuppressionInactive(), 2);

            string flagsPath = UIMetaDataPaths.LimitFlagsWidgetPath(MetaDataGuiPath, "OutOfSpeedSuppression");

            UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, flagsPath, 1, GuiWidgetOrder.LIMIT, "lblSpeedRangeSuppression");
            string lblKey;
            string parameterlblKey = null;
            // Evaluation-only mode labels the flag lblXAlarms with the evaluation name as
            // parameter TTP0; the other mode uses the evaluation name directly with no parameter.
            if (SelectedOutOfSpeedRangeSuppressionType == OutOfSpeedRangeSuppressionType.EvaluationOnly)
            {
                lblKey = "lblXAlarms";
                parameterlblKey = SelectedEvaluation.DisplayNameId;
            }
            else
            {
                lblKey = SelectedEvaluation.DisplayNameId;
            }
            AddOutOfSpeedWidgetFlag(bson, flagsPath, outOfSpeedRangeSource, notOperationalBds, lblKey, parameterlblKey);
            // Only the evaluation-and-current mode gets a second flag for the analog output.
            if (SelectedOutOfSpeedRangeSuppressionType == OutOfSpeedRangeSuppressionType.EvaluationAndCurrentOut)
            {
                AddOutOfSpeedWidgetFlag(bson, flagsPath, outOfSpeedRangeSource, notOperationalBds, "lblAnalogOutput");
            }

            // Warning state 1 ORs the same two sources as the flags, so it is active whenever
            // either source is.
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", notificationPath, (byte)1) + ".DS", outOfSpeedRangeSource);
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", notificationPath, (byte)1) + ".DS2", notOperationalBds);
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", notificationPath, (byte)1) + ".LF", UIMetaDataPaths.VALUE_LOGIC_FUNCTION_OR);
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.State.{1}.State", notificationPath, (byte)1) + ".I", true);
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Text", notificationPath) + ".TT", notificationTextId);

            // Fixed ordering value of 600 for this warning notification.
            bson.SetElement(string.Format("GUI.Notification.Warning.{0}.Order", notificationPath) + ".C", 600);
        }
        
        /// <summary>
        /// Returns the eval-and-current event id only in that mode and the eval-only id otherwise;
        /// the inactive getter below follows the same rule.
        /// </summary>
        public ushort GetEventIdSpeedRangeSuppressionActive()
        {
            if (SelectedOutOfSpeedRangeSuppressionType == OutOfSpeedRangeSuppressionType.EvaluationAndCurrentOut)
            {
                return CommonDeviceInterface.LogEvent.LogEventDefs.UM_SPEED_RANGE_SUPPRESSION_ACTIVE_EVAL_AND_CURRENT.Id;
            }
            return CommonDeviceInterface.LogEvent.LogEventDefs.UM_SPEED_RANGE_SUPPRESSION_ACTIVE_EVAL.Id;
            
        }

        public ushort GetEventIdSpeedRangeSuppressionInactive() 
          { 
            if (SelectedOutOfSpeedRangeSuppressionType == OutOfSpeedRangeSuppressionType.EvaluationAndCurrentOut) 
            { 
                return CommonDeviceInterface.LogEvent.LogEventDefs.UM_SPEED_RANGE_SUPPRESSION_INACTIVE_EVAL_AND_CURRENT.Id; 
            } 
            return  CommonDeviceInterface.LogEvent.LogEventDefs.UM_SPEED_RANGE_SUPPRESSION_INACTIVE_EVAL.Id; 
        }

        /// <summary>
        /// Writes one flag under path + ".Flags." + mainlblKey. It ORs the two sources and shows
        /// blue when true and gray when false. Calling it twice with the same key overwrites the
        /// same entries.
        /// </summary>
        protected void AddOutOfSpeedWidgetFlag(BsonDocument bson, string path, BlockDataSource outOfSpeedRangeSource, BlockDataSource notOperationalBds, string mainlblKey, string parameterlblKey = null)
        {
            path = path + ".Flags." + mainlblKey + ".";
            bson.SetElement(path + "Name.TT", mainlblKey);
            if (parameterlblKey != null)
            {
                bson.SetElement(path + "Name.TTP0", parameterlblKey);
            }
            bson.SetElement(path + "State.DS", outOfSpeedRangeSource);
            bson.SetElement(path + "State.DS2", notOperationalBds);
            bson.SetElement(path + "State.LF", UIMetaDataPaths.VALUE_LOGIC_FUNCTION_OR);
            bson.SetElement(path + "State.I", true);
            bson.SetElement(path + "TrueColor.C", "Blue");
            bson.SetElement(path + "FalseColor.C", "Gray");
            bson.SetElement(path + "UIOrder.C", 30);
        }

        #region ACB Config

        protected override void ReadAdditionalSpecialProperties(BasisInfo basisInfo)
        {
            // A missing path falls back to evaluation-only. A stored value that matches no mode
            // makes FirstOrDefault return null, which leaves no selection.
            var modeType = basisInfo.GetValueOrFallback<uint>(OutOfSpeedRangeSuppressionMetaPath, (uint)OutOfSpeedRangeSuppressionType.EvaluationOnly);
            SelectedOutOfSpeedRangeSuppressionMode = AvailableOutOfSpeedRangeSuppressionModes.FirstOrDefault(x => (uint)x.Type == modeType);
        }

        #endregion

        protected override void UpdateAvailableOutOfSpeedRangeSuppressionModes()
        {
            // The type is captured first so that the selection can be restored by type after the
            // list is created or relabelled.
            OutOfSpeedRangeSuppressionType? selectedType = SelectedOutOfSpeedRangeSuppressionMode?.Type;

            // The list is built only once; later calls only refresh the display names of the same
            // two objects.
            if (AvailableOutOfSpeedRangeSuppressionModes == null)
                AvailableOutOfSpeedRangeSuppressionModes = new List<OutOfSpeedRangeSuppressionMode>()
            {
                new OutOfSpeedRangeSuppressionMode()                {                    Type = OutOfSpeedRangeSuppressionType.EvaluationOnly                },
                new OutOfSpeedRangeSuppressionMode()                {                    Type = OutOfSpeedRangeSuppressionType.EvaluationAndCurrentOut                }
            };

            // Both labels are format strings filled with the current evaluation's display name, so
            // they change whenever the evaluation changes.
            ResourceDictionary dictResource = _i18nManager.GetResourceDictionary("GalriLio");
            AvailableOutOfSpeedRangeSuppressionModes.ElementAt(0).DisplayName =
                string.Format(dictResource["lblOutOfSpeedRangeEvaluationOnly"] as string, SelectedEvaluation.DisplayName);
            AvailableOutOfSpeedRangeSuppressionModes.ElementAt(1).DisplayName =
                string.Format(dictResource["lblOutOfSpeedRangeEvaluationAndCurrent"] as string, SelectedEvaluation.DisplayName);
            RaisePropertyChanged(nameof(AvailableOutOfSpeedRangeSuppressionModes));

            // Restores the earlier choice by type. With no earlier selection, the selection stays
            // null.
            if (selectedType != null)
                SelectedOutOfSpeedRangeSuppressionMode =
                    AvailableOutOfSpeedRangeSuppressionModes.FirstOrDefault(x => x.Type == selectedType);
        }

        #region ChangeDetector

        protected override void InitChangeDetector()
        {
            // The detector is typed on the base class, so the mode property below needs a cast to
            // this type.
            _changeDetector = new ChangeDetector<EccentricityMeasurementViewModel>(this);
            _changeDetector.SetHasChanges = x => this.HasChanges = x;
            _changeDetector.Add(x => x.SelectedEvaluation);
            _changeDetector.Add(x => x.MeasuringBegin);
            _changeDetector.Add(x => x.MeasuringEnd);
            _changeDetector.Add(x => x.MeasuringShift);
            _changeDetector.Add(x => x.SelectedKeySource);
            _changeDetector.Add(x => x.NominalSpeed);
            _changeDetector.Add(x => x.SubSpeed);
            _changeDetector.Add(x => x.OverSpeed);
            _changeDetector.Add(x => x.SpeedTolerance);
            _changeDetector.Add(x => x.LowerCutoffFrequency);
            _changeDetector.Add(x => x.UpperCutoffFrequency);
            _changeDetector.Add(x => ((Dixon4EccentricityMeasurementViewModel)x).SelectedOutOfSpeedRangeSuppressionMode);
            // Takes the current values as the baseline that later edits are compared against to
            // set HasChanges.
            _changeDetector.SetOriginals();
        }

        protected override void ResetSpeedCustomSetting()
        {
            base.ResetSpeedCustomSetting();
            // After the base reset, the mode returns to the first entry, evaluation-only.
            SelectedOutOfSpeedRangeSuppressionMode = AvailableOutOfSpeedRangeSuppressionModes.FirstOrDefault();
        }

        #endregion
    }
}
