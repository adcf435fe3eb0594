/*
 * Edits one limit-monitoring digital output and maps it onto an AtgContainer: four thresholds
 * (upper and lower, alert and danger) plus shared hysteresis, delay, latching, suppression and
 * multiplier settings. WriteToContainer allocates five tagged Monitoring blocks and two OR
 * LogicBlocks, fills them through SetPosMonitoring and SetNegMonitoring, and links the OR outputs
 * to capture events. WriteMetadataToContainer then publishes BSON data sources, while a disabled
 * output only gets constant metadata from WriteDisabledAlarm. ReadFromContainer reverses this,
 * taking shared settings from the upper-alert block and validating the four limit blocks and both
 * ORs. The change detector baseline is reset after construction and after each read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;


namespace CommonProfileModule.Profile.DigitalOutputSubparts
{
    /// <summary>
    /// The I18N scope is the same "CommonProfileModule" string used by every localized lookup in
    /// this class.
    /// </summary>
    [I18N("CommonProfileModule")]
    public class DistStatDigitalOutputSubpartViewModel : AbstractDigitalOutputSubpartViewModel<IScalarMeasurement>
    {
        /// <summary>
        /// Tag stamped on this output's Monitoring and LogicBlock allocations and used to find them
        /// again when reading: 8 for Number 1, 9 for Number 2, and left at 0 for any other Number.
        /// </summary>
        private readonly ushort tag;

        /// <summary>
        /// Positions in the two-element LogicBlock array of this tag; writing and reading index it
        /// the same way, so the alert OR and danger OR keep their roles across a save and load.
        /// </summary>
        private const int AlertOr = 0;

        private const int DangerOr = 1;

        /// <summary>
        /// Positions in the Monitoring array of this tag. Upper danger sits at 0, ahead of upper
        /// alert, and reading uses the same positions, so reordering these changes which stored
        /// block each threshold is taken from. ChannelStatusId is only used on write, where five
        /// blocks are allocated.
        /// </summary>
        private const int PosDangerAlarmBlockId = 0;
        private const int PosAlertAlarmBlockId = 1;
        private const int NegAlertAlarmBlockId = 2;
        private const int NegDangerAlarmBlockId = 3;
        private const int ChannelStatusId = 4;

        /// <summary>
        /// Reset-latch function address given to every Monitoring block and required to match on
        /// read; chosen per Number in the constructor.
        /// </summary>
        private readonly BlockAddress ba_ResetLatchFct;

        /// <summary>
        /// Address of the SystemStatus block whose _MonitoringStatus and _LogicStatus arrays feed
        /// the state, latched, suppression and sum data sources in the metadata.
        /// </summary>
        private readonly BlockAddress ba_SystemState = new BlockAddress((byte)25, (byte)1, (short)0);


        /// <summary>
        /// Tracks the editable properties registered in InitChangeDetector and pushes its result
        /// into HasChanges through the SetHasChanges callback.
        /// </summary>
        private ChangeDetector<DistStatDigitalOutputSubpartViewModel> _changeDetector;
        private NumericScalarSource _selectedSource;
        private float _posDangerAlarmThreshold;
        private float _posAlertAlarmThreshold;
        private float _negAlertAlarmThreshold;
        private float _negDangerAlarmThreshold;
        private float _hysteresis;
        private float _delayTime;
        private bool _enableLatching;
        private float _multiplierValue;
        /// <summary>
        /// Suppression starts enabled for a new output; ReadFromContainer overwrites it with the
        /// stored flag when the output is enabled.
        /// </summary>
        private bool _limitSuppressionEnabled = true;


        /// <summary>
        /// Subscribes to the feeder's PropertyChanged, when it has one, so that a changed source
        /// list refreshes AvailableSources and replaces a selection that has dropped out of the
        /// list.
        /// </summary>
        protected override void RegisterFunctionAvailableChanged(IScalarMeasurement feeder)
        {
            INotifyPropertyChanged notifyPropertyChanged = feeder as INotifyPropertyChanged;

            if (notifyPropertyChanged != null)
                notifyPropertyChanged.PropertyChanged += (s, e) =>
                {
                    // Only a change of the feeder's source list is handled; every other property
                    // name is ignored.
                    if (e.PropertyName == nameof(IScalarMeasurement.ScalarSources))
                    {
                        // AvailableSources is a lazy query recomputed on each access, so raising
                        // the notification is enough for bindings to re-read the new list.
                        RaisePropertyChanged(nameof(AvailableSources));

                        // A selection that is still in the list is kept as it is. Otherwise the
                        // first numeric source is chosen, or null when the list is empty.
                        if (!AvailableSources.Contains(SelectedSource))
                        {
                            SelectedSource = AvailableSources.FirstOrDefault();

                            //Set selection to last element if feeder is IFTT and number of measurements is two.
                            if (Number == 2 && AvailableSources.Count() == 2)
                            {
                                // With exactly two sources, output 2 ends on the second one and
                                // returns, skipping the reassignment to the first source below.
                                SelectedSource = AvailableSources.Last();
                                return;
                            }

                            SelectedSource = AvailableSources.FirstOrDefault();
                        }
                    }
                };
        }

        protected override bool IsFunctionAvailable(IScalarMeasurement feeder)
        {
            //StatDist is always available
            return true;
        }

        /// <summary>
        /// Chooses tag and reset-latch address from Number, picks an initial source, sets the
        /// multiplier default and then snapshots everything as the unchanged state.
        /// </summary>
        public DistStatDigitalOutputSubpartViewModel(IMeasurement feeder, int number)
            : base(feeder, number)
        {
            DisplayName = PropertyHelper.GetLocalizedString("lblLimitValueMonitoring", "CommonProfileModule");

            // Only Number 1 and 2 are handled; any other Number leaves tag at 0 and
            // ba_ResetLatchFct at its default value.
            switch (Number)
            {
                case 1:
                    tag = 8;
                    ba_ResetLatchFct = ProfileFunctions.Ba_ResetLatchCh1Fct;
                    break;

                case 2:
                    tag = 9;
                    ba_ResetLatchFct = ProfileFunctions.Ba_ResetLatchCh2Fct;
                    break;
            }

            // Defaults to the first numeric source, or null if the feeder has none;
            // SetDefaultLimits and both metadata writers dereference SelectedSource, so they need
            // a source to be set.
            SelectedSource = AvailableSources.FirstOrDefault();
            // The multiplier starts at 1, the lower end of its 1.0 to 5.0 range.
            MultiplierValue = 1;
            // Runs last so that the defaults set above become the baseline and a freshly built
            // view model reports no changes.
            InitChangeDetector();
        }

        /// <summary>
        /// Registers each setting that WriteToContainer stores; SetOriginals takes the current
        /// values as the unchanged baseline. A new stored property needs its own Add line to affect
        /// HasChanges.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<DistStatDigitalOutputSubpartViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;
            _changeDetector.Add(x => x.FunctionEnabled);
            _changeDetector.Add(x => x.SelectedSource);
            _changeDetector.Add(x => x.PosDangerAlarmThreshold);
            _changeDetector.Add(x => x.PosAlertAlarmThreshold);
            _changeDetector.Add(x => x.NegAlertAlarmThreshold);
            _changeDetector.Add(x => x.NegDangerAlarmThreshold);
            _changeDetector.Add(x => x.Hysteresis);
            _changeDetector.Add(x => x.MultiplierValue);
            _changeDetector.Add(x => x.EnableLatching);
            _changeDetector.Add(x => x.LimitSuppressionEnabled);
            _changeDetector.Add(x => x.DelayTime);
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Configures a block to watch only the upper limit: the lower limit is pushed to
        /// float.MinValue, the most negative finite float, with zero lower hysteresis, so only
        /// crossing threshold with the given upper hysteresis counts. CheckMonitoring recognizes
        /// this shape by the same sentinel values. All remaining fields are copied straight from
        /// the arguments.
        /// </summary>
        private static void SetPosMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct, bool enableLimitSuppr, float multiplierValue, float delayTime)
        {
            blk.Threshold.Lowerhysteresisvalue = 0;
            blk.Threshold.Lowerlimitvalue = float.MinValue;
            blk.Threshold.Processvaluemax = int.MaxValue;
            blk.Threshold.Upperlimitvalue = threshold;
            blk.Threshold.Upperhysteresisvalue = hysteresis;
            blk.Datasource = dataSource;
            blk.Statussource = statusSource;
            blk.Enablelatching = enableLatching;
            blk.Resetlatchfct = resetLatchFct;
            blk.Enablelimitsuppr = enableLimitSuppr;
            blk.Multipliervalue = multiplierValue;  /*As this value is param just needs to be set once*/
            // Seconds become whole milliseconds through Convert.ToInt32, which rounds to nearest
            // with ties to even: 2.5 s gives 2500, 0.0004 s gives 0.
            blk.Delaytimems = Convert.ToInt32(delayTime * 1000); /*Set delay time between 0..20s. As this value is param just needs to be set once*/
        }

        /// <summary>
        /// Mirror of SetPosMonitoring for the lower side: the upper limit is pushed to
        /// float.MaxValue with zero upper hysteresis, and threshold and hysteresis go into the
        /// lower fields. Processvaluemax is int.MaxValue on both sides, the value CheckMonitoring
        /// insists on.
        /// </summary>
        private static void SetNegMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct, bool enableLimitSuppr, float multiplierValue, float delayTime)
        {
            blk.Threshold.Lowerhysteresisvalue = hysteresis;
            blk.Threshold.Lowerlimitvalue = threshold;
            blk.Threshold.Processvaluemax = int.MaxValue;
            blk.Threshold.Upperlimitvalue = float.MaxValue;
            blk.Threshold.Upperhysteresisvalue = 0;
            blk.Datasource = dataSource;
            blk.Statussource = statusSource;
            blk.Enablelatching = enableLatching;
            blk.Resetlatchfct = resetLatchFct;
            blk.Enablelimitsuppr = enableLimitSuppr; /*set parameter when limit suppression is present*/
            blk.Multipliervalue = multiplierValue;  /*As this value is param just needs to be set once*/
            blk.Delaytimems = Convert.ToInt32(delayTime * 1000); /*Set delay time between 0..20s. As this value is param just needs to be set once*/
        }

        /// <summary>
        /// Compares a stored block with the values derived from it, throwing
        /// ProfileConstandException named after the first field that does not match. The threshold
        /// and hysteresis tests accept either side, so one method serves upper and lower blocks.
        /// Enablelimitsuppr, Multipliervalue and Delaytimems are not compared.
        /// </summary>
        private void CheckMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct)
        {
            // When ProfileHelper.checkInactive() returns true, none of the checks below run and
            // any block is accepted.
            if (ProfileHelper.checkInactive())
                return;

            // Blocks built by either setter have one hysteresis side at zero; a block with both
            // sides nonzero does not have that shape and is rejected.
            if (blk.Threshold.Lowerhysteresisvalue != 0 && blk.Threshold.Upperhysteresisvalue != 0)
                throw new ProfileConstandException("Monitoring.Lowerhysteresisvalue");

            // Rejected only when neither limit holds its sentinel, float.MinValue below or
            // float.MaxValue above.
            if (blk.Threshold.Lowerlimitvalue != float.MinValue && blk.Threshold.Upperlimitvalue != float.MaxValue)
                throw new ProfileConstandException("Monitoring.Lowerlimitvalue");

            if (blk.Threshold.Processvaluemax != int.MaxValue)
                throw new ProfileConstandException("Monitoring.Processvaluemax");

            // Passes when either limit equals threshold; an upper block with Upperlimitvalue 80
            // passes for threshold 80 whatever its lower limit is.
            if (blk.Threshold.Upperlimitvalue != threshold && blk.Threshold.Lowerlimitvalue != threshold)
                throw new ProfileConstandException("Monitoring.Upperlimitvalue");

            if (blk.Threshold.Upperhysteresisvalue != hysteresis && blk.Threshold.Lowerhysteresisvalue != hysteresis)
                throw new ProfileConstandException("Monitoring.Upperhysteresisvalue");

            // Data and status source addresses must match exactly, so a block fed by another
            // measurement or status source is rejected.
            if (blk.Datasource != dataSource)
                throw new ProfileConstandException("Monitoring.Datasource");

            if (blk.Statussource != statusSource)
                throw new ProfileConstandException("Monitoring.Statussource");

            if (blk.Resetlatchfct != resetLatchFct)
                throw new ProfileConstandException("Monitoring.Resetlatchfct");

            if (blk.Enablelatching != enableLatching)
                throw new ProfileConstandException("Monitoring.Enablelatching");
        }

        /// <summary>
        /// Restores the settings from a container written by WriteToContainer and validates the
        /// stored blocks; an inconsistency surfaces as ProfileConstandException.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container)
        {
            // BasisInfo block (10,1) holds the per-output enabled flag under ST-DOut followed by
            // Number and .Enabled; a missing key counts as disabled.
            var basisInfo = container.GetBlock<BasisInfo>((byte)10, (byte)1);

            if (basisInfo.PathExist($"ST-DOut{Number}.Enabled"))
            {
                FunctionEnabled = basisInfo.GetValue<bool>($"ST-DOut{Number}.Enabled");
            }
            else
            {
                FunctionEnabled = false;
            }

            // A disabled output gets limits derived from the selected source's range instead of
            // stored values, which needs SelectedSource to be set.
            if (!FunctionEnabled)
            {
                SetDefaultLimits();
            }

            if (FunctionEnabled && FunctionAvailable)
            {
                // Blocks are looked up by type and tag, so this relies on the tagged blocks coming
                // back in the order WriteToContainer allocated them, matching the AlertOr and
                // DangerOr positions.
                var logicBlocks = container.GetAllocBlocks<LogicBlock>((byte)13, x => x.Tag == tag);
                LogicBlock alertOr = logicBlocks[AlertOr];
                LogicBlock dangerOr = logicBlocks[DangerOr];

                // Monitors are filtered by the same tag; positions 0 to 3 are upper danger, upper
                // alert, lower alert and lower danger as the constants define.
                var monitors = container.GetAllocBlocks<Monitoring>((byte)6, x => x.Tag == tag);
                var monitorPosAlertAlarm = monitors[PosAlertAlarmBlockId];
                Monitoring monitorPosDangerAlarm = monitors[PosDangerAlarmBlockId];
                Monitoring monitorNegAlertAlarm = monitors[NegAlertAlarmBlockId];
                Monitoring monitorNegDangerAlarm = monitors[NegDangerAlarmBlockId];

                // The selected source is recovered from the upper-alert block's data source; if no
                // numeric source of the feeder has that address, the profile is rejected before
                // any threshold property is overwritten.
                if (!feeder.ScalarSources.Any(x => (x is NumericScalarSource) && ((NumericScalarSource)x).Source == monitorPosAlertAlarm.Datasource))
                    throw new ProfileConstandException("Monitoring.PosAlertAlarm.Datasource");


                SelectedSource = (NumericScalarSource)feeder.ScalarSources.First(x => ((x is NumericScalarSource) && ((NumericScalarSource)x).Source == monitorPosAlertAlarm.Datasource));

                // Upper blocks keep their threshold in Upperlimitvalue and lower blocks in
                // Lowerlimitvalue, matching SetPosMonitoring and SetNegMonitoring. The shared
                // settings come from the upper-alert block alone; for example Delaytimems 2500
                // gives DelayTime 2.5.
                PosAlertAlarmThreshold = monitorPosAlertAlarm.Threshold.Upperlimitvalue;
                PosDangerAlarmThreshold = monitorPosDangerAlarm.Threshold.Upperlimitvalue;
                NegAlertAlarmThreshold = monitorNegAlertAlarm.Threshold.Lowerlimitvalue;
                NegDangerAlarmThreshold = monitorNegDangerAlarm.Threshold.Lowerlimitvalue;
                Hysteresis = monitorPosAlertAlarm.Threshold.Upperhysteresisvalue;
                DelayTime = monitorPosAlertAlarm.Delaytimems / 1000f;
                EnableLatching = monitorPosAlertAlarm.Enablelatching;
                LimitSuppressionEnabled = monitorPosAlertAlarm.Enablelimitsuppr;
                MultiplierValue = monitorPosAlertAlarm.Multipliervalue;

                // Each block is compared with the values just read, so all four must agree on
                // sources, hysteresis, latching and reset address; a lower block whose
                // Lowerhysteresisvalue differs from the upper-alert hysteresis is rejected. The
                // fifth, channel-status block is not checked.
                CheckMonitoring(monitorPosAlertAlarm, SelectedSource.Source, feeder.MeasurementNotOkSource, PosAlertAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct);
                CheckMonitoring(monitorPosDangerAlarm, SelectedSource.Source, feeder.MeasurementNotOkSource, PosDangerAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct);
                CheckMonitoring(monitorNegAlertAlarm, SelectedSource.Source, feeder.MeasurementNotOkSource, NegAlertAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct);
                CheckMonitoring(monitorNegDangerAlarm, SelectedSource.Source, feeder.MeasurementNotOkSource, NegDangerAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct);

                // Each OR block must combine the upper and lower monitor of the same level, at
                // value address 1 of each monitor and without inversion.
                LogicBlockHelper.CheckOr(alertOr, LogicBlockHelper.InversionEnum.None, monitorPosAlertAlarm.Address.GetValueAddr(1), monitorNegAlertAlarm.Address.GetValueAddr(1));
                LogicBlockHelper.CheckOr(dangerOr, LogicBlockHelper.InversionEnum.None, monitorPosDangerAlarm.Address.GetValueAddr(1), monitorNegDangerAlarm.Address.GetValueAddr(1));

                // The alert and danger outputs exposed by this output are the OR blocks' value
                // address 1, the same as WriteToContainer sets.
                AlertSource = alertOr.Address.GetValueAddr(1);
                DangerSource = dangerOr.Address.GetValueAddr(1);
            }
            // Runs for enabled and disabled outputs alike, so whatever was loaded or defaulted
            // becomes the unchanged baseline.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Writes the output either as monitoring and logic blocks plus metadata, or, when it is
        /// disabled or unavailable, only as disabled-alarm metadata. The enabled branch needs
        /// SelectedSource to be non-null.
        /// </summary>
        public override void WriteToContainer(AtgContainer container)
        {
            var basisInfo = container.GetBlock<BasisInfo>((byte)10, (byte)1);

            if (FunctionEnabled && FunctionAvailable)
            {
                // Data-capture event block (97,1); its Datasource entries are pointed at the OR
                // outputs further down.
                DataCaptureEvt dataCaptureEvtBlk = container.GetBlock<DataCaptureEvt>((byte)97, (byte)1);

                // Five Monitoring blocks of type 6 are allocated and tagged; ReadFromContainer
                // later finds the first four through the same tag and positions.
                Monitoring[] monitors = container.AllocBlocks<Monitoring>((byte)6, 5, blk => blk.Tag = tag);
                Monitoring monitorPosAlertAlarm = monitors[PosAlertAlarmBlockId];
                Monitoring monitorPosDangerAlarm = monitors[PosDangerAlarmBlockId];
                Monitoring monitorNegAlertAlarm = monitors[NegAlertAlarmBlockId];
                Monitoring monitorNegDangerAlarm = monitors[NegDangerAlarmBlockId];
                Monitoring monitorChStatus = monitors[ChannelStatusId];

                //BasisInfo.DIGITAL_OUT_X depending on instance
                basisInfo.SetValue($"ST-DOut{Number}.Enabled", FunctionEnabled);

                // Two LogicBlocks of type 13 carrying the same tag become the alert OR and the
                // danger OR.
                LogicBlock[] logicBlocks = container.AllocBlocks<LogicBlock>((byte)13, 2, blk => blk.Tag = tag);
                LogicBlock alertOr = logicBlocks[AlertOr];
                LogicBlock dangerOr = logicBlocks[DangerOr];

                // Upper alert and danger watch the upper limit, lower alert and danger the lower
                // one; all four share sources, hysteresis, latching, reset address, suppression,
                // multiplier and delay, which is what ReadFromContainer expects when it takes
                // those settings from a single block.
                SetPosMonitoring(monitorPosAlertAlarm, SelectedSource.Source, feeder.MeasurementNotOkSource, PosAlertAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct, LimitSuppressionEnabled, MultiplierValue, DelayTime);
                SetPosMonitoring(monitorPosDangerAlarm, SelectedSource.Source, feeder.MeasurementNotOkSource, PosDangerAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct, LimitSuppressionEnabled, MultiplierValue, DelayTime);
                SetNegMonitoring(monitorNegAlertAlarm, SelectedSource.Source, feeder.MeasurementNotOkSource, NegAlertAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct, LimitSuppressionEnabled, MultiplierValue, DelayTime);
                SetNegMonitoring(monitorNegDangerAlarm, SelectedSource.Source, feeder.MeasurementNotOkSource, NegDangerAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct, LimitSuppressionEnabled, MultiplierValue, DelayTime);

                //In general we need the refsource
                BlockAddress refSource = new BlockAddress((byte)4, (byte)1, (short)(Number + 16)); //StatDist Output1 and Output2
                // The fifth block watches the upper danger threshold like the upper danger block
                // but takes its status from refSource, whose offset is Number + 16: 17 for output
                // 1, 18 for output 2.
                SetPosMonitoring(monitorChStatus, SelectedSource.Source, refSource, PosDangerAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct, LimitSuppressionEnabled, MultiplierValue, DelayTime);


                // The alert OR combines the upper and lower alert monitors and the danger OR the
                // upper and lower danger monitors, at value address 1 with no inversion; CheckOr
                // in ReadFromContainer expects exactly this wiring.
                LogicBlockHelper.SetOr(alertOr, LogicBlockHelper.InversionEnum.None, monitorPosAlertAlarm.Address.GetValueAddr(1), monitorNegAlertAlarm.Address.GetValueAddr(1));
                LogicBlockHelper.SetOr(dangerOr, LogicBlockHelper.InversionEnum.None, monitorPosDangerAlarm.Address.GetValueAddr(1), monitorNegDangerAlarm.Address.GetValueAddr(1));

                AlertSource = alertOr.Address.GetValueAddr(1);
                DangerSource = dangerOr.Address.GetValueAddr(1);

                // Alert events use codes 0x101 and 0x102, danger events 0x201 and 0x202, the last
                // digit matching Number; any other Number links no events.
                switch (Number)
                {
                    case 1:
                        dataCaptureEvtBlk.Datasource[EventIdHelper.GetIDEventIndex(0x101)] = alertOr.Address.GetValueAddr(1);
                        dataCaptureEvtBlk.Datasource[EventIdHelper.GetIDEventIndex(0x201)] = dangerOr.Address.GetValueAddr(1);
                        break;

                    case 2:
                        dataCaptureEvtBlk.Datasource[EventIdHelper.GetIDEventIndex(0x102)] = alertOr.Address.GetValueAddr(1);
                        dataCaptureEvtBlk.Datasource[EventIdHelper.GetIDEventIndex(0x202)] = dangerOr.Address.GetValueAddr(1);
                        break;

                    default:
                        break;
                }

                // Metadata is written after the blocks exist because it refers to their addresses
                // and Index values.
                WriteMetadataToContainer(container, monitorPosAlertAlarm, monitorPosDangerAlarm, monitorNegAlertAlarm, monitorNegDangerAlarm, alertOr, dangerOr);
            }
            else
            {
                WriteDisabledAlarm(container);
            }
        }

        /// <summary>
        /// Publishes BSON metadata for an enabled output: data sources locating each state, latch,
        /// threshold and hysteresis value, a gauge widget under the feeder's GUI path, optional
        /// latch-reset commands and suppression metadata, and alarm entries under the feeder's data
        /// path. The document is fetched from the container, edited, and set back at the end.
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container, Monitoring monitorPosAlertAlarm, Monitoring monitorPosDangerAlarm, Monitoring monitorNegAlertAlarm, Monitoring monitorNegDangerAlarm, LogicBlock alertOr, LogicBlock dangerOr)
        {
            var bson = container.GetStatusMetaData();

            var monitorConst = new MonitorStateConst();

            // State and latched sources read the same _MonitoringStatus entry with different
            // MonitorStateConst flags; Index minus one is the array position, so a monitor with
            // Index 3 reads element 2.
            var monitorPosAlertStatusDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState,
                 blk => blk._MonitoringStatus[monitorPosAlertAlarm.Index - 1], 2, monitorConst.STATUS_MON_IS_NOK);

            var monitorPosDangerStatusDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState,
                 blk => blk._MonitoringStatus[monitorPosDangerAlarm.Index - 1], 2, monitorConst.STATUS_MON_IS_NOK);

            var monitorPosAlertLatchedDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState,
                 blk => blk._MonitoringStatus[monitorPosAlertAlarm.Index - 1], 2, monitorConst.STATUS_MON_LATCH_ACTIVE);

            var monitorPosDangerLatchedDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState,
                 blk => blk._MonitoringStatus[monitorPosDangerAlarm.Index - 1], 2, monitorConst.STATUS_MON_LATCH_ACTIVE);


            // Threshold and hysteresis sources point at fields of the monitor blocks themselves:
            // the Upper fields for upper blocks and the Lower fields for lower blocks, as
            // SetPosMonitoring and SetNegMonitoring fill them.
            var posAlertLimitDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorPosAlertAlarm.Address,
                blk => blk.Threshold.Upperlimitvalue
                );

            var posDangerLimitDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorPosDangerAlarm.Address,
                blk => blk.Threshold.Upperlimitvalue
                );

            var posAlertHysteresisDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorPosAlertAlarm.Address,
                blk => blk.Threshold.Upperhysteresisvalue
                );

            var posDangerHysteresisDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorPosDangerAlarm.Address,
                blk => blk.Threshold.Upperhysteresisvalue
                );

            var monitorNegAlertStatusDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState,
                blk => blk._MonitoringStatus[monitorNegAlertAlarm.Index - 1], 2, monitorConst.STATUS_MON_IS_NOK);

            var monitorNegDangerStatusDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState,
                blk => blk._MonitoringStatus[monitorNegDangerAlarm.Index - 1], 2, monitorConst.STATUS_MON_IS_NOK);

            var monitorNegAlertLatchedDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState,
                blk => blk._MonitoringStatus[monitorNegAlertAlarm.Index - 1], 2, monitorConst.STATUS_MON_LATCH_ACTIVE);

            var monitorNegDangerLatchedDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState,
                blk => blk._MonitoringStatus[monitorNegDangerAlarm.Index - 1], 2, monitorConst.STATUS_MON_LATCH_ACTIVE);

            var negAlertLimitDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorNegAlertAlarm.Address,
                blk => blk.Threshold.Lowerlimitvalue
                );

            var negDangerLimitDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorNegDangerAlarm.Address,
                blk => blk.Threshold.Lowerlimitvalue
                );

            var negAlertHysteresisDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorNegAlertAlarm.Address,
                blk => blk.Threshold.Lowerhysteresisvalue
                );

            var negDangerHysteresisDS = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorNegDangerAlarm.Address,
                blk => blk.Threshold.Lowerhysteresisvalue
                );

            // Sum states read each OR block's entry in _LogicStatus, again at Index minus one,
            // with the same flag value for alert and danger.
            var sumAlertStateChannelcombined = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState,
                blk => blk._LogicStatus[alertOr.Index - 1], 2, 32768u);

            var sumDangerStateChannelcombined = PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState,
                blk => blk._LogicStatus[dangerOr.Index - 1], 2, 32768u);

            // The widget id joins the feeder's GUI path with a name built from the selected
            // source, the widget kind and DO plus Number, so each output gets its own widget
            // entry.
            string id = $"{feeder.MetaDataGuiPath}.Widgets.{UIMetaDataPaths.GetWidgetName(SelectedSource.Name, "LinGaugeStatic", "DO" + Number)}";

            UIMetaDataLinGaugeStaticWidgetPaths.SetUiWidget(bson,
                                                                id,
                                                                1,
                                                                GuiWidgetOrder.LIMIT,
                                                                SelectedSource.DisplayNameStringId,
                                                                null,
                                                                null,
                                                                null,
                                                                null);


            // All four levels publish State, Latched, Threshold and Hysteresis under the widget
            // id; the same data source objects are reused for the alarm entries further down.
            bson.SetElement($"{id}.PosDangerAlarm.State.DS", monitorPosDangerStatusDS);
            bson.SetElement($"{id}.PosDangerAlarm.Latched.DS", monitorPosDangerLatchedDS);
            bson.SetElement($"{id}.PosDangerAlarm.Threshold.DS", posDangerLimitDS);
            bson.SetElement($"{id}.PosDangerAlarm.Hysteresis.DS", posDangerHysteresisDS);

            bson.SetElement($"{id}.PosAlertAlarm.State.DS", monitorPosAlertStatusDS);
            bson.SetElement($"{id}.PosAlertAlarm.Latched.DS", monitorPosAlertLatchedDS);
            bson.SetElement($"{id}.PosAlertAlarm.Threshold.DS", posAlertLimitDS);
            bson.SetElement($"{id}.PosAlertAlarm.Hysteresis.DS", posAlertHysteresisDS);

            bson.SetElement($"{id}.NegAlertAlarm.State.DS", monitorNegAlertStatusDS);
            bson.SetElement($"{id}.NegAlertAlarm.Latched.DS", monitorNegAlertLatchedDS);
            bson.SetElement($"{id}.NegAlertAlarm.Threshold.DS", negAlertLimitDS);
            bson.SetElement($"{id}.NegAlertAlarm.Hysteresis.DS", negAlertHysteresisDS);

            bson.SetElement($"{id}.NegDangerAlarm.State.DS", monitorNegDangerStatusDS);
            bson.SetElement($"{id}.NegDangerAlarm.Latched.DS", monitorNegDangerLatchedDS);
            bson.SetElement($"{id}.NegDangerAlarm.Threshold.DS", negDangerLimitDS);
            bson.SetElement($"{id}.NegDangerAlarm.Hysteresis.DS", negDangerHysteresisDS);

            // The gauge scale uses the source's DisplayRangeMin and DisplayRangeMax, which are
            // separate from the RangeMin and RangeMax bounding the threshold editors.
            bson.SetElement($"{id}.MeasRangeMax.C", SelectedSource.DisplayRangeMax);
            bson.SetElement($"{id}.MeasRangeMin.C", SelectedSource.DisplayRangeMin);

            bson.SetElement($"{id}.Value.DS", SelectedSource.ValueSource);
            bson.SetElement($"{id}.StartValue.C", 0.0);
            bson.SetElement($"{id}.Unit.C", SelectedSource.UnitId);

            bson.SetElement($"{id}.COK.DS", feeder.MeasurementNotOkBlockDataSource);

            //Channel Reset
            if (EnableLatching)
            {
                // Latch-reset commands are published only while latching is on, keyed by number;
                // values 1 and 2 each get their own id and name, any other value none.
                switch (number)
                {
                    case 1:
                        bson.SetElement($"GUI.CardCommmands.Ids.{number}.C", (ushort)3);
                        bson.SetElement($"GUI.CardCommmands.Name.{number}.C", "ResetLatch1");
                        break;

                    case 2:
                        bson.SetElement($"GUI.CardCommmands.Ids.{number}.C", (ushort)4);
                        bson.SetElement($"GUI.CardCommmands.Name.{number}.C", "ResetLatch2");
                        break;

                    default:
                        break;
                }
            }

            // The suppression state is taken from the upper danger monitor's status only, using
            // the _STATUS_MON_SUPPR_ACTIVE flag.
            if (LimitSuppressionEnabled)
            {
                BlockDataSource sourceState_Supression =
                     PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState,
                     blk => blk._MonitoringStatus[monitorPosDangerAlarm.Index - 1], 2, monitorConst._STATUS_MON_SUPPR_ACTIVE);

                LimitHelper.SetMetaDataLimitSuppression(bson, feeder.MetaDataGuiPath, sourceState_Supression, feeder.MeasureChannel, Number);
            }

            // The i18n manager is resolved from the service locator on each call and only turns
            // the source's UnitId into the ids stored in the .U entries.
            CommonUIInterfaces.I18n.Ii18nManager i18n = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();

            string data_path = string.Empty;
            // A channel-combined feeder hosts both outputs, so its path includes the number:
            // Data.ChannelCombined with Number 2 gives Data.ChannelCombined.Alarm2., while any
            // other feeder path P gives P.Alarm.
            if (feeder.MetaDataDataPath == "Data.ChannelCombined")
                data_path = feeder.MetaDataDataPath + ".Alarm" + Number + ".";
            else
                data_path = feeder.MetaDataDataPath + ".Alarm.";

            bson.SetElement($"{data_path}Enabled.C", true);
            bson.SetElement($"{data_path}PosAlertLimit.DS", posAlertLimitDS);
            bson.SetElement($"{data_path}PosAlertLimit.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}PosAlertState.DS", monitorPosAlertStatusDS);
            bson.SetElement($"{data_path}PosAlertLatched.DS", monitorPosAlertLatchedDS);

            bson.SetElement($"{data_path}PosAlertHysteresis.DS", posAlertHysteresisDS);
            bson.SetElement($"{data_path}PosAlertHysteresis.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}PosDangerLimit.DS", posDangerLimitDS);
            bson.SetElement($"{data_path}PosDangerLimit.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}PosDangerState.DS", monitorPosDangerStatusDS);
            bson.SetElement($"{data_path}PosDangerLatched.DS", monitorPosDangerLatchedDS);

            bson.SetElement($"{data_path}PosDangerHysteresis.DS", posDangerHysteresisDS);
            bson.SetElement($"{data_path}PosDangerHysteresis.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}NegAlertLimit.DS", negAlertLimitDS);
            bson.SetElement($"{data_path}NegAlertLimit.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}NegAlertState.DS", monitorNegAlertStatusDS);
            bson.SetElement($"{data_path}NegAlertLatched.DS", monitorNegAlertLatchedDS);

            bson.SetElement($"{data_path}NegAlertHysteresis.DS", negAlertHysteresisDS);
            bson.SetElement($"{data_path}NegAlertHysteresis.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}NegDangerLimit.DS", negDangerLimitDS);
            bson.SetElement($"{data_path}NegDangerLimit.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}NegDangerState.DS", monitorNegDangerStatusDS);
            bson.SetElement($"{data_path}NegDangerLatched.DS", monitorNegDangerLatchedDS);

            bson.SetElement($"{data_path}NegDangerHysteresis.DS", negDangerHysteresisDS);
            bson.SetElement($"{data_path}NegDangerHysteresis.U", i18n.GetUnitId(SelectedSource.UnitId));

            // Enabled.C and AlarmEnabled.C are true here; WriteDisabledAlarm sets both to false
            // under the same path.
            bson.SetElement($"{data_path}AlarmEnabled.C", true);

            // Sum states carry the event ids matching the data-capture indices set in
            // WriteToContainer, both marked IV; only the danger sum also gets IDA.
            switch (Number)
            {
                case 1:
                    bson.SetElement($"{data_path}SumAlertState.DS", sumAlertStateChannelcombined);
                    bson.SetElement($"{data_path}SumAlertState.EVT", EventIdHelper.GetIDEventID(0x101));
                    bson.SetElement($"{data_path}SumAlertState.IV", true);

                    bson.SetElement($"{data_path}SumDangerState.DS", sumDangerStateChannelcombined);
                    bson.SetElement($"{data_path}SumDangerState.EVT", EventIdHelper.GetIDEventID(0x201));
                    bson.SetElement($"{data_path}SumDangerState.IV", true);
                    bson.SetElement($"{data_path}SumDangerState.IDA", true);
                    break;

                case 2:
                    bson.SetElement($"{data_path}SumAlertState.DS", sumAlertStateChannelcombined);
                    bson.SetElement($"{data_path}SumAlertState.EVT", EventIdHelper.GetIDEventID(0x102));
                    bson.SetElement($"{data_path}SumAlertState.IV", true);

                    bson.SetElement($"{data_path}SumDangerState.DS", sumDangerStateChannelcombined);
                    bson.SetElement($"{data_path}SumDangerState.EVT", EventIdHelper.GetIDEventID(0x202));
                    bson.SetElement($"{data_path}SumDangerState.IV", true);
                    bson.SetElement($"{data_path}SumDangerState.IDA", true);
                    break;

                default:
                    break;
            }

            // Storing the edited document back is the last step; nothing set above is handed to
            // the container before it.
            container.SetStatusMetaData(bson);
        }

        /// <summary>
        /// Writes the disabled form of the alarm entries under the same data path: the keys of
        /// WriteMetadataToContainer with .C in place of .DS, zero limits and false states. Unit
        /// entries still read SelectedSource.UnitId, so a source must be selected. No widget,
        /// command or event metadata is written here.
        /// </summary>
        private void WriteDisabledAlarm(AtgContainer container)
        {
            BsonParser.BsonDocument bson = container.GetStatusMetaData();

            string data_path = string.Empty;
            if (feeder.MetaDataDataPath == "Data.ChannelCombined")
                data_path = feeder.MetaDataDataPath + ".Alarm" + Number + ".";
            else
                data_path = feeder.MetaDataDataPath + ".Alarm.";
            CommonUIInterfaces.I18n.Ii18nManager i18n = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();

            bson.SetElement($"{data_path}Enabled.C", false);

            bson.SetElement($"{data_path}PosAlertLimit.C", 0.0f);
            bson.SetElement($"{data_path}PosAlertLimit.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}PosAlertState.C", false);
            bson.SetElement($"{data_path}PosAlertLatched.C", false);

            bson.SetElement($"{data_path}PosAlertHysteresis.C", 0.0);
            bson.SetElement($"{data_path}PosAlertHysteresis.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}PosDangerLimit.C", 0.0);
            bson.SetElement($"{data_path}PosDangerLimit.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}PosDangerState.C", false);
            bson.SetElement($"{data_path}PosDangerLatched.C", false);

            bson.SetElement($"{data_path}PosDangerHysteresis.C", 0.0);
            bson.SetElement($"{data_path}PosDangerHysteresis.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}NegAlertLimit.C", 0.0);
            bson.SetElement($"{data_path}NegAlertLimit.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}NegAlertState.C", false);
            bson.SetElement($"{data_path}NegAlertLatched.C", false);

            bson.SetElement($"{data_path}NegAlertHysteresis.C", 0.0);
            bson.SetElement($"{data_path}NegAlertHysteresis.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}NegDangerLimit.C", 0.0);
            bson.SetElement($"{data_path}NegDangerLimit.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}NegDangerState.C", false);
            bson.SetElement($"{data_path}NegDangerLatched.C", false);

            bson.SetElement($"{data_path}NegDangerHysteresis.C", 0.0);
            bson.SetElement($"{data_path}NegDangerHysteresis.U", i18n.GetUnitId(SelectedSource.UnitId));

            bson.SetElement($"{data_path}AlarmEnabled.C", false);
            container.SetStatusMetaData(bson);
        }

        /// <summary>
        /// Returns the enabled state as the string "true" or "false"; the Active attributes on the
        /// settings below name this method.
        /// </summary>
        public string limitMonitoringActive()
        {
            if (FunctionEnabled)
                return "true";

            return "false";
        }

        /// <summary>
        /// Filters the feeder's sources to numeric ones; the query is lazy, so each access or
        /// enumeration re-reads feeder.ScalarSources.
        /// </summary>
        public IEnumerable<NumericScalarSource> AvailableSources
        {
            get { return feeder.ScalarSources.OfType<NumericScalarSource>(); }
        }

        /// <summary>
        /// True with two or more numeric sources; the Visible attribute on SelectedSource names
        /// this property.
        /// </summary>
        public bool SourceSelectionAvailable
        {
            get { return AvailableSources.Count() > 1; }
        }

        /// <summary>
        /// Unit, RangeMax and RangeMin fall back to an empty string or 0 while no source is
        /// selected.
        /// </summary>
        public string Unit
        {
            get { if (_selectedSource == null) return ""; return _selectedSource.UnitId; }
        }

        public double RangeMax
        {
            get { if (_selectedSource == null) return 0; return _selectedSource.RangeMax; }
        }

        public double RangeMin
        {
            get { if (_selectedSource == null) return 0; return _selectedSource.RangeMin; }
        }

        /// <summary>
        /// Upper bound for Hysteresis: 20% of the source range, capped by the gap between the upper
        /// and lower alert thresholds. Range 0..100 with alerts at 80 and 20 gives min(20, 60) =
        /// 20; alerts at 30 and 20 give 10.
        /// </summary>
        public double HysteresisMax
        {
            get
            {
                var hystConst = Math.Abs(RangeMax - RangeMin) * 0.2;

                var hystPresent = Math.Abs(PosAlertAlarmThreshold - NegAlertAlarmThreshold);
                if (hystPresent < hystConst)
                    return hystPresent;

                return hystConst;
            }
        }

        public double HysteresisMin
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Passes straight through to the base property; this override carries the display, group
        /// and order attributes.
        /// </summary>
        [DisplayName("lblEnabled")]
        [Description("ttEnabled")]
        [GroupAttribute("Output")]
        [OrderAttribute(10)]
        public override bool FunctionEnabled
        {
            get { return base.FunctionEnabled; }
            set { base.FunctionEnabled = value; }
        }

        /// <summary>
        /// The selection list is built from AvailableSources, shown by each source's DisplayName.
        /// </summary>
        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [GroupAttribute("Output")]
        [OrderAttribute(20)]
        [Selection(nameof(AvailableSources), "DisplayName")]
        [Visible("!SourceSelectionAvailable")]
        public NumericScalarSource SelectedSource
        {
            get { return _selectedSource; }
            // The handler moves from the old source to the new one before the field changes, so
            // only the selected source raises RangeMax and RangeMin; the direct handler call
            // raises them once for the new source, then SelectedSource itself is raised. Null is
            // accepted and leaves no subscription.
            set { if (_selectedSource != null) _selectedSource.PropertyChanged -= _selectedSource_PropertyChanged; _selectedSource = value; if (_selectedSource != null) _selectedSource.PropertyChanged += _selectedSource_PropertyChanged; _selectedSource_PropertyChanged(null, null); RaisePropertyChanged(); }
        }

        /// <summary>
        /// Any property change on the selected source re-raises RangeMax and RangeMin, which the
        /// threshold RangeValidators name.
        /// </summary>
        void _selectedSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(RangeMax));
            RaisePropertyChanged(nameof(RangeMin));
        }

        /// <summary>
        /// Each threshold is bounded by the selected source's RangeMin and RangeMax; the order
        /// between the four is enforced separately by the CrossCheck methods.
        /// </summary>
        [DisplayName("lblObererhauptalarm")]
        [Description("ttObererhauptalarm")]
        [GroupAttribute("Output")]
        [OrderAttribute(30)]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit", "false")]
        [Active("!limitMonitoringActive")]
        public float PosDangerAlarmThreshold
        {
            get { return _posDangerAlarmThreshold; }
            set
            {
                _posDangerAlarmThreshold = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblOberervoralarm")]
        [Description("ttOberervoralarm")]
        [GroupAttribute("Output")]
        [OrderAttribute(40)]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit", "false")]
        [Active("!limitMonitoringActive")]
        public float PosAlertAlarmThreshold
        {
            get { return _posAlertAlarmThreshold; }
            set
            {
                _posAlertAlarmThreshold = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblUnterervoralarm")]
        [Description("ttUnterervoralarm")]
        [GroupAttribute("Output")]
        [OrderAttribute(50)]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit", "false")]
        [Active("!limitMonitoringActive")]
        public float NegAlertAlarmThreshold
        {
            get { return _negAlertAlarmThreshold; }
            set
            {
                _negAlertAlarmThreshold = value;
                RaisePropertyChanged();
            }
        }

        [DisplayName("lblUntererhauptalarm")]
        [Description("ttUntererhauptalarm")]
        [GroupAttribute("Output")]
        [OrderAttribute(60)]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit", "false")]
        [Active("!limitMonitoringActive")]
        public float NegDangerAlarmThreshold
        {
            get { return _negDangerAlarmThreshold; }
            set
            {
                _negDangerAlarmThreshold = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Bounded by 0 and HysteresisMax; the one value is written to every monitoring block.
        /// </summary>
        [DisplayName("lblAlarmHysteresis")]
        [Description("ttHysteresis")]
        [GroupAttribute("Output")]
        [OrderAttribute(100)]
        [RangeValidator(Min = "!HysteresisMin", Max = "!HysteresisMax")]
        [Unit("!Unit", "false")]
        [Active("!limitMonitoringActive")]
        public float Hysteresis
        {
            get { return _hysteresis; }
            set
            {
                _hysteresis = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Edited in seconds from 0 to 20 with one decimal place and stored in milliseconds by the
        /// Set*Monitoring methods.
        /// </summary>
        [DisplayName("lblDelay")]
        [Description("ttDigitalOutDelay")]
        [GroupAttribute("Output")]
        [OrderAttribute(110)]
        [RangeValidator(Min = "0", Max = "20")]
        [CommonDAVFramework.Attributes.Unit("unit_second", "false")]
        [CommonDAVFramework.Attributes.Active("!limitMonitoringActive")]
        [CommonDAVFramework.Attributes.DecimalPlaces("1")]
        public float DelayTime
        {
            get { return _delayTime; }
            set
            {
                _delayTime = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Besides the block flag, latching decides whether the latch-reset card commands are
        /// published in the metadata.
        /// </summary>
        [DisplayName("lblLatching")]
        [Description("ttLatching")]
        [GroupAttribute("Output")]
        [OrderAttribute(120)]
        [CommonDAVFramework.Attributes.Active("!limitMonitoringActive")]
        public bool EnableLatching
        {
            get { return _enableLatching; }
            set
            {
                _enableLatching = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Hidden from the editor and bounded 1.0 to 5.0; set to 1 in the constructor and otherwise
        /// only changed by reading a stored block.
        /// </summary>
        [DisplayName("lblLimitLevelMultiplier")]
        [Description("ttLimitlevelmultiplier")]
        [GroupAttribute("Output")]
        [OrderAttribute(160)]
        [RangeValidator(Min = "1.0", Max = "5.0")]
        [CommonDAVFramework.Attributes.Visible("false")]
        [CommonDAVFramework.Attributes.Active("!limitMonitoringActive")]
        public float MultiplierValue
        {
            get { return _multiplierValue; }
            set
            {
                _multiplierValue = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Sets Enablelimitsuppr on every block and decides whether suppression metadata is
        /// published.
        /// </summary>
        [DisplayName("lblLimitSuppression")]
        [Description("ttLimitSuppression")]
        [GroupAttribute("Output")]
        [OrderAttribute(170)]
        [CommonDAVFramework.Attributes.Active("!limitMonitoringActive")]
        public bool LimitSuppressionEnabled
        {
            get { return _limitSuppressionEnabled; }
            set
            {
                _limitSuppressionEnabled = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Returns null when upper danger is at least upper alert, otherwise a CheckResult with a
        /// localized message naming both and flagging PosDangerAlarmThreshold. Equal values pass
        /// because the test is strict; defaults of 90, 80, 20 and 10 pass all three checks.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CrossCheckAlarmLimit_HiHi_Hi()
        {
            CheckResult result = null;
            if (PosDangerAlarmThreshold < PosAlertAlarmThreshold)
            {
                var scope = "CommonProfileModule";

                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", scope),
                    PropertyHelper.GetDisplayName(() => PosDangerAlarmThreshold, scope),
                    PropertyHelper.GetDisplayName(() => PosAlertAlarmThreshold, scope));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => PosDangerAlarmThreshold));
            }
            return result;
        }

        /// <summary>
        /// Second link of the chain upper danger, upper alert, lower alert, lower danger: fails
        /// when upper alert lies below lower alert and flags PosAlertAlarmThreshold.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CrossCheckAlarmLimit_Hi_Lo()
        {
            CheckResult result = null;
            if (PosAlertAlarmThreshold < NegAlertAlarmThreshold)
            {
                var scope = "CommonProfileModule";

                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", scope),
                    PropertyHelper.GetDisplayName(() => PosAlertAlarmThreshold, scope),
                    PropertyHelper.GetDisplayName(() => NegAlertAlarmThreshold, scope));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => PosAlertAlarmThreshold));
            }
            return result;
        }

        /// <summary>
        /// Last link: fails when lower alert lies below lower danger, flagging
        /// NegAlertAlarmThreshold rather than the danger value.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CrossCheckAlarmLimit_Lo_LoLo()
        {
            CheckResult result = null;
            if (NegAlertAlarmThreshold < NegDangerAlarmThreshold)
            {
                var scope = "CommonProfileModule";

                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", scope),
                    PropertyHelper.GetDisplayName(() => NegAlertAlarmThreshold, scope),
                    PropertyHelper.GetDisplayName(() => NegDangerAlarmThreshold, scope));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => NegAlertAlarmThreshold));
            }
            return result;
        }

        /// <summary>
        /// Anchored pattern that matches exactly Output, the group every attributed property of
        /// this class declares.
        /// </summary>
        public override string Group
        {
            get
            {
                return "^Output$";
            }
        }

        /// <summary>
        /// Places the thresholds 10% and 20% of the range inside each end: range 0..100 gives upper
        /// danger 90, upper alert 80, lower alert 20 and lower danger 10. Hysteresis, delay and the
        /// flags are left unchanged. A null SelectedSource throws NullReferenceException here.
        /// </summary>
        public override void SetDefaultLimits()
        {
            // The difference is taken in float; each threshold is then computed in double and cast
            // back to float.
            float iFTTDiff = (float)SelectedSource.RangeMax - (float)SelectedSource.RangeMin;
            PosDangerAlarmThreshold = (float)(SelectedSource.RangeMax - (0.1 * iFTTDiff));
            PosAlertAlarmThreshold = (float)(SelectedSource.RangeMax - (0.2 * iFTTDiff));
            NegAlertAlarmThreshold = (float)(SelectedSource.RangeMin + (0.2 * iFTTDiff));
            NegDangerAlarmThreshold = (float)(SelectedSource.RangeMin + (0.1 * iFTTDiff));
        }
    }
}
