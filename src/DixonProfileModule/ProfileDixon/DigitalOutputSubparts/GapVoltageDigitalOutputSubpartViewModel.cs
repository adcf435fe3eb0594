/*
 * Edits and stores the gap-voltage alarm limits for one numbered digital output in a device
 * profile container. ReadFromContainer reads the enable flag from the basis-info block. When the
 * output is enabled and available, it finds this output's two tagged monitoring blocks, copies
 * their thresholds into the five editable properties, and verifies each block with
 * CheckMonitoring. WriteToContainer goes the other way: it allocates and fills the two blocks
 * through SetMonitoring, then WriteMetaDataToContainer publishes gauge and data-path metadata. The
 * change detector takes a baseline at construction and after every read, so HasChanges reflects
 * edits since the last load. Availability follows the feeder's GapVoltageActive property.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.LogEvent;
using CommonDeviceInterface.Profile;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using GenericUIModule.WidgetDescription;
using System;
using System.ComponentModel;
using System.Linq;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    /// <summary>
    /// Throughout the class, index 0 of a monitoring-block array is the alert alarm and index 1 is
    /// the danger alarm. Each block carries both an upper and a lower limit, so two blocks cover
    /// four thresholds.
    /// </summary>
    [I18N("DixonProfileModule")]
    public class GapVoltageDigitalOutputSubpartViewModel : AbstractDigitalOutputSubpartViewModel<global::DixonProfileModule.Interfaces.IGapVoltageSource, IGapVoltageSettings>
    {
        /// <summary>
        /// Value written into Monitoring.Tag on write and matched on read, so the two outputs'
        /// blocks can be told apart. Number 1 gives 165 and Number 2 gives 166; any other Number
        /// leaves it at 0.
        /// </summary>
        private ushort tag;
        /// <summary>
        /// Compares the tracked properties against their baseline and pushes the result into
        /// HasChanges.
        /// </summary>
        private ChangeDetector<GapVoltageDigitalOutputSubpartViewModel> _changeDetector;
        /// <summary>
        /// Read and write both use these indices, so the allocation order of the two blocks decides
        /// which one is alert and which is danger.
        /// </summary>
        protected const int MonitoringAlertAlarm = 0;
        protected const int MonitoringDangerAlarm = 1;
        /// <summary>
        /// The property setters store into these backing fields without an equality test, so every
        /// assignment raises PropertyChanged, even when the value is the same.
        /// </summary>
        private float _upperDangerGapVoltageTreshold;
        private float _upperAlertGapVoltageTreshold;
        private float _lowerAlertGapVoltageTreshold;
        private float _lowerDangerGapVoltageTreshold;
        private float _hysteresis;
        protected BlockAddress ba_SystemState = new BlockAddress((byte)25, (byte)1, (short)0);

        /// <summary>
        /// The three steps run in a fixed order: tag must be set before the change detector takes
        /// its first baseline, and before any read or write that filters or stamps blocks by tag.
        /// </summary>
        public GapVoltageDigitalOutputSubpartViewModel(WendyProfileModule.Interfaces.IMeasurement feeder, IOutputSettings[] configs, int number)
            : base(feeder, configs, number)
        {
            // DisplayNameLblParts[0] is "lblGapVoltage"; it is localized through the module's
            // resources.
            DisplayName = PropertyHelper.GetLocalizedString(DisplayNameLblParts[0], "DixonProfileModule");
            InitBlockAddresses();
            // Taking the baseline here means a freshly built view model reports no changes.
            InitChangeDetector();
        }

        /// <summary>
        /// Tracks the enable flag, the hysteresis and the four thresholds; any change to these
        /// updates HasChanges through the SetHasChanges callback.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<GapVoltageDigitalOutputSubpartViewModel>(this)
            {
                SetHasChanges = x => HasChanges = x
            };
            _changeDetector.Add(x => x.FunctionEnabled);
            _changeDetector.Add(x => x.Hysteresis);
            _changeDetector.Add(x => x.UpperDangerGapVoltageTreshold);
            _changeDetector.Add(x => x.UpperAlertGapVoltageTreshold);
            _changeDetector.Add(x => x.LowerAlertGapVoltageTreshold);
            _changeDetector.Add(x => x.LowerDangerGapVoltageTreshold);
            // Must run after every Add so that each tracked property gets a baseline value.
            _changeDetector.SetOriginals();
        }

        protected void InitBlockAddresses()
        {
            switch (Number)
            {
                case 1:
                    tag = 165;
                    return;
                case 2:
                    tag = 166;
                    return;
            }
        }

        /// <summary>
        /// The defaults are ordered -2 ≥ -2.8 ≥ -16.7 ≥ -20, so they pass all three cross checks
        /// and lie inside the -30..0 range. A hysteresis of 0 stays within HysteresisMin.
        /// </summary>
        public override void SetDefaultLimits()
        {
            UpperDangerGapVoltageTreshold = -2f;
            UpperAlertGapVoltageTreshold = -2.8f;
            LowerAlertGapVoltageTreshold = -16.7f;
            LowerDangerGapVoltageTreshold = -20f;
            Hysteresis = 0f;
        }

        /// <summary>
        /// A missing enable path counts as disabled. A disabled output falls back to the default
        /// limits rather than keeping earlier values. If the output is enabled but not available,
        /// the properties are left untouched.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container)
        {
            BasisInfo basisInfo = container.GetBlock<BasisInfo>(10, 1);
            FunctionEnabled = false;
            // For example, Number 2 looks up "GV-DOut2.Enabled" in basis-info block (10, 1).
            if (basisInfo.PathExist("GV-DOut" + Number + ".Enabled"))
            {
                FunctionEnabled = basisInfo.GetValue<bool>("GV-DOut" + Number + ".Enabled");
            }
            if (!FunctionEnabled)
            {
                SetDefaultLimits();
            }
            else if (FunctionEnabled && FunctionAvailable)
            {
                // Collects the monitoring blocks whose Tag equals this output's tag. The result is
                // indexed at 0 and 1 directly, so at least two matching blocks must exist.
                Monitoring[] allocBlocks = ProfileHelper.GetAllocBlocks<Monitoring>(container, 6, delegate (Monitoring x)
                {
                    return x.Tag == tag;
                });
                Monitoring alertMonitoring = allocBlocks[MonitoringAlertAlarm];
                Monitoring dangerMonitoring = allocBlocks[MonitoringDangerAlarm];
                // Only the alert block's lower hysteresis is read. The CheckMonitoring calls below
                // then require both hysteresis fields of both blocks to equal this value.
                Hysteresis = alertMonitoring.Threshold.Lowerhysteresisvalue;
                UpperAlertGapVoltageTreshold = alertMonitoring.Threshold.Upperlimitvalue;
                LowerAlertGapVoltageTreshold = alertMonitoring.Threshold.Lowerlimitvalue;
                UpperDangerGapVoltageTreshold = dangerMonitoring.Threshold.Upperlimitvalue;
                LowerDangerGapVoltageTreshold = dangerMonitoring.Threshold.Lowerlimitvalue;
                // These checks compare each block with the values just copied out of it. They
                // still confirm that upper and lower hysteresis match, that Processvaluemax and
                // the data and status sources are as SetMonitoring writes them, and that the
                // danger block's hysteresis equals the alert block's. Any mismatch throws
                // ProfileConstandException.
                CheckMonitoring(alertMonitoring, ((global::DixonProfileModule.Interfaces.IGapVoltageSource)feeder).GapVoltageSource, ((global::DixonProfileModule.Interfaces.IGapVoltageSource)feeder).MeasurementNotOkSource, UpperAlertGapVoltageTreshold, Hysteresis, LimitSuppressionEnabled, LowerAlertGapVoltageTreshold);
                CheckMonitoring(dangerMonitoring, ((global::DixonProfileModule.Interfaces.IGapVoltageSource)feeder).GapVoltageSource, ((global::DixonProfileModule.Interfaces.IGapVoltageSource)feeder).MeasurementNotOkSource, UpperDangerGapVoltageTreshold, Hysteresis, LimitSuppressionEnabled, LowerDangerGapVoltageTreshold);
                // Publishes the address of value 1 of each block as the alert and danger sources.
                AlertSource = ((AbstractBlock)alertMonitoring).Address.GetValueAddr((short)1);
                DangerSource = ((AbstractBlock)dangerMonitoring).Address.GetValueAddr((short)1);
            }
            // Resets the baseline, so values just loaded (or the defaults set for a disabled
            // output) do not count as user changes.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// There are three outcomes. Enabled and available writes the enable flag, both blocks and
        /// live metadata. Available but disabled writes only constant metadata at priority 2, and
        /// no flag or blocks. Not available writes nothing.
        /// </summary>
        public override void WriteToContainer(AtgContainer container)
        {
            if (FunctionAvailable && FunctionEnabled)
            {
                container.GetBlock<BasisInfo>(10, 1).SetValue("GV-DOut" + Number + ".Enabled", true);
                // Allocates two monitoring blocks and stamps each with tag, so that
                // ReadFromContainer's predicate finds them again later.
                Monitoring[] monitoringBlocks = ProfileHelper.AllocBlocks<Monitoring>(container, 6, 2, delegate (Monitoring x)
                {
                    x.Tag = tag;
                });
                Monitoring alertMonitoring = monitoringBlocks[MonitoringAlertAlarm];
                Monitoring dangerMonitoring = monitoringBlocks[MonitoringDangerAlarm];
                // LimitSuppressionEnabled is always false in this class, so both blocks are
                // written with limit suppression off.
                SetMonitoring(alertMonitoring, ((global::DixonProfileModule.Interfaces.IGapVoltageSource)feeder).GapVoltageSource, ((global::DixonProfileModule.Interfaces.IGapVoltageSource)feeder).MeasurementNotOkSource, UpperAlertGapVoltageTreshold, Hysteresis, LimitSuppressionEnabled, LowerAlertGapVoltageTreshold);
                SetMonitoring(dangerMonitoring, ((global::DixonProfileModule.Interfaces.IGapVoltageSource)feeder).GapVoltageSource, ((global::DixonProfileModule.Interfaces.IGapVoltageSource)feeder).MeasurementNotOkSource, UpperDangerGapVoltageTreshold, Hysteresis, LimitSuppressionEnabled, LowerDangerGapVoltageTreshold);
                AlertSource = ((AbstractBlock)alertMonitoring).Address.GetValueAddr((short)1);
                DangerSource = ((AbstractBlock)dangerMonitoring).Address.GetValueAddr((short)1);
                AddLogEvents(container);
                // Passes the freshly filled blocks so the metadata binds to their live fields,
                // using the default priority 1.
                WriteMetaDataToContainer(container, monitoringBlocks);
            }
            else if (FunctionAvailable)
            {
                WriteMetaDataToContainer(container, null, 2);
            }
        }

        /// <summary>
        /// Loads the status metadata document, fills entries under a widget path and a data path,
        /// and stores the document back at the end. With blocks, alarm entries are data sources
        /// (.DS) bound to block fields; without blocks, they are constants (.C).
        /// </summary>
        private void WriteMetaDataToContainer(AtgContainer container, Monitoring[] monitoringBlks, int priority = 1)
        {
            BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);
            // The widget name is built from the "GapVoltage" group, the "LinGaugeStatic" widget
            // kind and "DO" plus Number, so each output gets its own widget entry.
            string widgetPath = ((IAnalysisGap)feeder).MetaDataGuiPathAnalysisGap + ".Widgets." + UIMetaDataPaths.GetWidgetName("GapVoltage", "LinGaugeStatic", "DO" + Number);
            string dataPath = ((IAnalysisGap)feeder).MetaDataDataPathAnalysisGap + ".GapVoltage.";
            // The priority is 1 on the enabled write path and 2 on the disabled one.
            UIMetaDataLinGaugeStaticWidgetPaths.SetUiWidget(statusMetaData, widgetPath, priority, GuiWidgetOrder.GAP_VOLTAGE, DisplayNameLblParts[0]);
            if (monitoringBlks != null)
            {
                var monitoring = monitoringBlks[MonitoringAlertAlarm];
                // State and latched sources are built from the block index, while the limit and
                // hysteresis sources are built from the block address plus a field selector.
                BlockDataSource alertState = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(((AbstractBlock)monitoring).Index);
                BlockDataSource alertLatched = MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS(((AbstractBlock)monitoring).Index);
                BlockDataSource alertLowerLimit = global::PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(((AbstractBlock)monitoring).Address, (Monitoring blk) => blk._Threshold._LowerLimitValue, null, null);
                BlockDataSource alertLowerHysteresis = global::PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(((AbstractBlock)monitoring).Address, (Monitoring blk) => blk._Threshold._LowerHysteresisValue, null, null);
                BlockDataSource alertUpperLimit = global::PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(((AbstractBlock)monitoring).Address, (Monitoring blk) => blk._Threshold._UpperLimitValue, null, null);
                BlockDataSource alertUpperHysteresis = global::PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(((AbstractBlock)monitoring).Address, (Monitoring blk) => blk._Threshold._UpperHysteresisValue, null, null);
                var blkDanger = monitoringBlks[MonitoringDangerAlarm];
                BlockDataSource dangerState = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(((AbstractBlock)blkDanger).Index);
                BlockDataSource dangerLatched = MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS(((AbstractBlock)blkDanger).Index);
                BlockDataSource dangerLowerLimit = global::PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(((AbstractBlock)blkDanger).Address, (Monitoring blk) => blk._Threshold._LowerLimitValue, null, null);
                BlockDataSource dangerLowerHysteresis = global::PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(((AbstractBlock)blkDanger).Address, (Monitoring blk) => blk._Threshold._LowerHysteresisValue, null, null);
                BlockDataSource dangerUpperLimit = global::PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(((AbstractBlock)blkDanger).Address, (Monitoring blk) => blk._Threshold._UpperLimitValue, null, null);
                BlockDataSource dangerUpperHysteresis = global::PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(((AbstractBlock)blkDanger).Address, (Monitoring blk) => blk._Threshold._UpperHysteresisValue, null, null);
                // Each block serves both sides of the gauge. The negative alarm uses the lower
                // limit and lower hysteresis, the positive alarm uses the upper ones, and the
                // state and latched sources are shared by both sides.
                statusMetaData.SetElement(widgetPath + ".NegAlertAlarm.State.DS", alertState);
                statusMetaData.SetElement(widgetPath + ".NegAlertAlarm.Latched.DS", alertLatched);
                statusMetaData.SetElement(widgetPath + ".NegAlertAlarm.Threshold.DS", alertLowerLimit);
                statusMetaData.SetElement(widgetPath + ".NegAlertAlarm.Hysteresis.DS", alertLowerHysteresis);
                statusMetaData.SetElement(widgetPath + ".PosAlertAlarm.State.DS", alertState);
                statusMetaData.SetElement(widgetPath + ".PosAlertAlarm.Latched.DS", alertLatched);
                statusMetaData.SetElement(widgetPath + ".PosAlertAlarm.Threshold.DS", alertUpperLimit);
                statusMetaData.SetElement(widgetPath + ".PosAlertAlarm.Hysteresis.DS", alertUpperHysteresis);
                statusMetaData.SetElement(widgetPath + ".NegDangerAlarm.State.DS", dangerState);
                statusMetaData.SetElement(widgetPath + ".NegDangerAlarm.Latched.DS", dangerLatched);
                statusMetaData.SetElement(widgetPath + ".NegDangerAlarm.Threshold.DS", dangerLowerLimit);
                statusMetaData.SetElement(widgetPath + ".NegDangerAlarm.Hysteresis.DS", dangerLowerHysteresis);
                statusMetaData.SetElement(widgetPath + ".PosDangerAlarm.State.DS", dangerState);
                statusMetaData.SetElement(widgetPath + ".PosDangerAlarm.Latched.DS", dangerLatched);
                statusMetaData.SetElement(widgetPath + ".PosDangerAlarm.Threshold.DS", dangerUpperLimit);
                statusMetaData.SetElement(widgetPath + ".PosDangerAlarm.Hysteresis.DS", dangerUpperHysteresis);
                // The data-path entries mirror the widget bindings flatly, so consumers can read
                // the alarms without knowing the widget layout.
                statusMetaData.SetElement(dataPath + "AlarmEnabled.C", true);
                statusMetaData.SetElement(dataPath + "AlertState.DS", alertState);
                statusMetaData.SetElement(dataPath + "AlertLatched.DS", alertLatched);
                statusMetaData.SetElement(dataPath + "DangerState.DS", dangerState);
                statusMetaData.SetElement(dataPath + "DangerLatched.DS", dangerLatched);
                statusMetaData.SetElement(dataPath + "PosAlertLimit.DS", alertUpperLimit);
                statusMetaData.SetElement(dataPath + "PosAlertHysteresis.DS", alertUpperHysteresis);
                statusMetaData.SetElement(dataPath + "PosDangerLimit.DS", dangerUpperLimit);
                statusMetaData.SetElement(dataPath + "PosDangerHysteresis.DS", dangerUpperHysteresis);
                statusMetaData.SetElement(dataPath + "NegAlertLimit.DS", alertLowerLimit);
                statusMetaData.SetElement(dataPath + "NegAlertHysteresis.DS", alertLowerHysteresis);
                statusMetaData.SetElement(dataPath + "NegDangerLimit.DS", dangerLowerLimit);
                statusMetaData.SetElement(dataPath + "NegDangerHysteresis.DS", dangerLowerHysteresis);
            }
            else
            {
                // The same keys are written with a .C suffix, holding false or 0, so that every
                // data-path key exists even when the alarm is off.
                statusMetaData.SetElement(dataPath + "AlarmEnabled.C", false);
                statusMetaData.SetElement(dataPath + "AlertState.C", false);
                statusMetaData.SetElement(dataPath + "AlertLatched.C", false);
                statusMetaData.SetElement(dataPath + "DangerState.C", false);
                statusMetaData.SetElement(dataPath + "DangerLatched.C", false);
                statusMetaData.SetElement(dataPath + "PosAlertLimit.C", 0f);
                statusMetaData.SetElement(dataPath + "PosAlertHysteresis.C", 0f);
                statusMetaData.SetElement(dataPath + "PosDangerLimit.C", 0f);
                statusMetaData.SetElement(dataPath + "PosDangerHysteresis.C", 0f);
                statusMetaData.SetElement(dataPath + "NegAlertLimit.C", 0f);
                statusMetaData.SetElement(dataPath + "NegAlertHysteresis.C", 0f);
                statusMetaData.SetElement(dataPath + "NegDangerLimit.C", 0f);
                statusMetaData.SetElement(dataPath + "NegDangerHysteresis.C", 0f);
            }
            // The gauge scale is the fixed range GapVoltageRangeMin..GapVoltageRangeMax. The start
            // alertState is the maximum, which is 0 V.
            statusMetaData.SetElement(widgetPath + ".MeasRangeMax.C", GapVoltageRangeMax);
            statusMetaData.SetElement(widgetPath + ".MeasRangeMax.DP", 0);
            statusMetaData.SetElement(widgetPath + ".MeasRangeMin.C", GapVoltageRangeMin);
            statusMetaData.SetElement(widgetPath + ".MeasRangeMin.DP", 0);
            statusMetaData.SetElement(widgetPath + ".StartValue.C", GapVoltageRangeMax);
            // The measured value and the measurement-not-ok status are bound to the feeder's
            // sources on both paths, so the gauge shows readings even when no alarm is configured.
            statusMetaData.SetElement(widgetPath + ".Value.DS", ((global::DixonProfileModule.Interfaces.IGapVoltageSource)feeder).GapVoltageBlockDataSource);
            statusMetaData.SetElement(widgetPath + ".Value.DP", 2);
            statusMetaData.SetElement(widgetPath + ".Unit.C", "unit_volt");
            statusMetaData.SetElement(widgetPath + ".COK.DS", ((global::DixonProfileModule.Interfaces.IGapVoltageSource)feeder).MeasurementNotOkBlockDataSource);
            // Unit entries are written on both paths. They apply to the .DS keys as well as the .C
            // keys.
            statusMetaData.SetElement(dataPath + "PosAlertLimit.U", "unit_volt");
            statusMetaData.SetElement(dataPath + "PosAlertHysteresis.U", "unit_volt");
            statusMetaData.SetElement(dataPath + "PosDangerLimit.U", "unit_volt");
            statusMetaData.SetElement(dataPath + "PosDangerHysteresis.U", "unit_volt");
            statusMetaData.SetElement(dataPath + "NegAlertLimit.U", "unit_volt");
            statusMetaData.SetElement(dataPath + "NegAlertHysteresis.U", "unit_volt");
            statusMetaData.SetElement(dataPath + "NegDangerLimit.U", "unit_volt");
            statusMetaData.SetElement(dataPath + "NegDangerHysteresis.U", "unit_volt");
            statusMetaData.SetElement(dataPath + "Value.DS", ((global::DixonProfileModule.Interfaces.IGapVoltageSource)feeder).GapVoltageBlockDataSource);
            // Stores the edited document back into the container; none of the entries above reach
            // the container without this call.
            ProfileHelper.SetStatusMetaData(container, statusMetaData);
        }

        /// <summary>
        /// Builds a new one-element array on every access.
        /// </summary>
        public override string[] DisplayNameLblParts => new string[1]
        {
            "lblGapVoltage"
        };

        /// <summary>
        /// The feeder must also implement IAnalysisGap; otherwise this cast throws
        /// InvalidCastException.
        /// </summary>
        public override ChannelEnum UsedMeasureChannel => ((IAnalysisGap)feeder).MeasureChannelAnalysisGap;

        /// <summary>
        /// Unless ProfileHelper.checkInactive() returns true, the fields are compared one at a
        /// time, and the first mismatch throws a ProfileConstandException naming a field path.
        /// threshold is checked against the upper limit and tresholdSecond against the lower limit.
        /// </summary>
        protected virtual void CheckMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression, float tresholdSecond)
        {
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            // The floats are compared exactly. This matches on a read because the expected values
            // were copied from these same blocks.
            if (blk.Threshold.Lowerhysteresisvalue != hysteresis)
            {
                throw new ProfileConstandException("Monitoring.Threshold.Lowerhysteresisvalue");
            }
            if (blk.Threshold.Lowerlimitvalue != tresholdSecond)
            {
                throw new ProfileConstandException("Monitoring.Threshold.Lowerlimitvalue");
            }
            if (blk.Threshold.Upperlimitvalue != threshold)
            {
                throw new ProfileConstandException("Monitoring.Threshold.Upperlimitvalue");
            }
            if (blk.Threshold.Upperhysteresisvalue != hysteresis)
            {
                throw new ProfileConstandException("Monitoring.Threshold.Upperhysteresisvalue");
            }
            // SetMonitoring stores int.MaxValue here, so a block this class wrote passes this
            // check.
            if (blk.Threshold.Processvaluemax != int.MaxValue)
            {
                throw new ProfileConstandException("Monitoring.Datasource");
            }
            if (blk.Datasource != dataSource)
            {
                throw new ProfileConstandException("Monitoring.Datasource");
            }
            if (blk.Statussource != statusSource)
            {
                throw new ProfileConstandException("Monitoring.Statussource");
            }
        }

        /// <summary>
        /// Writes one block the way CheckMonitoring expects to find it: the same hysteresis on both
        /// sides, Processvaluemax set to int.MaxValue, the given data and status sources, and
        /// latching switched off.
        /// </summary>
        protected virtual void SetMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression, float thresholdSecond)
        {
            blk.Threshold.Lowerlimitvalue = thresholdSecond;
            blk.Threshold.Lowerhysteresisvalue = hysteresis;
            blk.Threshold.Upperlimitvalue = threshold;
            blk.Threshold.Upperhysteresisvalue = hysteresis;
            // int.MaxValue is converted to float on assignment. CheckMonitoring compares against
            // the same constant.
            blk.Threshold.Processvaluemax = int.MaxValue;
            blk.Datasource = dataSource;
            blk.Statussource = statusSource;
            blk.Enablelatching = false;
            blk.Resetlatchfct = new BlockAddress((byte)0, (byte)0, (short)0);
            blk.Enablelimitsuppr = enableLimitSuppression;
        }

        public override string Group => "^GapVoltage$";

        /// <summary>
        /// Only a "GapVoltageActive" change re-raises availability, which matches
        /// IsFunctionAvailable reading that same property.
        /// </summary>
        protected override void RegisterFunctionAvailableChanged(global::DixonProfileModule.Interfaces.IGapVoltageSource feeder)
        {
            ((INotifyPropertyChanged)feeder).PropertyChanged += delegate (object s, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == "GapVoltageActive")
                {
                    RaiseIsFunctionAvailableChanged();
                }
            };
        }

        /// <summary>
        /// This value is the FunctionAvailable that gates both ReadFromContainer and
        /// WriteToContainer.
        /// </summary>
        protected override bool IsFunctionAvailable(global::DixonProfileModule.Interfaces.IGapVoltageSource feeder)
        {
            return feeder.GapVoltageActive;
        }

        /// <summary>
        /// Both limit-suppression event IDs resolve to the same UNKOWN_EVENT ID, in line with limit
        /// suppression being fixed to false here.
        /// </summary>
        public override ushort EventIdLimitSupressionActive => LogEventDefs.UNKOWN_EVENT.Id;

        public override ushort EventIdLimitSupressionInactive => LogEventDefs.UNKOWN_EVENT.Id;

        /// <summary>
        /// Overridden only to attach editor attributes. Get and set pass straight through to the
        /// base, and the change detector tracks this property.
        /// </summary>
        [DisplayName("lblEnabled")]
        [Description("ttEnabled")]
        [Group("GapVoltage")]
        [Order(1)]
        public override bool FunctionEnabled
        {
            get
            {
                return base.FunctionEnabled;
            }
            set
            {
                base.FunctionEnabled = value;
            }
        }

        /// <summary>
        /// Always reads false and discards any assignment, so SetMonitoring and CheckMonitoring
        /// always receive false.
        /// </summary>
        public override bool LimitSuppressionEnabled
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// The range bounds name the GapVoltageRangeMin and GapVoltageRangeMax properties, which
        /// limit each threshold to -30..0 V. Ordering against the other thresholds is enforced by
        /// the cross-check methods.
        /// </summary>
        [DisplayName("lblUpperDangerGapVoltage")]
        [Description("lblUpperDangerGapVoltage")]
        [Group("GapVoltage")]
        [Order(10)]
        [RangeValidator(Min = "!GapVoltageRangeMin", Max = "!GapVoltageRangeMax")]
        [Unit("unit_volt", "false")]
        [Active("!FunctionEnabled")]
        public float UpperDangerGapVoltageTreshold
        {
            get
            {
                return _upperDangerGapVoltageTreshold;
            }
            set
            {
                _upperDangerGapVoltageTreshold = value;
                base.RaisePropertyChanged("UpperDangerGapVoltageTreshold");
            }
        }

        [DisplayName("lblUpperAlertGapVoltage")]
        [Description("lblUpperAlertGapVoltage")]
        [Group("GapVoltage")]
        [Order(20)]
        [RangeValidator(Min = "!GapVoltageRangeMin", Max = "!GapVoltageRangeMax")]
        [Unit("unit_volt", "false")]
        [Active("!FunctionEnabled")]
        public float UpperAlertGapVoltageTreshold
        {
            get
            {
                return _upperAlertGapVoltageTreshold;
            }
            set
            {
                _upperAlertGapVoltageTreshold = value;
                base.RaisePropertyChanged("UpperAlertGapVoltageTreshold");
            }
        }

        [DisplayName("lblLowerAlertGapVoltage")]
        [Description("lblLowerAlertGapVoltage")]
        [Group("GapVoltage")]
        [Order(30)]
        [RangeValidator(Min = "!GapVoltageRangeMin", Max = "!GapVoltageRangeMax")]
        [Unit("unit_volt", "false")]
        [Active("!FunctionEnabled")]
        public float LowerAlertGapVoltageTreshold
        {
            get
            {
                return _lowerAlertGapVoltageTreshold;
            }
            set
            {
                _lowerAlertGapVoltageTreshold = value;
                base.RaisePropertyChanged("LowerAlertGapVoltageTreshold");
            }
        }

        [DisplayName("lblLowerDangerGapVoltage")]
        [Description("lblLowerDangerGapVoltage")]
        [Group("GapVoltage")]
        [Order(40)]
        [RangeValidator(Min = "!GapVoltageRangeMin", Max = "!GapVoltageRangeMax")]
        [Unit("unit_volt", "false")]
        [Active("!FunctionEnabled")]
        public float LowerDangerGapVoltageTreshold
        {
            get
            {
                return _lowerDangerGapVoltageTreshold;
            }
            set
            {
                _lowerDangerGapVoltageTreshold = value;
                base.RaisePropertyChanged("LowerDangerGapVoltageTreshold");
            }
        }

        /// <summary>
        /// The upper bound, HysteresisMax, is recomputed from the current thresholds, so changing a
        /// threshold can make a stored hysteresis exceed its range.
        /// </summary>
        [DisplayName("lblAlarmHysteresis")]
        [Description("lblAlarmHysteresis")]
        [Group("GapVoltage")]
        [Order(50)]
        [RangeValidator(Min = "!HysteresisMin", Max = "!HysteresisMax")]
        [Unit("unit_volt", "false")]
        [Active("!FunctionEnabled")]
        public float Hysteresis
        {
            get
            {
                return _hysteresis;
            }
            set
            {
                _hysteresis = value;
                base.RaisePropertyChanged("Hysteresis");
            }
        }

        public double HysteresisMin => 0.0;

        /// <summary>
        /// Takes the smallest of 20% of the range span and the three gaps between adjacent
        /// thresholds. With the defaults the candidates are 6, 0.8, 13.9 and 3.3, so the maximum is
        /// 0.8. Ordered thresholds that are equal give 0.
        /// </summary>
        public double HysteresisMax => new double[]
        {
            Math.Abs(GapVoltageRangeMax - GapVoltageRangeMin) * 0.2,
            Math.Abs(UpperDangerGapVoltageTreshold - UpperAlertGapVoltageTreshold),
            Math.Abs(UpperAlertGapVoltageTreshold - LowerAlertGapVoltageTreshold),
            Math.Abs(LowerAlertGapVoltageTreshold - LowerDangerGapVoltageTreshold)
        }.Min();

        /// <summary>
        /// The range limits are fixed at -30 and 0 regardless of configuration. They are used by
        /// the range validators, HysteresisMax and the gauge metadata.
        /// </summary>
        public float GapVoltageRangeMin => -30f;

        public float GapVoltageRangeMax => 0f;

        /// <summary>
        /// Returns null when the limits are fine, or a CheckResult naming both properties. It only
        /// applies while enabled. For example, an upper danger of -3 with an upper alert of -2.8
        /// fails; equal values pass.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CrossCheckAlarmLimit_HiHi_Hi()
        {
            CheckResult checkResult = null;
            if (FunctionEnabled && UpperDangerGapVoltageTreshold < UpperAlertGapVoltageTreshold)
            {
                string moduleName = "DixonProfileModule";
                string displayName = PropertyHelper.GetDisplayName(() => UpperDangerGapVoltageTreshold, moduleName);
                string displayName2 = PropertyHelper.GetDisplayName(() => UpperAlertGapVoltageTreshold, moduleName);
                checkResult = new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanOrEqualTo", moduleName), displayName, displayName2)
                };
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => UpperDangerGapVoltageTreshold));
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => UpperAlertGapVoltageTreshold));
                return checkResult;
            }
            return checkResult;
        }

        /// <summary>
        /// Keeps the upper alert limit at or above the lower alert limit. For example, -16.7
        /// against -16.7 passes, while -17 against -16.7 fails.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CrossCheckAlarmLimit_Hi_Lo()
        {
            CheckResult checkResult = null;
            if (FunctionEnabled && UpperAlertGapVoltageTreshold < LowerAlertGapVoltageTreshold)
            {
                string moduleName = "DixonProfileModule";
                string displayName = PropertyHelper.GetDisplayName(() => UpperAlertGapVoltageTreshold, moduleName);
                string displayName2 = PropertyHelper.GetDisplayName(() => LowerAlertGapVoltageTreshold, moduleName);
                checkResult = new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanOrEqualTo", moduleName), displayName, displayName2)
                };
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => UpperAlertGapVoltageTreshold));
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => LowerAlertGapVoltageTreshold));
                return checkResult;
            }
            return checkResult;
        }

        /// <summary>
        /// Keeps the lower alert limit at or above the lower danger limit, which completes the
        /// chain upper danger ≥ upper alert ≥ lower alert ≥ lower danger.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CrossCheckAlarmLimit_Lo_LoLo()
        {
            CheckResult checkResult = null;
            if (FunctionEnabled && LowerAlertGapVoltageTreshold < LowerDangerGapVoltageTreshold)
            {
                string moduleName = "DixonProfileModule";
                string displayName = PropertyHelper.GetDisplayName(() => LowerAlertGapVoltageTreshold, moduleName);
                string displayName2 = PropertyHelper.GetDisplayName(() => LowerDangerGapVoltageTreshold, moduleName);
                checkResult = new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanOrEqualTo", moduleName), displayName, displayName2)
                };
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => LowerAlertGapVoltageTreshold));
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => LowerDangerGapVoltageTreshold));
                return checkResult;
            }
            return checkResult;
        }

        /// <summary>
        /// Reads the enable state from the settings object's EnableGapVoltageDigitalOutput flag.
        /// </summary>
        protected override bool IsFunctionEnabled(IGapVoltageSettings config)
        {
            return config.EnableGapVoltageDigitalOutput;
        }
    }
}
