/*
 * Edits and stores one numbered limit-value alarm output that watches a numeric scalar source of a
 * measurement, with an alert and a danger threshold, one shared hysteresis, a delay, latching,
 * limit suppression and a multiplier. WriteToContainer turns these properties into two tagged
 * Monitoring blocks (alert first, danger second), optional logic blocks and event-capture entries,
 * then adds status metadata for gauge widgets and alarm data paths. ReadFromContainer reads the
 * same blocks back into the properties and then compares them with what WriteToContainer would
 * have produced, throwing ProfileConstandException on a mismatch. The alarm mode of the selected
 * source (Positive or otherwise) decides whether thresholds live in the upper or the lower limit
 * fields, and every method here follows that same choice. A ChangeDetector takes a baseline after
 * construction and after each read, so HasChanges reports only edits made since then.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonProfileModule.Common;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DryIoc;
using GenericUIModule.WidgetDescription;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.DigitalOutputSubparts
{
    /// <summary>
    /// The output number reaches this class through the base constructor as Number; only 1 and 2
    /// get a tag, a reset-latch address, event IDs and card commands, and any other number leaves
    /// tag at 0 and the reset-latch address at its default.
    /// </summary>
    [I18N(nameof(CommonProfileModule))]
    public class SimpleThresholdDigitalOutputSubpartViewModel : AbstractDigitalOutputSubpartViewModel<IScalarMeasurement>
    {
        /// <summary>
        /// Set by the constructor from Number and used as the Tag filter when allocating and
        /// looking up Monitoring and LogicBlock entries, so a read finds exactly the blocks written
        /// for the same output.
        /// </summary>
        private ushort tag;

        #region constants

        /// <summary>
        /// Positions of the two Monitoring blocks in the list from AllocBlocks and GetAllocBlocks;
        /// writing allocates in this order and reading depends on the same order.
        /// </summary>
        private const int MonitoringAlertAlarm = 0;
        private const int MonitoringDangerAlarm = 1;

        #endregion

        #region fields
        /// <summary>
        /// Reset-latch function address picked per output number in the constructor; written into
        /// both Monitoring blocks and compared again on read.
        /// </summary>
        private DravaRia.AtgCommunication.BlockAddress ba_ResetLatchFct;
        private NumericScalarSource _selectedSource;
        private float _dangerAlarmThreshold;
        private float _alertAlarmThreshold;
        private float _hysteresis;
        private float _delayTime;
        private bool _enableLatching;

        #endregion

        #region IChangeTracking implementation

        /// <summary>
        /// Tracks the properties registered in InitChangeDetector and drives HasChanges through the
        /// SetHasChanges callback.
        /// </summary>
        private ChangeDetector<SimpleThresholdDigitalOutputSubpartViewModel> _changeDetector;

        /// <summary>
        /// Must run after the constructor has chosen SelectedSource, because SetOriginals records
        /// the current values as the unchanged baseline; ReadFromContainer calls SetOriginals again
        /// after loading.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<SimpleThresholdDigitalOutputSubpartViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;
            _changeDetector.Add(x => x.SelectedSource);
            _changeDetector.Add(x => x.AlertAlarmThreshold);
            _changeDetector.Add(x => x.DangerAlarmThreshold);
            _changeDetector.Add(x => x.Hysteresis);
            _changeDetector.Add(x => x.EnableLatching);
            _changeDetector.Add(x => x.FunctionEnabled);
            _changeDetector.Add(x => x.LimitSuppressionEnabled);
            _changeDetector.Add(x => x.MultiplierValue);
            _changeDetector.Add(x => x.DelayTime);
            _changeDetector.SetOriginals();
        }

        #endregion
        /// <summary>
        /// Subscribes only when the feeder raises INotifyPropertyChanged; a feeder without it never
        /// refreshes AvailableSources here. On a ScalarSources change the source list is
        /// re-announced and, if the current selection is no longer in it, the first numeric source
        /// (or null when none is left) becomes the selection.
        /// </summary>
        protected override void RegisterFunctionAvailableChanged(IScalarMeasurement feeder)
        {
            if (feeder is INotifyPropertyChanged npc)
            {
                npc.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(feeder.ScalarSources))
                    {
                        RaisePropertyChanged(nameof(AvailableSources));
                        if (!AvailableSources.Contains(SelectedSource))
                        {
                            SelectedSource = AvailableSources.FirstOrDefault();
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Reports the function as available for any feeder.
        /// </summary>
        protected override bool IsFunctionAvailable(IScalarMeasurement feeder) => true;
        /// <summary>
        /// Address of the system status block that the state, latch and suppression data sources in
        /// WriteToContainer and WriteMetadataToContainer read from.
        /// </summary>
        private DravaRia.AtgCommunication.BlockAddress ba_SystemState = new DravaRia.AtgCommunication.BlockAddress(25, 1, 0);
        /// <summary>
        /// Defaults before any read: limit suppression on, multiplier 1 (which keeps multiplier
        /// metadata from being written) and the multiplier field shown.
        /// </summary>
        private bool _limitSuppressionEnabled = true;
        private float _multiplierValue = 1;
        private bool _showMultiplierValue = true;
        /// <summary>
        /// The base constructor receives the feeder and number; after the per-number setup the
        /// first numeric source is selected (null if the feeder has none) before the change
        /// detector takes its baseline, so that initial selection is not reported as a change.
        /// </summary>
        public SimpleThresholdDigitalOutputSubpartViewModel(IMeasurement feeder, int number) : base(feeder, number)
        {
            DisplayName = PropertyHelper.GetLocalizedString(nameof(Resources.lblLimitValueMonitoring), nameof(CommonProfileModule));
            switch (Number)
            {
                case 1:
                    tag = 1;
                    ba_ResetLatchFct = ProfileFunctions.Ba_ResetLatchCh1Fct;
                    break;
                case 2:
                    tag = 2;
                    ba_ResetLatchFct = ProfileFunctions.Ba_ResetLatchCh2Fct;
                    break;
            }
            // Goes through the SelectedSource setter, which also subscribes to the source and
            // raises RangeMax and RangeMin.
            SelectedSource = AvailableSources.FirstOrDefault();
            InitChangeDetector();
        }
        #region read or write db

        /// <summary>
        /// Fuer Alert- und Danger-Alarm benutzt.
        /// Richtung und Grenzen je nach CurrentAlarmMode setzen.
        /// </summary>
        private void SetMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct, bool enableLimitSuppression, float multiplierValue, float delayTime)
        {
            // Positive mode uses only the upper side: for threshold 80 and hysteresis 2 the block
            // gets Upperlimitvalue 80 and Upperhysteresisvalue 2, while the lower side is pinned
            // to float.MinValue with zero hysteresis. Any other mode mirrors this, putting the
            // threshold on the lower side and pinning the upper side to float.MaxValue.
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
            {
                blk.Threshold.Lowerlimitvalue = float.MinValue;
                blk.Threshold.Lowerhysteresisvalue = 0;
                blk.Threshold.Upperlimitvalue = threshold;
                blk.Threshold.Upperhysteresisvalue = hysteresis;
            }
            else
            {
                blk.Threshold.Lowerlimitvalue = threshold;
                blk.Threshold.Lowerhysteresisvalue = hysteresis;
                blk.Threshold.Upperlimitvalue = float.MaxValue;
                blk.Threshold.Upperhysteresisvalue = 0;
            }
            // CheckMonitoring requires exactly int.MaxValue here, so this value and that check
            // must change together.
            blk.Threshold.Processvaluemax = int.MaxValue;
            blk.Datasource = dataSource;
            blk.Statussource = statusSource;
            blk.Enablelatching = enableLatching;
            blk.Resetlatchfct = resetLatchFct;
            blk.Enablelimitsuppr = enableLimitSuppression;
            blk.Multipliervalue = multiplierValue;
            // Seconds become whole milliseconds; Convert.ToInt32 rounds to the nearest integer
            // with ties going to the even value, so 1.5 s gives 1500 ms. ReadFromContainer divides
            // by 1000 to get seconds back.
            blk.Delaytimems = Convert.ToInt32(delayTime * 1000);
        }

        /// <summary>
        /// Fuer Alert- und Danger-Alarm benutzt.
        /// Checkt, ob Richtung Grenzen je nach CurrentAlarmMode sind.
        /// </summary>
        private void CheckMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct, bool enableLimitSuppression, float multiplierValue)
        {
            // Compares a loaded block against the values SetMonitoring would write for the same
            // arguments, checking the pinned side of the threshold according to the current alarm
            // mode. It throws ProfileConstandException naming the first field that differs; the
            // floats are compared exactly, so values must match bit for bit.
            if (blk.Threshold.Processvaluemax != int.MaxValue)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.{nameof(blk.Datasource)}");
            }
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
            {
                if (blk.Threshold.Lowerhysteresisvalue != 0)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.{nameof(blk.Threshold)}.{nameof(blk.Threshold.Lowerhysteresisvalue)}");
                }
                if (blk.Threshold.Lowerlimitvalue != float.MinValue)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.{nameof(blk.Threshold)}.{nameof(blk.Threshold.Lowerlimitvalue)}");
                }
                if (blk.Threshold.Upperlimitvalue != threshold)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.{nameof(blk.Threshold)}.{nameof(blk.Threshold.Upperlimitvalue)}");
                }
                if (blk.Threshold.Upperhysteresisvalue != hysteresis)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.{nameof(blk.Threshold)}.{nameof(blk.Threshold.Upperhysteresisvalue)}");
                }
            }
            else
            {
                if (blk.Threshold.Lowerlimitvalue != threshold)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.{nameof(blk.Threshold)}.{nameof(blk.Threshold.Lowerlimitvalue)}");
                }
                if (blk.Threshold.Lowerhysteresisvalue != hysteresis)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.{nameof(blk.Threshold)}.{nameof(blk.Threshold.Lowerhysteresisvalue)}");
                }
                if (blk.Threshold.Upperlimitvalue != float.MaxValue)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.{nameof(blk.Threshold)}.{nameof(blk.Threshold.Upperlimitvalue)}");
                }
                if (blk.Threshold.Upperhysteresisvalue != 0)
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.{nameof(blk.Threshold)}.{nameof(blk.Threshold.Upperhysteresisvalue)}");
                }
            }
            // The expected data source is the selected source's address and the expected status
            // source is the one ReadFromContainer rebuilt from the suppression settings and logic
            // blocks.
            if (blk.Datasource != dataSource)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.{nameof(blk.Datasource)}");
            }
            if (blk.Statussource != statusSource)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.{nameof(blk.Statussource)}");
            }
            if (blk.Resetlatchfct != resetLatchFct)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.{nameof(blk.Resetlatchfct)}");
            }
            if (blk.Enablelatching != enableLatching)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.{nameof(blk.Enablelatching)}");
            }
            // Both callers pass true, so this flag is expected to be set in every block whatever
            // LimitSuppressionEnabled holds; that property instead changes the status source.
            if (blk.Enablelimitsuppr != enableLimitSuppression)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.EnableLimitSuppr");
            }
            if (blk.Multipliervalue != multiplierValue)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.MultiplierValue");
            }
        }

        /// <summary>
        /// A missing "ST-DOut{Number}.Enabled" entry in BasisInfo counts as disabled. A disabled
        /// output only gets default thresholds from SetDefaultLimits, which reads SelectedSource,
        /// so a source must be selected by then. Blocks are read and checked only when the output
        /// is both enabled and available.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container)
        {
            var basisInfo = container.GetBlock<BasisInfo>(10, 1);
            if (basisInfo.PathExist($"ST-DOut{Number}.Enabled"))
            {
                FunctionEnabled = basisInfo.GetValue<bool>($"ST-DOut{Number}.Enabled");
            }
            else
            {
                FunctionEnabled = false;
            }

            if (!FunctionEnabled)
            {
                SetDefaultLimits();
            }

            if (FunctionEnabled && FunctionAvailable)
            {
                // Takes the Monitoring blocks carrying this output's tag; index 0 is the alert
                // block and index 1 the danger block, matching the allocation order in
                // WriteToContainer.
                var Mo = container.GetAllocBlocks<Monitoring>(6, x => x.Tag == tag);
                Monitoring mo_alert_alarm = Mo[MonitoringAlertAlarm];
                Monitoring mo_danger_alarm = Mo[MonitoringDangerAlarm];

                // The selected source is found by matching the alert block's Datasource against
                // the feeder's numeric sources; with no match the container is rejected, and with
                // several matches the first one is taken.
                if (!feeder.ScalarSources.Any(x => x is NumericScalarSource nss && nss.Source == mo_alert_alarm.Datasource))
                {
                    throw new WendyBaseInterface.WendyProfile.ProfileConstandException($"{nameof(Monitoring)}.AlertAlarm.{nameof(mo_alert_alarm.Datasource)}");
                }
                SelectedSource = (NumericScalarSource)feeder.ScalarSources.First(x => x is NumericScalarSource nss && nss.Source == mo_alert_alarm.Datasource);

                // Which limit field holds the threshold follows the selected source's mode,
                // mirroring SetMonitoring. Hysteresis, latching, multiplier and delay are taken
                // from the alert block only; the danger block's copies are verified by the
                // CheckMonitoring calls below.
                if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
                {
                    AlertAlarmThreshold = mo_alert_alarm.Threshold.Upperlimitvalue;
                    DangerAlarmThreshold = mo_danger_alarm.Threshold.Upperlimitvalue;
                    Hysteresis = mo_alert_alarm.Threshold.Upperhysteresisvalue;
                }
                else
                {
                    AlertAlarmThreshold = mo_alert_alarm.Threshold.Lowerlimitvalue;
                    DangerAlarmThreshold = mo_danger_alarm.Threshold.Lowerlimitvalue;
                    Hysteresis = mo_alert_alarm.Threshold.Lowerhysteresisvalue;
                }
                EnableLatching = mo_alert_alarm.Enablelatching;
                // This flag is kept in BasisInfo rather than in the Monitoring blocks, and
                // containers without the entry fall back to true.
                LimitSuppressionEnabled = basisInfo.GetValueOrFallback($"ST-DOut{Number}.LimitSuppressionEnabled", true);
                MultiplierValue = mo_alert_alarm.Multipliervalue;
                // Milliseconds back to seconds, for example 1500 becomes 1.5.
                DelayTime = mo_alert_alarm.Delaytimems / 1000f;
                // Rebuilds the status source WriteToContainer would have used: the zero address
                // with suppression off, the feeder's MeasurementNotOkSource with it on, or the OR
                // block's output when an additional measurement-ok source exists.
                BlockAddress LimitSuppression = new BlockAddress(0, 0, 0);
                if (LimitSuppressionEnabled)
                {
                    LimitSuppression = feeder.MeasurementNotOkSource;
                }
                // Logic blocks are read and checked only when the feeder has an additional
                // measurement-ok source and ProfileHelper.checkInactive() returns false; otherwise
                // LimitSuppression keeps the simple value set above.
                if (feeder.AdditionalMeasurementOkSource != null && (!WendyProfileModule.ProfileHelper.checkInactive()))
                {
                    // Index 0 is the OR block whose output feeds the monitoring status, and index
                    // 1 is the block over the additional ok source, matching the allocation order
                    // in WriteToContainer. The CheckOr calls repeat the SetOr calls made when
                    // writing.
                    var LogicLimit = container.GetAllocBlocks<LogicBlock>(13, x => x.Tag == tag);
                    LogicBlock lb_measurementNotOkOr = LogicLimit[0];
                    LogicBlock lb_measurementOk = LogicLimit[1];
                    LogicBlockHelper.CheckOr(lb_measurementOk, LogicBlockHelper.InversionEnum.None, feeder.AdditionalMeasurementOkSource);
                    if (LimitSuppressionEnabled)
                    {
                        LogicBlockHelper.CheckOr(lb_measurementNotOkOr, LogicBlockHelper.InversionEnum.None, feeder.MeasurementNotOkSource, lb_measurementOk.Address.GetValueAddr(2));
                    }
                    else
                    {
                        LogicBlockHelper.CheckOr(lb_measurementNotOkOr, LogicBlockHelper.InversionEnum.None, lb_measurementOk.Address.GetValueAddr(2));
                    }
                    LimitSuppression = lb_measurementNotOkOr.Address.GetValueAddr(1);
                }
                if (!WendyProfileModule.ProfileHelper.checkInactive())
                {
                    // The thresholds passed here were just read from these same fields, so those
                    // comparisons match; mismatches come from the pinned opposite side, the
                    // addresses, and the danger block's hysteresis, latching and multiplier, which
                    // are compared with the alert block's values. The checks are skipped when
                    // checkInactive() returns true.
                    CheckMonitoring(mo_alert_alarm, SelectedSource.Source, LimitSuppression, AlertAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct, true, MultiplierValue);
                    CheckMonitoring(mo_danger_alarm, SelectedSource.Source, LimitSuppression, DangerAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct, true, MultiplierValue);
                }
                // The same value addresses that WriteToContainer assigns, so AlertSource and
                // DangerSource hold the same values after a read as after a write.
                AlertSource = mo_alert_alarm.Address.GetValueAddr(1);
                DangerSource = mo_danger_alarm.Address.GetValueAddr(1);
            }
            // Runs on both the enabled and the disabled path, so values loaded from the container
            // do not count as user changes.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// An enabled and available output writes blocks, BasisInfo entries, event sources and
        /// metadata. Otherwise only WriteDisabledAlarm runs and no "ST-DOut{Number}.Enabled" entry
        /// is written here, which ReadFromContainer reads as disabled when that entry is absent.
        /// </summary>
        public override void WriteToContainer(AtgContainer container)
        {
            var basisInfo = container.GetBlock<BasisInfo>(10, 1);
            if (FunctionEnabled && FunctionAvailable)
            {
                // Event-capture block whose Datasource slots receive the alarm outputs below.
                var eventCapture = container.GetBlock<DataCaptureEvt>(97, 1);
                // Allocates two Monitoring blocks and stamps each with this output's tag so
                // ReadFromContainer's filter finds them; the alert block comes first and the
                // danger block second.
                var Mo = container.AllocBlocks<Monitoring>(6, 2, x => x.Tag = tag);
                Monitoring mo_alert_alarm = Mo[MonitoringAlertAlarm];
                Monitoring mo_danger_alarm = Mo[MonitoringDangerAlarm];

                basisInfo.SetValue($"ST-DOut{Number}.Enabled", FunctionEnabled);

                basisInfo.SetValue($"ST-DOut{Number}.LimitSuppressionEnabled", LimitSuppressionEnabled);

                // With suppression off the monitoring status source is the zero address; with it
                // on it is the feeder's MeasurementNotOkSource, unless the logic-block branch
                // below replaces it.
                BlockAddress SystemLimitSuppression = new BlockAddress(0, 0, 0);
                if (LimitSuppressionEnabled)
                {
                    SystemLimitSuppression = feeder.MeasurementNotOkSource;
                }

                // Default suppression indicator: the _MonitoringStatus entry of the danger block,
                // indexed by its Index minus 1, tested against _STATUS_MON_SUPPR_ACTIVE. It is
                // handed to WriteMetadataToContainer and replaced when logic blocks are used.
                MonitorStateConst constMonSrc = new MonitorStateConst();
                BlockDataSource supprActiveDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
                  ba_SystemState,
                  (symstatus) => symstatus._MonitoringStatus[mo_danger_alarm.Index - 1],
                  2,
                  constMonSrc._STATUS_MON_SUPPR_ACTIVE
                );
                // With an additional ok source, one logic block ORs just that source and a second
                // ORs the first block's output with, when suppression is on,
                // MeasurementNotOkSource. The second block's output then becomes the monitoring
                // status source, so the additional source affects monitoring even with suppression
                // off. The suppression indicator is switched to that OR block's _LogicStatus
                // entry.
                if (feeder.AdditionalMeasurementOkSource != null)
                {
                    {
                        var LogicLimit = container.AllocBlocks<LogicBlock>(13, 2, x => x.Tag = tag);
                        LogicBlock measurementNotOkOr = LogicLimit[0];
                        LogicBlock measurementOk = LogicLimit[1];
                        LogicBlockHelper.SetOr(measurementOk, LogicBlockHelper.InversionEnum.None, feeder.AdditionalMeasurementOkSource);
                        if (LimitSuppressionEnabled)
                        {
                            LogicBlockHelper.SetOr(measurementNotOkOr, LogicBlockHelper.InversionEnum.None, feeder.MeasurementNotOkSource, measurementOk.Address.GetValueAddr(2));
                        }
                        else
                        {
                            LogicBlockHelper.SetOr(measurementNotOkOr, LogicBlockHelper.InversionEnum.None, measurementOk.Address.GetValueAddr(2));
                        }
                        BlockAddress ba_sysStateSuppr = ba_SystemState;
                        supprActiveDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
                          ba_sysStateSuppr,
                          (symstatus) => symstatus._LogicStatus[measurementNotOkOr.Index - 1],
                          2,
                          1
                        );
                        SystemLimitSuppression = measurementNotOkOr.Address.GetValueAddr(1);
                    }
                }
                // Both blocks get the same source, status source, hysteresis, latching, reset
                // function, multiplier and delay and differ only in threshold; the
                // limit-suppression flag is always passed as true.
                SetMonitoring(mo_alert_alarm, SelectedSource.Source, SystemLimitSuppression, AlertAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct, true, MultiplierValue, DelayTime);
                SetMonitoring(mo_danger_alarm, SelectedSource.Source, SystemLimitSuppression, DangerAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct, true, MultiplierValue, DelayTime);
                AlertSource = mo_alert_alarm.Address.GetValueAddr(1);
                DangerSource = mo_danger_alarm.Address.GetValueAddr(1);
                // Output numbers 1 and 2 each map to a fixed pair of event IDs through
                // EventIdHelper, alert first and danger second; any other number registers no
                // events.
                switch (Number)
                {
                    case 1:
                        eventCapture.Datasource[EventIdHelper.GetIDEventIndex(257)] = mo_alert_alarm.Address.GetValueAddr(1);
                        eventCapture.Datasource[EventIdHelper.GetIDEventIndex(513)] = mo_danger_alarm.Address.GetValueAddr(1);
                        break;
                    case 2:
                        eventCapture.Datasource[EventIdHelper.GetIDEventIndex(258)] = mo_alert_alarm.Address.GetValueAddr(1);
                        eventCapture.Datasource[EventIdHelper.GetIDEventIndex(514)] = mo_danger_alarm.Address.GetValueAddr(1);
                        break;
                }
                // Runs after both blocks are allocated and set, because the metadata data sources
                // use their Index and Address.
                WriteMetadataToContainer(container, mo_alert_alarm, mo_danger_alarm, supprActiveDataSource);
            }
            else
            {
                WriteDisabledAlarm(container);
            }
        }

        /// <summary>
        /// Reads the container's status metadata document, adds widget and alarm entries, and
        /// stores it back with SetStatusMetaData at the end. The data sources built here point
        /// either at bits in the system status block per Monitoring block or at the threshold
        /// fields of the blocks themselves.
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container, Monitoring mo_alert_alarm, Monitoring mo_danger_alarm, BlockDataSource supprActiveDataSource)
        {
            BsonDocument metaData = container.GetStatusMetaData();

            MonitorStateConst constMonSrc = new MonitorStateConst();
            // State and latch sources read each block's _MonitoringStatus entry, found at the
            // block's Index minus 1, and differ only in the flag constant they test:
            // STATUS_MON_IS_NOK for state and STATUS_MON_LATCH_ACTIVE for latch.
            BlockDataSource alertstatusAlarmDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
              ba_SystemState,
              (symstatus) => symstatus._MonitoringStatus[mo_alert_alarm.Index - 1],
              2,
              constMonSrc.STATUS_MON_IS_NOK
            );
            BlockDataSource dangserstatusAlarmDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
              ba_SystemState,
              (symstatus) => symstatus._MonitoringStatus[mo_danger_alarm.Index - 1],
              2,
              constMonSrc.STATUS_MON_IS_NOK
            );
            BlockDataSource alertlatchAlarmDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
              ba_SystemState,
              (symstatus) => symstatus._MonitoringStatus[mo_alert_alarm.Index - 1],
              2,
              constMonSrc.STATUS_MON_LATCH_ACTIVE
            );
            BlockDataSource dangerlatchAlarmDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
              ba_SystemState,
              (symstatus) => symstatus._MonitoringStatus[mo_danger_alarm.Index - 1],
              2,
              constMonSrc.STATUS_MON_LATCH_ACTIVE
            );
            // Limit and hysteresis sources must read the same side SetMonitoring filled: the Upper
            // fields in Positive mode, the Lower fields otherwise. In the second case the
            // hysteresis metadata paths also switch to the Neg prefixes.
            BlockDataSource alertstatusLimitDataSource = null;
            BlockDataSource alertstatusHystDataSource = null;
            BlockDataSource dangerstatusLimitDataSource = null;
            BlockDataSource dangerstatusHystDataSource = null;
            string alertHystPath = ".AlertAlarm.Hysteresis";
            string dangerHystPath = ".DangerAlarm.Hysteresis";
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
            {
                alertstatusLimitDataSource = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_alert_alarm.Address, (blk) => blk._Threshold._UpperLimitValue);
                alertstatusHystDataSource = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_alert_alarm.Address, (blk) => blk._Threshold._UpperHysteresisValue);
                dangerstatusLimitDataSource = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_danger_alarm.Address, (blk) => blk._Threshold._UpperLimitValue);
                dangerstatusHystDataSource = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_danger_alarm.Address, (blk) => blk._Threshold._UpperHysteresisValue);
            }
            else
            {
                alertstatusLimitDataSource = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_alert_alarm.Address, (blk) => blk._Threshold._LowerLimitValue);
                alertstatusHystDataSource = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_alert_alarm.Address, (blk) => blk._Threshold._LowerHysteresisValue);
                dangerstatusLimitDataSource = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_danger_alarm.Address, (blk) => blk._Threshold._LowerLimitValue);
                dangerstatusHystDataSource = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_danger_alarm.Address, (blk) => blk._Threshold._LowerHysteresisValue);
                alertHystPath = ".NegAlertAlarm.Hysteresis";
                dangerHystPath = ".NegDangerAlarm.Hysteresis";
            }

            // Single gauge mode writes one LinGauge widget whose name combines the source name
            // with "DO" and the output number, and puts alert and danger state, latch, threshold
            // and hysteresis sources plus range, value, unit and measurement-ok entries under it.
            // Decimal places are written only when the source has them set.
            if (SelectedSource.CurrentLinGaugeWidgetMode == NumericScalarSource.LinGaugeWidgetMode.Single)
            {
                string linGaugeStateFormPath = $"{feeder.MetaDataGuiPath}.Widgets.{UIMetaDataPaths.GetWidgetName(SelectedSource.Name, "LinGauge", "DO" + number)}";
                UIMetaDataLinGaugeWidgetPaths.SetUiWidget(metaData, linGaugeStateFormPath, 1, GuiWidgetOrder.LIMIT, SelectedSource.DisplayNameStringId);
                metaData.SetElement($"{linGaugeStateFormPath}.AlertAlarm.State.DS", alertstatusAlarmDataSource);
                metaData.SetElement($"{linGaugeStateFormPath}.AlertAlarm.Latched.DS", alertlatchAlarmDataSource);
                metaData.SetElement($"{linGaugeStateFormPath}.AlertAlarm.Threshold.DS", alertstatusLimitDataSource);
                metaData.SetElement($"{linGaugeStateFormPath}{alertHystPath}.DS", alertstatusHystDataSource);
                metaData.SetElement($"{linGaugeStateFormPath}.DangerAlarm.State.DS", dangserstatusAlarmDataSource);
                metaData.SetElement($"{linGaugeStateFormPath}.DangerAlarm.Latched.DS", dangerlatchAlarmDataSource);
                metaData.SetElement($"{linGaugeStateFormPath}.DangerAlarm.Threshold.DS", dangerstatusLimitDataSource);
                metaData.SetElement($"{linGaugeStateFormPath}{dangerHystPath}.DS", dangerstatusHystDataSource);
                metaData.SetElement($"{linGaugeStateFormPath}.MeasRangeMax.C", SelectedSource.RangeMax);
                if (SelectedSource.IsDecimalPlacesSet)
                {
                    metaData.SetElement($"{linGaugeStateFormPath}.MeasRangeMax.DP", SelectedSource.DecimalPlaces);
                }

                metaData.SetElement($"{linGaugeStateFormPath}.MeasRangeMin.C", SelectedSource.RangeMin);
                if (SelectedSource.IsDecimalPlacesSet)
                {
                    metaData.SetElement($"{linGaugeStateFormPath}.MeasRangeMin.DP", SelectedSource.DecimalPlaces);
                }

                metaData.SetElement($"{linGaugeStateFormPath}.Value.DS", SelectedSource.ValueSource);
                if (SelectedSource.IsDecimalPlacesSet)
                {
                    metaData.SetElement($"{linGaugeStateFormPath}.Value.DP", SelectedSource.DecimalPlaces);
                }

                metaData.SetElement($"{linGaugeStateFormPath}.Unit.C", SelectedSource.UnitId);
                metaData.SetElement($"{linGaugeStateFormPath}.COK.DS", feeder.MeasurementNotOkBlockDataSource);
            }
            // Dual gauge mode writes a LinGaugeStatic widget with Pos or Neg prefixed alarm
            // entries chosen by alarm mode, and a start value of RangeMin for Positive or RangeMax
            // otherwise. A source in any other gauge mode gets no widget entries.
            if (SelectedSource.CurrentLinGaugeWidgetMode == NumericScalarSource.LinGaugeWidgetMode.Dual)
            {
                string linGaugeStaticStateFormPath = $"{feeder.MetaDataGuiPath}.Widgets.{UIMetaDataPaths.GetWidgetName(SelectedSource.Name, "LinGaugeStatic", "DO" + number)}";
                UIMetaDataLinGaugeStaticWidgetPaths.SetUiWidget(metaData, linGaugeStaticStateFormPath, 1, GuiWidgetOrder.LIMIT, SelectedSource.DisplayNameStringId);
                metaData.SetElement($"{linGaugeStaticStateFormPath}.MeasRangeMin.C", SelectedSource.RangeMin);
                metaData.SetElement($"{linGaugeStaticStateFormPath}.MeasRangeMax.C", SelectedSource.RangeMax);
                metaData.SetElement($"{linGaugeStaticStateFormPath}.Value.DS", SelectedSource.ValueSource);
                metaData.SetElement($"{linGaugeStaticStateFormPath}.Value.S", (float)SelectedSource.Scale);
                if (SelectedSource.IsDecimalPlacesSet)
                {
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.Value.DP", SelectedSource.DecimalPlaces);
                }

                metaData.SetElement($"{linGaugeStaticStateFormPath}.Unit.C", SelectedSource.UnitId);
                metaData.SetElement($"{linGaugeStaticStateFormPath}.COK.DS", feeder.MeasurementNotOkBlockDataSource);
                if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
                {
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.PosAlertAlarm.State.DS", alertstatusAlarmDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.PosAlertAlarm.Latched.DS", alertlatchAlarmDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.PosAlertAlarm.Threshold.DS", alertstatusLimitDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}{alertHystPath}.DS", alertstatusHystDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.PosDangerAlarm.State.DS", dangserstatusAlarmDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.PosDangerAlarm.Latched.DS", dangerlatchAlarmDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.PosDangerAlarm.Threshold.DS", dangerstatusLimitDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}{dangerHystPath}.DS", dangerstatusHystDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.StartValue.C", SelectedSource.RangeMin);
                }
                else
                {
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.NegAlertAlarm.State.DS", alertstatusAlarmDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.NegAlertAlarm.Latched.DS", alertlatchAlarmDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.NegAlertAlarm.Threshold.DS", alertstatusLimitDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}{alertHystPath}.DS", alertstatusHystDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.NegDangerAlarm.State.DS", dangserstatusAlarmDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.NegDangerAlarm.Latched.DS", dangerlatchAlarmDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.NegDangerAlarm.Threshold.DS", dangerstatusLimitDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}{dangerHystPath}.DS", dangerstatusHystDataSource);
                    metaData.SetElement($"{linGaugeStaticStateFormPath}.StartValue.C", SelectedSource.RangeMax);
                }
            }
            // With latching on, outputs 1 and 2 each publish a fixed card command ID and name for
            // resetting the latch; other numbers publish none.
            if (EnableLatching)
            {
                switch (number)
                {
                    case 1:
                        {
                            metaData.SetElement("GUI.CardCommmands.Ids." + number + ".C", (ushort)3);
                            metaData.SetElement("GUI.CardCommmands.Name." + number + ".C", "ResetLatch1");
                        }
                        break;
                    case 2:
                        {
                            metaData.SetElement("GUI.CardCommmands.Ids." + number + ".C", (ushort)4);
                            metaData.SetElement("GUI.CardCommmands.Name." + number + ".C", "ResetLatch2");
                        }
                        break;
                }
            }
            // Multiplier metadata is written only for an enabled output whose multiplier field is
            // shown and whose value is not exactly 1.0, the exact float comparison deciding that.
            if (FunctionEnabled && ShowMultiplierValue && !(MultiplierValue == 1))
            {
                LimitHelper.SetMetaDataLimitMultiplier(metaData, feeder.MetaDataGuiPath, ProfileFunctions.Ba_GwmFct, feeder.MeasureChannel, Number);
            }
            // Uses the suppression indicator chosen in WriteToContainer: the danger block's
            // monitoring flag, or the OR logic block's status when an additional ok source is
            // present.
            if (LimitSuppressionEnabled)
            {
                LimitHelper.SetMetaDataLimitSuppression(metaData, feeder.MetaDataGuiPath, supprActiveDataSource, feeder.MeasureChannel, Number);
            }

            // A combined channel gets the output number in its alarm path, for example
            // "Data.ChannelCombined.Alarm2."; any other data path X gives "X.Alarm." for every
            // output number.
            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            string metadataElementBasePath;
            if (feeder.MetaDataDataPath == "Data.ChannelCombined")
            {
                metadataElementBasePath = feeder.MetaDataDataPath + ".Alarm" + Number + ".";
            }
            else
            {
                metadataElementBasePath = feeder.MetaDataDataPath + ".Alarm" + ".";
            }
            // Outputs 1 and 2 attach the same event IDs used for the event-capture slots in
            // WriteToContainer; other numbers write no event entries.
            switch (Number)
            {
                case 1:
                    {
                        metaData.SetElement(metadataElementBasePath + "AlertState.EVT", EventIdHelper.GetIDEventID(257));
                        metaData.SetElement(metadataElementBasePath + "AlertState.IV", true);
                        metaData.SetElement(metadataElementBasePath + "DangerState.EVT", EventIdHelper.GetIDEventID(513));
                        metaData.SetElement(metadataElementBasePath + "DangerState.IV", true);
                        metaData.SetElement(metadataElementBasePath + "DangerState.IDA", true);
                    }
                    break;
                case 2:
                    {
                        metaData.SetElement(metadataElementBasePath + "AlertState.EVT", EventIdHelper.GetIDEventID(258));
                        metaData.SetElement(metadataElementBasePath + "AlertState.IV", true);
                        metaData.SetElement(metadataElementBasePath + "DangerState.EVT", EventIdHelper.GetIDEventID(514));
                        metaData.SetElement(metadataElementBasePath + "DangerState.IV", true);
                        metaData.SetElement(metadataElementBasePath + "DangerState.IDA", true);
                    }
                    break;
            }
            // The hysteresis entry uses the alert block's hysteresis source, which matches the
            // danger block's because both blocks are written with the same value. Units come from
            // Ii18nManager for the selected source's UnitId.
            metaData.SetElement(metadataElementBasePath + "Enabled.C", true);
            metaData.SetElement(metadataElementBasePath + "AlertLimit.DS", alertstatusLimitDataSource);
            metaData.SetElement(metadataElementBasePath + "AlertLimit.U", i18nManager.GetUnitId(SelectedSource.UnitId));
            metaData.SetElement(metadataElementBasePath + "AlertState.DS", alertstatusAlarmDataSource);
            metaData.SetElement(metadataElementBasePath + "AlertLatched.DS", alertlatchAlarmDataSource);
            metaData.SetElement(metadataElementBasePath + "DangerLimit.DS", dangerstatusLimitDataSource);
            metaData.SetElement(metadataElementBasePath + "DangerLimit.U", i18nManager.GetUnitId(SelectedSource.UnitId));
            metaData.SetElement(metadataElementBasePath + "DangerState.DS", dangserstatusAlarmDataSource);
            metaData.SetElement(metadataElementBasePath + "DangerLatched.DS", dangerlatchAlarmDataSource);
            metaData.SetElement(metadataElementBasePath + "Hysteresis.DS", alertstatusHystDataSource);
            metaData.SetElement(metadataElementBasePath + "Hysteresis.U", i18nManager.GetUnitId(SelectedSource.UnitId));
            metaData.SetElement(metadataElementBasePath + "AlarmEnabled.C", true);
            container.SetStatusMetaData(metaData);
        }

        /// <summary>
        /// Writes the same alarm paths as WriteMetadataToContainer but as constants (.C): disabled,
        /// zero limits and hysteresis, false states and latches. The unit lookups read
        /// SelectedSource, so a source must be selected.
        /// </summary>
        private void WriteDisabledAlarm(AtgContainer container)
        {
            BsonDocument metaData = container.GetStatusMetaData();
            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            string metadataElementBasePath;
            if (feeder.MetaDataDataPath == "Data.ChannelCombined")
            {
                metadataElementBasePath = feeder.MetaDataDataPath + ".Alarm" + Number + ".";
            }
            else
            {
                metadataElementBasePath = feeder.MetaDataDataPath + ".Alarm" + ".";
            }
            metaData.SetElement(metadataElementBasePath + "Enabled.C", false);
            metaData.SetElement(metadataElementBasePath + "AlertLimit.C", (float)0);
            metaData.SetElement(metadataElementBasePath + "AlertLimit.U", i18nManager.GetUnitId(SelectedSource.UnitId));
            metaData.SetElement(metadataElementBasePath + "AlertState.C", false);
            metaData.SetElement(metadataElementBasePath + "AlertLatched.C", false);
            metaData.SetElement(metadataElementBasePath + "DangerLimit.C", (float)0);
            metaData.SetElement(metadataElementBasePath + "DangerLimit.U", i18nManager.GetUnitId(SelectedSource.UnitId));
            metaData.SetElement(metadataElementBasePath + "DangerState.C", false);
            metaData.SetElement(metadataElementBasePath + "DangerLatched.C", false);
            metaData.SetElement(metadataElementBasePath + "Hysteresis.C", (float)0);
            metaData.SetElement(metadataElementBasePath + "Hysteresis.U", i18nManager.GetUnitId(SelectedSource.UnitId));
            metaData.SetElement(metadataElementBasePath + "AlarmEnabled.C", false);
            container.SetStatusMetaData(metaData);
        }

        #endregion

        #region public properties

        #region guiSelectableSource

        /// <summary>
        /// Returns a string rather than a bool and is referenced by name through the
        /// Active("!limitMonitoringActive") attributes on the editable fields, which follow
        /// FunctionEnabled this way.
        /// </summary>
        public string limitMonitoringActive()
        {
            if (!FunctionEnabled)
            {
                return "false";
            }
            return "true";
        }
        /// <summary>
        /// Re-filtered from the feeder on every access, keeping only NumericScalarSource entries;
        /// SourceSelectionAvailable is true only with two or more of them.
        /// </summary>
        public IEnumerable<NumericScalarSource> AvailableSources => feeder.ScalarSources.Where(x => x is NumericScalarSource).Select(x => (NumericScalarSource)x);
        public bool SourceSelectionAvailable => AvailableSources.Count() > 1;
        [DisplayName(nameof(global::CommonProfileModule.Resources.lblEvaluation))]
        [Description(nameof(global::CommonProfileModule.Resources.ttEvaluation))]
        [Group("Output")]
        [Order(10)]
        [Selection(nameof(AvailableSources), nameof(NumericScalarSource.DisplayName))]
        [Visible("!SourceSelectionAvailable")]
        public NumericScalarSource SelectedSource
        {
            get => _selectedSource;
            // Moves the PropertyChanged subscription from the old source to the new one so range
            // notifications follow the current selection. Null is allowed, and assigning the same
            // source unsubscribes and resubscribes without adding a second handler.
            set
            {
                if (_selectedSource != null)
                {
                    _selectedSource.PropertyChanged -= _selectedSource_PropertyChanged;
                }

                _selectedSource = value;

                if (_selectedSource != null)
                {
                    _selectedSource.PropertyChanged += _selectedSource_PropertyChanged;
                }

                // Calls the handler directly so RangeMax and RangeMin are re-announced at once for
                // the new source.
                _selectedSource_PropertyChanged(null, null);

                RaisePropertyChanged(nameof(SelectedSource));
            }
        }

        /// <summary>
        /// Any property change on the selected source re-announces RangeMax and RangeMin, which the
        /// threshold RangeValidator attributes depend on.
        /// </summary>
        private void _selectedSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(RangeMax));
            RaisePropertyChanged(nameof(RangeMin));
        }


        #endregion
        #region Thresholds / Delay

        /// <summary>
        /// Empty string when no source is selected.
        /// </summary>
        public string Unit => _selectedSource == null ? "" : _selectedSource.UnitId;
        public double RangeMax
        {
            get
            {
                // 0 when no source is selected, as in RangeMin below.
                return _selectedSource?.RangeMax ?? (double)0;
            }
        }
        public double RangeMin
        {
            get
            {
                return _selectedSource?.RangeMin ?? (double)0;
            }
        }
        /// <summary>
        /// Returns the smaller of 20% of the range span and the distance from the alert threshold
        /// to the range end opposite the alarm direction. For a range of 0 to 100 in Positive mode,
        /// alert 10 gives min(10, 20) = 10 and alert 60 gives 20; in Negative mode alert 95 gives
        /// |100 - 95| = 5. With no source selected both range ends are 0, so the result is 0.
        /// </summary>
        public double HysteresisMax
        {
            get
            {
                double max20 = Math.Abs(RangeMax - RangeMin) * 0.2; // 20% of range
                double threshold = (double)0;
                if (SelectedSource != null)
                {
                    if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
                    {
                        threshold = Math.Abs(RangeMin - AlertAlarmThreshold);
                    }
                    if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative)
                    {
                        threshold = Math.Abs(RangeMax - AlertAlarmThreshold);
                    }
                }
                return threshold < max20 ? threshold : max20;
            }
        }
        /// <summary>
        /// Lower bound for Hysteresis through its RangeValidator.
        /// </summary>
        public double HysteresisMin => 0;

        #endregion


        /// <summary>
        /// Overridden only to attach the editor attributes; storage stays in the base class.
        /// </summary>
        [DisplayName(nameof(global::CommonProfileModule.Resources.lblEnabled))]
        [Description(nameof(global::CommonProfileModule.Resources.ttEnabled))]
        [Group("Output")]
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
        /// Like the other editable fields, the setter raises PropertyChanged even when the value is
        /// unchanged; HasChanges comes from the change detector comparing against its baseline
        /// instead.
        /// </summary>
        [DisplayName(nameof(global::CommonProfileModule.Resources.lblDangerAlarm))]
        [Description(nameof(global::CommonProfileModule.Resources.ttDangerAlarm))]
        [Group("Output")]
        [Order(20)]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit", "false")]
        [Active("!limitMonitoringActive")]
        public float DangerAlarmThreshold
        {
            get
            {
                return _dangerAlarmThreshold;
            }
            set
            {
                _dangerAlarmThreshold = value;
                RaisePropertyChanged(nameof(DangerAlarmThreshold));
            }
        }

        [DisplayName(nameof(global::CommonProfileModule.Resources.lblAlertAlarm))]
        [Description(nameof(global::CommonProfileModule.Resources.ttAlertAlarm))]
        [Group("Output")]
        [Order(30)]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit", "false")]
        [Active("!limitMonitoringActive")]
        public float AlertAlarmThreshold
        {
            get
            {
                return _alertAlarmThreshold;
            }
            set
            {
                _alertAlarmThreshold = value;
                RaisePropertyChanged(nameof(AlertAlarmThreshold));
            }
        }

        /// <summary>
        /// One hysteresis value is written into both Monitoring blocks, on the side chosen by the
        /// alarm mode, and is bounded by HysteresisMin and HysteresisMax.
        /// </summary>
        [DisplayName(nameof(global::CommonProfileModule.Resources.lblAlarmHysteresis))]
        [Description(nameof(global::CommonProfileModule.Resources.ttHysteresis))]
        [Group("Output")]
        [Order(100)]
        [RangeValidator(Min = "!HysteresisMin", Max = "!HysteresisMax")]
        [Unit("!Unit", "false")]
        [Active("!limitMonitoringActive")]
        public float Hysteresis
        {
            get
            {
                return _hysteresis;
            }
            set
            {
                _hysteresis = value;
                RaisePropertyChanged(nameof(Hysteresis));
            }
        }

        /// <summary>
        /// Seconds from 0 to 20 with one decimal place; SetMonitoring stores it as whole
        /// milliseconds.
        /// </summary>
        [DisplayName(nameof(global::CommonProfileModule.Resources.lblDelay))]
        [Description(nameof(global::CommonProfileModule.Resources.ttDigitalOutDelay))]
        [Group("Output")]
        [Order(105)]
        [RangeValidator(Min = "0", Max = "20")]
        [Unit("unit_second", "false")]
        [Active("!limitMonitoringActive")]
        [DecimalPlaces("1")]
        public float DelayTime
        {
            get
            {
                return _delayTime;
            }
            set
            {
                _delayTime = value;
                RaisePropertyChanged(nameof(DelayTime));
            }
        }

        [DisplayName(nameof(global::CommonProfileModule.Resources.lblLatching))]
        [Description(nameof(global::CommonProfileModule.Resources.ttLatching))]
        [Group("Output")]
        [Order(120)]
        [Active("!limitMonitoringActive")]
        public bool EnableLatching
        {
            get
            {
                return _enableLatching;
            }
            set
            {
                _enableLatching = value;
                RaisePropertyChanged(nameof(EnableLatching));
            }
        }
        /// <summary>
        /// Does not change the Monitoring block's limit-suppression flag; it picks the monitoring
        /// status source, is stored in BasisInfo, and controls the suppression metadata.
        /// </summary>
        [DisplayName(nameof(global::CommonProfileModule.Resources.lblLimitSuppression))]
        [Description(nameof(global::CommonProfileModule.Resources.ttLimitSuppression))]
        [Group("Output")]
        [Order(130)]
        [Active("!limitMonitoringActive")]
        public bool LimitSuppressionEnabled
        {
            get
            {
                return _limitSuppressionEnabled;
            }
            set
            {
                _limitSuppressionEnabled = value;
                RaisePropertyChanged(nameof(LimitSuppressionEnabled));
            }
        }

        /// <summary>
        /// Allowed from 1.0 to 5.0; written to both Monitoring blocks, and only a value other than
        /// 1.0 produces multiplier metadata.
        /// </summary>
        [DisplayName(nameof(global::CommonProfileModule.Resources.lblLimitLevelMultiplier))]
        [Description(nameof(global::CommonProfileModule.Resources.ttLimitlevelmultiplier))]
        [Group("Output")]
        [Order(160)]
        [RangeValidator(Min = "1.0", Max = "5.0")]
        [Active("!limitMonitoringActive")]
        [Visible("!ShowMultiplierValue")]
        public float MultiplierValue
        {
            get
            {
                return _multiplierValue;
            }
            set
            {
                _multiplierValue = value;
                RaisePropertyChanged(nameof(MultiplierValue));
            }
        }
        /// <summary>
        /// Raises no change notification; it controls both the field's visibility and whether
        /// multiplier metadata is written.
        /// </summary>
        public bool ShowMultiplierValue
        {
            get => _showMultiplierValue;
            set => _showMultiplierValue = value;
        }
        #endregion

        #region check

        /// <summary>
        /// A null result means the check passes, which is also the result for a disabled output or
        /// one with no source selected. Positive mode requires danger &gt;= alert and Negative mode
        /// requires alert &gt;= danger, equal values passing; for example, Positive with alert 80
        /// and danger 70 fails and reports both properties.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckLimits()
        {
            if (!FunctionEnabled)
            {
                return null;
            }
            if (SelectedSource == null)
            {
                return null;
            }
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive && DangerAlarmThreshold < AlertAlarmThreshold)
            {
                return new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString(nameof(Resources.lblDangerAlarmMustBeGreaterThanAlertAlarm), nameof(CommonProfileModule))),
                    PropertyInfos =
                    {
                        PropertyHelper.GetProperty(()=>DangerAlarmThreshold),
                        PropertyHelper.GetProperty(()=>AlertAlarmThreshold)
                    }
                };
            }
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative && AlertAlarmThreshold < DangerAlarmThreshold)
            {
                return new CheckResult
                {
                    Message = string.Format(PropertyHelper.GetLocalizedString(nameof(Resources.lblAlertAlarmMustBeGreaterThanDangerAlarm), nameof(CommonProfileModule))),
                    PropertyInfos =
                    {
                        PropertyHelper.GetProperty(()=>AlertAlarmThreshold),
                        PropertyHelper.GetProperty(()=>DangerAlarmThreshold)
                    }
                };
            }
            return null;
        }

        public override string Group => "^Output$";

        /// <summary>
        /// A disabled output always reports Ok regardless of the base result.
        /// </summary>
        public override CheckLevel CheckLevel
        {
            get
            {
                if (!FunctionEnabled)
                {
                    return CheckLevel.Ok;
                }
                return base.CheckLevel;
            }

            protected set
            {
                base.CheckLevel = value;
            }
        }

        #endregion

        /// <summary>
        /// Places the thresholds at fractions of the range span measured from RangeMin: Positive
        /// uses 60% for alert and 80% for danger, Negative uses 40% and 20%. For a range of 0 to 50
        /// this gives 30 and 40, or 20 and 10, which already satisfy CheckLimits. Other modes leave
        /// the thresholds as they were, hysteresis is not touched, and SelectedSource must not be
        /// null.
        /// </summary>
        public override void SetDefaultLimits()
        {
            double range = Math.Abs(SelectedSource.RangeMax - SelectedSource.RangeMin);
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
            {
                AlertAlarmThreshold = (float)((range * 0.6) + SelectedSource.RangeMin);
                DangerAlarmThreshold = (float)((range * 0.8) + SelectedSource.RangeMin);
            }
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative)
            {
                AlertAlarmThreshold = (float)((range * 0.4) + SelectedSource.RangeMin);
                DangerAlarmThreshold = (float)((range * 0.2) + SelectedSource.RangeMin);
            }
        }
    }
}
