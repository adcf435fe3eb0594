/*
 * Edits and stores one limit-value monitoring channel of a digital output: a numeric source
 * checked against an alert and a danger threshold with a shared hysteresis, either as one
 * threshold set or as one set per operating mode chosen by digital inputs. WriteToContainer
 * allocates two tagged monitoring blocks, plus logic and converter blocks when needed, fills them
 * from the properties, and publishes widget and data metadata. ReadFromContainer reads the same
 * blocks back into the properties and then re-derives the expected layout, throwing
 * ProfileConstandException at the first field that differs. Changes on the digital-input feeder
 * flow through UpdateDigitalInputs, UpdateOperationModes and Validate, which rebuild the mode
 * list, the check messages and the combined CheckLevel of three value lists. Dirty state merges a
 * ChangeDetector over the own properties with the HasChanges flags of the operating modes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

using DravaRia.AtgCommunication;

using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;

using BsonParser;

using CommonAdministrativeInterface.Reporting;

using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.DigitalOutputSubparts;

using CommonServiceLocator;

using CommonUIInterfaces.I18n;

using GenericUIModule.WidgetDescription;

using log4net;

using WendyBaseInterface.WendyProfile;

using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts
{
    [I18NAttribute("CommonProfileModule")]
    public class MultiThresholdDigitalOutputSubpartViewModel : AbstractDigitalOutputSubpartViewModel<IScalarMeasurement>
    {
        /// <summary>
        /// Logger for this class. Every debug trace below is guarded by IsDebugEnabled, so the
        /// format arguments are not built when debug logging is off.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// System status block; the alarm, latch and input metadata data sources index into it.
        /// </summary>
        private BlockAddress ba_SystemState = new BlockAddress(25, 1, 0);

        /// <summary>
        /// Resolved once in the constructor and used by UpdateDigitalInputs to format the input
        /// labels. It has to be set before the constructor's final call that triggers that update.
        /// </summary>
        private Ii18nManager i18nManager;

        /// <summary>
        /// Channel tag stamped on every monitoring, logic and converter block this subpart
        /// allocates, and used as the filter when reading them back, so the blocks of the two
        /// channels stay apart. It also names the operating-mode widget, for example OperationMode1
        /// for tag 1.
        /// </summary>
        private ushort tag;

        /// <summary>
        /// Threshold block read by the display when operating modes select the active row.
        /// </summary>
        private BlockAddress ba_ThresholdBlock = new BlockAddress(51, 1, 0);
        /// <summary>
        /// Index of the alert block in the list returned by AllocBlocks and GetAllocBlocks. Both
        /// read and write depend on the allocation order.
        /// </summary>
        private const int MonitoringAlertAlarm = 0;
        /// <summary>
        /// Index of the danger block in the same list, so the danger block is the second of the two
        /// allocated.
        /// </summary>
        private const int MonitoringDangerAlarm = 1;
        /// <summary>
        /// Reset-latch function written into both monitoring blocks and compared on read. It is
        /// assigned only for channel numbers 1 and 2.
        /// </summary>
        private BlockAddress ba_ResetLatchFct;
        /// <summary>
        /// Tracks the nine own properties registered in InitChangeDetector. Operating-mode edits
        /// are tracked separately through _hasChangesOutputs.
        /// </summary>
        private ChangeDetector<MultiThresholdDigitalOutputSubpartViewModel> _changeDetector;

        /// <summary>
        /// Provides the enabled digital inputs of the operating-mode function. It stays null when
        /// the constructor receives a different input view model type.
        /// </summary>
        private Zalmevan2DigitalInViewModel _digitalInputFeeder;

        /// <summary>
        /// Dirty flag from the ChangeDetector, set through the HasChanges setter.
        /// </summary>
        private bool _hasChanges;
        /// <summary>
        /// Dirty flag taken from the operating modes in OperatingMode_PropertyChanged. The
        /// HasChanges setter never clears it.
        /// </summary>
        private bool _hasChangesOutputs;

        /// <summary>
        /// Backing field for SelectedSource. Its setter keeps the PropertyChanged subscription on
        /// this object in step with the field.
        /// </summary>
        private NumericScalarSource _selectedSource;

        /// <summary>
        /// Single-set danger limit. With operating modes, each mode carries its own values and
        /// these three fields are only used when no modes are active.
        /// </summary>
        private float _dangerAlarmThreshold;
        private float _alertAlarmThreshold;
        private float _hysteresis;

        /// <summary>
        /// Delay in seconds as entered by the user. It is converted to milliseconds for the
        /// monitoring blocks.
        /// </summary>
        private float _delayTime;
        private bool _enableLatching;
        /// <summary>
        /// Starts enabled, which matches the fallback ReadFromContainer uses when the BasisInfo key
        /// is missing.
        /// </summary>
        private bool _limitSuppressionEnabled = true;
        /// <summary>
        /// Neutral factor. WriteMetadataToContainer publishes multiplier metadata only when the
        /// value differs from 1.0.
        /// </summary>
        private float _multiplierValue = 1.0f;
        /// <summary>
        /// Read by WriteMetadataToContainer and named by the Visible attribute of MultiplierValue.
        /// </summary>
        private bool _showMultiplierValue = true;

        /// <summary>
        /// Visible operating modes, exactly 2^n entries for n enabled inputs and empty when there
        /// are none. The list index equals the mode's OrderNo.
        /// </summary>
        private ObservableCollection<IOperatingMode> _operatingModes;
        /// <summary>
        /// Cache of every mode created so far, visible or not, searched by OrderNo so a mode object
        /// is reused when the input count changes.
        /// </summary>
        private List<IOperatingMode> _innerListOperatingModes;
        /// <summary>
        /// One remembered mode per OrderNo, in order of first appearance. Its thresholds are copied
        /// back into reused modes and kept current by OperatingMode_PropertyChanged.
        /// </summary>
        private List<IOperatingMode> _oldListOperatingModes = new List<IOperatingMode>();

        /// <summary>
        /// Localized labels of the enabled inputs. Their count decides whether operating modes are
        /// used and how many exist.
        /// </summary>
        private ObservableCollection<string> _digitalInputs;

        /// <summary>
        /// Per-mode validation messages, rebuilt from scratch on each Validate call.
        /// </summary>
        private ObservableCollection<string> _checkresults  = new ObservableCollection<string>();

        /// <summary>
        /// The three value lists each show one attribute group of this object (Output_1, Output_2,
        /// Output_3). They are created in InitDavViewModel.
        /// </summary>
        private IValueListViewModel _output1ViewModel;
        private IValueListViewModel _output2ViewModel;
        private IValueListViewModel _output3ViewModel;

        /// <summary>
        /// The properties are tracked against their values at the last SetOriginals; any difference
        /// sets HasChanges.
        /// </summary>
        private void InitChangeDetector()
        {
            // The detector reads the registered properties from this instance through the
            // expressions added below.
            _changeDetector = new ChangeDetector<MultiThresholdDigitalOutputSubpartViewModel>(this);

            // Routed through the HasChanges setter, so a detector result only replaces _hasChanges
            // and leaves the operating-mode flag as it is.
            _changeDetector.SetHasChanges = x => HasChanges = x;
            // Nine properties are registered. Operating-mode thresholds, ShowMultiplierValue and
            // the mode list are not among them, so those reach HasChanges only through
            // _hasChangesOutputs.
            _changeDetector.Add(x => x.SelectedSource);
            _changeDetector.Add(x => x.AlertAlarmThreshold);
            _changeDetector.Add(x => x.DangerAlarmThreshold);
            _changeDetector.Add(x => x.Hysteresis);
            _changeDetector.Add(x => x.EnableLatching);
            _changeDetector.Add(x => x.FunctionEnabled);
            _changeDetector.Add(x => x.LimitSuppressionEnabled);
            _changeDetector.Add(x => x.MultiplierValue);
            _changeDetector.Add(x => x.DelayTime);

            // Takes the current values as the baseline, so nothing counts as changed right after
            // construction.
            _changeDetector.SetOriginals();
        }

        #region HasChanges redef
        /// <summary>
        /// Combined dirty state reported to the base class and the UI.
        /// </summary>
        public override bool HasChanges
        {
            // The subpart counts as changed if either its own properties or any operating mode
            // differ.
            get { return _hasChanges || _hasChangesOutputs; }
            // Only the own-property flag is stored, and the event fires only when that flag
            // actually flips.
            protected set
            {
                if (_hasChanges != value)
                {
                    _hasChanges = value;
                    RaisePropertyChanged(nameof(HasChanges));
                }
            }
        }
        #endregion

        #region ABstractSubpart overrides

        /// <summary>
        /// Keeps the source selection valid when the feeder's list of scalar sources changes.
        /// </summary>
        protected override void RegisterFunctionAvailableChanged(IScalarMeasurement feeder)
        {
            // The assignment compiles because IScalarMeasurement is convertible to
            // INotifyPropertyChanged. The null check covers a missing feeder.
            INotifyPropertyChanged notifier = feeder;
            if (notifier != null)
            {
                notifier.PropertyChanged += (s, e) =>
                {
                    // When the feeder's sources change and the selected one disappears, the first
                    // source still offered is picked, or null if there is none.
                    if (e.PropertyName == nameof(IScalarMeasurement.ScalarSources))
                    {
                        // AvailableSources is raised first, so bound selection lists show the new
                        // sources before the selection is reassigned below.
                        RaisePropertyChanged(nameof(AvailableSources));
                        if (!AvailableSources.Contains(SelectedSource))
                            SelectedSource = AvailableSources.FirstOrDefault();
                    }
                };
            }
        }

        /// <summary>
        /// Returns true for every feeder, so the function's availability never depends on the
        /// feeder's contents.
        /// </summary>
        protected override bool IsFunctionAvailable(IScalarMeasurement feeder)
        {
            return true;
        }

        #endregion

        #region constructor

        /// <summary>
        /// Sets up the subpart for one output number: it resolves services, picks the tag and
        /// reset-latch function, selects an initial source, takes the change-detector baseline and
        /// syncs inputs and modes.
        /// </summary>
        public MultiThresholdDigitalOutputSubpartViewModel(IMeasurement feeder, int number, AbstractDigitalInViewModel _digitalInputFeeder)
            : base(feeder, number)
        {
            // Needed before the final call below, because UpdateDigitalInputs formats labels with
            // this manager.
            this.i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // The cast yields null for other feeder types, and UpdateDigitalInputs then skips its
            // work. The event subscription uses the parameter, not the field.
            this._digitalInputFeeder = _digitalInputFeeder as Zalmevan2DigitalInViewModel;
            // Any property change on the input feeder, whatever its name, rebuilds the inputs and
            // the operating modes.
            _digitalInputFeeder.PropertyChanged += _digitalInputFeeder_PropertyChanged;
            // The display name is localized from the module's resources rather than taken from the
            // feeder.
            this.DisplayName = PropertyHelper.GetLocalizedString("lblLimitValueMonitoring", "CommonProfileModule");

            // Channels other than 1 and 2 keep tag 0 and get no reset-latch function.
            switch (this.Number)
            {
                case 1:
                    this.tag = 1;
                    this.ba_ResetLatchFct = ProfileFunctions.Ba_ResetLatchCh1Fct;
                    break;
                case 2:
                    this.tag = 2;
                    this.ba_ResetLatchFct = ProfileFunctions.Ba_ResetLatchCh2Fct;
                    break;
                default:
                    break;
            }

            // A source is selected before the change detector takes its originals, so the initial
            // selection is not reported as a change.
            this.SelectedSource = this.AvailableSources.FirstOrDefault();
            this.InitChangeDetector();

            // This is invoked once by hand so the inputs and operating modes match the feeder's
            // current state right away.
            _digitalInputFeeder_PropertyChanged(null, null);
        }

        #endregion

        #region GetElements

        /// <summary>
        /// Writes the single threshold set into row 0 of one monitoring block, together with the
        /// shared block settings. It is called once for the alert block and once for the danger
        /// block, with the same hysteresis each time.
        /// </summary>
        private void SetMonitoring(MonitoringExt blk, BlockAddress dataSource, BlockAddress statusSource,
          float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct, bool enableLimitSuppression, float multiplierValue, float delayTime)
        {
            // Without operating modes, only row 0 of the threshold table is written.
            var indexValues = 0;
            // Positive mode alarms on the upper edge, so the lower limit is pushed to
            // float.MinValue with no hysteresis. Negative mode mirrors this, with the upper limit
            // at float.MaxValue.
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
            {
                blk.Threshold[indexValues].Lowerlimitvalue = float.MinValue;
                blk.Threshold[indexValues].Lowerhysteresisvalue = 0;
                blk.Threshold[indexValues].Upperlimitvalue = threshold;
                blk.Threshold[indexValues].Upperhysteresisvalue = hysteresis;
            }
            else
            {
                blk.Threshold[indexValues].Lowerlimitvalue = threshold;
                blk.Threshold[indexValues].Lowerhysteresisvalue = hysteresis;
                blk.Threshold[indexValues].Upperlimitvalue = float.MaxValue;
                blk.Threshold[indexValues].Upperhysteresisvalue = 0;
            }
            //Operation mode always unused in one channel profiles
            blk.Threshold[indexValues].Processvaluemax = int.MaxValue;

            // The alert block's Datasource is what ReadFromContainer later matches against the
            // feeder's sources to restore SelectedSource.
            blk.Datasource = dataSource;
            // Status source for limit suppression. It is the all-zero address when suppression is
            // off and no additional OK source exists, otherwise MeasurementNotOkSource or the OR
            // block output.
            blk.Statussource = statusSource;
            blk.Enablelatching = enableLatching;
            blk.Resetlatchfct = resetLatchFct;
            blk.Enablelimitsuppr = enableLimitSuppression;
            // Stored unchanged. Its effect on the limits is left to the device, and the metadata
            // shows it only when it differs from 1.0.
            blk.Multipliervalue = multiplierValue;
            // For example, a DelayTime of 2.5 s is stored as 2500 ms; Convert.ToInt32 rounds half
            // to even.
            blk.Delaytimems = Convert.ToInt32(delayTime * 1000); // in seconds , GWM needs milliseconds
        }

        /// <summary>
        /// Writes threshold row opModeIndex of one monitoring block for operating-mode use. The
        /// block-level fields are rewritten with identical values on every loop iteration, so the
        /// last write leaves them the same as the first.
        /// </summary>
        private void SetOperationModeMonitoring(BlockAddress convBlk, byte opModeIndex, MonitoringExt blk, BlockAddress dataSource, BlockAddress statusSource,
          float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct, bool enableLimitSuppression, float multiplierValue, float delayTime)
        {
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
            {
                blk.Threshold[opModeIndex].Lowerlimitvalue = float.MinValue;
                blk.Threshold[opModeIndex].Lowerhysteresisvalue = 0;
                blk.Threshold[opModeIndex].Upperlimitvalue = threshold;
                blk.Threshold[opModeIndex].Upperhysteresisvalue = hysteresis;
            }
            else
            {
                blk.Threshold[opModeIndex].Lowerlimitvalue = threshold;
                blk.Threshold[opModeIndex].Lowerhysteresisvalue = hysteresis;
                blk.Threshold[opModeIndex].Upperlimitvalue = float.MaxValue;
                blk.Threshold[opModeIndex].Upperhysteresisvalue = 0;
            }
            // Processvaluemax carries the operating-mode index in this layout, so each threshold
            // row is tied to the converter output value equal to its own index.
            blk.Threshold[opModeIndex].Processvaluemax = opModeIndex;

            blk.Datasource = dataSource;
            // The converter's value output selects the active threshold row, and
            // Enableprocessvalue switches that selection on.
            blk.Processdatasource = convBlk;
            blk.Enableprocessvalue = true;
            blk.Statussource = statusSource;
            blk.Enablelatching = enableLatching;
            blk.Resetlatchfct = resetLatchFct;
            blk.Enablelimitsuppr = enableLimitSuppression;
            blk.Multipliervalue = multiplierValue;
            // The same seconds-to-milliseconds conversion as in SetMonitoring, so 0.1 s becomes
            // 100 ms.
            blk.Delaytimems = Convert.ToInt32(delayTime * 1000); // in seconds , GWM needs milliseconds
        }


        /// <summary>
        /// Mirror of SetMonitoring used during reading. It throws ProfileConstandException naming
        /// the first field that differs from what SetMonitoring would have written. Delay time is
        /// not compared, since it is not a parameter here.
        /// </summary>
        private void CheckMonitoring(MonitoringExt blk, BlockAddress dataSource, BlockAddress statusSource,
           float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct, bool enableLimitSuppression, float multiplierValue)
        {
            // Only row 0 is compared, matching the single-set layout.
            var indexValues = 0;

            // A row written with an operating-mode index instead of int.MaxValue means the stored
            // block was built for operating modes, so it does not match this single-row layout.
            if (blk.Threshold[indexValues].Processvaluemax != 0x7FFFFFFF) // Check if operation mode is not  used
                throw new ProfileConstandException("Monitoring.Datasource");

            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
            {
                if (blk.Threshold[indexValues].Lowerhysteresisvalue != 0)
                    throw new ProfileConstandException("Monitoring.Threshold.Lowerhysteresisvalue");
                if (blk.Threshold[indexValues].Lowerlimitvalue != float.MinValue)
                    throw new ProfileConstandException("Monitoring.Threshold.Lowerlimitvalue");
                // Exact float comparison is used because the expected value was just read from
                // this same field in ReadFromContainer.
                if (blk.Threshold[indexValues].Upperlimitvalue != threshold)
                    throw new ProfileConstandException("Monitoring.Threshold.Upperlimitvalue");
                if (blk.Threshold[indexValues].Upperhysteresisvalue != hysteresis)
                    throw new ProfileConstandException("Monitoring.Threshold.Upperhysteresisvalue");
            }
            else
            {
                if (blk.Threshold[indexValues].Lowerlimitvalue != threshold)
                    throw new ProfileConstandException("Monitoring.Threshold.Lowerlimitvalue");
                if (blk.Threshold[indexValues].Lowerhysteresisvalue != hysteresis)
                    throw new ProfileConstandException("Monitoring.Threshold.Lowerhysteresisvalue");
                if (blk.Threshold[indexValues].Upperlimitvalue != float.MaxValue)
                    throw new ProfileConstandException("Monitoring.Threshold.Upperlimitvalue");
                if (blk.Threshold[indexValues].Upperhysteresisvalue != 0)
                    throw new ProfileConstandException("Monitoring.Threshold.Upperhysteresisvalue");
            }

            // The block-level fields follow the threshold row. Each mismatch throws with its own
            // field name, so the message shows the first difference.
            if (blk.Datasource != dataSource) throw new ProfileConstandException("Monitoring.Datasource");
            if (blk.Statussource != statusSource) throw new ProfileConstandException("Monitoring.Statussource");
            if (blk.Resetlatchfct != resetLatchFct) throw new ProfileConstandException("Monitoring.Resetlatchfct");
            if (blk.Enablelatching != enableLatching) throw new ProfileConstandException("Monitoring.Enablelatching");
            if (blk.Enablelimitsuppr != enableLimitSuppression) throw new ProfileConstandException("Monitoring.EnableLimitSuppr");
            if (blk.Multipliervalue != multiplierValue) throw new ProfileConstandException("Monitoring.MultiplierValue");
        }

        /// <summary>
        /// Mirror of SetOperationModeMonitoring for one row. It also requires the block to take its
        /// row selection from the given converter output with process-value use enabled.
        /// </summary>
        private void CheckOperationModeMonitoring(BlockAddress convBlk, byte opModeIndex, MonitoringExt blk, BlockAddress dataSource, BlockAddress statusSource,
            float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct, bool enableLimitSuppression, float multiplierValue)
        {
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
            {
                if (blk.Threshold[opModeIndex].Lowerhysteresisvalue != 0)
                    throw new ProfileConstandException("Monitoring.Threshold.Lowerhysteresisvalue");
                if (blk.Threshold[opModeIndex].Lowerlimitvalue != float.MinValue)
                    throw new ProfileConstandException("Monitoring.Threshold.Lowerlimitvalue");
                if (blk.Threshold[opModeIndex].Upperlimitvalue != threshold)
                    throw new ProfileConstandException("Monitoring.Threshold.Upperlimitvalue");
                if (blk.Threshold[opModeIndex].Upperhysteresisvalue != hysteresis)
                    throw new ProfileConstandException("Monitoring.Threshold.Upperhysteresisvalue");
            }
            else
            {
                if (blk.Threshold[opModeIndex].Lowerlimitvalue != threshold)
                    throw new ProfileConstandException("Monitoring.Threshold.Lowerlimitvalue");
                if (blk.Threshold[opModeIndex].Lowerhysteresisvalue != hysteresis)
                    throw new ProfileConstandException("Monitoring.Threshold.Lowerhysteresisvalue");
                if (blk.Threshold[opModeIndex].Upperlimitvalue != float.MaxValue)
                    throw new ProfileConstandException("Monitoring.Threshold.Upperlimitvalue");
                if (blk.Threshold[opModeIndex].Upperhysteresisvalue != 0)
                    throw new ProfileConstandException("Monitoring.Threshold.Upperhysteresisvalue");
            }

            if (blk.Datasource != dataSource) throw new ProfileConstandException("Monitoring.Datasource");
            // Ties the block to this channel's converter. A block fed by another converter would
            // pick rows by different inputs.
            if (blk.Processdatasource != convBlk) throw new ProfileConstandException("ConverterBlock.ProcessDatasource ");
            // Without this flag the block would not select rows by the converter value, so the
            // stored layout is rejected.
            if (!blk.Enableprocessvalue) throw new ProfileConstandException("ConverterBlock.EnableProcessValue");
            if (blk.Statussource != statusSource) throw new ProfileConstandException("Monitoring.Statussource");
            if (blk.Resetlatchfct != resetLatchFct) throw new ProfileConstandException("Monitoring.Resetlatchfct");
            if (blk.Enablelatching != enableLatching) throw new ProfileConstandException("Monitoring.Enablelatching");
            if (blk.Enablelimitsuppr != enableLimitSuppression) throw new ProfileConstandException("Monitoring.EnableLimitSuppr");
            if (blk.Multipliervalue != multiplierValue) throw new ProfileConstandException("Monitoring.MultiplierValue");
        }

        /// <summary>
        /// Loads the settings from a container. It reads the enabled flag, then reads the
        /// monitoring blocks into the properties and operating modes, and then, unless
        /// checkInactive reports true, verifies the logic, converter and monitoring blocks against
        /// the expected layout. Any mismatch aborts with ProfileConstandException. It ends by
        /// taking a new change baseline.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container)
        {
            // BasisInfo block (10, 1) holds the per-channel keys, for example "ST-DOut2.Enabled"
            // for output 2.
            var basisInfo = container.GetBlock<BasisInfo>(10, 1);
            // A missing key is read as disabled rather than raising an error.
            if (basisInfo.PathExist("ST-DOut" + this.Number.ToString() + ".Enabled"))
                FunctionEnabled = basisInfo.GetValue<bool>("ST-DOut" + this.Number.ToString() + ".Enabled");
            else
                FunctionEnabled = false;

            // A disabled function still gets sensible default thresholds, so enabling it later
            // starts from values inside the range. This needs SelectedSource to be non-null.
            if (!FunctionEnabled)
            {
                //default limits for reading out from controller
                this.SetDefaultLimits();
            }

            // Blocks are read only when the function is enabled and available. Otherwise the
            // defaults set above remain and only the baseline is refreshed at the end.
            if (FunctionEnabled && FunctionAvailable)
            {
                // Type 6 blocks are filtered by this channel's tag, so the other channel's
                // monitoring blocks are not picked up.
                var monitoringBlocks = ProfileHelper.GetAllocBlocks<MonitoringExt>(container, 6, x => x.Tag == tag);
                // Index 0 is the alert block and index 1 the danger block. This order has to match
                // the allocation order used in WriteToContainer.
                var mo_alert_alarm = monitoringBlocks[MonitoringAlertAlarm];
                var mo_danger_alarm = monitoringBlocks[MonitoringDangerAlarm];

                // The alert block's data source must be one of the feeder's numeric sources. A
                // container that points to another source is rejected here.
                if (!feeder.ScalarSources.Any(x => x is NumericScalarSource && ((NumericScalarSource)x).Source == mo_alert_alarm.Datasource))
                    throw new ProfileConstandException("Monitoring.AlertAlarm.Datasource");


                // The preceding Any check guarantees that First finds a match, so the exception
                // raised here is the specific datasource error rather than an
                // InvalidOperationException.
                SelectedSource = (NumericScalarSource)feeder.ScalarSources.First(x => x is NumericScalarSource && ((NumericScalarSource)x).Source == mo_alert_alarm.Datasource);

                // Positive mode stores the limits in the upper fields and negative mode in the
                // lower ones. The hysteresis is taken from the alert block, since both blocks are
                // written with the same hysteresis.
                if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
                {
                    AlertAlarmThreshold = mo_alert_alarm.Threshold[0].Upperlimitvalue;
                    DangerAlarmThreshold = mo_danger_alarm.Threshold[0].Upperlimitvalue;
                    Hysteresis = mo_alert_alarm.Threshold[0].Upperhysteresisvalue;
                }
                else
                {
                    AlertAlarmThreshold = mo_alert_alarm.Threshold[0].Lowerlimitvalue;
                    DangerAlarmThreshold = mo_danger_alarm.Threshold[0].Lowerlimitvalue;
                    Hysteresis = mo_alert_alarm.Threshold[0].Lowerhysteresisvalue;
                }

                // Taken from the alert block only. The danger block's latching flag is compared
                // against it later by the check methods.
                EnableLatching = mo_alert_alarm.Enablelatching;
                // The flag is stored in BasisInfo, not in the block, and an older container
                // without the key falls back to enabled.
                LimitSuppressionEnabled = basisInfo.GetValueOrFallback("ST-DOut" + this.Number.ToString() + ".LimitSuppressionEnabled", true);

                // Also taken from the alert block only and compared for both blocks in the checks.
                MultiplierValue = mo_alert_alarm.Multipliervalue;

                // This is the inverse of the write conversion: 2500 ms reads back as 2.5 s.
                DelayTime = (float)mo_alert_alarm.Delaytimems / 1000; // seconds

                // Rebuilds the suppression status address exactly as WriteToContainer does, so the
                // checks below can compare Statussource.
                var supprActiveBlockAddress = new BlockAddress(0, 0, 0);
                if (LimitSuppressionEnabled)
                {
                    supprActiveBlockAddress = feeder.MeasurementNotOkSource;
                }

                // The logic blocks exist only when the feeder has an additional OK source. When
                // checkInactive reports true, they are neither checked nor used for the
                // suppression address.
                if (feeder.AdditionalMeasurementOkSource != null && !ProfileHelper.checkInactive())
                {
                    // Type 13 blocks with this tag. Index 0 is the main OR and index 1 the
                    // one-input OR over the additional OK source, the same order WriteToContainer
                    // allocates them in.
                    var logicBlocks = ProfileHelper.GetAllocBlocks<LogicBlock>(container, 13, x => x.Tag == tag);
                    var measurementNotOkOr = logicBlocks[0];
                    var measurementNotOkImplBsnExAnd = logicBlocks[1];

                    // The logic blocks are only checked, never created, here. A layout that
                    // differs from what WriteToContainer produces throws and aborts the read.
                    LogicBlockHelper.CheckOr(
                        measurementNotOkImplBsnExAnd,
                        LogicBlockHelper.InversionEnum.None,
                        new BlockAddress[] { feeder.AdditionalMeasurementOkSource });

                    if (LimitSuppressionEnabled)
                    {
                        // With suppression on, the main OR must combine MeasurementNotOkSource
                        // with value 2 of the second logic block. Without it, only that value 2
                        // output is expected.
                        LogicBlockHelper.CheckOr(
                            measurementNotOkOr,
                            LogicBlockHelper.InversionEnum.None,
                            new BlockAddress[] { feeder.MeasurementNotOkSource, measurementNotOkImplBsnExAnd.Address.GetValueAddr(2) });
                    }
                    else
                    {
                        LogicBlockHelper.CheckOr(
                            measurementNotOkOr,
                            LogicBlockHelper.InversionEnum.None,
                            new BlockAddress[] { measurementNotOkImplBsnExAnd.Address.GetValueAddr(2) });
                    }

                    // When the extra OK source is present, suppression is taken from the OR block
                    // output rather than directly from MeasurementNotOkSource. This applies even
                    // when LimitSuppressionEnabled is false.
                    supprActiveBlockAddress = measurementNotOkOr.Address.GetValueAddr(1);
                }

                // Mode names are restored first from the status metadata, then each mode's
                // thresholds are read from its own row of the two monitoring blocks.
                if (this.OperationModesUsed)
                {
                    // Enabled input numbers of the operating-mode function. Their count determines
                    // how many threshold rows are read.
                    var DIs = this._digitalInputFeeder.GetEnabledDin(this._digitalInputFeeder.OperationModeFct);

                    BsonDocument metaData = ProfileHelper.GetStatusMetaData(container);

                    // Keys are 1-based, so the third mode of channel 1 reads
                    // "OperatingMode.Ch1.3.Name".
                    int idx = 0;
                    foreach (var om in OperatingModes)
                    {
                        ++idx;
                        om.OperationModeName = metaData.GetElementValue<string>($"OperatingMode.Ch{Number}.{idx}.Name");
                    }

                    // One threshold entry per combination of the enabled operating-mode inputs, so
                    // n inputs give 2^n entries: 1 input reads indices 0..1, 2 inputs read 0..3.
                    // OperatingModes must already hold that many entries, or indexing fails.
                    for (byte i = 0x00; i < Math.Pow(2, DIs.Count()); i++)
                    {
                        // The same upper or lower field choice as for the single set, applied per
                        // row i.
                        if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
                        {
                            OperatingModes[i].AlertAlarmThreshold = mo_alert_alarm.Threshold[i].Upperlimitvalue;
                            OperatingModes[i].DangerAlarmThreshold = mo_danger_alarm.Threshold[i].Upperlimitvalue;
                            OperatingModes[i].Hysteresis = mo_alert_alarm.Threshold[i].Upperhysteresisvalue;
                        }
                        else
                        {
                            OperatingModes[i].AlertAlarmThreshold = mo_alert_alarm.Threshold[i].Lowerlimitvalue;
                            OperatingModes[i].DangerAlarmThreshold = mo_danger_alarm.Threshold[i].Lowerlimitvalue;
                            OperatingModes[i].Hysteresis = mo_alert_alarm.Threshold[i].Lowerhysteresisvalue;
                        }
                        // Each mode takes its loaded values as its own baseline, so loading does
                        // not mark the modes as changed.
                        OperatingModes[i].SetOriginals();
                    }
                }
                // Verification is skipped entirely when checkInactive reports true, in which case
                // only the values read above are kept.
                if (!ProfileHelper.checkInactive())
                {

                    ConverterBlock convBlk = null;

                    if (this.OperationModesUsed)
                    {
                        var DIs = this._digitalInputFeeder.GetEnabledDin(this._digitalInputFeeder.OperationModeFct);

                        // The first type 45 block with this channel's tag is the converter
                        // WriteToContainer allocated.
                        convBlk = ProfileHelper.GetAllocBlocks<ConverterBlock>(container, 45, x => x.Tag == tag).FirstOrDefault();

                        // The converter must read the inputs uninverted and in the same order as
                        // GetEnabledDin returns them, or the mode index no longer matches the
                        // threshold rows.
                        if (convBlk.Inversionmask != 0)
                            throw new ProfileConstandException("ConverterBlock.Inversionmask");

                        // Checks one data source per enabled input, in the order GetEnabledDin
                        // returns them.
                        for (byte i = 0; i < DIs.Count(); i++)
                        {
                            // Input i is expected at address (2, DIn number, 1), which is the same
                            // address that WriteToContainer builds.
                            if (convBlk.Datasource[i] != new BlockAddress(2, DIs.ElementAt(i), 1))
                                throw new ProfileConstandException($"ConverterBlock.DataSource[{i}]");
                        }

                        for (byte i = 0x00; i < Math.Pow(2, DIs.Count()); i++)
                        {
                            // The limit-suppression flag passed here is always true, as in
                            // WriteToContainer. LimitSuppressionEnabled only decides which status
                            // source feeds the block.
                            CheckOperationModeMonitoring(convBlk.Address.GetValueAddr(1), i, mo_alert_alarm, SelectedSource.Source, supprActiveBlockAddress,
                                 OperatingModes[i].AlertAlarmThreshold, OperatingModes[i].Hysteresis,
                                 EnableLatching, ba_ResetLatchFct,
                                 true, MultiplierValue);

                            CheckOperationModeMonitoring(convBlk.Address.GetValueAddr(1), i, mo_danger_alarm, SelectedSource.Source, supprActiveBlockAddress,
                                 OperatingModes[i].DangerAlarmThreshold, OperatingModes[i].Hysteresis,
                                 EnableLatching, ba_ResetLatchFct,
                                 true, MultiplierValue);
                        }
                    }
                    else
                    {
                        // Single-set checks compare row 0 of each block against the values just
                        // loaded, so they mainly verify the parts that were not read: the data and
                        // status sources, the reset-latch function and the flags.
                        CheckMonitoring(mo_alert_alarm, SelectedSource.Source, supprActiveBlockAddress,
                            AlertAlarmThreshold, Hysteresis,
                            EnableLatching, ba_ResetLatchFct,
                            true, MultiplierValue);

                        CheckMonitoring(mo_danger_alarm, SelectedSource.Source, supprActiveBlockAddress,
                            DangerAlarmThreshold, Hysteresis,
                            EnableLatching, ba_ResetLatchFct,
                            true, MultiplierValue);
                    }
                }

                // Store sources
                AlertSource = mo_alert_alarm.Address.GetValueAddr(1);
                // Exposes value 1 of each monitoring block as the alarm outputs. These are set
                // only on the enabled path, so a disabled read leaves them unchanged.
                DangerSource = mo_danger_alarm.Address.GetValueAddr(1);
            }

            // Runs on both paths, so values read from the container, or the defaults when
            // disabled, become the new unchanged state.
            this._changeDetector.SetOriginals();
        }

        /// <summary>
        /// Stores the settings into a container. When enabled and available, it allocates and fills
        /// the monitoring blocks, the optional logic and converter blocks and the event sources,
        /// then writes the metadata. Otherwise it writes only the disabled alarm metadata.
        /// </summary>
        public override void WriteToContainer(AtgContainer container)
        {
            // Only the enabled branch writes the ST-DOut keys. On the disabled branch
            // ReadFromContainer sees a missing key or whatever the container already held.
            var basisInfo = container.GetBlock<BasisInfo>(10, 1);
            if (FunctionEnabled && FunctionAvailable)
            {
                // Data capture block (97, 1). Its Datasource slots receive the alarm outputs for
                // the per-channel event IDs below.
                var evtCapt = container.GetBlock<DataCaptureEvt>(97, 1);

                // Allocates two type 6 blocks and stamps the tag in the init callback, which is
                // what lets ReadFromContainer's tag filter find them again.
                var monitoringBlocks = ProfileHelper.AllocBlocks<MonitoringExt>(container, 6, 2, x =>
                {
                    x.Tag = tag;
                });
                var mo_alert_alarm = monitoringBlocks[MonitoringAlertAlarm];
                var mo_danger_alarm = monitoringBlocks[MonitoringDangerAlarm];

                // The enabled flag and the suppression choice are kept in BasisInfo, because
                // neither can be read back from the blocks alone.
                basisInfo.SetValue(@"ST-DOut" + this.Number.ToString() + ".Enabled", FunctionEnabled);
                basisInfo.SetValue(@"ST-DOut" + this.Number.ToString() + ".LimitSuppressionEnabled", LimitSuppressionEnabled);

                // The all-zero address stands for no suppression source. It is replaced below when
                // suppression or an additional OK source applies.
                var supprActiveBlockAddress = new BlockAddress(0, 0, 0);

                if (LimitSuppressionEnabled)
                {
                    supprActiveBlockAddress = feeder.MeasurementNotOkSource;
                }

                // MonitorStateConst supplies the bit masks tested on SystemStatus words. The data
                // sources here pick a word by block Index minus one, so a block with Index 3 reads
                // element 2.
                var monitorStateConst = new MonitorStateConst();
                // This default suppression indicator reads the danger block's monitoring status.
                // It is replaced by the OR block's logic status when an additional OK source
                // exists.
                var supprActiveDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
                    ba_SystemState,
                    blk => blk._MonitoringStatus[mo_danger_alarm.Index - 1],
                    2,
                    monitorStateConst._STATUS_MON_SUPPR_ACTIVE
                );

                // only if required
                if (feeder.AdditionalMeasurementOkSource != null)
                {
                    // Allocates two type 13 blocks with the tag. Their order (main OR first) has
                    // to match ReadFromContainer.
                    var logicBlocks = ProfileHelper.AllocBlocks<LogicBlock>(container, 13, 2, x =>
                    {
                        x.Tag = tag;
                    });
                    var measurementNotOkOr = logicBlocks[0];
                    var measurementNotOkImplBsnExAnd = logicBlocks[1];

                    // A one-input OR that passes the additional OK source through. Its value 2
                    // output feeds the main OR below.
                    LogicBlockHelper.SetOr(
                        measurementNotOkImplBsnExAnd,
                        LogicBlockHelper.InversionEnum.None,
                        new BlockAddress[] { feeder.AdditionalMeasurementOkSource });

                    if (LimitSuppressionEnabled)
                    {
                        LogicBlockHelper.SetOr(
                            measurementNotOkOr,
                            LogicBlockHelper.InversionEnum.None,
                            new BlockAddress[] { feeder.MeasurementNotOkSource, measurementNotOkImplBsnExAnd.Address.GetValueAddr(2) });
                    }
                    else
                    {
                        LogicBlockHelper.SetOr(
                            measurementNotOkOr,
                            LogicBlockHelper.InversionEnum.None,
                            new BlockAddress[] { measurementNotOkImplBsnExAnd.Address.GetValueAddr(2) });
                    }

                    // The main OR's value 1 becomes the suppression status of both monitoring
                    // blocks.
                    supprActiveBlockAddress = measurementNotOkOr.Address.GetValueAddr(1);

                    // The suppression indicator then reads the OR block's logic status word with
                    // mask 1 instead of the danger block's monitoring status.
                    supprActiveDataSource = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
                        ba_SystemState,
                        blk => blk._LogicStatus[measurementNotOkOr.Index - 1],
                        2,
                        1
                    );
                }

                // Stays null when no operating modes are used, and is only dereferenced inside the
                // branch below.
                ConverterBlock convBlk = null;


                if (this.OperationModesUsed)
                {
                    // The same enabled-input list that UpdateDigitalInputs used to size
                    // OperatingModes.
                    var DIs = this._digitalInputFeeder.GetEnabledDin(this._digitalInputFeeder.OperationModeFct);

                    // One type 45 converter per channel, tagged so ReadFromContainer can find it.
                    convBlk = ProfileHelper.AllocBlocks<ConverterBlock>(container, 45, 1, x =>
                    {
                        x.Tag = tag;
                    }).FirstOrDefault();

                    // Nofusedinputs sets how many bits form the mode index; with two inputs the
                    // converter can output 0..3.
                    convBlk.Nofusedinputs = (ushort)DIs.Count();
                    convBlk.Inversionmask = 0;
                    convBlk.Tag = tag;

                    // Input i is read from address (2, input number, 1). With inputs 3 and 5
                    // enabled, slot 0 gets (2, 3, 1) and slot 1 gets (2, 5, 1).
                    for (byte i = 0; i < DIs.Count(); i++)
                    {
                        var ba = new BlockAddress(2, DIs.ElementAt(i), 1);
                        convBlk.Datasource[i] = ba;
                    }

                    // Row i of both blocks takes the thresholds of OperatingModes[i].
                    // UpdateOperationModes builds 2^n modes from the same input list, so each row
                    // has a mode.
                    for (byte i = 0x00; i < Math.Pow(2, DIs.Count()); i++)
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.DebugFormat("#{0}: {1}, tag: {2}, MonExtAlert: {3}, MonExtDanger: {4}", i, OperatingModes[i].ToString(), tag, mo_alert_alarm.Address, mo_danger_alarm.Address);
                        }

                        SetOperationModeMonitoring(convBlk.Address.GetValueAddr(1), i, mo_alert_alarm, SelectedSource.Source, supprActiveBlockAddress,
                             OperatingModes[i].AlertAlarmThreshold, OperatingModes[i].Hysteresis,
                             EnableLatching, ba_ResetLatchFct,
                             true, MultiplierValue, DelayTime);

                        SetOperationModeMonitoring(convBlk.Address.GetValueAddr(1), i, mo_danger_alarm, SelectedSource.Source, supprActiveBlockAddress,
                             OperatingModes[i].DangerAlarmThreshold, OperatingModes[i].Hysteresis,
                             EnableLatching, ba_ResetLatchFct,
                             true, MultiplierValue, DelayTime);
                    }
                }
                else
                {
                    // Single-set path: row 0 of each block gets the subpart's own thresholds, and
                    // both share one hysteresis.
                    SetMonitoring(mo_alert_alarm, SelectedSource.Source, supprActiveBlockAddress,
                        AlertAlarmThreshold, Hysteresis,
                        EnableLatching, ba_ResetLatchFct,
                        true, MultiplierValue, DelayTime);

                    SetMonitoring(mo_danger_alarm, SelectedSource.Source, supprActiveBlockAddress,
                        DangerAlarmThreshold, Hysteresis,
                        EnableLatching, ba_ResetLatchFct,
                        true, MultiplierValue, DelayTime);
                }

                // Store sources
                AlertSource = mo_alert_alarm.Address.GetValueAddr(1);
                DangerSource = mo_danger_alarm.Address.GetValueAddr(1);

                // Alarm event sources are fixed per channel: channel 1 uses 257/513, channel 2
                // uses 258/514. Any other Number registers no events.
                switch (this.Number)
                {
                    case 1:
                        // The same event IDs are written into the metadata in
                        // WriteMetadataToContainer, and the two places must stay in step.
                        evtCapt.Datasource[EventIdHelper.GetIDEventIndex(257u)] = mo_alert_alarm.Address.GetValueAddr(1);
                        // Event slots are chosen by EventIdHelper.GetIDEventIndex, which maps each
                        // event ID to a slot index in the capture block.
                        evtCapt.Datasource[EventIdHelper.GetIDEventIndex(513u)] = mo_danger_alarm.Address.GetValueAddr(1);
                        break;
                    case 2:
                        evtCapt.Datasource[EventIdHelper.GetIDEventIndex(258u)] = mo_alert_alarm.Address.GetValueAddr(1);
                        evtCapt.Datasource[EventIdHelper.GetIDEventIndex(514u)] = mo_danger_alarm.Address.GetValueAddr(1);
                        break;
                    default:
                        break;
                }

                // Metadata is written only on the enabled path, after all block addresses are
                // known, because the data sources refer to block indices and addresses.
                WriteMetadataToContainer(container, mo_alert_alarm, mo_danger_alarm, supprActiveDataSource);
            }
            else
            {
                // The disabled path allocates no blocks and only replaces the data-path alarm
                // entries with constants.
                WriteDisabledAlarm(container);
            }
        }

        /// <summary>
        /// Publishes UI and data metadata for the enabled channel: alarm and latch state sources,
        /// threshold display sources, the gauge widget for the source's widget mode, latch reset
        /// commands, the operating-mode flag widget, multiplier and suppression entries, the
        /// data-path alarm node and the mode names. It writes the updated document back at the end.
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container, MonitoringExt mo_alert_alarm, MonitoringExt mo_danger_alarm, BlockDataSource supprActiveDataSource)
        {
            // The document is changed in memory and stored by SetStatusMetaData at the end, so an
            // exception before that point leaves the container's metadata untouched.
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(container);

            // State and latch sources read the same SystemStatus word of a block and differ only
            // in the mask, STATUS_MON_IS_NOK or STATUS_MON_LATCH_ACTIVE.
            var monitorStateConst = new MonitorStateConst();
            var dataSourceAlarmAlert = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
                ba_SystemState,
                blk => blk._MonitoringStatus[mo_alert_alarm.Index - 1],
                2,
                monitorStateConst.STATUS_MON_IS_NOK
            );
            var dataSourceAlarmDanger = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
                ba_SystemState,
                blk => blk._MonitoringStatus[mo_danger_alarm.Index - 1],
                2,
                monitorStateConst.STATUS_MON_IS_NOK
            );

            // Latch sources report whether a latched alarm is being held, and they appear under
            // the Latched keys.
            var dataSourceLatchAlert = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
                ba_SystemState,
                blk => blk._MonitoringStatus[mo_alert_alarm.Index - 1],
                2,
                monitorStateConst.STATUS_MON_LATCH_ACTIVE
            );
            var dataSourceLatchDanger = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
                ba_SystemState,
                blk => blk._MonitoringStatus[mo_danger_alarm.Index - 1],
                2,
                monitorStateConst.STATUS_MON_LATCH_ACTIVE
            );

            // The names are swapped relative to their content: HysteresisAlert1 holds the alert
            // limit, HysteresisDanger1 the alert hysteresis, LimitAlert1 the danger limit and
            // LimitDanger1 the danger hysteresis. Each is published under the matching metadata
            // key below.
            BlockDataSource HysteresisAlert1, HysteresisDanger1, LimitAlert1, LimitDanger1;
            // Every one of the four branches below assigns all four sources, so none stays null
            // after the branches.
            HysteresisAlert1 = HysteresisDanger1 = LimitAlert1 = LimitDanger1 = null;

            // Positive-mode key suffixes. The negative branch replaces them with the Neg variants.
            string str_alert_hysteresis = ".AlertAlarm.Hysteresis";
            string str_danger_hysteresis = ".DangerAlarm.Hysteresis";

            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
            {
                if (this.OperationModesUsed)
                {
                    // With operating modes the display reads the live threshold block, indexed by
                    // monitoring block, instead of the fixed row 0, because the active row changes
                    // with the mode.
                    HysteresisAlert1 = BlockDataSourceHelper.CreateBlockDataSource<ThresholdValueBlock, float>(
                                            ba_ThresholdBlock,
                                            blk => blk._ThresholdSettings[mo_alert_alarm.Index - 1]._UpperLimitValue
                                            );
                    HysteresisDanger1 = BlockDataSourceHelper.CreateBlockDataSource<ThresholdValueBlock, float>(
                                            ba_ThresholdBlock,
                                            blk => blk._ThresholdSettings[mo_alert_alarm.Index - 1]._UpperHysteresisValue
                                            );
                    LimitAlert1 = BlockDataSourceHelper.CreateBlockDataSource<ThresholdValueBlock, float>(
                                            ba_ThresholdBlock,
                                            blk => blk._ThresholdSettings[mo_danger_alarm.Index - 1]._UpperLimitValue
                                            );
                    LimitDanger1 = BlockDataSourceHelper.CreateBlockDataSource<ThresholdValueBlock, float>(
                                            ba_ThresholdBlock,
                                            blk => blk._ThresholdSettings[mo_danger_alarm.Index - 1]._UpperHysteresisValue
                                            );
                }
                else
                {
                    // Without operating modes, the values come straight from row 0 of the
                    // monitoring block the device uses.
                    HysteresisAlert1 = BlockDataSourceHelper.CreateBlockDataSource<MonitoringExt, float>(
                                            mo_alert_alarm.Address,
                                            blk => blk._Threshold[0]._UpperLimitValue
                                            );
                    HysteresisDanger1 = BlockDataSourceHelper.CreateBlockDataSource<MonitoringExt, float>(
                                            mo_alert_alarm.Address,
                                            blk => blk._Threshold[0]._UpperHysteresisValue
                                            );
                    LimitAlert1 = BlockDataSourceHelper.CreateBlockDataSource<MonitoringExt, float>(
                                            mo_danger_alarm.Address,
                                            blk => blk._Threshold[0]._UpperLimitValue
                                            );
                    LimitDanger1 = BlockDataSourceHelper.CreateBlockDataSource<MonitoringExt, float>(
                                            mo_danger_alarm.Address,
                                            blk => blk._Threshold[0]._UpperHysteresisValue
                                            );


                }
            }
            else
            {
                if (this.OperationModesUsed)
                {
                    HysteresisAlert1 = BlockDataSourceHelper.CreateBlockDataSource<ThresholdValueBlock, float>(
                                            ba_ThresholdBlock,
                                            blk => blk._ThresholdSettings[mo_alert_alarm.Index - 1]._LowerLimitValue
                                            );
                    HysteresisDanger1 = BlockDataSourceHelper.CreateBlockDataSource<ThresholdValueBlock, float>(
                                            ba_ThresholdBlock,
                                            blk => blk._ThresholdSettings[mo_alert_alarm.Index - 1]._LowerHysteresisValue
                                            );
                    LimitAlert1 = BlockDataSourceHelper.CreateBlockDataSource<ThresholdValueBlock, float>(
                                            ba_ThresholdBlock,
                                            blk => blk._ThresholdSettings[mo_danger_alarm.Index - 1]._LowerLimitValue
                                            );
                    LimitDanger1 = BlockDataSourceHelper.CreateBlockDataSource<ThresholdValueBlock, float>(
                                            ba_ThresholdBlock,
                                            blk => blk._ThresholdSettings[mo_danger_alarm.Index - 1]._LowerHysteresisValue
                                            );
                }
                else
                {
                    HysteresisAlert1 = BlockDataSourceHelper.CreateBlockDataSource<MonitoringExt, float>(
                                            mo_alert_alarm.Address,
                                            blk => blk._Threshold[0]._LowerLimitValue
                                            );
                    HysteresisDanger1 = BlockDataSourceHelper.CreateBlockDataSource<MonitoringExt, float>(
                                            mo_alert_alarm.Address,
                                            blk => blk._Threshold[0]._LowerHysteresisValue
                                            );
                    LimitAlert1 = BlockDataSourceHelper.CreateBlockDataSource<MonitoringExt, float>(
                                            mo_danger_alarm.Address,
                                            blk => blk._Threshold[0]._LowerLimitValue
                                            );
                    LimitDanger1 = BlockDataSourceHelper.CreateBlockDataSource<MonitoringExt, float>(
                                            mo_danger_alarm.Address,
                                            blk => blk._Threshold[0]._LowerHysteresisValue
                                            );
                }

                // The negative-mode widget expects the hysteresis under Neg-prefixed keys.
                str_alert_hysteresis = ".NegAlertAlarm.Hysteresis";
                str_danger_hysteresis = ".NegDangerAlarm.Hysteresis";
            }

            // When the gauge mode is neither Single nor Dual, no gauge widget is written. The path
            // is reassigned later for the operating-mode widget.
            var widgetBasePath = "";
            if (SelectedSource.CurrentLinGaugeWidgetMode == NumericScalarSource.LinGaugeWidgetMode.Single)
            {
                // The widget name is built from the source name, the widget kind and "DO" plus the
                // output number, so each output gets its own gauge under the feeder's GUI path.
                widgetBasePath = $"{feeder.MetaDataGuiPath}.Widgets.{UIMetaDataPaths.GetWidgetName(SelectedSource.Name, "LinGauge", "DO" + number.ToString())}";
                UIMetaDataLinGaugeWidgetPaths.SetUiWidget(metaData, widgetBasePath, 1, GuiWidgetOrder.LIMIT, SelectedSource.DisplayNameStringId);
                metaData.SetElement($"{widgetBasePath}.AlertAlarm.State.DS", dataSourceAlarmAlert);
                metaData.SetElement($"{widgetBasePath}.AlertAlarm.Latched.DS", dataSourceLatchAlert);
                metaData.SetElement($"{widgetBasePath}.AlertAlarm.Threshold.DS", HysteresisAlert1);
                metaData.SetElement($"{widgetBasePath}.{str_alert_hysteresis}.DS", HysteresisDanger1);
                metaData.SetElement($"{widgetBasePath}.DangerAlarm.State.DS", dataSourceAlarmDanger);
                metaData.SetElement($"{widgetBasePath}.DangerAlarm.Latched.DS", dataSourceLatchDanger);
                metaData.SetElement($"{widgetBasePath}.DangerAlarm.Threshold.DS", LimitAlert1);
                metaData.SetElement($"{widgetBasePath}.{str_danger_hysteresis}.DS", LimitDanger1);
                // Decimal places are added only when the source defines them, so the widget
                // otherwise keeps its own default.
                metaData.SetElement($"{widgetBasePath}.MeasRangeMax.C", SelectedSource.RangeMax);
                if (SelectedSource.IsDecimalPlacesSet)
                    metaData.SetElement($"{widgetBasePath}.MeasRangeMax.DP", SelectedSource.DecimalPlaces);
                metaData.SetElement($"{widgetBasePath}.MeasRangeMin.C", SelectedSource.RangeMin);
                if (SelectedSource.IsDecimalPlacesSet)
                    metaData.SetElement($"{widgetBasePath}.MeasRangeMin.DP", SelectedSource.DecimalPlaces);
                metaData.SetElement($"{widgetBasePath}.Value.DS", SelectedSource.ValueSource);
                if (SelectedSource.IsDecimalPlacesSet)
                    metaData.SetElement($"{widgetBasePath}.Value.DP", SelectedSource.DecimalPlaces);
                metaData.SetElement($"{widgetBasePath}.Unit.C", SelectedSource.UnitId);
                // Connects the widget to the measurement-not-OK status of the feeder.
                metaData.SetElement($"{widgetBasePath}.COK.DS", feeder.MeasurementNotOkBlockDataSource);
            }
            // The dual mode uses the static gauge, whose alarm keys carry a Pos or Neg prefix that
            // depends on the alarm direction.
            if (SelectedSource.CurrentLinGaugeWidgetMode == NumericScalarSource.LinGaugeWidgetMode.Dual)
            {
                widgetBasePath = $"{feeder.MetaDataGuiPath}.Widgets.{UIMetaDataPaths.GetWidgetName(SelectedSource.Name, "LinGaugeStatic", "DO" + number.ToString())}";
                UIMetaDataLinGaugeStaticWidgetPaths.SetUiWidget(metaData, widgetBasePath, 1, GuiWidgetOrder.LIMIT, SelectedSource.DisplayNameStringId);
                metaData.SetElement($"{widgetBasePath}.MeasRangeMin.C", SelectedSource.RangeMin);
                metaData.SetElement($"{widgetBasePath}.MeasRangeMax.C", SelectedSource.RangeMax);
                metaData.SetElement($"{widgetBasePath}.Value.DS", SelectedSource.ValueSource);
                // The source scale is written as a float value for the static gauge.
                metaData.SetElement($"{widgetBasePath}.Value.S", (float)SelectedSource.Scale);
                if (SelectedSource.IsDecimalPlacesSet)
                    metaData.SetElement($"{widgetBasePath}.Value.DP", SelectedSource.DecimalPlaces);
                metaData.SetElement($"{widgetBasePath}.Unit.C", SelectedSource.UnitId);
                metaData.SetElement($"{widgetBasePath}.COK.DS", feeder.MeasurementNotOkBlockDataSource);

                if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
                {
                    metaData.SetElement($"{widgetBasePath}.PosAlertAlarm.State.DS", dataSourceAlarmAlert);
                    metaData.SetElement($"{widgetBasePath}.PosAlertAlarm.Latched.DS", dataSourceLatchAlert);
                    metaData.SetElement($"{widgetBasePath}.PosAlertAlarm.Threshold.DS", HysteresisAlert1);
                    metaData.SetElement($"{widgetBasePath}.{str_alert_hysteresis}.DS", HysteresisDanger1);
                    metaData.SetElement($"{widgetBasePath}.PosDangerAlarm.State.DS", dataSourceAlarmDanger);
                    metaData.SetElement($"{widgetBasePath}.PosDangerAlarm.Latched.DS", dataSourceLatchDanger);
                    metaData.SetElement($"{widgetBasePath}.PosDangerAlarm.Threshold.DS", LimitAlert1);
                    metaData.SetElement($"{widgetBasePath}.{str_danger_hysteresis}.DS", LimitDanger1);
                    metaData.SetElement($"{widgetBasePath}.StartValue.C", SelectedSource.RangeMin);
                }
                else
                {
                    metaData.SetElement($"{widgetBasePath}.NegAlertAlarm.State.DS", dataSourceAlarmAlert);
                    metaData.SetElement($"{widgetBasePath}.NegAlertAlarm.Latched.DS", dataSourceLatchAlert);
                    metaData.SetElement($"{widgetBasePath}.NegAlertAlarm.Threshold.DS", HysteresisAlert1);
                    metaData.SetElement($"{widgetBasePath}.{str_alert_hysteresis}.DS", HysteresisDanger1);
                    metaData.SetElement($"{widgetBasePath}.NegDangerAlarm.State.DS", dataSourceAlarmDanger);
                    metaData.SetElement($"{widgetBasePath}.NegDangerAlarm.Latched.DS", dataSourceLatchDanger);
                    metaData.SetElement($"{widgetBasePath}.NegDangerAlarm.Threshold.DS", LimitAlert1);
                    metaData.SetElement($"{widgetBasePath}.{str_danger_hysteresis}.DS", LimitDanger1);
                    metaData.SetElement($"{widgetBasePath}.StartValue.C", SelectedSource.RangeMax);
                }
            }

            // Latch reset commands are registered only when latching is on, and only for output
            // numbers 1 and 2. Other numbers write nothing.
            if (EnableLatching)
            {
                switch (number)
                {
                    case 1:
                        // Ids and Name are kept per channel: 3 for channel 1, 4 for channel 2.
                        metaData.SetElement("GUI.CardCommmands.Ids." + number.ToString() + ".C", (ushort)3);
                        metaData.SetElement("GUI.CardCommmands.Name." + number.ToString() + ".C", "ResetLatch1");
                        break;
                    case 2:
                        metaData.SetElement("GUI.CardCommmands.Ids." + number.ToString() + ".C", (ushort)4);
                        metaData.SetElement("GUI.CardCommmands.Name." + number.ToString() + ".C", "ResetLatch2");
                        break;
                }
            }

            // Without an input feeder DIs stays null. It is only dereferenced inside the
            // OperationModesUsed branch, and DigitalInputs is filled only when the feeder exists.
            var DIs = this._digitalInputFeeder?.GetEnabledDin(this._digitalInputFeeder.OperationModeFct);
            // Supplies the mask that tests the active bit in a digital input status word.
            var bdiState = new DigitalInStateConst();
            if (this.OperationModesUsed)
            {
                // Stays null with a single input, which selects the two-flag layout below.
                BlockDataSource dataSourceMode2 = null;

                // Only one or two inputs are shown. With two, the last enabled input drives DS2,
                // and the four flag entries combine IS1/IS2 to cover the input states 11, 01, 10
                // and 00.
                if (DIs.Count() > 1)
                {
                    dataSourceMode2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
                                        ba_SystemState,
                                        blk => blk._DigitalInStatus[DIs.Last() - 1],
                                        2,
                                        (uint)(bdiState._STATUS_DIG_IN_ACTIVE)
                                    );
                }

                // The first enabled input always drives DS. Status words are indexed by input
                // number minus one, so input 3 reads element 2.
                BlockDataSource dataSourceMode1 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(
                                        ba_SystemState,
                                        blk => blk._DigitalInStatus[DIs.First() - 1],
                                        2,
                                        (uint)(bdiState._STATUS_DIG_IN_ACTIVE)
                                    );

                // One flag widget per channel, named by tag, for example
                // "...Widgets.OperationMode2".
                widgetBasePath = $"{feeder.MetaDataGuiPath}.Widgets.OperationMode{this.tag.ToString()}";

                // Declares a FlagsExt widget version 1 with fixed priority and order values, so it
                // sorts consistently among the feeder's widgets.
                metaData.SetElement($"{widgetBasePath}.UIType.Name.C", "FlagsExt");
                metaData.SetElement($"{widgetBasePath}.UIType.Version.C", 1);
                metaData.SetElement($"{widgetBasePath}.UIPriority.C", 2);
                metaData.SetElement($"{widgetBasePath}.UIOrder.C", 900);
                metaData.SetElement($"{widgetBasePath}.Name.TT", "lblOperationMode");

                if (dataSourceMode2 == null)
                {
                    // This branch reads OperatingModes[0] and [1], so it expects at least two
                    // modes, which one input always produces.
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_NAME("1")}.C", OperatingModes[0].OperationModeName);
                    // State 1 ties the flag to the input data source with the expected value in
                    // IS1 and shows blue. State 2 is the constant true and shows gray.
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 1)}.DS", dataSourceMode1);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 1)}.IS1", true);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 1)}.C", "Blue");
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 2)}.C", true);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 2)}.C", "Gray");

                    // The second flag expects the opposite input value to the first flag, so
                    // exactly one of the two flags matches.
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_NAME("2")}.C", OperatingModes[1].OperationModeName);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("2", 1)}.DS", dataSourceMode1);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("2", 1)}.IS1", false);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("2", 1)}.C", "Blue");
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("2", 2)}.C", true);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("2", 2)}.C", "Gray");
                }
                else
                {
                    // With two inputs every flag tests both data sources, and its IS1/IS2 pair
                    // names one input combination.
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_NAME("1")}.C", OperatingModes[0].OperationModeName);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 1)}.DS", dataSourceMode1);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 1)}.DS2", dataSourceMode2);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 1)}.IS1", true);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 1)}.IS2", true);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 1)}.LF", (byte)1);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 1)}.C", "Blue");
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 2)}.C", true);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 2)}.C", "Gray");

                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_NAME("2")}.C", OperatingModes[1].OperationModeName);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("2", 1)}.DS", dataSourceMode1);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("2", 1)}.DS2", dataSourceMode2);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("2", 1)}.IS1", false);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("2", 1)}.IS2", true);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("2", 1)}.LF", (byte)1);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("2", 1)}.C", "Blue");
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("2", 2)}.C", true);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("2", 2)}.C", "Gray");

                    // Flags 3 and 4 read OperatingModes[2] and [3], which exist because two inputs
                    // produce four modes.
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_NAME("3")}.C", OperatingModes[2].OperationModeName);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("3", 1)}.DS", dataSourceMode1);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("3", 1)}.DS2", dataSourceMode2);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("3", 1)}.IS1", true);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("3", 1)}.IS2", false);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("3", 1)}.LF", (byte)1);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("3", 1)}.C", "Blue");
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("3", 2)}.C", true);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("3", 2)}.C", "Gray");

                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_NAME("4")}.C", OperatingModes[3].OperationModeName);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("4", 1)}.DS", dataSourceMode1);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("4", 1)}.DS2", dataSourceMode2);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("4", 1)}.IS1", false);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("4", 1)}.IS2", false);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("4", 1)}.LF", (byte)1);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("4", 1)}.C", "Blue");
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("4", 2)}.C", true);
                    metaData.SetElement($"{widgetBasePath}.{UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("4", 2)}.C", "Gray");
                }
            }

            // The multiplier metadata is only written when it would change the limits; a factor of
            // 1.0 leaves them unchanged.
            if (this.FunctionEnabled && this.ShowMultiplierValue &&
                this.MultiplierValue != 1.0f)
            {
                LimitHelper.SetMetaDataLimitMultiplier(metaData, feeder.MetaDataGuiPath, ProfileFunctions.Ba_GwmFct, feeder.MeasureChannel, this.Number);
            }

            if (LimitSuppressionEnabled)
            {
                // Uses the suppression indicator chosen in WriteToContainer: the danger block's
                // suppression bit, or the OR block's logic status when an additional OK source
                // exists.
                LimitHelper.SetMetaDataLimitSuppression(metaData, feeder.MetaDataGuiPath, supprActiveDataSource, feeder.MeasureChannel, this.Number);
            }

            // Data and Function

            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            // Root of the alarm node under the feeder's data path, with a trailing dot so the keys
            // can be appended.
            string metaPath;
            // A combined channel carries two alarms and numbers them, giving Alarm1/Alarm2; other
            // channels use a single Alarm node.
            if (feeder.MetaDataDataPath == "Data.ChannelCombined")
            {
                // With Number 2 this gives "Data.ChannelCombined.Alarm2.".
                metaPath = feeder.MetaDataDataPath + ".Alarm" + this.Number + ".";
            }
            else
            {
                metaPath = feeder.MetaDataDataPath + ".Alarm.";
            }

            switch (this.Number)
            {
                // The event IDs published here match the capture slots filled in WriteToContainer
                // for the same channel.
                case 1:
                    metaData.SetElement($"{metaPath}AlertState.EVT", EventIdHelper.GetIDEventID(257u));
                    metaData.SetElement($"{metaPath}AlertState.IV", true);
                    metaData.SetElement($"{metaPath}DangerState.EVT", EventIdHelper.GetIDEventID(513u));
                    metaData.SetElement($"{metaPath}DangerState.IV", true);
                    metaData.SetElement($"{metaPath}DangerState.IDA", true);
                    break;

                case 2:
                    metaData.SetElement($"{metaPath}AlertState.EVT", EventIdHelper.GetIDEventID(258u));
                    metaData.SetElement($"{metaPath}AlertState.IV", true);
                    metaData.SetElement($"{metaPath}DangerState.EVT", EventIdHelper.GetIDEventID(514u));
                    metaData.SetElement($"{metaPath}DangerState.IV", true);
                    metaData.SetElement($"{metaPath}DangerState.IDA", true);
                    break;

                default:
                    break;
            }
            // Because of the naming swap, AlertLimit gets the alert limit source, DangerLimit the
            // danger limit source and Hysteresis the alert block's hysteresis source.
            metaData.SetElement($"{metaPath}Enabled.C", true);
            metaData.SetElement($"{metaPath}AlertLimit.DS", HysteresisAlert1);
            // The unit is resolved through the i18n manager from the source's unit string, and the
            // same unit is repeated for each value node.
            metaData.SetElement($"{metaPath}AlertLimit.U", i18nManager.GetUnitId(SelectedSource.UnitId));
            metaData.SetElement($"{metaPath}AlertState.DS", dataSourceAlarmAlert);
            metaData.SetElement($"{metaPath}AlertLatched.DS", dataSourceLatchAlert);
            metaData.SetElement($"{metaPath}DangerLimit.DS", LimitAlert1);
            metaData.SetElement($"{metaPath}DangerLimit.U", i18nManager.GetUnitId(SelectedSource.UnitId));
            metaData.SetElement($"{metaPath}DangerState.DS", dataSourceAlarmDanger);
            metaData.SetElement($"{metaPath}DangerLatched.DS", dataSourceLatchDanger);
            metaData.SetElement($"{metaPath}Hysteresis.DS", HysteresisDanger1);
            metaData.SetElement($"{metaPath}Hysteresis.U", i18nManager.GetUnitId(SelectedSource.UnitId));
            metaData.SetElement($"{metaPath}AlarmEnabled.C", true);

            // Counts 1-based, matching the keys ReadFromContainer reads. Modes are written in list
            // order, which is OrderNo order.
            int index = 0;
            foreach (var om in OperatingModes)
            {
                ++index;
                // Mode names are kept in the metadata so ReadFromContainer can restore them by the
                // same 1-based key.
                metaData.SetElement($"OperatingMode.Ch{Number}.{index}.Name", OperatingModes[index - 1].OperationModeName);
            }

            // Stores the whole document back into the container. Other subparts' entries read at
            // the start are written back with it.
            ProfileHelper.SetStatusMetaData(container, metaData);
        }

        /// <summary>
        /// When the function is off, constant values overwrite any data sources left from an
        /// earlier enabled write.
        /// </summary>
        private void WriteDisabledAlarm(AtgContainer container)
        {
            // Only the data-path alarm node is reset here. Widget entries written by an earlier
            // enabled write are not touched.
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(container);

            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            string metaPath;
            // Same path rule as in WriteMetadataToContainer, so the disabled constants overwrite
            // the same keys.
            if (feeder.MetaDataDataPath == "Data.ChannelCombined")
            {
                metaPath = feeder.MetaDataDataPath + ".Alarm" + Number.ToString() + ".";
            }
            else
            {
                metaPath = feeder.MetaDataDataPath + ".Alarm.";
            }

            metaData.SetElement($"{metaPath}Enabled.C", false);
            metaData.SetElement($"{metaPath}AlertLimit.C", 0.0f);
            // SelectedSource must not be null here, because its UnitId is read for each unit
            // entry.
            metaData.SetElement($"{metaPath}AlertLimit.U", i18nManager.GetUnitId(SelectedSource.UnitId));
            metaData.SetElement($"{metaPath}AlertState.C", false);
            metaData.SetElement($"{metaPath}AlertLatched.C", false);
            metaData.SetElement($"{metaPath}DangerLimit.C", 0.0f);
            metaData.SetElement($"{metaPath}DangerLimit.U", i18nManager.GetUnitId(SelectedSource.UnitId));
            metaData.SetElement($"{metaPath}DangerState.C", false);
            metaData.SetElement($"{metaPath}DangerLatched.C", false);
            metaData.SetElement($"{metaPath}Hysteresis.C", 0.0f);
            metaData.SetElement($"{metaPath}Hysteresis.U", i18nManager.GetUnitId(SelectedSource.UnitId));
            metaData.SetElement($"{metaPath}AlarmEnabled.C", false);

            // The constants replace the .DS entries under new .C keys, and AlarmEnabled and
            // Enabled are both set to false.
            ProfileHelper.SetStatusMetaData(container, metaData);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Evaluated lazily from the feeder on every access, so it always reflects the feeder's
        /// current source list, in the feeder's order.
        /// </summary>
        public IEnumerable<NumericScalarSource> AvailableSources
        {
            get { return feeder.ScalarSources.OfType<NumericScalarSource>(); }
        }

        /// <summary>
        /// The Visible attribute of SelectedSource names this property, so the source picker is
        /// tied to having more than one numeric source.
        /// </summary>
        public bool SourceSelectionAvailable
        {
            get { return AvailableSources.Count() > 1; }
        }

        /// <summary>
        /// The selection list is bound to AvailableSources and shows each source's DisplayName.
        /// </summary>
        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Output_1")]
        [Order(10)]
        [Selection("AvailableSources", "DisplayName")]
        [Visible("!SourceSelectionAvailable")]
        public NumericScalarSource SelectedSource
        {
            // Can be null when the feeder offers no numeric source. Unit, RangeMin and RangeMax
            // then fall back to empty and zero.
            get { return _selectedSource; }
            set
            {
                // The handler is detached from the previous source so it does not keep raising
                // events into this view model.
                if (_selectedSource != null)
                    _selectedSource.PropertyChanged -= _selectedSource_PropertyChanged;
                // The old subscription is removed before replacing the field, so only the current
                // source raises into this view model.
                _selectedSource = value;
                if (_selectedSource != null)
                    _selectedSource.PropertyChanged += _selectedSource_PropertyChanged;
                // This handler is called directly so that range, unit and validation update even
                // when the new source raises no event. It is also called with null.
                _selectedSource_PropertyChanged(null, null);

                RaisePropertyChanged(nameof(SelectedSource));
            }
        }

        /// <summary>
        /// Reacts to any property change of the selected source by refreshing the range-dependent
        /// UI and running Validate, which also recomputes CheckLevel.
        /// </summary>
        private void _selectedSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(RangeMax));
            RaisePropertyChanged(nameof(RangeMin));
            RaisePropertyChanged(nameof(Unit));
            Validate();
        }

        public string Unit
        {
            // An empty unit when no source is selected, rather than null.
            get { return _selectedSource == null ? "" : _selectedSource.UnitId; }
        }

        public double RangeMax
        {
            // Zero when no source is selected. HysteresisMax and the threshold range validators
            // then work against 0.
            get { return _selectedSource == null ? 0 : _selectedSource.RangeMax; }
        }

        public double RangeMin
        {
            get { return _selectedSource == null ? 0 : _selectedSource.RangeMin; }
        }

        /// <summary>
        /// Maximum Hysteresis allowed by gui checks
        /// </summary>
        /// <remarks>The hysteresis is the delta value of defined thresholds in relation to the respective switch edge.
        /// The minimum value is zero.The maximum is when the hysteresis is equal to the threshold value.</remarks>
        public double HysteresisMax
        {
            get
            {
                // For example, with a range of 0..100 in positive mode and an alert at 60, the
                // range-based limit is 20 and the value-based limit is 60, so the maximum is 20.
                var rangeBasedHysteresisMax = (Math.Abs(RangeMax - RangeMin) * 0.2);

                // Stays 0 when no source is selected, so the returned maximum is 0 and any
                // positive hysteresis falls outside the allowed range.
                var valueBasedHysteresisMax = 0d;

                if (SelectedSource != null && SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
                {
                    // In positive mode the hysteresis lowers the reset point below the alert
                    // value, so it must not reach past RangeMin; negative mode is mirrored against
                    // RangeMax.
                    valueBasedHysteresisMax = Math.Abs(RangeMin - AlertAlarmThreshold);
                }

                if (SelectedSource != null && SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative)
                {
                    valueBasedHysteresisMax = Math.Abs(RangeMax - AlertAlarmThreshold);
                }

                // Returns the stricter of the two limits.
                if (valueBasedHysteresisMax < rangeBasedHysteresisMax)
                    return valueBasedHysteresisMax;
                else
                    return rangeBasedHysteresisMax;
            }
        }

        /// <summary>
        /// Minimum Hysteresis allowed by gui checks (always zero)
        /// </summary>
        public double HysteresisMin
        {
            // The lower bound for the Hysteresis range validator, returned as a float widened to
            // double.
            get { return 0f;}
        }

        [DisplayName("lblEnabled")]
        [Description("ttEnabled")]
        [Group("Output_1")]
        [Order(1)]
        public override bool FunctionEnabled
        {
            // The value is kept in the base class, and this override only adds notification and
            // revalidation.
            get { return base.FunctionEnabled; }
            set
            {
                // With the function off, Validate clears the mode messages and CheckLevel reports
                // Ok regardless of the lists.
                base.FunctionEnabled = value;
                RaisePropertyChanged(nameof(FunctionEnabled));
                Validate();
            }
        }

        /// <summary>
        /// Danger Alarm
        /// </summary>
        [DisplayName("lblDangerAlarm")]
        [Description("ttDangerAlarm")]
        [Group("Output_2")]
        [Order(20)]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit", "false")]
        [Active("!OperationModeDisabled")]
        [Visible("!OperationModesNotUsed")]
        public float DangerAlarmThreshold
        {
            // The setters raise PropertyChanged only. The range comes from the RangeValidator
            // attribute and the alert/danger order is checked in CheckLimits.
            get { return _dangerAlarmThreshold; }
            set
            {
                _dangerAlarmThreshold = value;
                RaisePropertyChanged(nameof(DangerAlarmThreshold));
            }
        }

        /// <summary>
        /// Alert Alarm
        /// </summary>
        [DisplayName("lblAlertAlarm")]
        [Description("ttAlertAlarm")]
        [Group("Output_2")]
        [Order(30)]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit", "false")]
        [Active("!OperationModeDisabled")]
        [Visible("!OperationModesNotUsed")]
        public float AlertAlarmThreshold
        {
            get { return _alertAlarmThreshold; }
            set
            {
                _alertAlarmThreshold = value;
                RaisePropertyChanged(nameof(AlertAlarmThreshold));
            }
        }

        /// <summary>
        /// The bounds are re-read from HysteresisMin and HysteresisMax, so the allowed maximum
        /// moves with AlertAlarmThreshold and the source range.
        /// </summary>
        [DisplayName("lblAlarmHysteresis")]
        [Description("ttHysteresis")]
        [Group("Output_2")]
        [Order(100)]
        [RangeValidator(Min = "!HysteresisMin", Max = "!HysteresisMax")]
        [Unit("!Unit", "false")]
        [Active("!OperationModeDisabled")]
        [Visible("!OperationModesNotUsed")]
        public float Hysteresis
        {
            get { return _hysteresis; }
            set
            {
                _hysteresis = value;
                RaisePropertyChanged(nameof(Hysteresis));
            }
        }

        /// <summary>
        /// Limited to 0 to 20 s with one decimal, so the largest value written to the blocks is
        /// 20000 ms.
        /// </summary>
        [DisplayName("lblDelay")]
        [Description("ttDigitalOutDelay")]
        [Group("Output_3")]
        [Order(105)]
        [RangeValidator(Min = "0", Max = "20")]
        [Unit("unit_second", "false")]
        [Active("!FunctionEnabled")]
        [DecimalPlaces("1")]
        public float DelayTime
        {
            get { return _delayTime; }
            set
            {
                _delayTime = value;
                RaisePropertyChanged(nameof(DelayTime));
            }
        }

        /// <summary>
        /// The same flag is written to both the alert and the danger block. It also decides whether
        /// latch reset commands appear in the metadata.
        /// </summary>
        [DisplayName("lblLatching")]
        [Description("ttLatching")]
        [Group("Output_3")]
        [Order(120)]
        [Active("!FunctionEnabled")]
        public bool EnableLatching
        {
            get { return _enableLatching; }
            set
            {
                _enableLatching = value;
                RaisePropertyChanged(nameof(EnableLatching));
            }
        }

        /// <summary>
        /// Decides whether MeasurementNotOkSource feeds the status source. The block's own
        /// suppression flag is always written as true.
        /// </summary>
        [DisplayName("lblLimitSuppression")]
        [Description("ttLimitSuppression")]
        [Group("Output_3")]
        [Order(130)]
        [Active("!FunctionEnabled")]
        public bool LimitSuppressionEnabled
        {
            get { return _limitSuppressionEnabled; }
            set
            {
                _limitSuppressionEnabled = value;
                RaisePropertyChanged(nameof(LimitSuppressionEnabled));
            }
        }

        /// <summary>
        /// Limited to 1.0 to 5.0 and written unchanged into both blocks.
        /// </summary>
        [DisplayName("lblLimitLevelMultiplier")]
        [Description("ttLimitlevelmultiplier")]
        [Group("Output_3")]
        [Order(160)]
        [RangeValidator(Min = "1.0", Max = "5.0")]
        [Active("!FunctionEnabled")]
        [Visible("!ShowMultiplierValue")]
        public float MultiplierValue
        {
            get { return _multiplierValue; }
            set
            {
                _multiplierValue = value;
                RaisePropertyChanged(nameof(MultiplierValue));
            }
        }

        /// <summary>
        /// The setter stores the value without raising PropertyChanged.
        /// </summary>
        public bool ShowMultiplierValue
        {
            get { return _showMultiplierValue; }
            set
            {
                _showMultiplierValue = value;
            }
        }

        #endregion

        #region ManualChecks

        /// <summary>
        /// Cross checks method
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckLimits()
        {
            // Returns null, meaning no finding, when the function is off or no source is selected.
            if (!FunctionEnabled)
                return null;

            if (SelectedSource == null)
                return null;

            // For example, in positive mode alert 60 and danger 50 fails because the danger limit
            // lies below the alert limit. In negative mode alert 20 and danger 30 fails.
            if (!OperationModesUsed)
            {
                // This ordering check applies only to the single threshold set; per-mode values
                // are checked by each OperatingMode's own Validate.
                if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive && this.DangerAlarmThreshold < this.AlertAlarmThreshold)
                {
                    return new CheckResult()
                    {
                        Message = string.Format(PropertyHelper.GetLocalizedString("lblDangerAlarmMustBeGreaterThanAlertAlarm", "CommonProfileModule")),
                        PropertyInfos = { PropertyHelper.GetProperty(() => DangerAlarmThreshold), PropertyHelper.GetProperty(() => AlertAlarmThreshold) }
                    };
                }

                if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative && this.AlertAlarmThreshold < this.DangerAlarmThreshold)
                {
                    return new CheckResult()
                    {
                        Message = string.Format(PropertyHelper.GetLocalizedString("lblAlertAlarmMustBeGreaterThanDangerAlarm", "CommonProfileModule")),
                        PropertyInfos = { PropertyHelper.GetProperty(() => AlertAlarmThreshold), PropertyHelper.GetProperty(() => DangerAlarmThreshold) }
                    };
                }
            }

            // No ordering problem found, or operating modes are in use.
            return null;
        }

        #endregion

        #region UiStuff (Visible, Enabled)

        #region OperatingModes

        /// <summary>
        /// Created on first access, so callers never see null.
        /// </summary>
        public ObservableCollection<IOperatingMode> OperatingModes
        {
            get
            {
                if (_operatingModes == null)
                {
                    _operatingModes = new ObservableCollection<IOperatingMode>();
                }
                return _operatingModes;
            }
            set
            {
                _operatingModes = value;
                RaisePropertyChanged(nameof(OperatingModes));
            }
        }

       /// <summary>
       /// Created on first access. It only grows, because UpdateOperationModes adds new modes and
       /// never removes any.
       /// </summary>
       public List<IOperatingMode> InnerListOperatingModes
        {
            get
            {
                if (_innerListOperatingModes == null)
                {
                    _innerListOperatingModes = new List<IOperatingMode>();
                }
                return _innerListOperatingModes;
            }
            set
            {
                _innerListOperatingModes = value;
                RaisePropertyChanged(nameof(InnerListOperatingModes));
            }
        }

        /// <summary>
        /// Digital Inputs to differ the operating mode
        /// </summary>
        public ObservableCollection<string> DigitalInputs
        {
            // Created on first access. UpdateDigitalInputs clears and refills it in place.
            get
            {
                if (_digitalInputs == null)
                {
                    _digitalInputs = new ObservableCollection<string>();
                }
                return _digitalInputs;
            }
            set
            {
                _digitalInputs = value;
                RaisePropertyChanged(nameof(DigitalInputs));
            }
        }


        /// <summary>
        /// Rebuilds the visible mode list for the current inputs: it hides all cached modes, then
        /// shows 2^n modes by OrderNo, reusing cached objects and restoring remembered thresholds.
        /// </summary>
        private void UpdateOperationModes()
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(tag: {1})", System.Reflection.MethodBase.GetCurrentMethod().Name, tag);
            }

            // Modes are reused by OrderNo from InnerListOperatingModes, so their edited values
            // survive when the input count changes. Hidden ones stay cached with Visible false.
            this.OperatingModes.Clear();
            if (this.InnerListOperatingModes.Count > 0)
            {
                foreach (OperatingMode om in this.InnerListOperatingModes.Cast<OperatingMode>())
                {
                    // Handlers are managed through PropertyChangedEventManager, and each cached
                    // mode is detached before being hidden, so hidden modes no longer trigger
                    // Validate.
                    PropertyChangedEventManager.RemoveHandler(om, OperatingMode_PropertyChanged, string.Empty);
                    om.Visible = false;
                }
            }

            // With no inputs, OperatingModes stays empty and OperationModesUsed is false.
            if (DigitalInputs.Any())
            {
                // Two inputs give OrderNo 0 to 3. DigitalInputState equals the OrderNo for a new
                // mode.
                for (byte i = 0x00; i < Math.Pow(2, DigitalInputs.Count()); i++)
                {
                    // Reuse by OrderNo keeps a mode object and its values across input count
                    // changes, for example going from 2 to 1 inputs and back.
                    OperatingMode op_mode = this.InnerListOperatingModes.FirstOrDefault(x => x.OrderNo == i) as OperatingMode;
                    if (op_mode == null)
                    {
                        // The new mode gets this view model and its OrderNo, and its input state
                        // is set to the same number.
                        op_mode = new OperatingMode(i, this)
                        {
                            DigitalInputState = i
                        };
                        this.InnerListOperatingModes.Add(op_mode);
                    }
                    // Values remembered in _oldListOperatingModes are restored after detaching the
                    // handler, so the restore does not trigger a write-back and a Validate for
                    // each property.
                    if (this._oldListOperatingModes.Count() > i && this._oldListOperatingModes[i] != null)
                    {
                        PropertyChangedEventManager.RemoveHandler(op_mode, OperatingMode_PropertyChanged, string.Empty);
                        op_mode.DangerAlarmThreshold = this._oldListOperatingModes[i].DangerAlarmThreshold;
                        op_mode.AlertAlarmThreshold = this._oldListOperatingModes[i].AlertAlarmThreshold;
                        op_mode.Hysteresis = this._oldListOperatingModes[i].Hysteresis;
                    }
                    // The backing field is used directly. It is non-null because Clear above went
                    // through the lazy getter.
                    this._operatingModes.Add(op_mode);
                    op_mode.Visible = true;
                    // Attached after any restore, so restoring remembered values raises nothing
                    // into this view model.
                    PropertyChangedEventManager.AddHandler(op_mode, OperatingMode_PropertyChanged, string.Empty);
                    // Only the first instance of each OrderNo is remembered; later edits are
                    // mirrored into it by OperatingMode_PropertyChanged.
                    if (!this._oldListOperatingModes.Any(om => om.OrderNo == op_mode.OrderNo))
                    {
                        this._oldListOperatingModes.Add(op_mode);
                    }
                }
            }

            // Raised once after the rebuild, because the collection was refilled in place.
            RaisePropertyChanged(nameof(OperatingModes));
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("tag: {1}, Number: {2}, OperatingModes: {0}", OperatingModes.Count, tag, Number);
            }


            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("<{0}(tag: {1})", System.Reflection.MethodBase.GetCurrentMethod().Name, tag);
            }
        }

        /// <summary>
        /// Handles property changes of the visible modes: it merges their dirty state, mirrors
        /// threshold edits into the remembered copies and revalidates.
        /// </summary>
        private void OperatingMode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                // This flag combines with _hasChanges in HasChanges, so edits to individual modes
                // mark the subpart dirty.
                _hasChangesOutputs = OperatingModes.Any(x => x.HasChanges);
                RaisePropertyChanged(nameof(HasChanges));
            }

            // Only threshold edits are mirrored. Name or state changes are not copied into the
            // remembered modes.
            if (e.PropertyName == "AlertAlarmThreshold" || e.PropertyName == "DangerAlarmThreshold" || e.PropertyName == "Hysteresis")
            {
                // The handler is removed on the cached copy while copying into it. If that copy is
                // the sender itself, this stops re-entrant updates.
                if (sender is OperatingMode mode && this._oldListOperatingModes.Count() > mode.OrderNo)
                {
                    PropertyChangedEventManager.RemoveHandler(this._oldListOperatingModes[mode.OrderNo] as OperatingMode, OperatingMode_PropertyChanged, string.Empty);
                    this._oldListOperatingModes[mode.OrderNo].DangerAlarmThreshold = mode.DangerAlarmThreshold;
                    this._oldListOperatingModes[mode.OrderNo].AlertAlarmThreshold = mode.AlertAlarmThreshold;
                    this._oldListOperatingModes[mode.OrderNo].Hysteresis = mode.Hysteresis;
                    // Re-attached right after copying, so the remembered mode, which may also be a
                    // visible one, keeps reporting changes.
                    PropertyChangedEventManager.AddHandler(this._oldListOperatingModes[mode.OrderNo] as OperatingMode, OperatingMode_PropertyChanged, string.Empty);
                }
            }

            // These two names are skipped because Validate raises or changes them itself; reacting
            // to them would loop.
            if (e.PropertyName != "CheckResultAvailable" && e.PropertyName != "Unit")
            {
                Validate();
            }
        }

        /// <summary>
        /// Rebuilds the per-mode messages and then recomputes CheckLevel. Own-property ranges are
        /// not checked here but by the value lists.
        /// </summary>
        private void Validate()
        {
            // Messages are cleared even when the function is off, so a disabled subpart shows
            // none.
            this.CheckResults.Clear();
            {
                if (this.FunctionEnabled)
                {
                    // Message numbers are OrderNo plus one. For example, mode OrderNo 2 named Low
                    // yields "3 ['Low']: " followed by the message.
                    foreach (IOperatingMode om in OperatingModes)
                    {
                        foreach (var check in om.Validate())
                        {
                            if (string.IsNullOrEmpty(om.OperationModeName))
                                this.CheckResults.Add(string.Format("{0}: {1}", om.OrderNo + 1, check.Message));
                            else
                                this.CheckResults.Add(string.Format("{0} ['{1}']: {2}", om.OrderNo + 1, om.OperationModeName, check.Message));
                        }
                    }
                }
            }

            // Both properties are raised, because the collection was changed in place.
            RaisePropertyChanged(nameof(CheckResults));
            RaisePropertyChanged(nameof(this.CheckResultsAvailable));

            // The arguments are ignored, and the call just recombines the list and mode check
            // levels into CheckLevel.
            ValueListViewModel_PropertyChanged(null, null);
        }

        #endregion

        #region CheckResults

        /// <summary>
        /// Derived from CheckResults. The setter ignores any value.
        /// </summary>
        public bool CheckResultsAvailable
        {
            get
            {
                return this.CheckResults.Any();
            }
            set
            {

            }
        }

        /// <summary>
        /// Replacing the collection raises CheckResults but not CheckResultsAvailable.
        /// </summary>
        public ObservableCollection<string> CheckResults
        {
            get
            {
                return this._checkresults;
            }
            set
            {
                this._checkresults = value;
                RaisePropertyChanged(nameof(CheckResults));
            }
        }

        #endregion

        #region DigitalInputs

        /// <summary>
        /// Refreshes the input labels from the feeder, announces the dependent flags and then
        /// rebuilds modes and messages. Without a feeder nothing changes.
        /// </summary>
        private void UpdateDigitalInputs()
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(tag: {1})", System.Reflection.MethodBase.GetCurrentMethod().Name, tag);
            }

            if (this._digitalInputFeeder != null)
            {
                // Enabled input numbers of the operating-mode function, in the order GetEnabledDin
                // returns them.
                var digInputs = this._digitalInputFeeder.GetEnabledDin(this._digitalInputFeeder.OperationModeFct);

                // Clear goes through the lazy getter, so the direct field access in the loop finds
                // a collection.
                this.DigitalInputs.Clear();
                foreach (byte digInput in digInputs)
                {
                    // Each label is the shared "lblInputPin" format filled with the input number.
                    _digitalInputs.Add(string.Format(this.i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblInputPin"] as string, digInput));
                }

                RaisePropertyChanged(nameof(DigitalInputs));
                // These properties derive from DigitalInputs, so they are raised after the refill
                // and before the modes are rebuilt.
                RaisePropertyChanged(nameof(Column2Visible));
                RaisePropertyChanged(nameof(OperationModesUsed));
                RaisePropertyChanged(nameof(OperationModesNotUsed));

                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("tag: {1}, Number: {2}, DigitalInputs.Count: {0}", DigitalInputs.Count(), tag, Number);
                }

                // Must run after DigitalInputs is refilled, because it sizes the mode list from
                // DigitalInputs.Count.
                UpdateOperationModes();

                // Runs last so the messages and CheckLevel reflect the rebuilt mode list.
                Validate();
            }

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("<{0}(tag: {1})", System.Reflection.MethodBase.GetCurrentMethod().Name, tag);
            }
        }

        /// <summary>
        /// True with two or more inputs, where the two-input layout is used.
        /// </summary>
        public bool Column2Visible
        {
            get
            {
                return this.DigitalInputs.Count() > 1;
            }
        }

        /// <summary>
        /// Derived from DigitalInputs. The setter ignores any value.
        /// </summary>
        public bool OperationModesUsed
        {
            get
            {
                // Operating modes are active whenever at least one digital input is assigned to
                // the mode function.
                return this.DigitalInputs?.Any() == true;
            }
            set
            {
            }
        }

        /// <summary>
        /// Named by the Visible attributes of the single threshold properties, so those fields are
        /// tied to the absence of operating modes.
        /// </summary>
        public bool OperationModesNotUsed
        {
            get
            {
                return !this.OperationModesUsed;
            }
        }
        public bool OperationModeDisabled
        {
            get
            {
                // The single threshold fields are editable only while the function is on and no
                // operating modes are used.
                return !this.OperationModesUsed && this.FunctionEnabled;
            }
        }

        /// <summary>
        /// Ignores sender and arguments, which is why the constructor can call it with nulls.
        /// </summary>
        private void _digitalInputFeeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.UpdateDigitalInputs();
        }

        #endregion

        /// <summary>
        /// Set in InitDavViewModel. The setters exist for binding and raise a change each time.
        /// </summary>
        public IValueListViewModel Output1ViewModel
        {
            get
            {
                return _output1ViewModel;
            }
            set
            {
                _output1ViewModel = value;
                RaisePropertyChanged(nameof(Output1ViewModel));
            }
        }

        public IValueListViewModel Output2ViewModel
        {
            get
            {
                return _output2ViewModel;
            }
            set
            {
                _output2ViewModel = value;
                RaisePropertyChanged(nameof(Output2ViewModel));
            }
        }

        public IValueListViewModel Output3ViewModel
        {
            get
            {
                return _output3ViewModel;
            }
            set
            {
                _output3ViewModel = value;
                RaisePropertyChanged(nameof(Output3ViewModel));
            }
        }

        /// <summary>
        /// Creates the three value lists, each filtered to one attribute group of this object, and
        /// computes an initial CheckLevel from them.
        /// </summary>
        protected override void InitDavViewModel()
        {
            //Output 1
            _output1ViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            // Any property change of a list recomputes CheckLevel. The handler is attached through
            // PropertyChangedEventManager.
            PropertyChangedEventManager.AddHandler(_output1ViewModel, ValueListViewModel_PropertyChanged, "");

            // The anchored pattern matches exactly the group name Output_1 and not longer names
            // that contain it.
            _output1ViewModel.Groupfilter = $"^Output_1$";
            _output1ViewModel.InnerActionCommand = ActionCmd;
            _output1ViewModel.Model = this;

            //Output 2
            _output2ViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            PropertyChangedEventManager.AddHandler(_output2ViewModel, ValueListViewModel_PropertyChanged, "");

            _output2ViewModel.Groupfilter = $"^Output_2$";
            _output2ViewModel.InnerActionCommand = ActionCmd;
            _output2ViewModel.Model = this;

            //Output 3
            _output3ViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            PropertyChangedEventManager.AddHandler(_output3ViewModel, ValueListViewModel_PropertyChanged, "");

            _output3ViewModel.Groupfilter = $"^Output_3$";
            _output3ViewModel.InnerActionCommand = ActionCmd;
            _output3ViewModel.Model = this;

            // Computes the first CheckLevel once all three lists exist.
            ValueListViewModel_PropertyChanged(null, null);
        }

        /// <summary>
        /// Recomputes CheckLevel from the lists. With operating modes, the per-mode errors stand in
        /// for the Output_2 list.
        /// </summary>
        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!OperationModesUsed)
            {
                // This can run from Validate before InitDavViewModel has created the lists.
                if (Output1ViewModel == null || Output2ViewModel == null || Output3ViewModel == null)
                    return;

                // Takes the worst of the three list levels, so a single error in any group makes
                // the whole subpart report an error.
                CheckLevel = CheckResult.GetWorst(new CheckLevel[]
                {
                    Output1ViewModel.CheckLevel,
                    Output2ViewModel.CheckLevel,
                    Output3ViewModel.CheckLevel,
                });
            }
            else
            {
                // Returns early until the lists exist and at least one mode is present.
                if (Output1ViewModel == null || Output3ViewModel == null || OperatingModes == null || OperatingModes.Count == 0)
                    return;

                // In mode operation the Output_2 list is hidden, so its check level is replaced by
                // the errors reported for each mode.
                CheckLevel params_level = OperatingModes.Any(o => o.CheckResultAvailable) ? CheckLevel.Error : CheckLevel.Ok;

                CheckLevel = CheckResult.GetWorst(new CheckLevel[]
                {
                    Output1ViewModel.CheckLevel,
                    Output3ViewModel.CheckLevel,
                    params_level
                });
            }
        }

        /// <summary>
        /// Anchored group pattern for this subpart itself.
        /// </summary>
        public override string Group
        {
            get { return "^Output$"; }
        }

        public override CheckLevel CheckLevel
        {
            get
            {
                // A disabled function never reports errors, whatever the child lists contain.
                if (!FunctionEnabled)
                    return CheckLevel.Ok;
                else
                    return base.CheckLevel;
            }
            // The stored level is kept in the base class. The getter hides it while the function
            // is disabled.
            protected set
            {
                base.CheckLevel = value;
            }
        }
        #endregion

        #region override from AbstractDigitalOutputSubpartViewModel


        /// <summary>
        /// Sets alert and danger limits at fixed fractions of the source range. The hysteresis is
        /// not touched. SelectedSource must not be null.
        /// </summary>
        public override void SetDefaultLimits()
        {
            // For example, a positive range of 0..100 gives alert 60 and danger 80, and a negative
            // one gives alert 40 and danger 20. Both satisfy CheckLimits.
            var diff = Math.Abs(SelectedSource.RangeMax - SelectedSource.RangeMin);
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Positive)
            {
                this.AlertAlarmThreshold = (float)(diff * 0.6 + SelectedSource.RangeMin);
                this.DangerAlarmThreshold = (float)(diff * 0.8 + SelectedSource.RangeMin);
            }
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative)
            {
                this.AlertAlarmThreshold = (float)(diff * 0.4 + SelectedSource.RangeMin);
                this.DangerAlarmThreshold = (float)(diff * 0.2 + SelectedSource.RangeMin);
            }
        }
        #endregion


        #region report
        /// <summary>
        /// Builds report rows in three blocks: Output_1, then either the visible operating modes or
        /// Output_2, then Output_3, all ordered through PropsOrder.
        /// </summary>
        public IEnumerable<ReportItem> GetReportItems(int hierarchie, string GroupName, ProfileConfigGroup cfgGroup, int propsOffset)
        {
            var groupHeader = cfgGroup.DisplayName + " - " + this.DisplayName;
            // For example, a group UiOrder of 40 gives output 2 the group order 42, which places
            // the outputs next to each other.
            var groupOrder = cfgGroup.UiOrder + this.Number;
            var reportItems = new List<ReportItem>();
            // Output_1 rows come first, whichever layout follows.
            reportItems.AddRange(ReportItemCreator.GetReportItemList(this, groupHeader, "(Output_1)", GroupName, groupOrder, 100));
            var propOrder = 0;
            if (this.OperationModesUsed)
            {
                // With propsOffset 0, the first mode's rows get 1, 2 and 3. The counter then
                // reaches 14, so the next mode with OrderNo 1 gets 15, 16 and 17.
                propOrder = propsOffset + 1;

                // Deferred query, so the Count call below re-evaluates it for each mode.
                var opModeEnabled = this.OperatingModes.Where(o => o.Visible).OrderBy(x => x.OrderNo);

                foreach (var opMode in opModeEnabled)
                {
                    var opModeVMs = ReportItemCreator.GetReportItemList(opMode, groupHeader, "(Output)", GroupName, groupOrder, 100);
                    foreach (var item in opModeVMs.OrderBy(x => x.PropsOrder))
                    {
                        // The mode's OrderNo is added to a running counter, so each mode's rows
                        // sort after the previous mode's block, which is spaced 10 apart.
                        item.PropsOrder = propOrder++ + opMode.OrderNo;
                    }
                    // With one input there are two modes and the title shows only bit 0 of
                    // DigitalInputState; with more than two visible modes, bit 1 is shown against
                    // the last input and bit 0 against the first. For example, state 2 renders as
                    // "<last>: 1, <first>: 0".
                    var title = $"{this.DigitalInputs.Last()}: {(opMode.DigitalInputState & 0x01)}";
                    if (opModeEnabled.Count() > 2)
                    {
                        title = $"{this.DigitalInputs.Last()}: {(opMode.DigitalInputState >> 0x01) & 0x01}, {this.DigitalInputs.First()}: {(opMode.DigitalInputState & 0x01)}";
                    }
                    if (opModeVMs.Any())
                    {
                        // The header row takes the group data of the first mode row and a
                        // PropsOrder one lower, so it sorts directly above that mode's rows.
                        var first = opModeVMs.First();
                        reportItems.Add(new ReportItem()
                        {
                            Description = opMode.OperationModeName ?? "",
                            StringValue = title,
                            Group = first.Group,
                            GroupKey = first.GroupKey,
                            GroupOrder = first.GroupOrder,
                            PropsOrder = first.PropsOrder - 1
                        });
                        reportItems.AddRange(opModeVMs);
                    }
                    // Leaves a gap of 10 between consecutive modes' blocks.
                    propOrder += 10;
                }
            }
            else
            {
                reportItems.AddRange(ReportItemCreator.GetReportItemList(this, groupHeader, "(Output_2)", GroupName, groupOrder, 100));
                // Output_3 rows then sort after everything already added.
                propOrder = reportItems.Max(r => r.PropsOrder);
            }

            // Output_3 rows start after the last order used, so they always come after the modes
            // or the Output_2 rows.
            reportItems.AddRange(ReportItemCreator.GetReportItemList(this, groupHeader, "(Output_3)", GroupName, groupOrder, propOrder + 1));
            return reportItems;
        }
        #endregion
    }
}
