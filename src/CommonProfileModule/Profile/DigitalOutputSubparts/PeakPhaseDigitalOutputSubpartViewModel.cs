/*
 * Edits the peak and phase limits for two selectable orders of an order-analysis feeder, turns
 * them into monitoring and logic blocks in an AtgContainer, and reads them back and verifies them.
 * WriteToContainer builds eight limit monitors and six logic blocks, all stamped with one tag,
 * then WriteMetadataToContainer publishes data sources for the GUI widget and the alarm analysis.
 * ReadFromContainer finds the blocks again by that tag, copies thresholds back into the
 * properties, checks each block, and resets the change detector. The properties are shared state
 * for the editor and both container paths, and cross-check methods compare alert and danger
 * limits. Two action hooks copy the device's live phase angle into the baselines.
 */
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using OrderAnalysisHelper = DixonProfileModule.Common.OrderAnalysisHelper;
using WendyProfileModule.Interfaces;
using GenericUIModule.ViewModels;
using GenericUIModule.WidgetDescription;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using DravaRia.AtgCommunication;
using Prism.Commands;
using LogicBlock = PelraVia.GeneratedCode.LogicBlock;


namespace CommonProfileModule.Profile.DigitalOutputSubparts
{
    /// <summary>
    /// The class connects to its base subpart through two availability hooks and two container
    /// overrides. Everything else is editable state with attributes, validation bounds, and helpers
    /// that stay in step between the write path and the read path.
    /// </summary>
    [I18N("CommonProfileModule")]
    public class PeakPhaseDigitalOutputSubpartViewModel : AbstractDigitalOutputSubpartViewModel<IOrderAnalysis>
    {

        /// <summary>
        /// Availability is simply the feeder's OrderAnalysisActiv flag at the moment of the call.
        /// RegisterFunctionAvailableChanged supplies the matching change notice, and both
        /// WriteToContainer and ReadFromContainer gate their work on FunctionAvailable.
        /// </summary>
        protected override bool IsFunctionAvailable(IOrderAnalysis feeder)
        {
            return feeder.OrderAnalysisActiv;
        }
        /// <summary>
        /// The availability change is raised only for the OrderAnalysisActiv property, and only
        /// when the feeder implements INotifyPropertyChanged.
        /// </summary>
        protected override void RegisterFunctionAvailableChanged(IOrderAnalysis feeder)
        {
            var notifyPropertyChanged = feeder as INotifyPropertyChanged;

            if (notifyPropertyChanged != null)
            {
                // The property name is matched as a string literal, not with nameof. Renaming
                // OrderAnalysisActiv on the feeder type therefore silently stops this notification
                // without breaking the build.
                notifyPropertyChanged.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "OrderAnalysisActiv")
                    {
                        RaiseIsFunctionAvailableChanged();
                    }
                };
            }
        }

        /// <summary>
        /// Every allocated logic and monitoring block gets this value, and ReadFromContainer uses
        /// it as the only filter when it finds them again. The constructor sets 17 for output 1 and
        /// 18 for output 2. Two outputs in one container therefore never read each other's blocks,
        /// as long as their tags differ.
        /// </summary>
        private readonly ushort tag;

        /// <summary>
        /// Positions inside the six logic blocks allocated in WriteToContainer. ReadFromContainer
        /// reads the same blocks back by literal index 0..5, so this order must stay the same in
        /// both places.
        /// </summary>
        private const int AlertOr = 0;
        private const int DangerOr = 1;
        /// <summary>
        /// The two AND blocks hold the results that WriteToContainer publishes as AlertSource and
        /// DangerSource. ReadFromContainer also rebuilds both sources from these positions.
        /// </summary>
        private const int AlertNominalSpeedAnd = 2;
        private const int DangerNominalSpeedAnd = 3;
        /// <summary>
        /// The last two positions are optional on read: ReadFromContainer checks them only when at
        /// least six tagged logic blocks come back.
        /// </summary>
        private const int NominalSpeedInvert = 4;
        private const int CokNominalSpeedOr = 5;

        /// <summary>
        /// Positions inside the eight monitoring blocks, with all alert blocks first and then all
        /// danger blocks. WriteMetadataToContainer and ReadFromContainer use the literal indexes
        /// 0..7 in this same order, so a reorder here must be repeated there.
        /// </summary>
        private const int AlertMonitoringPeak1 = 0;
        private const int AlertMonitoringPhase1 = 1;
        private const int AlertMonitoringPeak2 = 2;
        private const int AlertMonitoringPhase2 = 3;
        private const int DangerMonitoringPeak1 = 4;
        private const int DangerMonitoringPhase1 = 5;
        private const int DangerMonitoringPeak2 = 6;
        private const int DangerMonitoringPhase2 = 7;

        /// <summary>
        /// The constructor sets this once from Number, and every monitor in both SetMonitoring
        /// calls and both Check calls receives it. A container written by output 1 therefore fails
        /// the reset-latch comparison if output 2 reads it.
        /// </summary>
        private readonly BlockAddress _ba_ResetLatchFct;

        /// <summary>
        /// The message provider is resolved from the service locator on first use only, not at
        /// construction.
        /// </summary>
        private readonly Lazy<IMsgProvider> _msgProvider = new Lazy<IMsgProvider>(() => ServiceLocator.Current.GetInstance<IMsgProvider>());

        /// <summary>
        /// Both commands are added to InnerActionCmd in the constructor. Each one accepts only
        /// ActionHookEvents whose key names its own handler, so one shared command sink can serve
        /// both baseline buttons.
        /// </summary>
        private readonly DelegateCommand<ActionHookEvent> _getPhaseReference1Cmd;
        private readonly DelegateCommand<ActionHookEvent> _getPhaseReference2Cmd;

        /// <summary>
        /// Starts as true, so a new instance writes limit suppression on unless the user clears it.
        /// ReadFromContainer replaces it with the flag stored on the first alert peak monitor, but
        /// only when the function is enabled and available.
        /// </summary>
        private bool _limitSuppressionEnabled = true;
        /// <summary>
        /// Created in InitChangeDetector, and SetOriginals is called again at the end of every
        /// ReadFromContainer. HasChanges therefore always compares against the last load or the
        /// constructor state.
        /// </summary>
        private ChangeDetector<PeakPhaseDigitalOutputSubpartViewModel> _changeDetector;

        /// <summary>
        /// InitAvailableOrders is the only place that assigns this list. With a null feeder it
        /// stays null, and so does the AvailableOrders property.
        /// </summary>
        private IEnumerable<OrderSet> _availableOrders;
        /// <summary>
        /// The selections hold OrderSet instances taken from the available list. ReadFromContainer
        /// picks them again by matching the peak source of a monitoring block, not by id.
        /// </summary>
        private OrderSet _selectedOrder1;
        /// <summary>
        /// Thresholds and hysteresis are held as double but written to the blocks as float. For
        /// example, 0.1 is stored as the float nearest 0.1 and read back as 0.10000000149011612.
        /// The checks still pass because they cast that double back to float before comparing.
        /// </summary>
        private double _peak1AlertThreshold;
        private double _peak1DangerThreshold;
        private double _peak1Hysteresis;
        private double _phase1AlertThreshold;
        private double _phase1DangerThreshold;
        private double _phase1Hysteresis;
        private OrderSet _selectedOrder2;
        private double _peak2AlertThreshold;
        private double _peak2DangerThreshold;
        private double _peak2Hysteresis;
        private double _phase2AlertThreshold;
        private double _phase2DangerThreshold;
        private double _phase2Hysteresis;
      
        /// <summary>
        /// Order of work: localized display name, then the order list and default selections, then
        /// the tag and reset-latch address for this Number, then the feeder subscription, the
        /// change detector, and finally the two commands. InitAvailableOrders and base(feeder,
        /// number) both use the feeder, so it must be usable before this body runs.
        /// </summary>
        public PeakPhaseDigitalOutputSubpartViewModel(IMeasurement feeder, int number) : base(feeder, number)
        {
            DisplayName = PropertyHelper.GetLocalizedString("lblOrderAnalysisIncludingPeakPhase", "CommonProfileModule");
            // This runs before InitChangeDetector, so the first two orders become the starting
            // selections and do not count as changes.
            InitAvailableOrders();
            // The tag and the reset-latch function are set only for Number 1 and 2. Any other
            // Number leaves the tag at 0 and the reset-latch address at its default.
            switch (number)
            {
                case 1:
                    tag = 17;
                    _ba_ResetLatchFct = ProfileFunctions.Ba_ResetLatchCh1Fct;
                    break;
                case 2:
                    tag = 18;
                    _ba_ResetLatchFct = ProfileFunctions.Ba_ResetLatchCh2Fct;
                    break;
            }
            // Forwards the feeder's range and unit changes so that the range validators and unit
            // labels bound to these properties update.
            if (feeder != null)
            {
                feeder.PropertyChanged += Feeder_PropertyChanged;
            }
            // Anything assigned after this call counts as an edit. The command setup below does
            // not touch tracked properties, so a new instance still reports no changes.
            InitChangeDetector();
            // The command runs only for events whose ActionKey equals the name given in the
            // property's ActionHook attribute. Renaming the method keeps both in step, because
            // both use nameof.
            _getPhaseReference1Cmd = new DelegateCommand<ActionHookEvent>(GetPhaseReference1, x => x.ActionKey == nameof(GetPhaseReference1));
            _getPhaseReference2Cmd = new DelegateCommand<ActionHookEvent>(GetPhaseReference2, x => x.ActionKey == nameof(GetPhaseReference2));
            // Once registered, an action hook event sent to InnerActionCmd reaches both commands,
            // and the key filter decides which handler runs.
            InnerActionCmd.AddCmd(_getPhaseReference1Cmd);
            InnerActionCmd.AddCmd(_getPhaseReference2Cmd);
        }

        /// <summary>
        /// The three names come from this class's own properties, so the feeder must raise its
        /// range and unit changes under the same names. Each event matches at most one branch, and
        /// the forwarded notice makes the getters below read the feeder again.
        /// </summary>
        private void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PeakMeasuringRangeMax))
            {
                RaisePropertyChanged(nameof(PeakMeasuringRangeMax));
            }
            if (e.PropertyName == nameof(PeakMeasuringRangeMin))
            {
                RaisePropertyChanged(nameof(PeakMeasuringRangeMin));
            }
            if (e.PropertyName == nameof(PeakUnitId))
            {
                RaisePropertyChanged(nameof(PeakUnitId));
            }
        }

        /// <summary>
        /// The detector tracks each listed property against a snapshot. SetOriginals here records
        /// the values set in the constructor, so a new instance starts out with no changes.
        /// </summary>
        private void InitChangeDetector()
        {
            // The callback pushes every change-state result straight into HasChanges, so the base
            // class sees edits without polling.
            _changeDetector = new ChangeDetector<PeakPhaseDigitalOutputSubpartViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x;
            // Each entry below watches one public property by expression. A property that is not
            // listed here can change without setting HasChanges.
            _changeDetector.Add(x => x.FunctionEnabled);
            
            _changeDetector.Add(x => x.LimitSuppressionEnabled);

            _changeDetector.Add(x => x.SelectedOrder1);
            _changeDetector.Add(x => x.Peak1AlertThreshold);
            _changeDetector.Add(x => x.Peak1DangerThreshold);
            _changeDetector.Add(x => x.Peak1Hysteresis);
            _changeDetector.Add(x => x.Phase1Baseline);
            _changeDetector.Add(x => x.Phase1AlertThreshold);
            _changeDetector.Add(x => x.Phase1DangerThreshold);
            _changeDetector.Add(x => x.Phase1Hysteresis);
            _changeDetector.Add(x => x.Phase1Hysteresis);

            _changeDetector.Add(x => x.SelectedOrder2);
            _changeDetector.Add(x => x.Peak2AlertThreshold);
            _changeDetector.Add(x => x.Peak2DangerThreshold);
            _changeDetector.Add(x => x.Peak2Hysteresis);
            _changeDetector.Add(x => x.Phase2Baseline);
            _changeDetector.Add(x => x.Phase2AlertThreshold);
            _changeDetector.Add(x => x.Phase2DangerThreshold);
            _changeDetector.Add(x => x.Phase2Hysteresis);
            _changeDetector.Add(x => x.Phase2Hysteresis);

            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Both status helpers read from this one system-status block and differ only in the array
        /// they index and the mask they apply.
        /// </summary>
        private readonly BlockAddress ba_SystemState = new BlockAddress(25, 1, 0);
        /// <summary>
        /// Supplies the NOK and latch-active masks that WriteMetadataToContainer passes to
        /// CreateMonitoringStatusBDS. This class does not define the bit values.
        /// </summary>
        private readonly MonitorStateConst monStateConst = new MonitorStateConst();

        /// <summary>
        /// State bit of a monitoring block, read from the system status at Index - 1.
        /// </summary>
        private BlockDataSource CreateMonitoringStatusBDS(Monitoring blk, uint mask)
        {
            // The status array is indexed from zero, so a block whose Index is 1 reads element 0
            // and one with Index 8 reads element 7. The mask picks a single bit out of that
            // element.
            return BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, x => x._MonitoringStatus[blk.Index - 1], 2, mask);
        }

        /// <summary>
        /// Status bit of a logic block, read from the system status at Index - 1: 0x8000 is the
        /// result, 0x0001 the first input.
        /// </summary>
        private BlockDataSource CreateLogicStatusBDS(LogicBlock blk, uint mask)
        {
            // The masks used in this class are 1u (input 1 of the alert AND block) and 32768u,
            // which is 0x8000, the result bit of an AND or OR block.
            return BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_SystemState, x => x._LogicStatus[blk.Index - 1], 2, mask);
        }

        /// <summary>
        /// Writes a peak monitor that reacts only to the upper limit. The lower limit is
        /// Single.MinValue with zero lower hysteresis, so no real value can trip it from below.
        /// CheckMonitoring expects exactly these constants, so any change here must also be made
        /// there.
        /// </summary>
        private void SetMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct, bool enableLimitSuppression)
        {
            // These five threshold fields are compared one by one in CheckMonitoring. A change
            // that is not mirrored there makes reading the container throw
            // ProfileConstandException.
            blk.Threshold.Lowerhysteresisvalue = 0;
            blk.Threshold.Lowerlimitvalue = Single.MinValue;
            blk.Threshold.Processvaluemax = Int32.MaxValue;
            blk.Threshold.Upperlimitvalue = threshold;
            blk.Threshold.Upperhysteresisvalue = hysteresis;

            // In this class the data source is the chosen order's peak source, and the status
            // source is the feeder's MeasurementNotOkSource for every monitor.
            blk.Datasource = dataSource;
            blk.Statussource = statusSource;
            // The latching flag and the reset-latch address are stored independently. The flag can
            // therefore be false while a reset-latch address is still present.
            blk.Enablelatching = enableLatching;
            blk.Resetlatchfct = resetLatchFct;
            // Every monitor of one output gets the same suppression flag. That is why
            // ReadFromContainer can take it from a single block.
            blk.Enablelimitsuppr = enableLimitSuppression;
        }

        /// <summary>
        /// Checks that a container block still holds what SetMonitoring would write for the current
        /// settings, and throws ProfileConstandException naming the first field that differs. The
        /// comparisons are exact floats. They hold because both sides cast the same double to float
        /// before comparing.
        /// </summary>
        private void CheckMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct, bool enableLimitSuppression)
        {
            // When the profile helper reports inactive, nothing is checked and no mismatch is
            // raised.
            if(ProfileHelper.checkInactive()){ return; }
            
            // The fields are compared in a fixed order. When several differ, the exception names
            // only the first one in that order, starting with the lower hysteresis.
            if (blk.Threshold.Lowerhysteresisvalue != 0) { throw new ProfileConstandException("Threshold.Lowerhysteresisvalue"); }
            if (blk.Threshold.Lowerlimitvalue != Single.MinValue) { throw new ProfileConstandException("Threshold.Lowerlimitvalue"); }
            if (blk.Threshold.Processvaluemax != Int32.MaxValue) { throw new ProfileConstandException("Threshold.Processvaluemax"); }
            if (blk.Threshold.Upperlimitvalue != threshold) { throw new ProfileConstandException("Threshold.Upperlimitvalue"); }
            if (blk.Threshold.Upperhysteresisvalue != hysteresis) { throw new ProfileConstandException("Threshold.Upperhysteresisvalue"); }

            // Source and flag checks follow the threshold checks, so a container with a wrong
            // threshold and a wrong source reports the threshold.
            if (blk.Datasource != dataSource) { throw new ProfileConstandException("Monitoring.Datasource"); }
            if (blk.Statussource != statusSource) { throw new ProfileConstandException("Monitoring.Statussource"); }
            if (blk.Resetlatchfct != resetLatchFct) { throw new ProfileConstandException("Monitoring.Resetlatchfct"); }
            if (blk.Enablelatching != enableLatching) { throw new ProfileConstandException("Monitoring.Enablelatching"); }
            if (blk.Enablelimitsuppr != enableLimitSuppression) { throw new ProfileConstandException("Monitoring.EnableLimitSuppr"); }
        }

        /// <summary>
        /// Writes a phase monitor as a symmetric band around zero. For example, a threshold of 30
        /// gives limits of -30 and +30, and the same hysteresis is used at both edges. The limits
        /// are applied directly to the phase source.
        /// </summary>
        private void SetPhaseMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct, bool enableLimitSuppression)
        {
            // The lower limit is the negated threshold. CheckPhaseMonitoring compares against
            // -threshold, so both places must compute it the same way.
            blk.Threshold.Lowerlimitvalue = -threshold;
            // For example, a threshold of 30 with a hysteresis of 5 gives a band from -30 to +30,
            // with 5 at each edge. Because both edges share one hysteresis value, the check below
            // can compare either edge with the same float.
            blk.Threshold.Lowerhysteresisvalue = hysteresis;
            blk.Threshold.Processvaluemax = Int32.MaxValue;
            blk.Threshold.Upperlimitvalue = threshold;
            blk.Threshold.Upperhysteresisvalue = hysteresis;

            blk.Datasource = dataSource;
            blk.Statussource = statusSource;
            blk.Enablelatching = enableLatching;
            blk.Resetlatchfct = resetLatchFct;
            blk.Enablelimitsuppr = enableLimitSuppression;
        }

        /// <summary>
        /// Mirror of SetPhaseMonitoring. Every field written there is compared here, and a
        /// difference throws ProfileConstandException.
        /// </summary>
        private void CheckPhaseMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct, bool enableLimitSuppression)
        {
            // The phase check uses the same early return as CheckMonitoring. While the profile
            // helper reports inactive, a phase block is never compared either.
            if(ProfileHelper.checkInactive()){ return; }
            
            // Negating a float is exact, so -threshold here equals the -threshold written by
            // SetPhaseMonitoring for the same double input.
            if (blk.Threshold.Lowerlimitvalue != -threshold) { throw new ProfileConstandException("Threshold.Lowerlimitvalue"); }
            if (blk.Threshold.Lowerhysteresisvalue != hysteresis) { throw new ProfileConstandException("Threshold.Lowerhysteresisvalue"); }
            if (blk.Threshold.Processvaluemax != Int32.MaxValue) { throw new ProfileConstandException("Threshold.Processvaluemax"); }
            if (blk.Threshold.Upperlimitvalue != threshold) { throw new ProfileConstandException("Threshold.Upperlimitvalue"); }
            if (blk.Threshold.Upperhysteresisvalue != hysteresis) { throw new ProfileConstandException("Threshold.Upperhysteresisvalue"); }

            if (blk.Datasource != dataSource) { throw new ProfileConstandException("Monitoring.Datasource"); }
            if (blk.Statussource != statusSource) { throw new ProfileConstandException("Monitoring.Statussource"); }
            if (blk.Resetlatchfct != resetLatchFct) { throw new ProfileConstandException("Monitoring.Resetlatchfct"); }
            if (blk.Enablelatching != enableLatching) { throw new ProfileConstandException("Monitoring.Enablelatching"); }
            if (blk.Enablelimitsuppr != enableLimitSuppression) { throw new ProfileConstandException("Monitoring.EnableLimitSuppr"); }
        }

        /// <summary>
        /// Builds the complete block graph only when the function is both available and enabled.
        /// The eight monitors feed two four-input ORs, one for alert and one for danger. Each OR is
        /// then ANDed with the nominal-speed source, and those AND outputs become AlertSource and
        /// DangerSource.
        /// </summary>
        public override void WriteToContainer(AtgContainer container)
        {
            // An available but disabled function writes only metadata. An unavailable function
            // writes nothing, and AlertSource and DangerSource keep their previous values.
            if (FunctionAvailable && FunctionEnabled)
            {
                // Both blocks are fetched before any allocation. dc is used only in the Number
                // switch at the end, and basisInfo only for the enabled flag.
                var basisInfo = container.GetBlock<BasisInfo>(10, 1);
                var dc = container.GetBlock<DataCaptureEvt>(97, 1);

                // For example, Number 2 yields the key "PP-DOut2.Enabled".
                var pathPrefix = "PP-DOut";
                // The key built here ("PP-DOut" + Number + ".Enabled") must match the key that
                // ReadFromContainer builds. If the key is missing there, the function is treated
                // as disabled.
                basisInfo.SetValue(pathPrefix + Number + ".Enabled", FunctionEnabled);

                // The blocks are tagged so that ReadFromContainer can find them again by tag
                // alone. The count of six must match the six index constants above.
                var logicBlocks = ProfileHelper.AllocBlocks<LogicBlock>(container, 13, 6, x =>
                {
                    // The callback runs once per allocated block, so all six logic blocks carry
                    // the same tag. Without it, ReadFromContainer would not find them.
                    x.Tag = this.tag;
                });
                var orAlertPeak = logicBlocks[AlertOr];
                // The block at DangerOr is held as orAlertPhase. As the SetOr call below shows, it
                // combines the four danger monitors, and its result feeds the danger AND, not the
                // alert one.
                var orAlertPhase = logicBlocks[DangerOr];
                var andAlertNominalSpeed = logicBlocks[AlertNominalSpeedAnd];
                var andDangerNominalSpeed = logicBlocks[DangerNominalSpeedAnd];
                var invertNominalSpeed = logicBlocks[NominalSpeedInvert];
                var orCokNominalSpeed = logicBlocks[CokNominalSpeedOr];


                // Eight monitors are allocated: alert peak and phase and danger peak and phase,
                // for each of the two orders. They get the same tag as the logic blocks.
                var monitoringBlocks = ProfileHelper.AllocBlocks<Monitoring>(container, 6, 8, x =>
                {
                    x.Tag = this.tag;
                });

                // These lookups assume the monitoring index constants; the metadata writer uses
                // the same 0..7 positions literally.
                var monitoringAlertPeak1 = monitoringBlocks[AlertMonitoringPeak1];
                var monitoringAlertPhase1 = monitoringBlocks[AlertMonitoringPhase1];
                var monitoringAlertPeak2 = monitoringBlocks[AlertMonitoringPeak2];
                var monitoringAlertPhase2 = monitoringBlocks[AlertMonitoringPhase2];
                var monitoringDangerPeak1 = monitoringBlocks[DangerMonitoringPeak1];
                var monitoringDangerPhase1 = monitoringBlocks[DangerMonitoringPhase1];
                var monitoringDangerPeak2 = monitoringBlocks[DangerMonitoringPeak2];
                var monitoringDangerPhase2 = monitoringBlocks[DangerMonitoringPhase2];

                // GetValueAddr(1) is the output that every block in this graph hands on. Each OR
                // therefore gets four monitor outputs, and either OR goes high when any one of its
                // four monitors does.
                LogicBlockHelper.SetOr(orAlertPeak, LogicBlockHelper.InversionEnum.None, monitoringAlertPeak1.Address.GetValueAddr(1), monitoringAlertPhase1.Address.GetValueAddr(1), monitoringAlertPeak2.Address.GetValueAddr(1), monitoringAlertPhase2.Address.GetValueAddr(1));
                LogicBlockHelper.SetOr(orAlertPhase, LogicBlockHelper.InversionEnum.None, monitoringDangerPeak1.Address.GetValueAddr(1), monitoringDangerPhase1.Address.GetValueAddr(1), monitoringDangerPeak2.Address.GetValueAddr(1), monitoringDangerPhase2.Address.GetValueAddr(1));
                // Gating with the nominal-speed source means an out-of-limit order raises the
                // combined alert only while that source is set.
                LogicBlockHelper.SetAnd(andAlertNominalSpeed, LogicBlockHelper.InversionEnum.None, feeder.RunsAtNominalSpeedSource, orAlertPeak.Address.GetValueAddr(1));
                // The nominal-speed source is the first AND input on both AND blocks. That is why
                // the nominal-speed status below can read bit 1 of the alert AND.
                LogicBlockHelper.SetAnd(andDangerNominalSpeed, LogicBlockHelper.InversionEnum.None, feeder.RunsAtNominalSpeedSource, orAlertPhase.Address.GetValueAddr(1));
                // This block takes only the nominal-speed source. Its address 2, not its address
                // 1, is what the CoK OR below consumes, and ReadFromContainer expects the same
                // wiring.
                LogicBlockHelper.SetOr(invertNominalSpeed, LogicBlockHelper.InversionEnum.None, feeder.RunsAtNominalSpeedSource);
                // Combines the value at address 2 of the nominal-speed block with the
                // measurement-not-ok source. The result is what the limit-suppression metadata
                // points to.
                LogicBlockHelper.SetOr(orCokNominalSpeed, LogicBlockHelper.InversionEnum.None, invertNominalSpeed.Address.GetValueAddr(2), feeder.MeasurementNotOkSource);

                // SelectedOrder1 and SelectedOrder2 must not be null here. Both are set in
                // InitAvailableOrders whenever a feeder exists.
                var PeakSource1 = SelectedOrder1.PeakSource;
                // Peak monitors read the order's peak source and phase monitors read its phase
                // source. Both come from the OrderSet chosen in the UI.
                var PhaseSource1 = SelectedOrder1.PhaseSource;
                var PeakSource2 = SelectedOrder2.PeakSource;
                var PhaseSource2 = SelectedOrder2.PhaseSource;
                // Latching is always passed as false. The reset-latch function is still written
                // and checked, so CheckMonitoring expects it to match.
                SetMonitoring(monitoringAlertPeak1, PeakSource1, feeder.MeasurementNotOkSource, (float) Peak1AlertThreshold, (float) Peak1Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                // The alert and danger monitors of one peak share the same hysteresis value.
                // ReadFromContainer reads that value back from the alert block only.
                SetMonitoring(monitoringDangerPeak1, PeakSource1, feeder.MeasurementNotOkSource, (float) Peak1DangerThreshold, (float) Peak1Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                // Phase monitors use the symmetric band writer. A phase alert threshold of 30
                // therefore trips outside -30..+30 and not only above +30.
                SetPhaseMonitoring(monitoringAlertPhase1, PhaseSource1, feeder.MeasurementNotOkSource, (float) Phase1AlertThreshold, (float) Phase1Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                SetPhaseMonitoring(monitoringDangerPhase1, PhaseSource1, feeder.MeasurementNotOkSource, (float) Phase1DangerThreshold, (float) Phase1Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                // Order 2 repeats the same four calls with its own sources and thresholds, so the
                // two orders share no monitor.
                SetMonitoring(monitoringAlertPeak2, PeakSource2, feeder.MeasurementNotOkSource, (float) Peak2AlertThreshold, (float) Peak2Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                SetMonitoring(monitoringDangerPeak2, PeakSource2, feeder.MeasurementNotOkSource, (float) Peak2DangerThreshold, (float) Peak2Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                SetPhaseMonitoring(monitoringAlertPhase2, PhaseSource2, feeder.MeasurementNotOkSource, (float) Phase2AlertThreshold, (float) Phase2Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                SetPhaseMonitoring(monitoringDangerPhase2, PhaseSource2, feeder.MeasurementNotOkSource, (float) Phase2DangerThreshold, (float) Phase2Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);

                // The nominal-speed input is taken from input 1 of the alert AND block, and the
                // combined states are taken from the results of the two AND blocks. The status
                // metadata points at these addresses.
                var runsAtNominalSpeedBDS  = CreateLogicStatusBDS(andAlertNominalSpeed, 1u);
                // Both combined states read the result bit of their AND block, so they are already
                // gated by nominal speed.
                var SumAlertBDS            = CreateLogicStatusBDS(andAlertNominalSpeed, 32768u);
                var SumDangeBDS            = CreateLogicStatusBDS(andDangerNominalSpeed, 32768u);
                // The CoK result is read with the same result-bit mask, and only the
                // limit-suppression metadata uses it.
                var cokNominalSpeedBDS     = CreateLogicStatusBDS(orCokNominalSpeed, 32768u);

                // All five block arguments are non-null here, so the metadata writer takes its
                // full branch and uses the default priority 1.
                WriteMetadataToContainer(container, monitoringBlocks, runsAtNominalSpeedBDS, SumAlertBDS, SumDangeBDS, cokNominalSpeedBDS);

                // These two addresses are the subpart's outputs. ReadFromContainer rebuilds them
                // the same way from the tagged AND blocks, so the graph is the only thing that
                // defines them.
                AlertSource = andAlertNominalSpeed.Address.GetValueAddr(1);
                DangerSource = andDangerNominalSpeed.Address.GetValueAddr(1);

                //evaluation for dataCapture only currently supports two channels, however these could be increased via command00 over the container
                switch (Number)
                {
                    case 1:
                        // The same four event ids, two per output, appear as EVT entries in the
                        // AlarmCombined metadata. A change for one output must be made in both
                        // places. For any other Number, dc is left untouched.
                        dc.Datasource[EventIdHelper.GetIDEventIndex(1281u)] = AlertSource;
                        dc.Datasource[EventIdHelper.GetIDEventIndex(1537u)] = DangerSource;
                        break;
                    case 2:
                        dc.Datasource[EventIdHelper.GetIDEventIndex(1282u)] = AlertSource;
                        dc.Datasource[EventIdHelper.GetIDEventIndex(1538u)] = DangerSource;
                        break;
                }
                            }
            else
            {
                // Available but disabled: only the widget and constant metadata are written, with
                // priority 2. Because no blocks are passed, the method takes its else branch and
                // sets AlarmEnabled to false.
                if (FunctionAvailable)
                {
                    // This runs with no blocks, so every pointer to block state is skipped, but
                    // the widget, order names, range and unit entries are still written.
                    WriteMetadataToContainer(container, priority: 2);
                }
            }
        }


        /// <summary>
        /// Writes the status metadata for the widget and the alarm analysis. Every pointer to block
        /// state is written only when all block arguments are supplied; otherwise only AlarmEnabled
        /// = false is stored. The metadata is written back to the container at the end in both
        /// cases.
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container, Monitoring[] monitoringBlks = null, BlockDataSource runsAtNominalSpeedBDS = null, BlockDataSource SumAlertBDS = null, BlockDataSource SumDangeBDS = null, BlockDataSource cokNominalSpeedBDS = null, int priority = 1)
        {
            // meta is read here, filled by every SetElement below, and stored back by
            // SetStatusMetaData at the end of the method. An exception before that point leaves
            // the stored metadata unchanged.
            var meta = ProfileHelper.GetStatusMetaData(container);

            //Widget-Eintrag in der GUI
            var widgetPath = $"{feeder.MetaDataGuiPath}.Widgets.PeakPhaseMonitoring";
            // For example, a GUI path "X" gives "X.Widgets.PeakPhaseMonitoring". The priority is 1
            // from WriteToContainer's enabled branch and 2 from its disabled branch.
            UIMetaDataPeakPhaseWidgetPaths.SetUiWidget(meta, widgetPath, priority, GuiWidgetOrder.ANALYSIS_ORDER_VALUES, "lblPeakPhase");
            
            //Order 1
            meta.SetElement($"{widgetPath}.SelectedOrder1.Name.C", SelectedOrder1.OrderNameId);
            // These entries run in both branches, so SelectedOrder1 and SelectedOrder2 must be set
            // even when the function is disabled.
            meta.SetElement($"{widgetPath}.SelectedOrder1.Peak.Value.DS", SelectedOrder1.PeakValue);
            meta.SetElement($"{widgetPath}.SelectedOrder1.Phase.Value.DS", SelectedOrder1.PhaseValue);
            meta.SetElement($"{widgetPath}.SelectedOrder1.Phase.Baseline.C", SelectedOrder1.PhaseBaseline);
            //Order 2
            meta.SetElement($"{widgetPath}.SelectedOrder2.Name.C", SelectedOrder2.OrderNameId);
            meta.SetElement($"{widgetPath}.SelectedOrder2.Peak.Value.DS", SelectedOrder2.PeakValue);
            meta.SetElement($"{widgetPath}.SelectedOrder2.Phase.Value.DS", SelectedOrder2.PhaseValue);
            meta.SetElement($"{widgetPath}.SelectedOrder2.Phase.Baseline.C", SelectedOrder2.PhaseBaseline);
            //Monitoring
            meta.SetElement($"{widgetPath}.PeakRangeMin.C", feeder.PeakMeasuringRangeMin);
            // The range is read from the feeder directly here, while the unit goes through the
            // PeakUnitId property, which falls back to an empty string only when there is no
            // feeder.
            meta.SetElement($"{widgetPath}.PeakRangeMax.C", feeder.PeakMeasuringRangeMax);
            meta.SetElement($"{widgetPath}.PeakUnit.C", PeakUnitId);

            // All five block arguments must be present. If any one is null, the whole alarm
            // section is skipped and the alarm is reported as disabled.
            if(monitoringBlks != null && runsAtNominalSpeedBDS != null && cokNominalSpeedBDS != null && SumAlertBDS != null && SumDangeBDS != null) { 

                    // These indexes must follow the same layout as the monitoring index constants
                    // of the class.
                    var monitoringAlertPeak1 = monitoringBlks[0];
                    var monitoringAlertPhase1 = monitoringBlks[1];
                    var monitoringAlertPeak2 = monitoringBlks[2];
                    var monitoringAlertPhase2 = monitoringBlks[3];
                    var monitoringDangerPeak1 = monitoringBlks[4];
                    var monitoringDangerPhase1 = monitoringBlks[5];
                    var monitoringDangerPeak2 = monitoringBlks[6];
                    var monitoringDangerPhase2 = monitoringBlks[7];

                    // Each of the eight monitors gets a NOK-state source that reads its own
                    // element of the system status, located through its block Index.
                    var monitoringAlertPeak1BDS     = CreateMonitoringStatusBDS(monitoringAlertPeak1, monStateConst.STATUS_MON_IS_NOK);
                    var monitoringAlertPhase1BDS    = CreateMonitoringStatusBDS(monitoringAlertPhase1, monStateConst.STATUS_MON_IS_NOK);
                    var monitoringAlertPeak2BDS     = CreateMonitoringStatusBDS(monitoringAlertPeak2, monStateConst.STATUS_MON_IS_NOK);
                    var monitoringAlertPhase2BDS    = CreateMonitoringStatusBDS(monitoringAlertPhase2, monStateConst.STATUS_MON_IS_NOK);
                    var monitoringDangerPeak1BDS    = CreateMonitoringStatusBDS(monitoringDangerPeak1, monStateConst.STATUS_MON_IS_NOK);
                    var monitoringDangerPhase1BDS   = CreateMonitoringStatusBDS(monitoringDangerPhase1, monStateConst.STATUS_MON_IS_NOK);
                    var monitoringDangerPeak2BDS    = CreateMonitoringStatusBDS(monitoringDangerPeak2, monStateConst.STATUS_MON_IS_NOK);
                    var monitoringDangerPhase2BDS   = CreateMonitoringStatusBDS(monitoringDangerPhase2, monStateConst.STATUS_MON_IS_NOK);
                    
                    // The same eight monitors also get a latch-active source. With latching
                    // written as false, this bit reflects whatever the device reports for an
                    // unlatched monitor.
                    var monitoringAlertPeak1LaBDS     = CreateMonitoringStatusBDS(monitoringAlertPeak1, monStateConst.STATUS_MON_LATCH_ACTIVE);
                    var monitoringAlertPhase1LaBDS    = CreateMonitoringStatusBDS(monitoringAlertPhase1, monStateConst.STATUS_MON_LATCH_ACTIVE);
                    var monitoringAlertPeak2LaBDS     = CreateMonitoringStatusBDS(monitoringAlertPeak2, monStateConst.STATUS_MON_LATCH_ACTIVE);
                    var monitoringAlertPhase2LaBDS    = CreateMonitoringStatusBDS(monitoringAlertPhase2, monStateConst.STATUS_MON_LATCH_ACTIVE);
                    var monitoringDangerPeak1LaBDS    = CreateMonitoringStatusBDS(monitoringDangerPeak1, monStateConst.STATUS_MON_LATCH_ACTIVE);
                    var monitoringDangerPhase1LaBDS   = CreateMonitoringStatusBDS(monitoringDangerPhase1, monStateConst.STATUS_MON_LATCH_ACTIVE);
                    var monitoringDangerPeak2LaBDS    = CreateMonitoringStatusBDS(monitoringDangerPeak2, monStateConst.STATUS_MON_LATCH_ACTIVE);
                    var monitoringDangerPhase2LaBDS   = CreateMonitoringStatusBDS(monitoringDangerPhase2, monStateConst.STATUS_MON_LATCH_ACTIVE);
                    
                    // Limit and hysteresis sources read the monitor block's own threshold fields,
                    // not the system status. For a phase monitor this is the positive edge of the
                    // band, for example +30 for a band of -30..+30.
                    var monitoringAlertPeak1LimitDS      = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringAlertPeak1.Address, m => m._Threshold._UpperLimitValue);
                    var monitoringAlertPhase1LimitDS     = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringAlertPhase1.Address, m => m._Threshold._UpperLimitValue);
                    var monitoringAlertPeak2LimitDS      = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringAlertPeak2.Address, m => m._Threshold._UpperLimitValue);
                    var monitoringAlertPhase2LimitDS     = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringAlertPhase2.Address, m => m._Threshold._UpperLimitValue);
                    var monitoringDangerPeak1LimitDS     = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringDangerPeak1.Address, m => m._Threshold._UpperLimitValue);
                    var monitoringDangerPhase1LimitDS    = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringDangerPhase1.Address, m => m._Threshold._UpperLimitValue);
                    var monitoringDangerPeak2LimitDS     = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringDangerPeak2.Address, m => m._Threshold._UpperLimitValue);
                    var monitoringDangerPhase2LimitDS    = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringDangerPhase2.Address, m => m._Threshold._UpperLimitValue);
                    
                    // Only the upper hysteresis is exposed. For phase monitors it equals the lower
                    // one, so nothing is lost.
                    var monitoringAlertPeak1HysteresisDS      = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringAlertPeak1.Address, m => m._Threshold._UpperHysteresisValue);
                    var monitoringAlertPhase1HysteresisDS     = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringAlertPhase1.Address, m => m._Threshold._UpperHysteresisValue);
                    var monitoringAlertPeak2HysteresisDS      = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringAlertPeak2.Address, m => m._Threshold._UpperHysteresisValue);
                    var monitoringAlertPhase2HysteresisDS     = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringAlertPhase2.Address, m => m._Threshold._UpperHysteresisValue);
                    var monitoringDangerPeak1HysteresisDS     = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringDangerPeak1.Address, m => m._Threshold._UpperHysteresisValue);
                    var monitoringDangerPhase1HysteresisDS    = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringDangerPhase1.Address, m => m._Threshold._UpperHysteresisValue);
                    var monitoringDangerPeak2HysteresisDS     = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringDangerPeak2.Address, m => m._Threshold._UpperHysteresisValue);
                    var monitoringDangerPhase2HysteresisDS    = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitoringDangerPhase2.Address, m => m._Threshold._UpperHysteresisValue);

                    //Alarm condition 1
                    //Peak 1
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Peak.AlertAlarm.State.DS", monitoringAlertPeak1BDS);
                    // In this method the data-source objects built above go under keys ending in
                    // .DS, and fixed settings such as names, baselines and ranges go under .C.
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Peak.AlertAlarm.Latched.DS", monitoringAlertPeak1LaBDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Peak.AlertAlarm.Threshold.DS", monitoringAlertPeak1LimitDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Peak.AlertAlarm.Hysteresis.DS", monitoringAlertPeak1HysteresisDS);

                    // The danger peak monitor gets its own hysteresis source even though
                    // SetMonitoring wrote it with the same value as the alert peak monitor.
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Peak.DangerAlarm.State.DS", monitoringDangerPeak1BDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Peak.DangerAlarm.Latched.DS", monitoringDangerPeak1LaBDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Peak.DangerAlarm.Threshold.DS", monitoringDangerPeak1LimitDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Peak.DangerAlarm.Hysteresis.DS", monitoringDangerPeak1HysteresisDS);

                    //Phase 1
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Phase.AlertAlarm.State.DS", monitoringAlertPhase1BDS);
                    // The phase entries mirror the peak ones, with the band's positive limit and
                    // shared hysteresis as sources.
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Phase.AlertAlarm.Latched.DS", monitoringAlertPhase1LaBDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Phase.AlertAlarm.Threshold.DS", monitoringAlertPhase1LimitDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Phase.AlertAlarm.Hysteresis.DS", monitoringAlertPhase1HysteresisDS);

                    meta.SetElement($"{widgetPath}.SelectedOrder1.Phase.DangerAlarm.State.DS", monitoringDangerPhase1BDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Phase.DangerAlarm.Latched.DS", monitoringDangerPhase1LaBDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Phase.DangerAlarm.Threshold.DS", monitoringDangerPhase1LimitDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder1.Phase.DangerAlarm.Hysteresis.DS", monitoringDangerPhase1HysteresisDS);

                    //Alarm condition 2
                    //Peak 2
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Peak.AlertAlarm.State.DS", monitoringAlertPeak2BDS);
                    // Order 2's widget entries follow the same key layout as order 1, with
                    // SelectedOrder2 in the path.
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Peak.AlertAlarm.Latched.DS", monitoringAlertPeak2LaBDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Peak.AlertAlarm.Threshold.DS", monitoringAlertPeak2LimitDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Peak.AlertAlarm.Hysteresis.DS", monitoringAlertPeak2HysteresisDS);

                    meta.SetElement($"{widgetPath}.SelectedOrder2.Peak.DangerAlarm.State.DS", monitoringDangerPeak2BDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Peak.DangerAlarm.Latched.DS", monitoringDangerPeak2LaBDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Peak.DangerAlarm.Threshold.DS", monitoringDangerPeak2LimitDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Peak.DangerAlarm.Hysteresis.DS", monitoringDangerPeak2HysteresisDS);

                    //Phase 2
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Phase.AlertAlarm.State.DS", monitoringAlertPhase2BDS);
                    // The phase entries for order 2 close the widget block. The order-validity and
                    // nominal-speed entries follow.
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Phase.AlertAlarm.Latched.DS", monitoringAlertPhase2LaBDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Phase.AlertAlarm.Threshold.DS", monitoringAlertPhase2LimitDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Phase.AlertAlarm.Hysteresis.DS", monitoringAlertPhase2HysteresisDS);

                    meta.SetElement($"{widgetPath}.SelectedOrder2.Phase.DangerAlarm.State.DS", monitoringDangerPhase2BDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Phase.DangerAlarm.Latched.DS", monitoringDangerPhase2LaBDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Phase.DangerAlarm.Threshold.DS", monitoringDangerPhase2LimitDS);
                    meta.SetElement($"{widgetPath}.SelectedOrder2.Phase.DangerAlarm.Hysteresis.DS", monitoringDangerPhase2HysteresisDS);

                    //Order validity
                    meta.SetElement($"{widgetPath}.IsOrderResultValid.DS", feeder.IsOrderResultValidValueSource);
                    // Validity has two sources here: the feeder's order-result-valid value and its
                    // measurement-not-ok block source. The two flags after them are fixed values.
                    meta.SetElement($"{widgetPath}.IsOrderResultValid.DS2", feeder.MeasurementNotOkBlockDataSource);
                    meta.SetElement($"{widgetPath}.IsOrderResultValid.IS2", true);
                    meta.SetElement($"{widgetPath}.IsOrderResultValid.LF", (byte)1);

                    //Nominal speed
                    meta.SetElement($"{widgetPath}.RunsAtNominalSpeed.DS", runsAtNominalSpeedBDS);

                    // The limit-suppression entries are written only when suppression is on, and
                    // they use the cokNominalSpeed result as their source.
                    if (LimitSuppressionEnabled)
                    {
                        // This is called only while suppression is on. Turning suppression off
                        // writes no suppression entries at all, so the entries of this method
                        // contain nothing to remove them.
                        LimitHelper.SetMetaDataLimitSuppression(meta, feeder.MetaDataGuiPath, cokNominalSpeedBDS, feeder.MeasureChannel, Number);
                    }

                    //Alarm out of nominal speed
                    string alarmName = null;
                    string lblName = null;
                    // Notification names exist only for Number 1 and 2. For any other Number,
                    // alarmName stays null and the keys below are built with an empty name.
                    switch (Number)
                    {
                        case 1:
                            alarmName = "OutOfNominalSpeedRange1";
                            lblName = "lblOutOfNominalSpeedRangeForPeakPhase1";
                            break;
                        case 2:
                            alarmName = "OutOfNominalSpeedRange2";
                            lblName = "lblOutOfNominalSpeedRangeForPeakPhase2";
                            break;
                    }
                    meta.SetElement($"GUI.Notification.Info.{alarmName}.State.1.State.DS", runsAtNominalSpeedBDS);
                    meta.SetElement($"GUI.Notification.Info.{alarmName}.State.1.State.I", true);
                    meta.SetElement($"GUI.Notification.Info.{alarmName}.Text.TT", lblName);

                    //Enum mapping for physical units
                    var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

                    //Alarm analysis
                    var analysisOrderPath = $"{feeder.MetaDataDataPath}.Analysis.Order";

                    //Alarm condition 1
                    //Order
                    meta.SetElement($"{analysisOrderPath}.Alarm1.SelectedOrderName.C", SelectedOrder1.OrderNameId);
                    // Name and Id are both stored, so the analysis side can identify the order
                    // without matching sources.
                    meta.SetElement($"{analysisOrderPath}.Alarm1.SelectedOrderId.C", SelectedOrder1.Id);
                    //Peak 1
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakValue.DS", SelectedOrder1.PeakValue);
                    // Peak entries take their unit id from feeder.PeakUnitId, translated by the
                    // i18n manager. Every value, limit and hysteresis entry of one peak therefore
                    // shares one unit.
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakValue.U", i18nManager.GetUnitId(feeder.PeakUnitId));
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakAlertState.DS", monitoringAlertPeak1BDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakAlertLatched.DS", monitoringAlertPeak1LaBDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakAlertLimit.DS", monitoringAlertPeak1LimitDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakAlertLimit.U", i18nManager.GetUnitId(feeder.PeakUnitId));
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakAlertHysteresis.DS", monitoringAlertPeak1HysteresisDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakAlertHysteresis.U", i18nManager.GetUnitId(feeder.PeakUnitId));
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakDangerState.DS", monitoringDangerPeak1BDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakDangerLatched.DS", monitoringDangerPeak1LaBDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakDangerLimit.DS", monitoringDangerPeak1LimitDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakDangerLimit.U", i18nManager.GetUnitId(feeder.PeakUnitId));
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakDangerHysteresis.DS", monitoringDangerPeak1HysteresisDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PeakDangerHysteresis.U", i18nManager.GetUnitId(feeder.PeakUnitId));
                    //Phase 1
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseValue.DS", SelectedOrder1.PhaseValue);
                    // Phase entries use the fixed unit key "unit_grad" instead of the feeder's
                    // unit, because the phase limits are written as a band in that unit.
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseValue.U", i18nManager.GetUnitId("unit_grad"));
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseBaseline.C", SelectedOrder1.PhaseBaseline);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseBaseline.U", i18nManager.GetUnitId("unit_grad"));
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseAlertState.DS", monitoringAlertPhase1BDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseAlertLatched.DS", monitoringAlertPhase1LaBDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseAlertLimit.DS", monitoringAlertPhase1LimitDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseAlertLimit.U", i18nManager.GetUnitId("unit_grad"));
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseAlertHysteresis.DS", monitoringAlertPhase1HysteresisDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseAlertHysteresis.U", i18nManager.GetUnitId("unit_grad"));
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseDangerState.DS", monitoringDangerPhase1BDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseDangerLatched.DS", monitoringDangerPhase1LaBDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseDangerLimit.DS", monitoringDangerPhase1LimitDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseDangerLimit.U", i18nManager.GetUnitId("unit_grad"));
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseDangerHysteresis.DS", monitoringDangerPhase1HysteresisDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm1.PhaseDangerHysteresis.U", i18nManager.GetUnitId("unit_grad"));

                    //Alarm condition 2
                    //Order
                    meta.SetElement($"{analysisOrderPath}.Alarm2.SelectedOrderName.C", SelectedOrder2.OrderNameId);
                    // Alarm2 repeats the Alarm1 layout for SelectedOrder2. A key added to one
                    // alarm must be added to the other.
                    meta.SetElement($"{analysisOrderPath}.Alarm2.SelectedOrderId.C", SelectedOrder2.Id);
                    //Peak 2    
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakValue.DS", SelectedOrder2.PeakValue);
                    // As for Alarm1, every peak entry of order 2 carries the feeder's peak unit.
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakValue.U", i18nManager.GetUnitId(feeder.PeakUnitId));
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakAlertState.DS", monitoringAlertPeak2BDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakAlertLatched.DS", monitoringAlertPeak2LaBDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakAlertLimit.DS", monitoringAlertPeak2LimitDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakAlertLimit.U", i18nManager.GetUnitId(feeder.PeakUnitId));
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakAlertHysteresis.DS", monitoringAlertPeak2HysteresisDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakAlertHysteresis.U", i18nManager.GetUnitId(feeder.PeakUnitId));
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakDangerState.DS", monitoringDangerPeak2BDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakDangerLatched.DS", monitoringDangerPeak2LaBDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakDangerLimit.DS", monitoringDangerPeak2LimitDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakDangerLimit.U", i18nManager.GetUnitId(feeder.PeakUnitId));
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakDangerHysteresis.DS", monitoringDangerPeak2HysteresisDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PeakDangerHysteresis.U", i18nManager.GetUnitId(feeder.PeakUnitId));
                    //Phase 2
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseValue.DS", SelectedOrder2.PhaseValue);
                    // As for Alarm1, every phase entry of order 2 carries "unit_grad".
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseValue.U", i18nManager.GetUnitId("unit_grad"));
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseBaseline.C", SelectedOrder2.PhaseBaseline);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseBaseline.U", i18nManager.GetUnitId("unit_grad"));
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseAlertState.DS", monitoringAlertPhase2BDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseAlertLatched.DS", monitoringAlertPhase2LaBDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseAlertLimit.DS", monitoringAlertPhase2LimitDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseAlertLimit.U", i18nManager.GetUnitId("unit_grad"));
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseAlertHysteresis.DS", monitoringAlertPhase2HysteresisDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseAlertHysteresis.U", i18nManager.GetUnitId("unit_grad"));
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseDangerState.DS", monitoringDangerPhase2BDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseDangerLatched.DS", monitoringDangerPhase2LaBDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseDangerLimit.DS", monitoringDangerPhase2LimitDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseDangerLimit.U", i18nManager.GetUnitId("unit_grad"));
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseDangerHysteresis.DS", monitoringDangerPhase2HysteresisDS);
                    meta.SetElement($"{analysisOrderPath}.Alarm2.PhaseDangerHysteresis.U", i18nManager.GetUnitId("unit_grad"));

                    //Alarm combined
                    switch (Number)
                    {
                        case 1:
                            // The combined states point at the AND results, so the events fire
                            // only while nominal speed is reported. IDA is written only for the
                            // danger state, not for the alert state.
                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.AlertState.DS", SumAlertBDS);
                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.AlertState.EVT", EventIdHelper.GetIDEventID(1281u));
                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.AlertState.IV", true);

                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.DangerState.DS", SumDangeBDS);
                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.DangerState.EVT", EventIdHelper.GetIDEventID(1537u));
                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.DangerState.IV", true);
                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.DangerState.IDA", true);
                            break;
                        case 2:
                            // Output 2 differs from output 1 only in its event ids. Any other
                            // Number writes no AlarmCombined entries.
                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.AlertState.DS", SumAlertBDS);
                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.AlertState.EVT", EventIdHelper.GetIDEventID(1282u));
                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.AlertState.IV", true);

                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.DangerState.DS", SumDangeBDS);
                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.DangerState.EVT", EventIdHelper.GetIDEventID(1538u));
                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.DangerState.IV", true);
                            meta.SetElement($"{analysisOrderPath}.AlarmCombined.DangerState.IDA", true);
                            break;
                    }

                    //Nominal speed
                    meta.SetElement($"{analysisOrderPath}.RunsAtNominalSpeed.DS", runsAtNominalSpeedBDS);

                    //enabled
                    meta.SetElement($"{analysisOrderPath}.AlarmEnabled.C", FunctionEnabled);
            }
            else//alarms not available -> set to false:
            {
                // This is reached when any block argument is null. The disabled branch of
                // WriteToContainer always lands here.
                var analysisOrderPath = $"{feeder.MetaDataDataPath}.Analysis.Order";
                meta.SetElement($"{analysisOrderPath}.AlarmEnabled.C", false);
            }

            // The metadata is stored once, after both branches, so a partial write of the entries
            // above is never saved separately.
            ProfileHelper.SetStatusMetaData(container, meta);
        }

        /// <summary>
        /// Restores the settings from the container and then checks every block against what
        /// WriteToContainer would produce. The first mismatch throws ProfileConstandException. The
        /// change-detector snapshot is always taken at the end, so a freshly loaded state counts as
        /// unchanged.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container)
        {
            // This is the same basis block that WriteToContainer writes the enabled flag to, so
            // the two must use identical coordinates.
            var basisInfo = container.GetBlock<BasisInfo>(10, 1);
            // For example, Number 1 gives "PP-DOut1" and the key "PP-DOut1.Enabled".
            var pathPrefix = $"PP-DOut{Number}";
            // A missing Enabled path reads as disabled.
            FunctionEnabled = basisInfo.PathExist($"{pathPrefix}.Enabled") && basisInfo.GetValue<bool>($"{pathPrefix}.Enabled");

            // Default limits are applied only when the function is disabled. When it is enabled,
            // they are overwritten by the values read from the blocks below.
            if (!FunctionEnabled)
            {
                SetDefaultLimits();
            }

            // When this is false, the selections, suppression flag and sources keep their current
            // values, and the thresholds hold the defaults if the function was disabled. Only the
            // change-detector snapshot below still runs.
            if (FunctionEnabled && FunctionAvailable)
            {

                // The blocks are found by tag, so each output number reads only its own blocks.
                var logicBlocks = ProfileHelper.GetAllocBlocks<LogicBlock>(container, 13, x => x.Tag == this.tag);
                LogicBlock orAlertPeak = null;
                LogicBlock orAlertPhase = null;
                LogicBlock andNominalSpeedAlert = null;
                LogicBlock andNominalSpeedDanger = null;
                LogicBlock invertNominalSpeed = null;
                LogicBlock orCokNominalSpeed = null;
                // The guards below tolerate fewer than four tagged logic blocks by leaving the
                // missing ones null.
                if (logicBlocks.Length > 0)
                {
                    orAlertPeak = logicBlocks[0];
                }
                if (logicBlocks.Length > 1)
                {
                    orAlertPhase = logicBlocks[1];
                }
                if (logicBlocks.Length > 2)
                {
                    andNominalSpeedAlert = logicBlocks[2];
                }
                if (logicBlocks.Length > 3)
                {
                    andNominalSpeedDanger = logicBlocks[3];
                }

                // At least eight tagged monitoring blocks are assumed here, in the write order.
                var monitoringBlocks = ProfileHelper.GetAllocBlocks<Monitoring>(container, 6, x => x.Tag == this.tag);

                // These lookups take positions 0..7 directly, with no length guard, unlike the
                // logic blocks above.
                var monitoringAlertPeak1 = monitoringBlocks[0];
                var monitoringAlertPhase1 = monitoringBlocks[1];
                var monitoringAlertPeak2 = monitoringBlocks[2];
                var monitoringAlertPhase2 = monitoringBlocks[3];
                var monitoringDangerPeak1 = monitoringBlocks[4];
                var monitoringDangerPhase1 = monitoringBlocks[5];
                var monitoringDangerPeak2 = monitoringBlocks[6];
                var monitoringDangerPhase2 = monitoringBlocks[7];

                // Limit suppression is read from the first alert peak monitor only, because every
                // monitor is written with the same flag.
                LimitSuppressionEnabled = monitoringAlertPeak1.Enablelimitsuppr;
                // The order is recovered by matching its peak source. If no order matches, the
                // selection becomes null and the dereference further down fails.
                SelectedOrder1 = AvailableOrders.FirstOrDefault(x => x.PeakSource == monitoringAlertPeak1.Datasource);
                SelectedOrder2 = AvailableOrders.FirstOrDefault(x => x.PeakSource == monitoringAlertPeak2.Datasource);
                // Each threshold is a float widened to double. The value shown in the editor is
                // therefore the float stored in the block, not the double that was typed.
                Peak1AlertThreshold = monitoringAlertPeak1.Threshold.Upperlimitvalue;
                Peak1DangerThreshold = monitoringDangerPeak1.Threshold.Upperlimitvalue;
                // The hysteresis for peak comes from the alert block and the hysteresis for phase
                // from the danger block. Both are written with the same value, so either block
                // gives the stored setting.
                Peak1Hysteresis = monitoringAlertPeak1.Threshold.Upperhysteresisvalue;
                Phase1AlertThreshold = monitoringAlertPhase1.Threshold.Upperlimitvalue;
                Phase1DangerThreshold = monitoringDangerPhase1.Threshold.Upperlimitvalue;
                Phase1Hysteresis = monitoringDangerPhase1.Threshold.Upperhysteresisvalue;
                Peak2AlertThreshold = monitoringAlertPeak2.Threshold.Upperlimitvalue;
                Peak2DangerThreshold = monitoringDangerPeak2.Threshold.Upperlimitvalue;
                Peak2Hysteresis = monitoringAlertPeak2.Threshold.Upperhysteresisvalue;
                Phase2AlertThreshold = monitoringAlertPhase2.Threshold.Upperlimitvalue;
                Phase2DangerThreshold = monitoringDangerPhase2.Threshold.Upperlimitvalue;
                Phase2Hysteresis = monitoringDangerPhase2.Threshold.Upperhysteresisvalue;
                // The OR checks expect the same four monitor outputs in the same order that
                // WriteToContainer wired them.
                LogicBlockHelper.CheckOr(orAlertPeak, LogicBlockHelper.InversionEnum.None, monitoringAlertPeak1.Address.GetValueAddr(1), monitoringAlertPhase1.Address.GetValueAddr(1), monitoringAlertPeak2.Address.GetValueAddr(1), monitoringAlertPhase2.Address.GetValueAddr(1));
                LogicBlockHelper.CheckOr(orAlertPhase, LogicBlockHelper.InversionEnum.None, monitoringDangerPeak1.Address.GetValueAddr(1), monitoringDangerPhase1.Address.GetValueAddr(1), monitoringDangerPeak2.Address.GetValueAddr(1), monitoringDangerPhase2.Address.GetValueAddr(1));
                // The AND checks expect the nominal-speed source first and the OR result second,
                // as SetAnd wrote them.
                LogicBlockHelper.CheckAnd(andNominalSpeedAlert, LogicBlockHelper.InversionEnum.None, this.feeder.RunsAtNominalSpeedSource, orAlertPeak.Address.GetValueAddr(1));
                LogicBlockHelper.CheckAnd(andNominalSpeedDanger, LogicBlockHelper.InversionEnum.None, this.feeder.RunsAtNominalSpeedSource, orAlertPhase.Address.GetValueAddr(1));

                // When the container holds fewer than six tagged logic blocks, the inverter and
                // CoK blocks are not checked.
                if (logicBlocks.Length >= 6)
                {
                    // Position 5 is the CoK OR and position 4 the nominal-speed block, matching
                    // CokNominalSpeedOr and NominalSpeedInvert.
                    orCokNominalSpeed = logicBlocks[5];
                    invertNominalSpeed = logicBlocks[4];
                    LogicBlockHelper.CheckOr(invertNominalSpeed, LogicBlockHelper.InversionEnum.None, this.feeder.RunsAtNominalSpeedSource);
                    LogicBlockHelper.CheckOr(orCokNominalSpeed, LogicBlockHelper.InversionEnum.None, invertNominalSpeed.Address.GetValueAddr(2), this.feeder.MeasurementNotOkSource);

                }

                var PeakSource1 = SelectedOrder1.PeakSource;
                var PhaseSource1 = SelectedOrder1.PhaseSource;
                var PeakSource2 = SelectedOrder2.PeakSource;
                var PhaseSource2 = SelectedOrder2.PhaseSource;
                // Thresholds and some hysteresis values were just copied from these blocks. The
                // checks can therefore only fail on the fixed lower fields, Processvaluemax,
                // sources, latching, the reset-latch address, the suppression flag of every
                // monitor except the first alert peak one, and the hysteresis of the danger peak
                // and alert phase monitors.
                CheckMonitoring(monitoringAlertPeak1, PeakSource1, feeder.MeasurementNotOkSource, (float) Peak1AlertThreshold, (float) Peak1Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                CheckMonitoring(monitoringDangerPeak1, PeakSource1, feeder.MeasurementNotOkSource, (float) Peak1DangerThreshold, (float) Peak1Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                CheckPhaseMonitoring(monitoringAlertPhase1, PhaseSource1, feeder.MeasurementNotOkSource, (float) Phase1AlertThreshold, (float) Phase1Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                CheckPhaseMonitoring(monitoringDangerPhase1, PhaseSource1, feeder.MeasurementNotOkSource, (float) Phase1DangerThreshold, (float) Phase1Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                CheckMonitoring(monitoringAlertPeak2, PeakSource2, feeder.MeasurementNotOkSource, (float) Peak2AlertThreshold, (float) Peak2Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                CheckMonitoring(monitoringDangerPeak2, PeakSource2, feeder.MeasurementNotOkSource, (float) Peak2DangerThreshold, (float) Peak2Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                CheckPhaseMonitoring(monitoringAlertPhase2, PhaseSource2, feeder.MeasurementNotOkSource, (float) Phase2AlertThreshold, (float) Phase2Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                CheckPhaseMonitoring(monitoringDangerPhase2, PhaseSource2, feeder.MeasurementNotOkSource, (float) Phase2DangerThreshold, (float) Phase2Hysteresis, false, _ba_ResetLatchFct, LimitSuppressionEnabled);
                // When the AND block is absent, the source falls back to block address 0,0,0.
                DangerSource = andNominalSpeedDanger != null ? andNominalSpeedDanger.Address.GetValueAddr(1) : new BlockAddress(0, 0, 0);
                // Both sources are rebuilt from the AND results, matching what WriteToContainer
                // assigned.
                AlertSource = andNominalSpeedAlert != null ? andNominalSpeedAlert.Address.GetValueAddr(1) : new BlockAddress(0, 0, 0);
            }
            // The snapshot is taken on every path, including disabled and unavailable, so a load
            // never leaves HasChanges set.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// The defaults scale with the peak measuring range. For example, a range maximum of 100
        /// gives a danger limit of 80 and an alert limit of 60. The phase defaults are a fixed 60
        /// for danger and 30 for alert. Hysteresis is not touched.
        /// </summary>
        public override void SetDefaultLimits()
        {
            // Peak defaults read PeakMeasuringRangeMax, which is 0 when there is no feeder, so
            // both peak defaults become 0 in that case.
            Phase1DangerThreshold = 60;
            Phase2DangerThreshold = 60;
            Phase1AlertThreshold = 30;
            Phase2AlertThreshold = 30;
            Peak1DangerThreshold = PeakMeasuringRangeMax * 0.8;
            Peak2DangerThreshold = PeakMeasuringRangeMax * 0.8;
            Peak1AlertThreshold = PeakMeasuringRangeMax * 0.6;
            Peak2AlertThreshold = PeakMeasuringRangeMax * 0.6;
        }


        /// <summary>
        /// The value is anchored with ^ and $, and every grouped property in this class carries the
        /// group name "PeakPhase".
        /// </summary>
        public override String Group => "^PeakPhase$";

        /// <summary>
        /// Builds five OrderSets with ids 1..5. Each one has its reference sources, an accessor for
        /// its phase reference value on the feeder, and its live peak and phase value sources.
        /// </summary>
        private void InitAvailableOrders()
        {
            if (feeder != null)
            {
                // The list order sets the default selections below and the order in which
                // FirstOrDefault searches when reading a container.
                _availableOrders = new List<OrderSet>
                {
                    new OrderSet((UInt16)1, "Na", "lblNaOrder", feeder.NaOrderPeakRefSource, feeder.NaOrderPhaseRefSource, feeder, x => x.NaOrderPhaseRefValue, feeder.NaOrderPeakValueSource, feeder.NaOrderPhaseValueSource),
                    new OrderSet((UInt16)2, "Nb", "lblNbOrder", feeder.NbOrderPeakRefSource, feeder.NbOrderPhaseRefSource, feeder, x => x.NbOrderPhaseRefValue, feeder.NbOrderPeakValueSource, feeder.NbOrderPhaseValueSource),
                    new OrderSet((UInt16)3, "Nc", "lblNcOrder", feeder.NcOrderPeakRefSource, feeder.NcOrderPhaseRefSource, feeder, x => x.NcOrderPhaseRefValue, feeder.NcOrderPeakValueSource, feeder.NcOrderPhaseValueSource),
                    new OrderSet((UInt16)4, "Nd", "lblNdOrder", feeder.NdOrderPeakRefSource, feeder.NdOrderPhaseRefSource, feeder, x => x.NdOrderPhaseRefValue, feeder.NdOrderPeakValueSource, feeder.NdOrderPhaseValueSource),
                    new OrderSet((UInt16)5, "Ne", "lblNeOrder", feeder.NeOrderPeakRefSource, feeder.NeOrderPhaseRefSource, feeder, x => x.NeOrderPhaseRefValue, feeder.NeOrderPeakValueSource, feeder.NeOrderPhaseValueSource)
                };
                // The list change is raised before the selections are set, so a bound selector
                // already has its items when the selections arrive.
                RaisePropertyChanged(nameof(AvailableOrders));
                // At least two orders must be in the list for these default selections to work.
                SelectedOrder1 = AvailableOrders.First();
                // With the list above, order 1 defaults to the first entry (Na) and order 2 to the
                // second (Nb).
                SelectedOrder2 = AvailableOrders.ElementAt(1);
            }
        }

        /// <summary>
        /// AvailableOrders stays null when there is no feeder, because InitAvailableOrders skips
        /// the whole list then.
        /// </summary>
        public IEnumerable<OrderSet> AvailableOrders => _availableOrders;

        public double PeakMeasuringRangeMin
        {
            // These getters fall back to 0 or an empty string without a feeder, so the range
            // validators and unit labels still have values to show.
            get { return feeder == null ? 0 : feeder.PeakMeasuringRangeMin; }
        }

        public double PeakMeasuringRangeMax
        {
            get { return feeder == null ? 0 : feeder.PeakMeasuringRangeMax; }
        }

        public string PeakUnitId
        {
            get { return feeder == null ? "" : feeder.PeakUnitId; }
        }

        /// <summary>
        /// Returns a string because the Active attributes refer to it as "!limitMonitoringActive".
        /// When the function is disabled, the dependent fields are inactive.
        /// </summary>
        public string limitMonitoringActive()
        {
            // For example, with FunctionEnabled false this returns "false", which the Active
            // attributes use to disable every dependent field.
            return !FunctionEnabled ? "false" : "true";
        }

        [DisplayName("lblEnabled")]
        [Description("ttEnabled")]
        [Group("PeakPhase")]
        [Order(1)]
        public override bool FunctionEnabled
        {
            // The override only forwards to the base property so that the display, group and order
            // attributes can be attached here.
            get { return base.FunctionEnabled; }
            set { base.FunctionEnabled = value; }
        }

        [DisplayName("lblLimitSuppression")]
        [Description("ttLimitSuppression")]
        [Group("PeakPhase")]
        [Order(2)]
        [Active("!limitMonitoringActive")]

        public bool LimitSuppressionEnabled
        {
            get { return _limitSuppressionEnabled; }
            set
            {
                // The setter raises the notification even when the value is unchanged; the change
                // detector decides whether it counts as an edit.
                _limitSuppressionEnabled = value;
                RaisePropertyChanged(nameof(LimitSuppressionEnabled));
            }
        }

        public double HysteresisMax
        {
            // Hysteresis may span at most 20 % of the measuring range. For example, a range from
            // -10 to 40 allows up to 10.
            get { return Math.Abs(PeakMeasuringRangeMax - PeakMeasuringRangeMin) * 0.2 ; }
        }
        
        public double HysteresisMin
        {
            // Together with HysteresisMax, this gives the range the peak hysteresis validators
            // use.
            get { return 0; }
        }

        [DisplayName("lblOrderSelect1")]
        [Description("ttOrderSelect1")]
        [Group("PeakPhase")]
        [Order(10)]
        [Selection("AvailableOrders", "DisplayName")]
        [Active("!limitMonitoringActive")]

        public OrderSet SelectedOrder1
        {
            get { return _selectedOrder1; }
            set
            {
                // Switching the order raises Phase1Baseline too, so the editor shows the new
                // order's stored baseline right away.
                _selectedOrder1 = value;
                RaisePropertyChanged(nameof(SelectedOrder1));
                RaisePropertyChanged(nameof(Phase1Baseline));
            }
        }

        [DisplayName("lblPeakAlertAlarm1")]
        [Group("PeakPhase")]
        [Order(30)]
        [Unit("!PeakUnitId", "false")]
        [RangeValidator(Min = "!PeakMeasuringRangeMin", Max = "!PeakMeasuringRangeMax")]
        [Active("!limitMonitoringActive")]

        public double Peak1AlertThreshold
        {
            // The peak limits are validated against the feeder's measuring range, read through the
            // two range properties that Feeder_PropertyChanged keeps up to date.
            get { return _peak1AlertThreshold; }
            set
            {
                _peak1AlertThreshold = value;
                RaisePropertyChanged(nameof(Peak1AlertThreshold));
            }
        }

        [DisplayName("lblPeakDangerAlarm1")]
        [Group("PeakPhase")]
        [Order(20)]
        [Unit("!PeakUnitId", "false")]
        [RangeValidator(Min = "!PeakMeasuringRangeMin", Max = "!PeakMeasuringRangeMax")]
        [Active("!limitMonitoringActive")]

        public double Peak1DangerThreshold
        {
            // The Order value 20 places the danger limit before the alert limit at 30 in the
            // editor.
            get { return _peak1DangerThreshold; }
            set
            {
                _peak1DangerThreshold = value;
                RaisePropertyChanged(nameof(Peak1DangerThreshold));
            }
        }

        [DisplayName("lblPeakHysteresis1")]
        [Group("PeakPhase")]
        [Order(40)]
        [Unit("!PeakUnitId", "false")]
        [RangeValidator(Min = "!HysteresisMin", Max = "!HysteresisMax")]
        [Active("!limitMonitoringActive")]

        public double Peak1Hysteresis
        {
            // The peak hysteresis is validated from 0 up to 20 % of the measuring range, and the
            // same value goes to both the alert and the danger peak monitors.
            get { return _peak1Hysteresis; }
            set
            {
                _peak1Hysteresis = value;
                RaisePropertyChanged(nameof(Peak1Hysteresis));
            }
        }

        [DisplayName("lblPhaseAlertAlarm1")]
        [Group("PeakPhase")]
        [Order(60)]
        [Unit("unit_grad", "false")]
        [RangeValidator(Min = "0", Max = "180")]
        [Active("!limitMonitoringActive")]

        public double Phase1AlertThreshold
        {
            // Phase limits are entered from 0 to 180 and become symmetric bands. The value 180
            // gives a band from -180 to +180.
            get { return _phase1AlertThreshold; }
            set
            {
                _phase1AlertThreshold = value;
                RaisePropertyChanged(nameof(Phase1AlertThreshold));
            }
        }

        [DisplayName("lblPhaseDangerAlarm1")]
        [Group("PeakPhase")]
        [Order(50)]
        [Unit("unit_grad", "false")]
        [RangeValidator(Min = "0", Max = "180")]
        [Active("!limitMonitoringActive")]

        public double Phase1DangerThreshold {
            get { return _phase1DangerThreshold; }
            set
            {
                // The danger phase limit is checked against the alert one only through the
                // cross-check methods below, not through its range validator.
                _phase1DangerThreshold = value;
                RaisePropertyChanged(nameof(Phase1DangerThreshold));
            } 
        }

        /// <summary>
        /// Phase hysteresis is limited by the alert threshold. For example, an alert threshold of
        /// 30 allows a hysteresis from 0 to 30.
        /// </summary>
        public double Phase1HysteresisMax {
            get { return Phase1AlertThreshold; }
        }

        [DisplayName("lblPhaseHysteresis1")]
        [Group("PeakPhase")]
        [Order(70)]
        [Unit("unit_grad", "false")]
        [RangeValidator(Min = "0", Max = "!Phase1HysteresisMax")]
        [Active("!limitMonitoringActive")]
        public double Phase1Hysteresis
        {
            // Its upper bound follows Phase1AlertThreshold. Lowering the alert limit can therefore
            // make a stored hysteresis invalid without this property changing.
            get { return _phase1Hysteresis; }
            set
            {
                _phase1Hysteresis = value;
                RaisePropertyChanged(nameof(Phase1Hysteresis));
            } 
        }

        [DisplayName("lblPhaseBaseline1")]
        [Group("PeakPhase")]
        [Order(80)]
        [Unit("unit_grad", "false")]
        [RangeValidator(Min = "-180", Max = "180")]
        [Active("!limitMonitoringActive")]
        [ActionHook(nameof(GetPhaseReference1), "M", "")]
        [Description("ttPhaseBaseline1")]
        public double Phase1Baseline
        {
            // The baseline lives on the selected OrderSet, not on this view model. Switching the
            // order therefore shows that order's own baseline, which is why the SelectedOrder1
            // setter also raises this property.
            get { return SelectedOrder1 == null ? 0 : SelectedOrder1.PhaseBaseline; }
            set
            {
                // Requires a selected order. Setting this with no order selected throws.
                SelectedOrder1.PhaseBaseline = value;
                // The notice is raised on this view model, even though the value lives on the
                // order.
                RaisePropertyChanged(nameof(Phase1Baseline));
            }
        }

        [DisplayName("lblOrderSelect2")]
        [Description("ttOrderSelect2")]
        [Group("PeakPhase")]
        [Order(90)]
        [Selection("AvailableOrders", "DisplayName")]
        [Active("!limitMonitoringActive")]

        public OrderSet SelectedOrder2
        {
            get { return _selectedOrder2; }
            set
            {
                // Switching order 2 also raises Phase2Baseline, for the same reason as order 1.
                _selectedOrder2 = value;
                RaisePropertyChanged(nameof(SelectedOrder2));
                RaisePropertyChanged(nameof(Phase2Baseline));
            }
        }
        
        [DisplayName("lblPeakAlertAlarm2")]
        [Group("PeakPhase")]
        [Order(110)]
        [Unit("!PeakUnitId", "false")]
        [RangeValidator(Min = "!PeakMeasuringRangeMin", Max = "!PeakMeasuringRangeMax")]
        [Active("!limitMonitoringActive")]

        public double Peak2AlertThreshold
        {
            // The same range rules apply to order 2's peak limits as to order 1's.
            get { return _peak2AlertThreshold; }
            set
            {
                _peak2AlertThreshold = value;
                RaisePropertyChanged(nameof(Peak2AlertThreshold));
            }
        }

        [DisplayName("lblPeakDangerAlarm2")]
        [Group("PeakPhase")]
        [Order(100)]
        [Unit("!PeakUnitId", "false")]
        [RangeValidator(Min = "!PeakMeasuringRangeMin", Max = "!PeakMeasuringRangeMax")]
        [Active("!limitMonitoringActive")]

        public double Peak2DangerThreshold {
            get { return _peak2DangerThreshold; }
            set
            {
                _peak2DangerThreshold = value;
                RaisePropertyChanged(nameof(Peak2DangerThreshold));
            }
        }

        [DisplayName("lblPeakHysteresis2")]
        [Group("PeakPhase")]
        [Order(120)]
        [Unit("!PeakUnitId", "false")]
        [RangeValidator(Min = "!HysteresisMin", Max = "!HysteresisMax")]
        [Active("!limitMonitoringActive")]

        public double Peak2Hysteresis
        {
            get { return _peak2Hysteresis; }
            set
            {
                // This one value goes to both peak monitors of order 2.
                _peak2Hysteresis = value;
                RaisePropertyChanged(nameof(Peak2Hysteresis));
            } 
        }

        [DisplayName("lblPhaseAlertAlarm2")]
        [Group("PeakPhase")]
        [Order(140)]
        [Unit("unit_grad", "false")]
        [RangeValidator(Min = "0", Max = "180")]
        [Active("!limitMonitoringActive")]

        public double Phase2AlertThreshold
        {
            get { return _phase2AlertThreshold; }
            set
            {
                // The same 0 to 180 rule applies to order 2's phase limits, and they form the same
                // symmetric band.
                _phase2AlertThreshold = value;
                RaisePropertyChanged(nameof(Phase2AlertThreshold));
            }
        }

        [DisplayName("lblPhaseDangerAlarm2")]
        [Group("PeakPhase")]
        [Order(130)]
        [Unit("unit_grad", "false")]
        [RangeValidator(Min = "0", Max = "180")]
        [Active("!limitMonitoringActive")]

        public double Phase2DangerThreshold {
            get { return _phase2DangerThreshold; }
            set
            {
                _phase2DangerThreshold = value;
                RaisePropertyChanged(nameof(Phase2DangerThreshold));
            }
        }

        /// <summary>
        /// Same rule as order 1. For example, an alert threshold of 45 allows a hysteresis from 0
        /// to 45.
        /// </summary>
        public double Phase2HysteresisMax {
            get { return Phase2AlertThreshold; }
        }

        [DisplayName("lblPhaseHysteresis2")]
        [Group("PeakPhase")]
        [Order(150)]
        [Unit("unit_grad", "false")]
        [RangeValidator(Min = "0", Max = "!Phase2HysteresisMax")]
        [Active("!limitMonitoringActive")]
        public double Phase2Hysteresis
        {
            get { return _phase2Hysteresis; }
            set
            {
                _phase2Hysteresis = value;
                RaisePropertyChanged(nameof(Phase2Hysteresis));
            } 
        }

        [DisplayName("lblPhaseBaseline2")]
        [Group("PeakPhase")]
        [Order(160)]
        [Unit("unit_grad", "false")]
        [RangeValidator(Min = "-180", Max = "180")]
        [Active("!limitMonitoringActive")]
        [ActionHook(nameof(GetPhaseReference2), "M", "")]
        public double Phase2Baseline
        {
            // Without a selected order the baseline reads 0. The setter below assumes an order is
            // selected.
            get { return SelectedOrder2 == null ? 0 : SelectedOrder2.PhaseBaseline; }
            set
            {
                // The value is stored on the second order's OrderSet, so another output that
                // shares that OrderSet instance would see it too.
                SelectedOrder2.PhaseBaseline = value;
                RaisePropertyChanged(nameof(Phase2Baseline));
            }
        }

//***************************************************************************************************

        public CheckResult CheckDangerGreaterAlertXThresholds(Expression<Func<double>> alertPropertySource,
            Expression<Func<double>> dangerPropertySource)
        {
            // The cross-checks run only when the function is enabled. A null return means the
            // check passes.
            if (!FunctionEnabled)
            {
                return null;
            }

            // Both expressions are compiled on every call. That is affordable because the four
            // callers pass simple property reads.
            var alertFunc = alertPropertySource.Compile();
            var dangerFunc = dangerPropertySource.Compile();

            // Equal alert and danger values are accepted; only danger below alert is reported.
            if (dangerFunc.Invoke() < alertFunc.Invoke())
            {
                var result = new CheckResult();
                var alertPropertyInfo = PropertyHelper.GetProperty(alertPropertySource);
                var dangerPropertyInfo = PropertyHelper.GetProperty(dangerPropertySource);
                result.PropertyInfos.Add(alertPropertyInfo);
                result.PropertyInfos.Add(dangerPropertyInfo);
                var displayNameAlert = PropertyHelper.GetDisplayName(alertPropertySource, "CommonProfileModule");
                var displayNameDanger = PropertyHelper.GetDisplayName(dangerPropertySource, "CommonProfileModule");
                // The localized format gets the danger name first and the alert name second, and
                // the result lists both properties so the editor can mark both fields.
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanOrEqualTo", "CommonProfileModule"), displayNameDanger, displayNameAlert);

                return result;
            }

            return null;
        }

        /// <summary>
        /// Methods marked as cross-check methods are each run as a separate cross-field rule.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlertPeak1Thresholds()
        {
            // Each of the four methods pairs one order's alert and danger limits. Peak and phase
            // are checked separately for orders 1 and 2.
            return CheckDangerGreaterAlertXThresholds(() => Peak1AlertThreshold, () => Peak1DangerThreshold);
        }
        
        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlertPhase1Thresholds()
        {
            return CheckDangerGreaterAlertXThresholds(() => Phase1AlertThreshold, () => Phase1DangerThreshold);
        }
        
        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlertPeak2Thresholds()
        {
            return CheckDangerGreaterAlertXThresholds(() => Peak2AlertThreshold, () => Peak2DangerThreshold);
        }
        
        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlertPhase2Thresholds()
        {
            return CheckDangerGreaterAlertXThresholds(() => Phase2AlertThreshold, () => Phase2DangerThreshold);
        }
        
//***************************************************************************************************
        
        private void GetPhaseReference1(ActionHookEvent e)
        {
            // The baseline request reads the phase path for this output Number and the selected
            // order's name id. If the read fails, phaseReference stays 0 and is not used.
            double phaseReference = 0.0d;

            // On failure, the baseline is left unchanged. ReadPhaseAngle has already shown the
            // message.
            if (ReadPhaseAngle(OrderAnalysisHelper.GetPhasePath(Number, SelectedOrder1.OrderNameId), ref phaseReference))
            {
                // The value goes through the property setter, which stores it on the selected
                // order and raises the change notice.
                Phase1Baseline = phaseReference;
            }
        }

        private void GetPhaseReference2(ActionHookEvent e)
        {
            double phaseReference = 0.0d;

            // Same flow as GetPhaseReference1, using the second order's name id and
            // Phase2Baseline.
            if (ReadPhaseAngle(OrderAnalysisHelper.GetPhasePath(Number, SelectedOrder2.OrderNameId), ref phaseReference))
            {
                Phase2Baseline = phaseReference;
            }
        }


        /// <summary>
        /// Returns true and sets currentPhase only when the device is online, the
        /// order-result-valid status is present and not zero, and the phase path holds a numeric
        /// value. Every other outcome shows a message and returns false. When the context is not a
        /// monitor device, the method returns false silently.
        /// </summary>
        protected virtual bool ReadPhaseAngle(string phaseAnglePath, ref double currentPhase)
        {
            // Any exception in the block below is caught and reported with the same "error reading
            // current phase" message, and the method then returns false.
            try
            {
                // Any other device context skips the whole block and falls through to the final
                // return false with no message.
                if (EditorDeviceContext is global::WendyMonitorModule.WendyMonitorDevice wendyMonitorDevice)
                {
                    
                    if (wendyMonitorDevice.OnlineState != OnlineStateEnum.Online) {
                        // The test is on the Lazy wrapper. Reading Value is what resolves the
                        // provider from the service locator the first time a message is shown.
                        if (_msgProvider != null)
                        {
                            string onlyOnlineMessage = PropertyHelper.GetLocalizedString("lblDeviceIsOfflineNoValuesAvailable", "CommonProfileModule");
                            _msgProvider.Value.ShowMsg((EditorDeviceContext != null) ? EditorDeviceContext.DisplayName : "", onlyOnlineMessage, ErrorLevelEnum.Error, 10);
                        }
                        return false ;
                    }

                    if (wendyMonitorDevice.StatusRoot is StatusNodeElement deviceStatus)
                    {
                        // The validity path is built for this output Number, the same way as the
                        // phase path in the callers.
                        var OrderResultValidPath = OrderAnalysisHelper.GetPhasePath(Number,OrderAnalysisHelper.IsOrderResultValidPath);
                        var OrderResultValid = deviceStatus[OrderResultValidPath] as NumericStatusValueElement;
                        // A missing status element or a value of 0 means the order result is
                        // invalid, so no baseline is taken.
                        if (  OrderResultValid == null || OrderResultValid.Value == 0d) {
                            if (_msgProvider != null)
                            {
                                string onlyOnlineMessage = PropertyHelper.GetLocalizedString("lblPhaseBaselineCouldNotBeDetermined", "CommonProfileModule");
                                _msgProvider.Value.ShowMsg((EditorDeviceContext != null) ? EditorDeviceContext.DisplayName : "", onlyOnlineMessage, ErrorLevelEnum.Error, 10);
                            }
                            return false ;
                        }


                        // Only a numeric status element counts. A missing or differently typed
                        // element shows the read-error message and falls through to return false.
                        if (deviceStatus[phaseAnglePath] is NumericStatusValueElement currentPhaseAngle)
                        {
                            // The value is converted to double and returned through the ref
                            // parameter. The caller applies it only when this method returns true.
                            currentPhase = Convert.ToDouble(currentPhaseAngle.Value);
                            return true;
                        }
                        else
                        {
                            if (_msgProvider != null)
                            {
                                string errorMessage = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentPhase", "CommonProfileModule");
                                _msgProvider.Value.ShowMsg((EditorDeviceContext != null) ? EditorDeviceContext.DisplayName : "", errorMessage, ErrorLevelEnum.Error, 10);
                            }
                        }
                    }
                }
            }
            catch
            {
                if (_msgProvider != null)
                {
                    string errorMessage = PropertyHelper.GetLocalizedString("lblErrorReadingCurrentPhase", "CommonProfileModule");
                    _msgProvider.Value.ShowMsg((EditorDeviceContext != null) ? EditorDeviceContext.DisplayName : "", errorMessage, ErrorLevelEnum.Error, 10);
                }
            }

            // Reached when the context is not a monitor device, the status root is of another
            // type, the phase element is not numeric, or an exception was caught.
            return false;
        }


    }
}
