using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DravaRia.AtgCommunication;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface;
using CommonDeviceInterface.LogEvent;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using GenericUIModule.WidgetDescription;
using WendyMonitorModule;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using MonitoringExt = PelraVia.GeneratedCode.MonitoringExt;
using SoftwareSwitch = PelraVia.GeneratedCode.SoftwareSwitch;
using WendyBaseInterface.WendyProfile;
using System.Windows;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using System.Reflection;
using Arithmetic = PelraVia.GeneratedCode.Arithmetic;
using LimitHelper = DixonProfileModule.Common.LimitHelper;


namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    /// <summary>
    /// The generic arguments fix the type of the inherited feeder, whose ScalarSources,
    /// MeasurementNotOkSource and metadata paths are read throughout, and the settings type that
    /// IsFunctionEnabled queries.
    /// </summary>
    [I18NAttribute("DixonProfileModule")]
    public class MultiThresholdDigitalOutputSubpartViewModel : AbstractDigitalOutputSubpartViewModel<IScalarMeasurement, IMultiThresholdSettings>
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Both are filled in the constructor: i18nManager supplies the shared input-pin label in
        /// UpdateDigitalInputs, and resDic holds this module's strings, which GetCheckResult uses
        /// for cross-check messages.
        /// </summary>
        protected Ii18nManager i18nManager;
        protected ResourceDictionary resDic;
        /// <summary>
        /// Output number copied in the constructor; outputs other than 1 and 2 leave it at 0.
        /// WriteToContainer stamps it on every block it allocates and ReadFromContainer selects
        /// blocks by it, so each output finds only the blocks carrying its own number.
        /// </summary>
        protected ushort tag;
        /// <summary>
        /// Positions of the four tagged logic blocks in allocation order. ReadFromContainer indexes
        /// them with the literals 0 to 3 in this same order, so changing a value here without
        /// changing that code makes loading pick the wrong block.
        /// </summary>
        const int AlertOr = 0;
        const int DangerOr = 1;
        const int MeasurementNotOkOr = 2;
        const int InvertOr = 3;
        /// <summary>
        /// Positions of the four tagged monitoring blocks. Read and write both take these positions
        /// from the tag-filtered list, so this order decides which stored block holds which limit;
        /// reordering would make containers written earlier load with swapped thresholds.
        /// </summary>
        const int PosDangerAlarmBlockId = 0;
        const int PosAlertAlarmBlockId = 1;
        const int NegAlertAlarmBlockId = 2;
        const int NegDangerAlarmBlockId = 3;
        /// <summary>
        /// Reset-latch function address written into every monitoring block; the constructor picks
        /// the channel 1 or channel 2 address by Number, and no other Number assigns it.
        /// </summary>
        protected DravaRia.AtgCommunication.BlockAddress ba_ResetLatchFct;
        /// <summary>
        /// Fixed block addresses: ba_SystemState feeds the limit-multiplier state data source in
        /// WriteMetadataToContainer, and ba_SimState feeds GetOperationModeSimulationBDS.
        /// </summary>
        protected DravaRia.AtgCommunication.BlockAddress ba_SystemState = new DravaRia.AtgCommunication.BlockAddress(25, 1, 0);
        protected DravaRia.AtgCommunication.BlockAddress ba_SimState = new DravaRia.AtgCommunication.BlockAddress(54, 1, 0);
        protected DravaRia.AtgCommunication.BlockAddress ba_ThresholdBlock = new DravaRia.AtgCommunication.BlockAddress(51, 1, 0);
        #region IDA

        /// <summary>
        /// Both feeders come from the constructor. _digitalInputFeeder is the result of an 'as'
        /// cast, so it is null for any other AbstractDigitalInViewModel, and UpdateDigitalInputs
        /// then leaves the input list and the operating modes untouched.
        /// </summary>
        protected DigitalInViewModel _digitalInputFeeder;
        protected IBasicOperationModeSettings _basicFeeder;
        /// <summary>
        /// Created in InitChangeDetector; it compares the registered properties with the snapshot
        /// taken by SetOriginals and reports the result through the HasChanges setter.
        /// </summary>
        ChangeDetector<MultiThresholdDigitalOutputSubpartViewModel> _changeDetector;
        private SimulationModeItem _opModeSwitchItem;
        public SimulationModeItem OpModeSwitchItem
        {
            get
            {
                // Created on first access and then reused, so the data source, input names and
                // value id that WriteToContainer sets on it stay with this view model; channel 31
                // and the two channel types are fixed for the operation-mode switch.
                if (_opModeSwitchItem == null)
                {
                    _opModeSwitchItem = new SimulationModeItem(31);
                    _opModeSwitchItem.Channel = SimChannelType.Di_Fct_Operation_Mode;
                    _opModeSwitchItem.Evaluation = "lblOperationMode";
                    _opModeSwitchItem.InputChannelType = SimChannelType.Di_Ch_5;
                }
                return _opModeSwitchItem;
            }
        }

        /// <summary>
        /// Registers every persisted setting with the change detector. SetOriginals at the end
        /// makes the current values the baseline, which is why the constructor calls this only
        /// after SelectedSource has its first value, and why ReadFromContainer takes a fresh
        /// snapshot after loading. A property not listed here is not tracked by the detector.
        /// </summary>
        protected virtual void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<MultiThresholdDigitalOutputSubpartViewModel>(this);
            // The callback goes through the HasChanges setter, which stores only the detector part
            // of the combined flag.
            _changeDetector.SetHasChanges = (x) => { HasChanges = x; };
            _changeDetector.Add((x) => x.SelectedSource);
            _changeDetector.Add((x) => x.PosAlertAlarmThreshold);
            _changeDetector.Add((x) => x.PosDangerAlarmThreshold);
            _changeDetector.Add((x) => x.NegAlertAlarmThreshold);
            _changeDetector.Add((x) => x.NegDangerAlarmThreshold);
            _changeDetector.Add((x) => x.Hysteresis);
            _changeDetector.Add((x) => x.EnableLatching);
            _changeDetector.Add((x) => x.FunctionEnabled);
            _changeDetector.Add((x) => x.LimitSuppressionEnabled);
            _changeDetector.Add((x) => x.MultiplierValue);
            _changeDetector.Add((x) => x.AlertDelayTime);
            _changeDetector.Add((x) => x.DangerDelayTime);
            _changeDetector.Add((x) => x.OperationModesUsed);
            _changeDetector.SetOriginals();
        }

        bool _hasChanges;
        bool _hasChangesOutputs;
        /// <summary>
        /// Reports unsaved edits: _hasChanges comes from the change detector and _hasChangesOutputs
        /// from OperatingMode_PropertyChanged when any operating mode has its own changes, so a
        /// change on either side makes the output dirty.
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                return _hasChanges || _hasChangesOutputs;
            }
            protected set
            {
                // Only the detector part is stored here, and notification is raised only when it
                // flips; the operating-mode part raises HasChanges on its own in
                // OperatingMode_PropertyChanged.
                if (_hasChanges != value)
                {
                    _hasChanges = value;
                    RaisePropertyChanged("HasChanges");
                }
            }
        }

        /// <summary>
        /// Watches the feeder's ScalarSources and keeps SelectedSource valid when sources come and
        /// go. Output 2 prefers the source named "Max": if the lost selection was Max, the function
        /// is disabled; if a Max source is present, it is selected and the function is enabled.
        /// Example: Max vanishes while selected on output 2, so FunctionEnabled becomes false and
        /// the first available source is chosen. Other outputs fall back to the first source, or to
        /// null when none is left.
        /// </summary>
        protected override void RegisterFunctionAvailableChanged(IScalarMeasurement feeder)
        {
            if (feeder is INotifyPropertyChanged notifyPropertyChanged)
                notifyPropertyChanged.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(IScalarMeasurement.ScalarSources))
                    {
                        // AvailableSources is recomputed on each read, so raising it makes bound
                        // selectors query the filtered list again.
                        RaisePropertyChanged(nameof(AvailableSources));
                        if (!AvailableSources.Contains(SelectedSource))
                        {
                            // if the source is not available, then set the source to no source or the
                            // first source available
                            if (Number == 2 && wasMaxSourceSelectedCh2)
                            {
                                // Relies on the flag stored when the source was selected, because
                                // the selection has already left the list at this point.
                                FunctionEnabled = false;
                            }
                            var settigsToSelectFrom =
                                AvailableSources.FirstOrDefault(x => x.Name == "Max");
                            if (Number == 2 && settigsToSelectFrom != null)
                            {
                                SelectedSource = settigsToSelectFrom;
                                FunctionEnabled = true;
                            }
                            else
                            {
                                // FirstOrDefault gives null for an empty list; the SelectedSource
                                // setter accepts null and then keeps the previous display name.
                                SelectedSource = AvailableSources.FirstOrDefault();
                            }
                        }
                    }
                };
        }

        /// <summary>
        /// Reports every feeder as able to host this output; no feeder property is consulted.
        /// </summary>
        protected override bool IsFunctionAvailable(IScalarMeasurement feeder)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// True only until the first SelectedSource assignment recomputes it from the real
        /// selection.
        /// </summary>
        private bool wasMaxSourceSelectedCh2 = true;
        private NumericScalarSource _selectedSource;
        private float _posDangerAlarmThreshold;
        private float _posAlertAlarmThreshold;
        private float _negAlertAlarmThreshold;
        private float _negDangerAlarmThreshold;
        private float _hysteresis;
        private float _dangerDelayTime;
        private float _alertDelayTime;
        private bool _enableLatching;
        /// <summary>
        /// Defaults for a new output: limit suppression on and a multiplier of 1.0, which
        /// WriteMetadataToContainer treats like no multiplier; ReadFromContainer also falls back to
        /// suppression on when its key is missing.
        /// </summary>
        private bool _limitSuppressionEnabled = true;
        private float _multiplierValue = 1f;
        private bool _showMultiplierValue = true;
        private ObservableCollection<IOperatingMode> _operatingModes;
        private ObservableCollection<string> _digitalInputs;
        private bool _operationModesEnabled;
        /// <summary>
        /// Created up front so Validate can clear and fill it before any binding reads it; the
        /// CheckResults setter can replace the instance.
        /// </summary>
        private ObservableCollection<string> _checkresults = new ObservableCollection<string>();
        private IValueListViewModel _output1ViewModel;
        private IValueListViewModel _output2ViewModel;
        private IValueListViewModel _output3ViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiThresholdDigitalOutputSubpartViewModel"/> class.
        /// </summary>
        public MultiThresholdDigitalOutputSubpartViewModel(IMeasurement feeder,
            IOutputSettings[] configs, int number,
            AbstractDigitalInViewModel _digitalInputFeeder,
            IBasicOperationModeSettings _basicFeeder)
            : base(feeder, configs, number)
        {
            // Register UI-String Dictionary
            i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // Resolves this module's string dictionary once; GetCheckResult later looks up the
            // cross-check message and property labels in it.
            resDic = i18nManager.GetResourceDictionary("DixonProfileModule");
            // The parameters shadow the fields here: the field receives the cast value, while the
            // subscription below is made on the parameter itself, so the handler is attached even
            // when the cast yields null.
            this._digitalInputFeeder = _digitalInputFeeder as DigitalInViewModel;
            _digitalInputFeeder.PropertyChanged += DigitalInputFeeder_PropertyChanged;
            this._basicFeeder = _basicFeeder;
            _basicFeeder.PropertyChanged += BasicFeeder_PropertyChanged;
            // Number selects the block tag and the reset-latch function; outputs other than 1 and
            // 2 keep tag 0 and no reset-latch address.
            switch (Number)
            {
                case 1:
                    tag = 1;
                    this.ba_ResetLatchFct = ProfileFunctions.Ba_ResetLatchCh1Fct;
                    break;
                case 2:
                    tag = 2;
                    this.ba_ResetLatchFct = ProfileFunctions.Ba_ResetLatchCh2Fct;
                    break;
            }
            // Choosing the first source before InitChangeDetector makes it part of the original
            // snapshot, so a freshly created output does not start out as changed.
            SelectedSource = AvailableSources.FirstOrDefault();
            InitChangeDetector();
            // Builds the digital input list and the operating modes from the feeders' current
            // state; it runs last because Validate, reached through it, reads FunctionEnabled and
            // the modes.
            UpdateDigitalInputs();
        }

        /// <summary>
        /// Keeps the operating modes in step with the basic settings. Availability, enable and
        /// count changes rebuild the inputs and modes through UpdateDigitalInputs; a name change is
        /// copied into the mode with the matching OrderNo, name 1 going to OrderNo 0 up to name 4
        /// going to OrderNo 3.
        /// </summary>
        private void BasicFeeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IBasicOperationModeSettings.OperatingModeAvailable))
            {
                UpdateDigitalInputs();
            }
            if (e.PropertyName == nameof(IBasicOperationModeSettings.OperatingModeEnabled))
            {
                // OperationModesEnabled is set before the rebuild so that OperationModesUsed,
                // raised inside UpdateDigitalInputs, already reports the new state.
                OperationModesEnabled = _basicFeeder.OperatingModeEnabled;
                UpdateDigitalInputs();
            }
            if (e.PropertyName == nameof(IBasicOperationModeSettings.OperatingModesCount))
            {
                UpdateDigitalInputs();
            }
            if (e.PropertyName == nameof(IBasicOperationModeSettings.OperationModeName_1))
            {
                var operatingMode = OperatingModes.Where(x => x.OrderNo == 0).FirstOrDefault();
                // A name can arrive before UpdateOperationModes has created that mode; returning
                // then drops the name, and since each event carries one property name no later
                // branch is skipped.
                if (operatingMode == null) return;
                operatingMode.OperationModeName = _basicFeeder.OperationModeName_1;
            }
            if (e.PropertyName == nameof(IBasicOperationModeSettings.OperationModeName_2))
            {
                var operatingMode = OperatingModes.Where(x => x.OrderNo == 1).FirstOrDefault();
                if (operatingMode == null) return;
                operatingMode.OperationModeName = _basicFeeder.OperationModeName_2;
            }
            if (e.PropertyName == nameof(IBasicOperationModeSettings.OperationModeName_3))
            {
                var operatingMode = OperatingModes.Where(x => x.OrderNo == 2).FirstOrDefault();
                if (operatingMode == null) return;
                operatingMode.OperationModeName = _basicFeeder.OperationModeName_3;
            }
            if (e.PropertyName == nameof(IBasicOperationModeSettings.OperationModeName_4))
            {
                var operatingMode = OperatingModes.Where(x => x.OrderNo == 3).FirstOrDefault();
                if (operatingMode == null) return;
                operatingMode.OperationModeName = _basicFeeder.OperationModeName_4;
            }
        }

        /// <summary>
        /// Configures threshold slot 0 of one monitoring block for one direction. Positive pushes
        /// the lower limit to float.MinValue and puts limit and hysteresis on the upper side;
        /// Negative mirrors this with float.MaxValue on top. Dual is rejected: Dual callers invoke
        /// this once per direction on separate blocks. The fields after the switch belong to the
        /// whole block, not to the slot.
        /// </summary>
        private static void SetMonitoring(NumericScalarSource.AlarmingMode alarmMode,
            MonitoringExt blk, DravaRia.AtgCommunication.BlockAddress dataSource,
            DravaRia.AtgCommunication.BlockAddress statusSource,
            float threshold, float hysteresis, bool enableLatching,
            DravaRia.AtgCommunication.BlockAddress resetLatchFct,
            bool enableLimitSuppression, float multiplierValue, float delayTime)
        {

            const int i = 0;
            switch (alarmMode)
            {
                case NumericScalarSource.AlarmingMode.Positive:
                    blk.Threshold[i].Lowerlimitvalue = float.MinValue;
                    blk.Threshold[i].Lowerhysteresisvalue = 0;
                    blk.Threshold[i].Upperlimitvalue = threshold;
                    blk.Threshold[i].Upperhysteresisvalue = hysteresis;
                    break;
                case NumericScalarSource.AlarmingMode.Negative:
                    blk.Threshold[i].Lowerlimitvalue = threshold;
                    blk.Threshold[i].Lowerhysteresisvalue = hysteresis;
                    blk.Threshold[i].Upperlimitvalue = float.MaxValue;
                    blk.Threshold[i].Upperhysteresisvalue = 0;
                    break;
                default:
                    throw new Exception("Invalid AlarmingMode");
            }
            // int.MaxValue in Processvaluemax is the mark CheckMonitoring tests to recognise a
            // block written without operating modes.
            blk.Threshold[i].Processvaluemax = int.MaxValue;
            blk.Datasource = dataSource;
            blk.Statussource = statusSource;
            blk.Enablelatching = enableLatching;
            blk.Resetlatchfct = resetLatchFct;
            blk.Enablelimitsuppr = enableLimitSuppression;
            blk.Multipliervalue = multiplierValue;
            // Seconds become whole milliseconds rounded by Convert.ToInt32: 2.5 s gives 2500, 0.1
            // s gives 100, and 0.0004 s gives 0.
            blk.Delaytimems = Convert.ToInt32(delayTime * 1000.0f);
        }
        /// <summary>
        /// Operating-mode variant of SetMonitoring: it fills slot opModeIndex instead of slot 0 and
        /// switches on the process value input, so callers loop over the modes and call it once per
        /// slot on the same block. The block-wide fields are rewritten on each call, and every loop
        /// in this class passes the same block-wide values.
        /// </summary>
        protected static void SetOperationModeMonitoring(NumericScalarSource.AlarmingMode alarmMode, DravaRia.AtgCommunication.BlockAddress convBlk, byte opModeIndex, MonitoringExt blk,
            DravaRia.AtgCommunication.BlockAddress dataSource, DravaRia.AtgCommunication.BlockAddress statusSource,
            float threshold, float hysteresis, bool enableLatching,
            DravaRia.AtgCommunication.BlockAddress resetLatchFct,
            bool enableLimitSuppression, float multiplierValue, float delayTime)
        {
            switch (alarmMode)
            {
                case NumericScalarSource.AlarmingMode.Positive:
                    blk.Threshold[opModeIndex].Lowerlimitvalue = float.MinValue;
                    blk.Threshold[opModeIndex].Lowerhysteresisvalue = 0;
                    blk.Threshold[opModeIndex].Upperlimitvalue = threshold;
                    blk.Threshold[opModeIndex].Upperhysteresisvalue = hysteresis;
                    break;
                case NumericScalarSource.AlarmingMode.Negative:
                    blk.Threshold[opModeIndex].Lowerlimitvalue = threshold;
                    blk.Threshold[opModeIndex].Lowerhysteresisvalue = hysteresis;
                    blk.Threshold[opModeIndex].Upperlimitvalue = float.MaxValue;
                    blk.Threshold[opModeIndex].Upperhysteresisvalue = 0;
                    break;
                default:
                    throw new Exception("Invalid AlarmingMode");
            }
            // Slot i gets process value limit i + 1, so mode index 2 gets 3. This one-based
            // numbering matches the mode signal built in WriteToContainer, where the Modbus
            // software input is ranged from 1 to the mode count and the arithmetic block is set to
            // ADD_C mode with constant 1.0.
            blk.Threshold[opModeIndex].Processvaluemax = opModeIndex + 1;
            blk.Datasource = dataSource;
            // convBlk here is the block address of the operation-mode simulation item; every
            // caller passes OpModeSwitchItem.MyBlockAddress.
            blk.Processdatasource = convBlk;
            blk.Enableprocessvalue = true;
            blk.Statussource = statusSource;
            blk.Enablelatching = enableLatching;
            blk.Resetlatchfct = resetLatchFct;
            blk.Enablelimitsuppr = enableLimitSuppression;
            blk.Multipliervalue = multiplierValue;
            blk.Delaytimems = Convert.ToInt32(delayTime * 1000.0f);
        }

        /// <summary>
        /// Verifies that a block read from the container matches what SetMonitoring would write for
        /// the given settings, throwing ProfileConstandException with the path of the first
        /// differing field. ReadFromContainer passes values it has just loaded from the alert
        /// blocks, so these checks catch fields the view model does not load, such as sources,
        /// marker and reset-latch address, and danger blocks whose shared values differ from their
        /// alert block.
        /// </summary>
        protected static void CheckMonitoring(NumericScalarSource.AlarmingMode alarmingMode,
            MonitoringExt blk, DravaRia.AtgCommunication.BlockAddress dataSource,
            DravaRia.AtgCommunication.BlockAddress statusSource,
            float threshold, float hysteresis, bool enableLatching,
            DravaRia.AtgCommunication.BlockAddress resetLatchFct,
            bool enableLimitSuppression, float multiplierValue, float delayTime)
        {
            // ProfileHelper.checkInactive() switches off every consistency check in this class,
            // including the logic block checks in ReadFromContainer.
            if (ProfileHelper.checkInactive()) return;
            const int i = 0;
            // A block written by SetOperationModeMonitoring carries a small one-based limit
            // instead of int.MaxValue, so a container written with operating modes fails here when
            // read without them.
            if (blk.Threshold[i].Processvaluemax != int.MaxValue)
                throw new ProfileConstandException("Monitoring.Datasource");
            switch (alarmingMode)
            {
                case NumericScalarSource.AlarmingMode.Positive:
                    if (blk.Threshold[i].Lowerhysteresisvalue != 0)
                        throw new ProfileConstandException("Monitoring.Threshold.Lowerhysteresisvalue");
                    if (blk.Threshold[i].Lowerlimitvalue != float.MinValue)
                        throw new ProfileConstandException("Monitoring.Threshold.Lowerlimitvalue");
                    if (blk.Threshold[i].Upperlimitvalue != threshold)
                        throw new ProfileConstandException("Monitoring.Threshold.Upperlimitvalue");
                    if (blk.Threshold[i].Upperhysteresisvalue != hysteresis)
                        throw new ProfileConstandException("Monitoring.Threshold.Upperhysteresisvalue");
                    break;
                case NumericScalarSource.AlarmingMode.Negative:
                    if (blk.Threshold[i].Lowerlimitvalue != threshold)
                        throw new ProfileConstandException("Monitoring.Threshold.Lowerlimitvalue");
                    if (blk.Threshold[i].Lowerhysteresisvalue != hysteresis)
                        throw new ProfileConstandException("Monitoring.Threshold.Lowerhysteresisvalue");
                    if (blk.Threshold[i].Upperlimitvalue != float.MaxValue)
                        throw new ProfileConstandException("Monitoring.Threshold.Upperlimitvalue");
                    if (blk.Threshold[i].Upperhysteresisvalue != 0)
                        throw new ProfileConstandException("Monitoring.Threshold.Upperhysteresisvalue");
                    break;
                default:
                    throw new Exception("Invalid AlarmingMode");
            }

            // Block-wide fields are compared exactly; only the delay, stored as whole
            // milliseconds, is compared with a tolerance.
            if (blk.Datasource != dataSource)
                throw new ProfileConstandException("MonitoringExt.Datasource");
            if (blk.Statussource != statusSource)
                throw new ProfileConstandException("MonitoringExt.Statussource");
            if (blk.Resetlatchfct != resetLatchFct)
                throw new ProfileConstandException("MonitoringExt.Resetlatchfct");
            if (blk.Enablelatching != enableLatching)
                throw new ProfileConstandException("MonitoringExt.Enablelatching");
            if (blk.Enablelimitsuppr != enableLimitSuppression)
                throw new ProfileConstandException("MonitoringExt.Enablelimitsuppr");
            if (blk.Multipliervalue != multiplierValue)
                throw new ProfileConstandException("MonitoringExt.Multipliervalue");
            if (!FloatHelper.CompareAlmostEqual((float)blk.Delaytimems, delayTime * 1000.0f, 0.00001f)) //0.00001f is the factor when difference is considered as not different
                throw new ProfileConstandException("MonitoringExt.Delaytimems");

        }

        /// <summary>
        /// Operating-mode counterpart of CheckMonitoring for slot opModeIndex; besides the slot's
        /// limits it requires the process data source to be the operation-mode switch address and
        /// the process value input to be switched on.
        /// </summary>
        protected static void CheckOperationModeMonitoring(NumericScalarSource.AlarmingMode alarmingMode,
            DravaRia.AtgCommunication.BlockAddress convBlk, byte opModeIndex, MonitoringExt blk, DravaRia.AtgCommunication.BlockAddress dataSource,
            DravaRia.AtgCommunication.BlockAddress statusSource,
            float threshold, float hysteresis, bool enableLatching,
            DravaRia.AtgCommunication.BlockAddress resetLatchFct,
            bool enableLimitSuppression, float multiplierValue, float delayTime)
        {
            if (ProfileHelper.checkInactive()) return;
            switch (alarmingMode)
            {
                case NumericScalarSource.AlarmingMode.Positive:
                    if (blk.Threshold[opModeIndex].Lowerhysteresisvalue != 0)
                        throw new ProfileConstandException("Monitoring.Threshold.Lowerhysteresisvalue");
                    if (blk.Threshold[opModeIndex].Lowerlimitvalue != float.MinValue)
                        throw new ProfileConstandException("Monitoring.Threshold.Lowerlimitvalue");
                    if (blk.Threshold[opModeIndex].Upperlimitvalue != threshold)
                        throw new ProfileConstandException("Monitoring.Threshold.Upperlimitvalue");
                    if (blk.Threshold[opModeIndex].Upperhysteresisvalue != hysteresis)
                        throw new ProfileConstandException("Monitoring.Threshold.Upperhysteresisvalue");
                    break;
                case NumericScalarSource.AlarmingMode.Negative:
                    if (blk.Threshold[opModeIndex].Lowerlimitvalue != threshold)
                        throw new ProfileConstandException("Monitoring.Threshold.Lowerlimitvalue");
                    if (blk.Threshold[opModeIndex].Lowerhysteresisvalue != hysteresis)
                        throw new ProfileConstandException("Monitoring.Threshold.Lowerhysteresisvalue");
                    if (blk.Threshold[opModeIndex].Upperlimitvalue != float.MaxValue)
                        throw new ProfileConstandException("Monitoring.Threshold.Upperlimitvalue");
                    if (blk.Threshold[opModeIndex].Upperhysteresisvalue != 0)
                        throw new ProfileConstandException("Monitoring.Threshold.Upperhysteresisvalue");
                    break;
                default:
                    throw new Exception("Invalid AlarmingMode");
            }
            if (blk.Datasource != dataSource)
                throw new ProfileConstandException("Monitoring.Datasource");
            if (blk.Processdatasource != convBlk)
                throw new ProfileConstandException("ConverterBlock.ProcessDatasource");
            if (!blk.Enableprocessvalue)
                throw new ProfileConstandException("ConverterBlock.EnableProcessValue");
            if (blk.Statussource != statusSource)
                throw new ProfileConstandException("Monitoring.Statussource");
            if (blk.Resetlatchfct != resetLatchFct)
                throw new ProfileConstandException("Monitoring.Resetlatchfct");
            if (blk.Enablelatching != enableLatching)
                throw new ProfileConstandException("Monitoring.Enablelatching");
            if (blk.Enablelimitsuppr != enableLimitSuppression)
                throw new ProfileConstandException("Monitoring.EnableLimitSuppr");
            if (!FloatHelper.CompareAlmostEqual((float)blk.Delaytimems, delayTime * 1000.0f, 0.00001f)) //0.00001f is the factor when difference is considered as not different
                throw new ProfileConstandException("Monitoring.MultiplierValue");

        }


        /// <summary>
        /// Read all values from the atg container.
        /// </summary>
        /// <param name="container">The container.</param>
        public override void ReadFromContainer(AtgContainer container)
        {

            // Output flags are keyed values in the BasisInfo block (10, 1); a missing Enabled key
            // reads as disabled.
            BasisInfo info = container.GetBlock<BasisInfo>(10, 1);
            FunctionEnabled = info.GetValueOrFallback<bool>("ST-DOut" + Number.ToString() + ".Enabled", false);
            // A disabled output gets limits spread over the source range, so the editor shows
            // usable values once it is switched on; SetDefaultLimits needs SelectedSource to be
            // non-null.
            if (FunctionEnabled == false)
            {
                SetDefaultLimits();
            }
            // Block lookups and checks run only for an enabled output; a disabled one goes
            // straight to the snapshot at the end.
            if (FunctionEnabled && FunctionAvailable)
            {
                var _4LogEvt_Evt_dont_change_the_order = (LogEvt)container.GetBlock<LogEvt>(98, 1);
                // Finds the logic blocks (type 13) and monitoring blocks (type 6) carrying this
                // output's tag; indexing assumes WriteToContainer allocated four of each, in the
                // order given by the position constants.
                var logicBlks = ProfileHelper.GetAllocBlocks<LogicBlock>(container, 13, x => x.Tag == tag);
                var logicAlertOr = logicBlks[0];
                var logicDangerOr = logicBlks[1];
                var logicMeasurementNotOkOr = logicBlks[2];
                var logicInvert = logicBlks[3];

                var monitorBlks = ProfileHelper.GetAllocBlocks<MonitoringExt>(container, 6, x => x.Tag == tag);
                var monitorPosAlertAlarm = monitorBlks[PosAlertAlarmBlockId];
                var monitorPosDangerAlarm = monitorBlks[PosDangerAlarmBlockId];
                var monitorNegAlertAlarm = monitorBlks[NegAlertAlarmBlockId];
                var monitorNegDangerAlarm = monitorBlks[NegDangerAlarmBlockId];

                // Load settings from the monitoring blocks
                DravaRia.AtgCommunication.BlockAddress sourceAddr = monitorPosAlertAlarm.Datasource;
                // In Negative mode WriteToContainer configures only the negative blocks, so the
                // positive alert block's data source can be the all-zero address; the negative
                // alert block then supplies the source address.
                if ((sourceAddr.Component == 0 && sourceAddr.Index == 0 && sourceAddr.Valueid == 0))
                {
                    sourceAddr = monitorNegAlertAlarm.Datasource;
                }
                // The source is matched by its block address among the feeder's numeric sources,
                // so a container pointing at a source this feeder does not offer cannot be loaded.
                NumericScalarSource newSource = feeder.ScalarSources.FirstOrDefault(x => x is NumericScalarSource && ((NumericScalarSource)x).Source == sourceAddr) as NumericScalarSource;

                if (newSource == null)
                    throw new ProfileConstandException("Monitoring.AlertAlarm.Datasource");

                // SelectedSource is assigned first because its CurrentAlarmMode decides which
                // blocks the thresholds below come from; the setter also refreshes range, unit and
                // display name.
                SelectedSource = newSource;
                // Hysteresis, latching and multiplier come from the alert block of the active
                // direction, delays from the alert and danger blocks; in Dual mode the positive
                // blocks supply these shared values. Only slot 0 is read here, per-mode slots
                // follow further down.
                switch (SelectedSource.CurrentAlarmMode)
                {
                    case NumericScalarSource.AlarmingMode.Positive:
                        PosAlertAlarmThreshold = monitorPosAlertAlarm.Threshold[0].Upperlimitvalue;
                        PosDangerAlarmThreshold = monitorPosDangerAlarm.Threshold[0].Upperlimitvalue;
                        Hysteresis = monitorPosAlertAlarm.Threshold[0].Upperhysteresisvalue;
                        EnableLatching = monitorPosAlertAlarm.Enablelatching;
                        MultiplierValue = monitorPosAlertAlarm.Multipliervalue;
                        AlertDelayTime = (float)monitorPosAlertAlarm.Delaytimems / 1000.0f;
                        DangerDelayTime = (float)monitorPosDangerAlarm.Delaytimems / 1000.0f;
                        break;
                    case NumericScalarSource.AlarmingMode.Negative:
                        NegAlertAlarmThreshold = monitorNegAlertAlarm.Threshold[0].Lowerlimitvalue;
                        NegDangerAlarmThreshold = monitorNegDangerAlarm.Threshold[0].Lowerlimitvalue;
                        Hysteresis = monitorNegAlertAlarm.Threshold[0].Lowerhysteresisvalue;
                        EnableLatching = monitorNegAlertAlarm.Enablelatching;
                        MultiplierValue = monitorNegAlertAlarm.Multipliervalue;
                        AlertDelayTime = (float)monitorNegAlertAlarm.Delaytimems / 1000.0f;
                        DangerDelayTime = (float)monitorNegDangerAlarm.Delaytimems / 1000.0f;
                        break;
                    case NumericScalarSource.AlarmingMode.Dual:
                        PosAlertAlarmThreshold = monitorPosAlertAlarm.Threshold[0].Upperlimitvalue;
                        PosDangerAlarmThreshold = monitorPosDangerAlarm.Threshold[0].Upperlimitvalue;
                        Hysteresis = monitorPosAlertAlarm.Threshold[0].Upperhysteresisvalue;
                        NegAlertAlarmThreshold = monitorNegAlertAlarm.Threshold[0].Lowerlimitvalue;
                        NegDangerAlarmThreshold = monitorNegDangerAlarm.Threshold[0].Lowerlimitvalue;
                        EnableLatching = monitorPosAlertAlarm.Enablelatching;
                        MultiplierValue = monitorPosAlertAlarm.Multipliervalue;
                        AlertDelayTime = (float)monitorPosAlertAlarm.Delaytimems / 1000.0f;
                        DangerDelayTime = (float)monitorPosDangerAlarm.Delaytimems / 1000.0f;
                        break;
                }
                // Falls back to suppression on when the key is missing, matching the field
                // default.
                LimitSuppressionEnabled = info.GetValueOrFallback<bool>("ST-DOut" + Number.ToString() + ".LimitSuppressionEnabled", true);
                // Without suppression the status source stays the all-zero address, so the
                // monitoring blocks get no suppression signal; with suppression the feeder's
                // measurement-not-OK output is used.
                DravaRia.AtgCommunication.BlockAddress supprActiveBA = new DravaRia.AtgCommunication.BlockAddress(0, 0, 0);
                
                if (LimitSuppressionEnabled)
                {
                    supprActiveBA = feeder.MeasurementNotOkSource;
                }
                // When the feeder has an extra measurement-OK signal, suppression runs through two
                // logic blocks: the invert block takes that signal, and the measurement-not-OK OR
                // combines the invert block's value 2 with the feeder's not-OK source, or uses it
                // alone when suppression is off. Value 1 of that OR then becomes the status source
                // the monitoring blocks must carry.
                if (feeder.AdditionalMeasurementOkSource != null && !ProfileHelper.checkInactive())
                {
                    LogicBlockHelper.CheckOr(logicInvert, LogicBlockHelper.InversionEnum.None,  feeder.AdditionalMeasurementOkSource);
                    if (LimitSuppressionEnabled)
                    {
                        LogicBlockHelper.CheckOr(logicMeasurementNotOkOr, LogicBlockHelper.InversionEnum.None,
                        feeder.MeasurementNotOkSource,
                        logicInvert.Address.GetValueAddr(2));
                    }
                    else
                    {
                        LogicBlockHelper.CheckOr(logicMeasurementNotOkOr, LogicBlockHelper.InversionEnum.None,
                        logicInvert.Address.GetValueAddr(2));
                    }
                    supprActiveBA = logicMeasurementNotOkOr.Address.GetValueAddr(1);
                }

                // Per-mode thresholds are loaded only when this output and the global settings
                // both use operating modes. OperatingModes[i] is indexed by position, which equals
                // OrderNo because UpdateOperationModes adds modes in the order 0, 1, 2 and so on,
                // and the collection must already hold GlobalOperationModesCount modes.
                if (OperationModesUsed && GlobalOperationModesUsed)
                {
                    _digitalInputFeeder.GetEnabledDin(_digitalInputFeeder.OperationModeFct);
                    for (byte i = 0; i < GlobalOperationModesCount; i++)
                    {
                        // Only Positive and Negative support operating modes; a Dual source here
                        // throws.
                        switch (SelectedSource.CurrentAlarmMode)
                        {
                            case NumericScalarSource.AlarmingMode.Positive:
                                OperatingModes[i].AlertAlarmThreshold = monitorPosAlertAlarm.Threshold[i].Upperlimitvalue;
                                OperatingModes[i].DangerAlarmThreshold = monitorPosDangerAlarm.Threshold[i].Upperlimitvalue;
                                OperatingModes[i].Hysteresis = monitorPosAlertAlarm.Threshold[i].Upperhysteresisvalue;
                                break;
                            case NumericScalarSource.AlarmingMode.Negative:
                                OperatingModes[i].AlertAlarmThreshold = monitorNegAlertAlarm.Threshold[i].Lowerlimitvalue;
                                OperatingModes[i].DangerAlarmThreshold = monitorNegDangerAlarm.Threshold[i].Lowerlimitvalue;
                                OperatingModes[i].Hysteresis = monitorNegAlertAlarm.Threshold[i].Lowerhysteresisvalue;
                                break;
                            default:
                                throw new Exception("Invalid AlarmingMode");
                        }
                        // Makes the loaded values the mode's originals, so they do not count as
                        // unsaved changes, and subscribes this view model to the mode's changes.
                        OperatingModes[i].SetOriginals();
                        PropertyChangedEventManager.AddHandler(OperatingModes[i], OperatingMode_PropertyChanged, string.Empty);
                    }
                }

                // Every consistency check below is skipped when checks are inactive.
                if (!ProfileHelper.checkInactive())
                {
                    if (OperationModesUsed)
                    {
                        // With Modbus the mode comes from a software input whose index is derived
                        // from the simulation channel; index 0 means the channel has no software
                        // input and is rejected.
                        if (_digitalInputFeeder.OperationModeFct.UseModbus)
                        {
                            byte softwareInputIndex = SimChannelConverter.SimChannelToSoftwareInputIndex(_digitalInputFeeder.OperationModeFct.SimItem.Channel);
                            if (softwareInputIndex == 0)
                                throw new ProfileConstandException("SoftwareInput.Index");
                            SoftwareInput swInput = container.GetBlock<SoftwareInput>(59, softwareInputIndex);
                            swInput.Identifier = softwareInputIndex;
                        }
                        else
                        {
                            // Without Modbus the modes come from digital inputs through converter
                            // block (45, 1): it must have no inversion, and input i must be the DI
                            // mapping output (2, id, 1) of the i-th enabled input.
                            ConverterBlock convBlk = null;
                            var modeIds = _digitalInputFeeder.GetEnabledDin(_digitalInputFeeder.OperationModeFct);
                            convBlk = container.GetBlock<ConverterBlock>(45, 1);
                            if (convBlk == null)
                                throw new ProfileConstandException("ConverterBlock was null");
                            if (convBlk.Inversionmask != 0)
                                throw new ProfileConstandException("ConverterBlock.Inversionmask");
                            for (byte i = 0; i < modeIds.Count(); i++)
                                if (new BlockAddress(2, modeIds.ElementAt(i), 1) != convBlk.Datasource[i])
                                    throw new ProfileConstandException($"ConverterBlock.DataSource[{i}]");

                        }

                        // Each mode's slot in the alert and danger blocks is checked against that
                        // mode's thresholds and hysteresis, while latching, multiplier and delays
                        // are shared by all modes. Limit suppression is expected as enabled in
                        // every call; whether it acts depends only on supprActiveBA.
                        switch (SelectedSource.CurrentAlarmMode)
                        {
                            case NumericScalarSource.AlarmingMode.Positive:
                                for (byte i = 0; i < GlobalOperationModesCount; i++)
                                {
                                    CheckOperationModeMonitoring(NumericScalarSource.AlarmingMode.Positive, OpModeSwitchItem.MyBlockAddress, i, monitorPosAlertAlarm,
                                        SelectedSource.Source, supprActiveBA, OperatingModes[i].AlertAlarmThreshold,
                                        OperatingModes[i].Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, AlertDelayTime);
                                    CheckOperationModeMonitoring(NumericScalarSource.AlarmingMode.Positive, OpModeSwitchItem.MyBlockAddress, i, monitorPosDangerAlarm,
                                        SelectedSource.Source, supprActiveBA, OperatingModes[i].DangerAlarmThreshold,
                                        OperatingModes[i].Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, DangerDelayTime);
                                }
                                break;
                            case NumericScalarSource.AlarmingMode.Negative:
                                for (byte i = 0; i < GlobalOperationModesCount; i++)
                                {
                                    CheckOperationModeMonitoring(NumericScalarSource.AlarmingMode.Negative, OpModeSwitchItem.MyBlockAddress, i, monitorNegAlertAlarm,
                                        SelectedSource.Source, supprActiveBA, OperatingModes[i].AlertAlarmThreshold,
                                        OperatingModes[i].Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, AlertDelayTime);
                                    CheckOperationModeMonitoring(NumericScalarSource.AlarmingMode.Negative, OpModeSwitchItem.MyBlockAddress, i, monitorNegDangerAlarm,
                                        SelectedSource.Source, supprActiveBA, OperatingModes[i].DangerAlarmThreshold,
                                        OperatingModes[i].Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, DangerDelayTime);
                                }
                                break;
                            default:
                                throw new Exception("Invalid AlarmingMode");
                        }
                    }
                    else
                    {
                        // Without operating modes only slot 0 is checked; Dual checks all four
                        // blocks, using the positive direction for the positive blocks and the
                        // negative direction for the negative ones.
                        switch (SelectedSource.CurrentAlarmMode)
                        {
                            case NumericScalarSource.AlarmingMode.Positive:
                                CheckMonitoring(NumericScalarSource.AlarmingMode.Positive, monitorPosAlertAlarm,
                                        SelectedSource.Source, supprActiveBA, PosAlertAlarmThreshold,
                                        Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, AlertDelayTime);
                                CheckMonitoring(NumericScalarSource.AlarmingMode.Positive, monitorPosDangerAlarm,
                                        SelectedSource.Source, supprActiveBA, PosDangerAlarmThreshold,
                                        Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, DangerDelayTime);
                                break;
                            case NumericScalarSource.AlarmingMode.Negative:
                                CheckMonitoring(NumericScalarSource.AlarmingMode.Negative, monitorNegAlertAlarm,
                                        SelectedSource.Source, supprActiveBA, NegAlertAlarmThreshold,
                                        Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, AlertDelayTime);
                                CheckMonitoring(NumericScalarSource.AlarmingMode.Negative, monitorNegDangerAlarm,
                                        SelectedSource.Source, supprActiveBA, NegDangerAlarmThreshold,
                                        Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, DangerDelayTime);
                                break;
                            case NumericScalarSource.AlarmingMode.Dual:
                                CheckMonitoring(NumericScalarSource.AlarmingMode.Positive, monitorPosAlertAlarm,
                                        SelectedSource.Source, supprActiveBA, PosAlertAlarmThreshold,
                                        Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, AlertDelayTime);
                                CheckMonitoring(NumericScalarSource.AlarmingMode.Positive, monitorPosDangerAlarm,
                                        SelectedSource.Source, supprActiveBA, PosDangerAlarmThreshold,
                                        Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, DangerDelayTime);
                                CheckMonitoring(NumericScalarSource.AlarmingMode.Negative, monitorNegAlertAlarm,
                                        SelectedSource.Source, supprActiveBA, NegAlertAlarmThreshold,
                                        Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, AlertDelayTime);
                                CheckMonitoring(NumericScalarSource.AlarmingMode.Negative, monitorNegDangerAlarm,
                                        SelectedSource.Source, supprActiveBA, NegDangerAlarmThreshold,
                                        Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, DangerDelayTime);
                                break;
                            default:
                                throw new Exception("Invalid AlarmingMode");
                        }
                    }
                }

                // The OR outputs are published as the output's alert and danger signals, set the
                // same way by WriteToContainer.
                AlertSource = logicAlertOr.Address.GetValueAddr(1);
                DangerSource = logicDangerOr.Address.GetValueAddr(1);

            }
            // Runs for disabled outputs too, so defaults from SetDefaultLimits or the loaded
            // values form the baseline for HasChanges.
            _changeDetector.SetOriginals();
        }
        /// <summary>
        /// Write all values from the atg container.
        /// </summary>
        /// <param name="container">The container.</param>
        public override void WriteToContainer(AtgContainer container)
        {
            // A disabled or unavailable output writes no blocks and no ST-DOut keys here, so
            // ReadFromContainer finds no Enabled key written by this method and treats the output
            // as disabled.
            BasisInfo info = container.GetBlock<BasisInfo>(10, 1);
            if (FunctionEnabled && FunctionAvailable)
            {
                DataCaptureEvt dataEvt = container.GetBlock<DataCaptureEvt>(97, 1);
                var _4LogEvt_Evt_dont_change_the_order = (LogEvt)container.GetBlock<LogEvt>(98, 1);

                // Allocates four logic and four monitoring blocks and stamps each with this
                // output's tag, which is how ReadFromContainer finds them again; the position
                // constants give each block its role.
                var logicBlks = ProfileHelper.AllocBlocks<LogicBlock>(container, 13, 4, x => x.Tag = tag);
                var logicAlertOr = logicBlks[AlertOr];
                var logicDangerOr = logicBlks[DangerOr];
                var logicMeasurementNotOkOr = logicBlks[MeasurementNotOkOr];
                var logicInvert = logicBlks[InvertOr];

                var monitorBlks = ProfileHelper.AllocBlocks<MonitoringExt>(container, 6, 4, x => x.Tag = tag);
                var monitorPosAlertAlarm = monitorBlks[PosAlertAlarmBlockId];
                var monitorPosDangerAlarm = monitorBlks[PosDangerAlarmBlockId];
                var monitorNegAlertAlarm = monitorBlks[NegAlertAlarmBlockId];
                var monitorNegDangerAlarm = monitorBlks[NegDangerAlarmBlockId];

                // These keys are what ReadFromContainer reads back for Enabled and
                // LimitSuppressionEnabled.
                info.SetValue("ST-DOut" + Number.ToString() + ".Enabled", FunctionEnabled);
                info.SetValue("ST-DOut" + Number.ToString() + ".LimitSuppressionEnabled", LimitSuppressionEnabled);
                info.SetValue("ST-DOut" + Number.ToString() + ".OperatingModesEnabled", OperationModesUsed);

                
                // Status source of every monitoring block: the all-zero address when suppression
                // is off, the feeder's measurement-not-OK output when it is on, or the OR output
                // below when the feeder has an extra measurement-OK signal.
                DravaRia.AtgCommunication.BlockAddress supprActiveBA = new DravaRia.AtgCommunication.BlockAddress(0, 0, 0);
                if (LimitSuppressionEnabled)
                {
                    supprActiveBA = feeder.MeasurementNotOkSource;
                }

                BlockDataSource supprActiveDataSource;
                // Builds the logic chain that ReadFromContainer verifies with CheckOr: the invert
                // block fed by the extra signal, then an OR of the not-OK source (only with
                // suppression on) and the invert block's value 2.
                if (feeder.AdditionalMeasurementOkSource != null)
                {
                    LogicBlockHelper.SetOr(logicInvert, LogicBlockHelper.InversionEnum.None, feeder.AdditionalMeasurementOkSource);
                    if (LimitSuppressionEnabled)
                    {
                        LogicBlockHelper.SetOr(logicMeasurementNotOkOr, LogicBlockHelper.InversionEnum.None,
                                feeder.MeasurementNotOkSource, logicInvert.Address.GetValueAddr(2));
                    }
                    else
                    {
                        LogicBlockHelper.SetOr(logicMeasurementNotOkOr, LogicBlockHelper.InversionEnum.None,
                                logicInvert.Address.GetValueAddr(2));
                    }
                    // In this case the UI reads suppression activity from the OR block's first
                    // logic input; otherwise it reads the suppression state of an alert monitoring
                    // block.
                    supprActiveDataSource = LogicBlockDataSourceHelper.CreateLogicInput1BDS(logicMeasurementNotOkOr.Index);
                    supprActiveBA = logicMeasurementNotOkOr.Address.GetValueAddr(1);
                }
                else
                {
                    // Negative mode uses the negative alert block, Positive and Dual the positive
                    // one, matching the blocks each mode configures.
                    byte _supprMinIndex;
                    switch (SelectedSource.CurrentAlarmMode)
                    {
                        case NumericScalarSource.AlarmingMode.Negative:
                            _supprMinIndex = monitorNegAlertAlarm.Index;
                            break;
                        default:
                            _supprMinIndex = monitorPosAlertAlarm.Index;
                            break;
                    }
                    supprActiveDataSource = MonitoringBlockDataSourceHelper.CreateMonitoringSupprActiveBDS(_supprMinIndex);
                }

                // Operating modes need a signal that selects the active threshold slot; it is
                // built either from a Modbus software input or from the enabled digital inputs,
                // and routed through the operation-mode simulation item.
                if (OperationModesUsed)
                {
                    var modeIds = _digitalInputFeeder.GetEnabledDin(_digitalInputFeeder.OperationModeFct);
                    if (_digitalInputFeeder.OperationModeFct.UseModbus)
                    {
                        byte softwareInputIndex = SimChannelConverter.SimChannelToSoftwareInputIndex(_digitalInputFeeder.OperationModeFct.SimItem.Channel);
                        SoftwareInput swInput = container.GetBlock<SoftwareInput>(59, softwareInputIndex);
                        // The Modbus input is ranged from 1 to the mode count, the same one-based
                        // numbering as the slots' process value limits; its address with value id
                        // 2 becomes the simulation block's data source.
                        swInput.Rangemin = 1;
                        swInput.Rangemax = OperatingModes.Count;
                        BlockAddress simChannelBlkAdr = swInput.Address;
                        simChannelBlkAdr.Valueid = 2;

                        OpModeSwitchItem.MySimulatioBlock.Datasource = simChannelBlkAdr;
                        OpModeSwitchItem.InputChannelNames = new List<string>() { $"MODBUS" };
                    }
                    else
                    {
                        ConverterBlock convBlk = null;
                        convBlk = container.GetBlock<ConverterBlock>(45, 1);
                        // The converter gets one input per enabled digital input, no inversion and
                        // this output's tag; its data sources are the DI mapping outputs (2, id,
                        // 1), the same addresses ReadFromContainer checks.
                        convBlk.Nofusedinputs = (ushort)modeIds.Count();
                        convBlk.Inversionmask = 0;
                        convBlk.Tag = tag;
                        for (byte i = 0; i < modeIds.Count(); i++)
                        {
                            BlockAddress diMappingOutAddress = new BlockAddress(2, modeIds.ElementAt(i), 1);
                            convBlk.Datasource[i] = diMappingOutAddress;
                        }

                        // Arithmetic block (67, 1) takes the converter output in ADD_C mode with
                        // constant 1.0, and its output feeds the simulation item, giving the
                        // one-based value the slot limits expect.
                        Arithmetic arithmetic = container.GetBlock<Arithmetic>(67, 1);
                        arithmetic.Datasource1 = convBlk.Address.GetValueAddr(1);
                        arithmetic.Constant = 1.0f;
                        arithmetic.Mode = ArithmeticModes.ADD_C;

                        OpModeSwitchItem.MySimulatioBlock.Datasource = arithmetic.Address.GetValueAddr(1);
                        OpModeSwitchItem.InputChannelNames = new List<string>() { $"DI {modeIds.FirstOrDefault()}" };
                        OpModeSwitchItem.Valueid = 1;
                        // setDataSource returns a block whose Datasource is copied into the
                        // software switches (52, 17, 0) and (52, 18, 0), so both follow the same
                        // simulated operation-mode signal.
                        var simSelect = OpModeSwitchItem.setDataSource(container, arithmetic.Address.GetValueAddr(1));
                        container.GetBlock<SoftwareSwitch>(new SimBlockAddress(52, 17, 0)).Datasource = simSelect.Datasource;
                        container.GetBlock<SoftwareSwitch>(new SimBlockAddress(52, 18, 0)).Datasource = simSelect.Datasource;
                    }

                    switch (SelectedSource.CurrentAlarmMode)
                    {
                        case NumericScalarSource.AlarmingMode.Positive:

                            // Each mode writes its own slot in both the alert and the danger
                            // block, so one pair of blocks holds the thresholds of every mode.
                            for (byte i = 0; i < GlobalOperationModesCount; i++)
                            {
                                if (Log.IsDebugEnabled)
                                {
                                    Log.DebugFormat(@"#{0}: {1}, tag: {2}, MonExtAlert: {3}, MonExtDanger: {4}", i, OperatingModes[i].ToString(), tag, monitorPosAlertAlarm.Address, monitorPosDangerAlarm.Address);
                                }
                                SetOperationModeMonitoring(NumericScalarSource.AlarmingMode.Positive, OpModeSwitchItem.MyBlockAddress, i, monitorPosAlertAlarm,
                                        SelectedSource.Source, supprActiveBA, OperatingModes[i].AlertAlarmThreshold,
                                        OperatingModes[i].Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, AlertDelayTime);
                                SetOperationModeMonitoring(NumericScalarSource.AlarmingMode.Positive, OpModeSwitchItem.MyBlockAddress, i, monitorPosDangerAlarm,
                                        SelectedSource.Source, supprActiveBA, OperatingModes[i].DangerAlarmThreshold,
                                        OperatingModes[i].Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, DangerDelayTime);
                            }
                            // With one direction each OR block has a single input, the value 1 of
                            // its monitoring block.
                            LogicBlockHelper.SetOr(logicAlertOr, LogicBlockHelper.InversionEnum.None, monitorPosAlertAlarm.Address.GetValueAddr(1));
                            LogicBlockHelper.SetOr(logicDangerOr, LogicBlockHelper.InversionEnum.None, monitorPosDangerAlarm.Address.GetValueAddr(1));
                            break;
                        case NumericScalarSource.AlarmingMode.Negative:
                            for (byte i = 0; i < GlobalOperationModesCount; i++)
                            {
                                if (Log.IsDebugEnabled)
                                {
                                    Log.DebugFormat(@"#{0}: {1}, tag: {2}, MonExtAlert: {3}, MonExtDanger: {4}", i, OperatingModes[i].ToString(), tag, monitorNegAlertAlarm.Address, monitorNegDangerAlarm.Address);
                                }
                                SetOperationModeMonitoring(NumericScalarSource.AlarmingMode.Negative, OpModeSwitchItem.MyBlockAddress, i, monitorNegAlertAlarm,
                                        SelectedSource.Source, supprActiveBA, OperatingModes[i].AlertAlarmThreshold,
                                        OperatingModes[i].Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, AlertDelayTime);
                                SetOperationModeMonitoring(NumericScalarSource.AlarmingMode.Negative, OpModeSwitchItem.MyBlockAddress, i, monitorNegDangerAlarm,
                                        SelectedSource.Source, supprActiveBA, OperatingModes[i].DangerAlarmThreshold,
                                        OperatingModes[i].Hysteresis, EnableLatching,
                                        ba_ResetLatchFct, true, MultiplierValue, DangerDelayTime);
                            }
                            LogicBlockHelper.SetOr(logicAlertOr, LogicBlockHelper.InversionEnum.None, monitorNegAlertAlarm.Address.GetValueAddr(1));
                            LogicBlockHelper.SetOr(logicDangerOr, LogicBlockHelper.InversionEnum.None, monitorNegDangerAlarm.Address.GetValueAddr(1));
                            break;
                        default:
                            throw new Exception("Invalid AlarmingMode");
                    }
                }
                else
                {
                    // Without operating modes only slot 0 is used; in Positive or Negative mode
                    // the other direction's two blocks stay allocated but are not configured.
                    switch (SelectedSource.CurrentAlarmMode)
                    {
                        case NumericScalarSource.AlarmingMode.Positive:
                            SetMonitoring(NumericScalarSource.AlarmingMode.Positive, monitorPosAlertAlarm,
                                    SelectedSource.Source, supprActiveBA, PosAlertAlarmThreshold,
                                    Hysteresis, EnableLatching,
                                    ba_ResetLatchFct, true, MultiplierValue, AlertDelayTime);
                            SetMonitoring(NumericScalarSource.AlarmingMode.Positive, monitorPosDangerAlarm,
                                    SelectedSource.Source, supprActiveBA, PosDangerAlarmThreshold,
                                    Hysteresis, EnableLatching,
                                    ba_ResetLatchFct, true, MultiplierValue, DangerDelayTime);
                            LogicBlockHelper.SetOr(logicAlertOr, LogicBlockHelper.InversionEnum.None, monitorPosAlertAlarm.Address.GetValueAddr(1));
                            LogicBlockHelper.SetOr(logicDangerOr, LogicBlockHelper.InversionEnum.None, monitorPosDangerAlarm.Address.GetValueAddr(1));
                            break;
                        case NumericScalarSource.AlarmingMode.Negative:
                            SetMonitoring(NumericScalarSource.AlarmingMode.Negative, monitorNegAlertAlarm,
                                    SelectedSource.Source, supprActiveBA, NegAlertAlarmThreshold,
                                    Hysteresis, EnableLatching,
                                    ba_ResetLatchFct, true, MultiplierValue, AlertDelayTime);
                            SetMonitoring(NumericScalarSource.AlarmingMode.Negative, monitorNegDangerAlarm,
                                    SelectedSource.Source, supprActiveBA, NegDangerAlarmThreshold,
                                    Hysteresis, EnableLatching,
                                    ba_ResetLatchFct, true, MultiplierValue, DangerDelayTime);
                            LogicBlockHelper.SetOr(logicAlertOr, LogicBlockHelper.InversionEnum.None, monitorNegAlertAlarm.Address.GetValueAddr(1));
                            LogicBlockHelper.SetOr(logicDangerOr, LogicBlockHelper.InversionEnum.None, monitorNegDangerAlarm.Address.GetValueAddr(1));
                            break;
                        // Dual writes both directions on four blocks, and each OR block combines
                        // the positive and negative block of its level, so one alert and one
                        // danger signal cover both sides.
                        case NumericScalarSource.AlarmingMode.Dual:
                            SetMonitoring(NumericScalarSource.AlarmingMode.Positive, monitorPosAlertAlarm,
                                    SelectedSource.Source, supprActiveBA, PosAlertAlarmThreshold,
                                    Hysteresis, EnableLatching,
                                    ba_ResetLatchFct, true, MultiplierValue, AlertDelayTime);
                            SetMonitoring(NumericScalarSource.AlarmingMode.Positive, monitorPosDangerAlarm,
                                    SelectedSource.Source, supprActiveBA, PosDangerAlarmThreshold,
                                    Hysteresis, EnableLatching,
                                    ba_ResetLatchFct, true, MultiplierValue, DangerDelayTime);
                            SetMonitoring(NumericScalarSource.AlarmingMode.Negative, monitorNegAlertAlarm,
                                    SelectedSource.Source, supprActiveBA, NegAlertAlarmThreshold,
                                    Hysteresis, EnableLatching,
                                    ba_ResetLatchFct, true, MultiplierValue, AlertDelayTime);
                            SetMonitoring(NumericScalarSource.AlarmingMode.Negative, monitorNegDangerAlarm,
                                    SelectedSource.Source, supprActiveBA, NegDangerAlarmThreshold,
                                    Hysteresis, EnableLatching,
                                    ba_ResetLatchFct, true, MultiplierValue, DangerDelayTime);
                            LogicBlockHelper.SetOr(logicAlertOr, LogicBlockHelper.InversionEnum.None, monitorPosAlertAlarm.Address.GetValueAddr(1), monitorNegAlertAlarm.Address.GetValueAddr(1));
                            LogicBlockHelper.SetOr(logicDangerOr, LogicBlockHelper.InversionEnum.None, monitorPosDangerAlarm.Address.GetValueAddr(1), monitorNegDangerAlarm.Address.GetValueAddr(1));
                            break;
                        default:
                            throw new Exception("Invalid AlarmingMode");
                    }
                }

                // The OR outputs become this output's alert and danger signals and are also the
                // data capture sources set below.
                AlertSource = logicAlertOr.Address.GetValueAddr(1);
                DangerSource = logicDangerOr.Address.GetValueAddr(1);
                AddLogEvents(container);


                // Output 1 uses event ids 257 and 513, output 2 uses 258 and 514; the same ids are
                // written as EVT entries in WriteMetadataToContainer, so both places must change
                // together.
                switch (Number)
                {
                    case 1:
                        dataEvt.Datasource[EventIdHelper.GetIDEventIndex(257)] = logicAlertOr.Address.GetValueAddr(1);
                        dataEvt.Datasource[EventIdHelper.GetIDEventIndex(513)] = logicDangerOr.Address.GetValueAddr(1);
                        break;
                    case 2:
                        dataEvt.Datasource[EventIdHelper.GetIDEventIndex(258)] = logicAlertOr.Address.GetValueAddr(1);
                        dataEvt.Datasource[EventIdHelper.GetIDEventIndex(514)] = logicDangerOr.Address.GetValueAddr(1);
                        break;
                }

                // Priority 1 for an enabled output against 2 in the disabled branch; the detailed
                // alarm metadata is written only here.
                WriteBasicMetadataToContainer(container, 1);
                WriteMetadataToContainer(container,
                            monitorPosAlertAlarm, monitorPosDangerAlarm, monitorNegAlertAlarm, monitorNegDangerAlarm,
                            logicAlertOr, logicDangerOr, supprActiveDataSource);
            }
            else
            {
                // A disabled output still gets its gauge widget, at priority 2, and alarm entries
                // with constant disabled values.
                WriteBasicMetadataToContainer(container, 2);
                WriteDisabledAlarm(container);
            }

        }

        /// <summary>
        /// Widget path from the feeder's GUI path plus a name built from the source name, the
        /// widget kind and "DO" with the output number, so outputs 1 and 2 get separate widgets.
        /// </summary>
        private string LinearGaugeWidgetSinglePathPrefix =>
            feeder.MetaDataGuiPath + ".Widgets." + UIMetaDataPaths.GetWidgetName(SelectedSource.Name, "LinGauge",
                "DO" + Number);

        private string LinearGaugeWidgetDualPathPrefix =>
            feeder.MetaDataGuiPath + ".Widgets." + UIMetaDataPaths.GetWidgetName(SelectedSource.Name, "LinGaugeStatic",
                "DO" + Number);

        /// <summary>
        /// Only the combined channel path gets a " (n)" suffix so the two outputs sharing that
        /// channel can be told apart; other channels get null.
        /// </summary>
        private string LinearGaugeWidgetPathPostfix =>
            feeder.MetaDataGuiPath == "GUI.Channels.Combined" ? " (" + Number.ToString() + ")" : null;

        /// <summary>
        /// Registers the selected source's linear gauge widget in the status metadata and fills its
        /// range, value source, unit and measurement-OK source. Single and Dual gauge modes use
        /// different widget types; any other mode writes no widget, but the document is still
        /// stored back.
        /// </summary>
        private void WriteBasicMetadataToContainer(AtgContainer container, int priority = 1)
        {
            BsonDocument metaDataDoc = ProfileHelper.GetStatusMetaData(container);
            switch (SelectedSource.CurrentLinGaugeWidgetMode)
            {
                case NumericScalarSource.LinGaugeWidgetMode.Single:
                    {
                        var uiWidgetPath = LinearGaugeWidgetSinglePathPrefix;

                        UIMetaDataLinGaugeWidgetPaths.SetUiWidget(metaDataDoc, uiWidgetPath, priority, GuiWidgetOrder.LIMIT, SelectedSource.DisplayNameStringId,
                                    LinearGaugeWidgetPathPostfix, null, null, null);
                        metaDataDoc.SetElement(uiWidgetPath + ".MeasRangeMax.C", SelectedSource.RangeMax);
                        // Decimal places are written only when the source sets them, otherwise the
                        // widget keeps its own default.
                        if (SelectedSource.IsDecimalPlacesSet) metaDataDoc.SetElement(uiWidgetPath + ".MeasRangeMax.DP", SelectedSource.DecimalPlaces);
                        metaDataDoc.SetElement(uiWidgetPath + ".MeasRangeMin.C", SelectedSource.RangeMin);
                        if (SelectedSource.IsDecimalPlacesSet) metaDataDoc.SetElement(uiWidgetPath + ".MeasRangeMin.DP", SelectedSource.DecimalPlaces);
                        metaDataDoc.SetElement(uiWidgetPath + ".Value.DS", SelectedSource.ValueSource);
                        if (SelectedSource.IsDecimalPlacesSet) metaDataDoc.SetElement(uiWidgetPath + ".Value.DP", SelectedSource.DecimalPlaces);
                        metaDataDoc.SetElement(uiWidgetPath + ".Unit.C", SelectedSource.UnitId);
                        metaDataDoc.SetElement(uiWidgetPath + ".COK.DS", feeder.MeasurementNotOkBlockDataSource);
                    }
                    break;
                case NumericScalarSource.LinGaugeWidgetMode.Dual:
                    {
                        var uiWidgetPath = LinearGaugeWidgetDualPathPrefix;
                        UIMetaDataLinGaugeStaticWidgetPaths.SetUiWidget(metaDataDoc, uiWidgetPath, priority, GuiWidgetOrder.LIMIT, SelectedSource.DisplayNameStringId,
                                    LinearGaugeWidgetPathPostfix, null, null, null);
                        metaDataDoc.SetElement(uiWidgetPath + ".MeasRangeMin.C", SelectedSource.RangeMin);
                        metaDataDoc.SetElement(uiWidgetPath + ".MeasRangeMax.C", SelectedSource.RangeMax);
                        metaDataDoc.SetElement(uiWidgetPath + ".Value.DS", SelectedSource.ValueSource);
                        metaDataDoc.SetElement(uiWidgetPath + ".Value.S", (float)SelectedSource.Scale);
                        if (SelectedSource.IsDecimalPlacesSet) metaDataDoc.SetElement(uiWidgetPath + ".Value.DP", SelectedSource.DecimalPlaces);
                        metaDataDoc.SetElement(uiWidgetPath + ".Unit.C", SelectedSource.UnitId);
                        metaDataDoc.SetElement(uiWidgetPath + ".COK.DS", feeder.MeasurementNotOkBlockDataSource);
                        // The static gauge starts at 0 clamped into the source range: range 10 to
                        // 50 gives 10, range -20 to -5 gives -5, range -10 to 10 keeps 0.
                        var startVal = 0.0;
                        if (startVal > SelectedSource.RangeMax) startVal = SelectedSource.RangeMax;
                        if (startVal < SelectedSource.RangeMin) startVal = SelectedSource.RangeMin;
                        metaDataDoc.SetElement(uiWidgetPath + ".StartValue.C", startVal);
                    }
                    break;
            }
            ProfileHelper.SetStatusMetaData(container, metaDataDoc);
        }
        /// <summary>
        /// Returns the BlockDataSource of the operation mode, according to the simulation.
        /// </summary>
        /// <returns>BlockDataSource</returns>
        protected virtual BlockDataSource GetOperationModeSimulationBDS()
        {
            // Reads the current operation mode from the SimulationStatus block at ba_SimState; the
            // channel's enum value minus one is its zero-based position in the value array.
            // Subclasses can replace the source by overriding.
            return BlockDataSourceHelper.CreateBlockDataSource<SimulationStatus, float>(
                ba_SimState,
                (blk) => (float)blk._Value[(int)SimChannelType.Di_Fct_Operation_Mode - 1]);
        }

        /// <summary>
        /// Publishes where the UI finds each monitoring block's state, latch, limit and hysteresis,
        /// plus the OR results, under the gauge widget path and the alarm data path. Data sources
        /// for all four blocks are built even when the alarm mode uses two, and each entry picks
        /// the ones matching CurrentAlarmMode.
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container,
                MonitoringExt monitorPosAlertAlarm, MonitoringExt monitorPosDangerAlarm, MonitoringExt monitorNegAlertAlarm, MonitoringExt monitorNegDangerAlarm,
                LogicBlock alertOr, LogicBlock dangerOr, BlockDataSource supprActiveDataSource)
        {
            BsonDocument metaDataDoc = ProfileHelper.GetStatusMetaData(container);

            BlockDataSource monitorPosAlarmNokDataSource = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitorPosAlertAlarm.Index);
            BlockDataSource monitorPosDangerAlarmNokDataSource = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitorPosDangerAlarm.Index);
            BlockDataSource monitorNegAlarmNokDataSource = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitorNegAlertAlarm.Index);
            BlockDataSource monitorNegDangerAlarmNokDataSource = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(monitorNegDangerAlarm.Index);

            BlockDataSource monitorPosAlarmLatchedDataSource = MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS(monitorPosAlertAlarm.Index);
            BlockDataSource monitorPosDangerAlarmLatchedDataSource = MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS(monitorPosDangerAlarm.Index);
            BlockDataSource monitorNegAlarmLatchedDataSource = MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS(monitorNegAlertAlarm.Index);
            BlockDataSource monitorNegDangerAlarmLatchedDataSource = MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS(monitorNegDangerAlarm.Index);

            // Positive blocks expose upper limit and hysteresis and negative blocks lower ones,
            // matching the side on which SetMonitoring puts the threshold.
            BlockDataSource monitorPosAlarmLimitDataSource = MonitoringBlockDataSourceHelper.CreateUpperLimitValueBDS(monitorPosAlertAlarm.Index);
            BlockDataSource monitorPosAlarmHystDataSource = MonitoringBlockDataSourceHelper.CreateUpperHysteresisValueBDS(monitorPosAlertAlarm.Index);
            BlockDataSource monitorPosDangerAlarmLimitDataSource = MonitoringBlockDataSourceHelper.CreateUpperLimitValueBDS(monitorPosDangerAlarm.Index);
            BlockDataSource monitorPosDangerAlarmHystDataSource = MonitoringBlockDataSourceHelper.CreateUpperHysteresisValueBDS(monitorPosDangerAlarm.Index);

            BlockDataSource monitorNegAlarmLimitDataSource = MonitoringBlockDataSourceHelper.CreateLowerLimitValueBDS(monitorNegAlertAlarm.Index);
            BlockDataSource monitorNegAlarmHystDataSource = MonitoringBlockDataSourceHelper.CreateLowerHysteresisValueBDS(monitorNegAlertAlarm.Index);
            BlockDataSource monitorNegDangerAlarmLimitDataSource = MonitoringBlockDataSourceHelper.CreateLowerLimitValueBDS(monitorNegDangerAlarm.Index);
            BlockDataSource monitorNegDangerAlarmHystDataSource = MonitoringBlockDataSourceHelper.CreateLowerHysteresisValueBDS(monitorNegDangerAlarm.Index);

            BlockDataSource logicAlertOrDataSource = LogicBlockDataSourceHelper.CreateLogicResultBDS(alertOr.Index);
            BlockDataSource logicDangerOrDataSource = LogicBlockDataSourceHelper.CreateLogicResultBDS(dangerOr.Index);

            var id = "";

            // The single gauge knows one direction only, so a Dual alarm mode throws there; the
            // Dual gauge accepts all three modes and writes nothing for any other.
            switch (SelectedSource.CurrentLinGaugeWidgetMode)
            {
                case NumericScalarSource.LinGaugeWidgetMode.Single:
                    {
                        id = LinearGaugeWidgetSinglePathPrefix;
                        switch (SelectedSource.CurrentAlarmMode)
                        {
                            case NumericScalarSource.AlarmingMode.Positive:
                                metaDataDoc.SetElement(id + ".AlertAlarm.State.DS", monitorPosAlarmNokDataSource);
                                metaDataDoc.SetElement(id + ".AlertAlarm.Latched.DS", monitorPosAlarmLatchedDataSource);
                                metaDataDoc.SetElement(id + ".AlertAlarm.Threshold.DS", monitorPosAlarmLimitDataSource);
                                metaDataDoc.SetElement(id + ".AlertAlarm.Hysteresis.DS", monitorPosAlarmHystDataSource);
                                metaDataDoc.SetElement(id + ".DangerAlarm.State.DS", monitorPosDangerAlarmNokDataSource);
                                metaDataDoc.SetElement(id + ".DangerAlarm.Latched.DS", monitorPosDangerAlarmLatchedDataSource);
                                metaDataDoc.SetElement(id + ".DangerAlarm.Threshold.DS", monitorPosDangerAlarmLimitDataSource);
                                metaDataDoc.SetElement(id + ".DangerAlarm.Hysteresis.DS", monitorPosDangerAlarmHystDataSource);
                                break;
                            case NumericScalarSource.AlarmingMode.Negative:
                                metaDataDoc.SetElement(id + ".AlertAlarm.State.DS", monitorNegAlarmNokDataSource);
                                metaDataDoc.SetElement(id + ".AlertAlarm.Latched.DS", monitorNegAlarmLatchedDataSource);
                                metaDataDoc.SetElement(id + ".AlertAlarm.Threshold.DS", monitorNegAlarmLimitDataSource);
                                metaDataDoc.SetElement(id + ".NegAlertAlarm.Hysteresis.DS", monitorNegAlarmHystDataSource);
                                metaDataDoc.SetElement(id + ".DangerAlarm.State.DS", monitorNegDangerAlarmNokDataSource);
                                metaDataDoc.SetElement(id + ".DangerAlarm.Latched.DS", monitorNegDangerAlarmLatchedDataSource);
                                metaDataDoc.SetElement(id + ".DangerAlarm.Threshold.DS", monitorNegDangerAlarmLimitDataSource);
                                metaDataDoc.SetElement(id + ".NegDangerAlarm.Hysteresis.DS", monitorNegDangerAlarmHystDataSource);
                                break;
                            default:
                                throw new Exception("Invalid AlarmingMode");
                        }
                    }
                    break;
                case NumericScalarSource.LinGaugeWidgetMode.Dual:
                    {
                        id = LinearGaugeWidgetDualPathPrefix;
                        switch (SelectedSource.CurrentAlarmMode)
                        {
                            case NumericScalarSource.AlarmingMode.Positive:
                                metaDataDoc.SetElement(id + ".PosAlertAlarm.State.DS", monitorPosAlarmNokDataSource);
                                metaDataDoc.SetElement(id + ".PosAlertAlarm.Latched.DS", monitorPosAlarmLatchedDataSource);
                                metaDataDoc.SetElement(id + ".PosAlertAlarm.Threshold.DS", monitorPosAlarmLimitDataSource);
                                metaDataDoc.SetElement(id + ".PosAlertAlarm.Hysteresis.DS", monitorPosAlarmHystDataSource);
                                metaDataDoc.SetElement(id + ".PosDangerAlarm.State.DS", monitorPosDangerAlarmNokDataSource);
                                metaDataDoc.SetElement(id + ".PosDangerAlarm.Latched.DS", monitorPosDangerAlarmLatchedDataSource);
                                metaDataDoc.SetElement(id + ".PosDangerAlarm.Threshold.DS", monitorPosDangerAlarmLimitDataSource);
                                metaDataDoc.SetElement(id + ".PosDangerAlarm.Hysteresis.DS", monitorPosDangerAlarmHystDataSource);
                                break;
                            case NumericScalarSource.AlarmingMode.Negative:
                                metaDataDoc.SetElement(id + ".NegAlertAlarm.State.DS", monitorNegAlarmNokDataSource);
                                metaDataDoc.SetElement(id + ".NegAlertAlarm.Latched.DS", monitorNegAlarmLatchedDataSource);
                                metaDataDoc.SetElement(id + ".NegAlertAlarm.Threshold.DS", monitorNegAlarmLimitDataSource);
                                metaDataDoc.SetElement(id + ".NegAlertAlarm.Hysteresis.DS", monitorNegAlarmHystDataSource);
                                metaDataDoc.SetElement(id + ".NegDangerAlarm.State.DS", monitorNegDangerAlarmNokDataSource);
                                metaDataDoc.SetElement(id + ".NegDangerAlarm.Latched.DS", monitorNegDangerAlarmLatchedDataSource);
                                metaDataDoc.SetElement(id + ".NegDangerAlarm.Threshold.DS", monitorNegDangerAlarmLimitDataSource);
                                metaDataDoc.SetElement(id + ".NegDangerAlarm.Hysteresis.DS", monitorNegDangerAlarmHystDataSource);
                                break;
                            case NumericScalarSource.AlarmingMode.Dual:
                                metaDataDoc.SetElement(id + ".PosAlertAlarm.State.DS", monitorPosAlarmNokDataSource);
                                metaDataDoc.SetElement(id + ".PosAlertAlarm.Latched.DS", monitorPosAlarmLatchedDataSource);
                                metaDataDoc.SetElement(id + ".PosAlertAlarm.Threshold.DS", monitorPosAlarmLimitDataSource);
                                metaDataDoc.SetElement(id + ".PosAlertAlarm.Hysteresis.DS", monitorPosAlarmHystDataSource);
                                metaDataDoc.SetElement(id + ".PosDangerAlarm.State.DS", monitorPosDangerAlarmNokDataSource);
                                metaDataDoc.SetElement(id + ".PosDangerAlarm.Latched.DS", monitorPosDangerAlarmLatchedDataSource);
                                metaDataDoc.SetElement(id + ".PosDangerAlarm.Threshold.DS", monitorPosDangerAlarmLimitDataSource);
                                metaDataDoc.SetElement(id + ".PosDangerAlarm.Hysteresis.DS", monitorPosDangerAlarmHystDataSource);
                                metaDataDoc.SetElement(id + ".NegAlertAlarm.State.DS", monitorNegAlarmNokDataSource);
                                metaDataDoc.SetElement(id + ".NegAlertAlarm.Latched.DS", monitorNegAlarmLatchedDataSource);
                                metaDataDoc.SetElement(id + ".NegAlertAlarm.Threshold.DS", monitorNegAlarmLimitDataSource);
                                metaDataDoc.SetElement(id + ".NegAlertAlarm.Hysteresis.DS", monitorNegAlarmHystDataSource);
                                metaDataDoc.SetElement(id + ".NegDangerAlarm.State.DS", monitorNegDangerAlarmNokDataSource);
                                metaDataDoc.SetElement(id + ".NegDangerAlarm.Latched.DS", monitorNegDangerAlarmLatchedDataSource);
                                metaDataDoc.SetElement(id + ".NegDangerAlarm.Threshold.DS", monitorNegDangerAlarmLimitDataSource);
                                metaDataDoc.SetElement(id + ".NegDangerAlarm.Hysteresis.DS", monitorNegDangerAlarmHystDataSource);
                                break;
                        }
                    }
                    break;
            }

            // The reset-latch command id is 3 for output 1 and 4 for output 2, each with its own
            // Name key.
            if (EnableLatching)
            {
                switch (Number)
                {
                    case 1:
                        metaDataDoc.SetElement("GUI.CardCommmands.Ids." + Number.ToString() + ".C", (ushort)3);
                        metaDataDoc.SetElement("GUI.CardCommmands.Name." + Number.ToString() + ".C", "ResetLatch1");
                        break;
                    case 2:
                        metaDataDoc.SetElement("GUI.CardCommmands.Ids." + Number.ToString() + ".C", (ushort)4);
                        metaDataDoc.SetElement("GUI.CardCommmands.Name." + Number.ToString() + ".C", "ResetLatch2");
                        break;
                }
            }

            // The operation-mode field widget sits under the feeder path and is shared by both
            // outputs; PathExist makes the first output that writes it the owner, and later calls
            // leave it as it is.
            if (OperationModesUsed)
            {
                id = feeder.MetaDataGuiPath + ".Widgets" + ".OperationModeEnum";
                if (!metaDataDoc.PathExist(id))
                {
                    UIMetaDataFieldsWidgetPaths.SetUiWidget(metaDataDoc, id, 2, GuiWidgetOrder.VALUES, @"lblOperationMode");
                    var opModeSimulationBDS = GetOperationModeSimulationBDS();
                    var opModeBDSPath = "Data.IO.CurrentOperationMode";
                    metaDataDoc.SetElement(opModeBDSPath + ".DS", opModeSimulationBDS);
                    // Each mode gets a field with enum values 0 to 4, coloured Blue or Gray: value
                    // v is Blue when the mode index is v - 1, and value 0 is Blue only for index
                    // 0. Example: mode index 0 shows 0 and 1 in Blue, mode index 2 shows only 3 in
                    // Blue.
                    foreach (var iOperatingMode in OperatingModes.Select((x, idx) => new { Index = idx, Value = x }))
                    {
                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELD_NAME(string.Format(@"{0}", iOperatingMode.Index)) + ".C", iOperatingMode.Value.OperationModeName);
                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELD_VALUE(string.Format(@"{0}", iOperatingMode.Index)) + ".DS", opModeSimulationBDS);

                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_VALUE(string.Format(@"{0}", iOperatingMode.Index), 0) + ".C", 0f);
                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_TEXT(string.Format(@"{0}", iOperatingMode.Index), 0) + ".C", " ");
                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_COLOR(string.Format(@"{0}", iOperatingMode.Index), 0) + ".C", (iOperatingMode.Index == 0) ? "Blue" : "Gray");

                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_VALUE(string.Format(@"{0}", iOperatingMode.Index), 1) + ".C", 1f);
                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_TEXT(string.Format(@"{0}", iOperatingMode.Index), 1) + ".C", " ");
                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_COLOR(string.Format(@"{0}", iOperatingMode.Index), 1) + ".C", (iOperatingMode.Index == 0) ? "Blue" : "Gray");

                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_VALUE(string.Format(@"{0}", iOperatingMode.Index), 2) + ".C", 2f);
                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_TEXT(string.Format(@"{0}", iOperatingMode.Index), 2) + ".C", " ");
                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_COLOR(string.Format(@"{0}", iOperatingMode.Index), 2) + ".C", (iOperatingMode.Index == 1) ? "Blue" : "Gray");

                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_VALUE(string.Format(@"{0}", iOperatingMode.Index), 3) + ".C", 3f);
                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_TEXT(string.Format(@"{0}", iOperatingMode.Index), 3) + ".C", " ");
                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_COLOR(string.Format(@"{0}", iOperatingMode.Index), 3) + ".C", (iOperatingMode.Index == 2) ? "Blue" : "Gray");

                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_VALUE(string.Format(@"{0}", iOperatingMode.Index), 4) + ".C", 4f);
                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_TEXT(string.Format(@"{0}", iOperatingMode.Index), 4) + ".C", " ");
                        metaDataDoc.SetElement(id + UIMetaDataFieldsWidgetPaths.FIELDS_ENUM_COLOR(string.Format(@"{0}", iOperatingMode.Index), 4) + ".C", (iOperatingMode.Index == 3) ? "Blue" : "Gray");
                    }

                }
            }

            // Multiplier metadata appears only for an enabled output whose multiplier is shown and
            // differs from 1.0; at 1.0 nothing is added.
            if (FunctionEnabled && ShowMultiplierValue && !(MultiplierValue == 1.0f))
            {
                LimitHelper.SetMetaDataLimitMultiplier(metaDataDoc, feeder.MetaDataGuiPath,
                    UsedMeasureChannel,
                    Number, ProfileFunctions.Ba_GwmFct,
                    SelectedSource.DisplayNameStringId,
                    LinearGaugeWidgetPathPostfix);
            }

            // Suppression metadata reuses the data source chosen in WriteToContainer, either the
            // OR block's first input or an alert block's suppression state.
            if (LimitSuppressionEnabled)
            {
                LimitHelper.SetMetaDataLimitSuppression(metaDataDoc, feeder.MetaDataGuiPath,
                    UsedMeasureChannel,
                    Number,
                    supprActiveDataSource,
                    SelectedSource.DisplayNameStringId,
                    LinearGaugeWidgetPathPostfix);
            }


            // Function state read from the SystemStatusExt block at ba_SystemState, at the
            // zero-based position of the Ba_GwmFct function; it is written for every enabled
            // output, whatever the multiplier value.
            FunctionStateConst state = new FunctionStateConst();
            var statusFunctionMeasureBda = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(
            ba_SystemState,
            (blk) => (ushort)blk._FunctionStatus[ProfileFunctions.Ba_GwmFct.Index - 1],
            2, state.STATUS_FUNC_ACTIVE);
            metaDataDoc.SetElement("Data.IO.LimitMultiplierState.DS", statusFunctionMeasureBda);

            var i18nManger = ServiceLocator.Current.GetInstance<Ii18nManager>();
            // The combined channel keeps one alarm group per output, e.g.
            // "Data.ChannelCombined.Alarm2.", while other channels use a single ".Alarm." group.
            string alarmBasePath = (feeder.MetaDataDataPath == "Data.ChannelCombined")
                ? feeder.MetaDataDataPath + @".Alarm" + Number.ToString() + "."
                : feeder.MetaDataDataPath + ".Alarm.";
            // Positive and Negative attach the event ids to the state entries; Dual attaches them
            // to Sum entries whose data sources are the OR results, because two blocks feed each
            // level there. The ids mirror the data capture slots set in WriteToContainer.
            switch (SelectedSource.CurrentAlarmMode)
            {
                case NumericScalarSource.AlarmingMode.Positive:
                case NumericScalarSource.AlarmingMode.Negative:

                    switch (Number)
                    {
                        case 1:
                            metaDataDoc.SetElement(alarmBasePath + "AlertState.EVT",
                                EventIdHelper.GetIDEventID(257));
                            metaDataDoc.SetElement(alarmBasePath + "AlertState.IV", true);
                            metaDataDoc.SetElement(alarmBasePath + "DangerState.EVT",
                                EventIdHelper.GetIDEventID(513));
                            metaDataDoc.SetElement(alarmBasePath + "DangerState.IV", true);
                            metaDataDoc.SetElement(alarmBasePath + "DangerState.IDA", true);
                            break;
                        case 2:
                            metaDataDoc.SetElement(alarmBasePath + "AlertState.EVT",
                                EventIdHelper.GetIDEventID(258));
                            metaDataDoc.SetElement(alarmBasePath + "AlertState.IV", true);
                            metaDataDoc.SetElement(alarmBasePath + "DangerState.EVT",
                                EventIdHelper.GetIDEventID(514));
                            metaDataDoc.SetElement(alarmBasePath + "DangerState.IV", true);
                            metaDataDoc.SetElement(alarmBasePath + "DangerState.IDA", true);
                            break;
                    }
                    break;
                case NumericScalarSource.AlarmingMode.Dual:
                    switch (Number)
                    {
                        case 1:
                            metaDataDoc.SetElement(alarmBasePath + "SumAlertState.DS", logicAlertOrDataSource);
                            metaDataDoc.SetElement(alarmBasePath + "SumAlertState.EVT",
                                EventIdHelper.GetIDEventID(257));
                            metaDataDoc.SetElement(alarmBasePath + "SumAlertState.IV", true);
                            metaDataDoc.SetElement(alarmBasePath + "SumDangerState.DS", logicDangerOrDataSource);
                            metaDataDoc.SetElement(alarmBasePath + "SumDangerState.EVT",
                                EventIdHelper.GetIDEventID(513));
                            metaDataDoc.SetElement(alarmBasePath + "SumDangerState.IV", true);
                            metaDataDoc.SetElement(alarmBasePath + "SumDangerState.IDA", true);
                            break;
                        case 2:
                            metaDataDoc.SetElement(alarmBasePath + "SumAlertState.DS", logicAlertOrDataSource);
                            metaDataDoc.SetElement(alarmBasePath + "SumAlertState.EVT",
                                EventIdHelper.GetIDEventID(258));
                            metaDataDoc.SetElement(alarmBasePath + "SumAlertState.IV", true);
                            metaDataDoc.SetElement(alarmBasePath + "SumDangerState.DS", logicDangerOrDataSource);
                            metaDataDoc.SetElement(alarmBasePath + "SumDangerState.EVT",
                                EventIdHelper.GetIDEventID(514));
                            metaDataDoc.SetElement(alarmBasePath + "SumDangerState.IV", true);
                            metaDataDoc.SetElement(alarmBasePath + "SumDangerState.IDA", true);
                            break;
                    }
                    break;
                default: throw new Exception("Invalid AlarmingMode");
            }

            // Limit, state, latch and hysteresis entries follow the alarm mode, and every limit
            // and hysteresis gets the source's unit id; Dual uses Pos- and Neg-prefixed keys for
            // both directions.
            switch (SelectedSource.CurrentAlarmMode)
            {
                case NumericScalarSource.AlarmingMode.Positive:
                    metaDataDoc.SetElement(alarmBasePath + "Enabled.C",
                            true);
                    metaDataDoc.SetElement(alarmBasePath + "AlertLimit.DS",
                            monitorPosAlarmLimitDataSource);
                    metaDataDoc.SetElement(alarmBasePath + "AlertLimit.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));
                    metaDataDoc.SetElement(alarmBasePath + "AlertState.DS", monitorPosAlarmNokDataSource);
                    metaDataDoc.SetElement(alarmBasePath + "AlertLatched.DS",
                            monitorPosAlarmLatchedDataSource);
                    metaDataDoc.SetElement(alarmBasePath + "DangerLimit.DS",
                            monitorPosDangerAlarmLimitDataSource);
                    metaDataDoc.SetElement(alarmBasePath + "DangerLimit.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));
                    metaDataDoc.SetElement(alarmBasePath + "DangerState.DS",
                            monitorPosDangerAlarmNokDataSource);
                    metaDataDoc.SetElement(alarmBasePath + "DangerLatched.DS",
                            monitorPosDangerAlarmLatchedDataSource);
                    metaDataDoc.SetElement(alarmBasePath + "Hysteresis.DS",
                            monitorPosAlarmHystDataSource);
                    metaDataDoc.SetElement(alarmBasePath + "Hysteresis.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));
                    metaDataDoc.SetElement(alarmBasePath + "AlarmEnabled.C", true);
                    break;
                case NumericScalarSource.AlarmingMode.Negative:
                    {
                        metaDataDoc.SetElement(alarmBasePath + "Enabled.C", true);
                        metaDataDoc.SetElement(alarmBasePath + "AlertLimit.DS",
                                monitorNegAlarmLimitDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "AlertLimit.U",
                                i18nManger.GetUnitId(SelectedSource.UnitId));
                        metaDataDoc.SetElement(alarmBasePath + "AlertState.DS",
                                monitorNegAlarmNokDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "AlertLatched.DS",
                                monitorNegAlarmLatchedDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "DangerLimit.DS",
                                monitorNegDangerAlarmLimitDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "DangerLimit.U",
                                i18nManger.GetUnitId(SelectedSource.UnitId));
                        metaDataDoc.SetElement(alarmBasePath + "DangerState.DS",
                                monitorNegDangerAlarmNokDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "DangerLatched.DS",
                                monitorNegDangerAlarmLatchedDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "Hysteresis.DS",
                                monitorNegAlarmHystDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "Hysteresis.U",
                                i18nManger.GetUnitId(SelectedSource.UnitId));
                        metaDataDoc.SetElement(alarmBasePath + "AlarmEnabled.C", true);
                    }
                    break;
                case NumericScalarSource.AlarmingMode.Dual:
                    {
                        metaDataDoc.SetElement(alarmBasePath + "Enabled.C", true);

                        metaDataDoc.SetElement(alarmBasePath + "PosAlertLimit.DS",
                                monitorPosAlarmLimitDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "PosAlertLimit.U",
                                i18nManger.GetUnitId(SelectedSource.UnitId));
                        metaDataDoc.SetElement(alarmBasePath + "PosAlertState.DS",
                                monitorPosAlarmNokDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "PosAlertLatched.DS",
                                monitorPosAlarmLatchedDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "PosAlertHysteresis.DS",
                                monitorPosAlarmHystDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "PosAlertHysteresis.U",
                                i18nManger.GetUnitId(SelectedSource.UnitId));
                        metaDataDoc.SetElement(alarmBasePath + "PosDangerLimit.DS",
                                monitorPosDangerAlarmLimitDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "PosDangerLimit.U",
                                i18nManger.GetUnitId(SelectedSource.UnitId));
                        metaDataDoc.SetElement(alarmBasePath + "PosDangerState.DS",
                                monitorPosDangerAlarmNokDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "PosDangerLatched.DS",
                                monitorPosDangerAlarmLatchedDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "PosDangerHysteresis.DS",
                                monitorPosDangerAlarmHystDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "PosDangerHysteresis.U",
                                i18nManger.GetUnitId(SelectedSource.UnitId));

                        metaDataDoc.SetElement(alarmBasePath + "NegAlertLimit.DS",
                                monitorNegAlarmLimitDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "NegAlertLimit.U",
                                i18nManger.GetUnitId(SelectedSource.UnitId));
                        metaDataDoc.SetElement(alarmBasePath + "NegAlertState.DS",
                                monitorNegAlarmNokDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "NegAlertLatched.DS",
                                monitorNegAlarmLatchedDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "NegAlertHysteresis.DS",
                                monitorNegAlarmHystDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "NegAlertHysteresis.U",
                                i18nManger.GetUnitId(SelectedSource.UnitId));
                        metaDataDoc.SetElement(alarmBasePath + "NegDangerLimit.DS",
                                monitorNegDangerAlarmLimitDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "NegDangerLimit.U",
                                i18nManger.GetUnitId(SelectedSource.UnitId));
                        metaDataDoc.SetElement(alarmBasePath + "NegDangerState.DS",
                                monitorNegDangerAlarmNokDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "NegDangerLatched.DS",
                                monitorNegDangerAlarmLatchedDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "NegDangerHysteresis.DS",
                                monitorNegDangerAlarmHystDataSource);
                        metaDataDoc.SetElement(alarmBasePath + "NegDangerHysteresis.U",
                                i18nManger.GetUnitId(SelectedSource.UnitId));
                        metaDataDoc.SetElement(alarmBasePath + "AlarmEnabled.C", true);
                    }
                    break;
            }

            ProfileHelper.SetStatusMetaData(container, metaDataDoc); // Always write all the information at the end of the function
        }

        /// <summary>
        /// Marks the alarm group as disabled with constant values instead of block data sources,
        /// using the same path rule and key set as WriteMetadataToContainer for the current alarm
        /// mode; other modes get only the two enable flags.
        /// </summary>
        protected void WriteDisabledAlarm(AtgContainer container)
        {
            BsonDocument metaDataDoc = ProfileHelper.GetStatusMetaData(container);
            var i18nManger = ServiceLocator.Current.GetInstance<Ii18nManager>();
            string alarmBasePath = (feeder.MetaDataDataPath == "Data.ChannelCombined")
                ? feeder.MetaDataDataPath + @".Alarm" + Number.ToString() + "."
                : feeder.MetaDataDataPath + ".Alarm.";
            metaDataDoc.SetElement(alarmBasePath + "Enabled.C",
                    false);
            metaDataDoc.SetElement(alarmBasePath + "AlarmEnabled.C", false);
            switch (SelectedSource.CurrentAlarmMode)
            {
                case NumericScalarSource.AlarmingMode.Positive:
                case NumericScalarSource.AlarmingMode.Negative:
                    metaDataDoc.SetElement(alarmBasePath + "AlertLimit.C", 0.0f);
                    metaDataDoc.SetElement(alarmBasePath + "AlertLimit.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));
                    metaDataDoc.SetElement(alarmBasePath + "AlertState.C", false);
                    metaDataDoc.SetElement(alarmBasePath + "AlertLatched.C", false);
                    metaDataDoc.SetElement(alarmBasePath + "DangerLimit.C", 0.0f);
                    metaDataDoc.SetElement(alarmBasePath + "DangerLimit.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));
                    metaDataDoc.SetElement(alarmBasePath + "DangerState.C", false);
                    metaDataDoc.SetElement(alarmBasePath + "DangerLatched.C", false);
                    metaDataDoc.SetElement(alarmBasePath + "Hysteresis.C", 0.0f);
                    metaDataDoc.SetElement(alarmBasePath + "Hysteresis.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));
                    break;
                case NumericScalarSource.AlarmingMode.Dual:
                    metaDataDoc.SetElement(alarmBasePath + "PosAlertLimit.C", 0.0f);
                    metaDataDoc.SetElement(alarmBasePath + "PosAlertLimit.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));
                    metaDataDoc.SetElement(alarmBasePath + "PosAlertState.C", false);
                    metaDataDoc.SetElement(alarmBasePath + "PosAlertLatched.C", false);
                    metaDataDoc.SetElement(alarmBasePath + "PosAlertHysteresis.C", 0.0);
                    metaDataDoc.SetElement(alarmBasePath + "PosAlertHysteresis.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));
                    metaDataDoc.SetElement(alarmBasePath + "PosDangerLimit.C", 0.0);
                    metaDataDoc.SetElement(alarmBasePath + "PosDangerLimit.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));
                    metaDataDoc.SetElement(alarmBasePath + "PosDangerState.C", false);
                    metaDataDoc.SetElement(alarmBasePath + "PosDangerLatched.C", false);
                    metaDataDoc.SetElement(alarmBasePath + "PosDangerHysteresis.C", 0.0);
                    metaDataDoc.SetElement(alarmBasePath + "PosDangerHysteresis.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));

                    metaDataDoc.SetElement(alarmBasePath + "NegAlertLimit.C", 0.0);
                    metaDataDoc.SetElement(alarmBasePath + "NegAlertLimit.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));
                    metaDataDoc.SetElement(alarmBasePath + "NegAlertState.C", false);
                    metaDataDoc.SetElement(alarmBasePath + "NegAlertLatched.C", false);
                    metaDataDoc.SetElement(alarmBasePath + "NegAlertHysteresis.C", 0.0);
                    metaDataDoc.SetElement(alarmBasePath + "NegAlertHysteresis.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));
                    metaDataDoc.SetElement(alarmBasePath + "NegDangerLimit.C", 0.0);
                    metaDataDoc.SetElement(alarmBasePath + "NegDangerLimit.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));
                    metaDataDoc.SetElement(alarmBasePath + "NegDangerState.C", false);
                    metaDataDoc.SetElement(alarmBasePath + "NegDangerLatched.C", false);
                    metaDataDoc.SetElement(alarmBasePath + "NegDangerHysteresis.C", 0.0);
                    metaDataDoc.SetElement(alarmBasePath + "NegDangerHysteresis.U",
                            i18nManger.GetUnitId(SelectedSource.UnitId));
                    break;
                default:
                    break;
            }

            ProfileHelper.SetStatusMetaData(container, metaDataDoc);
        }

        /// <summary>
        /// The feeder's channel; the EventId properties below use it to tell the combined channel
        /// apart.
        /// </summary>
        public override ChannelEnum UsedMeasureChannel
        {
            get
            {
                return feeder.MeasureChannel;
            }
        }

        #region Source selection

        /// <summary>
        /// Offers the feeder's sources that are exactly NumericScalarSource, plus extended sources
        /// flagged SelectableForDigitalOutputs; other subclasses are left out. Recomputed on each
        /// read, and empty without a feeder.
        /// </summary>
        public IEnumerable<NumericScalarSource> AvailableSources
        {
            get
            {
                if (feeder == null)
                    return Enumerable.Empty<NumericScalarSource>();
                return feeder.ScalarSources.Where(x => x.GetType() == typeof(NumericScalarSource) ||
                                                       (x as NumericScalarSourceExtended)?.SelectableForDigitalOutputs == true)
                    .Select(x => (NumericScalarSource)x);
            }
        }

        /// <summary>
        /// Selection is offered only when there is more than one candidate source.
        /// </summary>
        public bool SourceSelectionAvailable => AvailableSources.Count() > 1;

        /// <summary>
        /// The selected source drives the rest of the view model: its alarm mode picks blocks and
        /// visible thresholds, its range bounds thresholds and hysteresis, and its name forms the
        /// widget paths.
        /// </summary>
        [DisplayName("lblEvaluation")]
        [Description("ttEvaluation")]
        [Group("Output_1")]
        [Order(10)]
        [Selection(nameof(AvailableSources), nameof(NumericScalarSource.DisplayName))]
        [Visible("!" + nameof(SourceSelectionAvailable))]
        public NumericScalarSource SelectedSource
        {
            get
            {
                return _selectedSource;
            }
            set
            {
                // De-register the previous selected source
                if (_selectedSource != null) _selectedSource.PropertyChanged -= _selectedSource_PropertyChanged;
                _selectedSource = value;
                // Recomputed right after the assignment, so RegisterFunctionAvailableChanged still
                // knows whether output 2 had Max selected when the source list changes later.
                wasMaxSourceSelectedCh2 = GetWasMaxSourceSelectedCh2();
                // Register the new selected source
                if (_selectedSource != null) _selectedSource.PropertyChanged += _selectedSource_PropertyChanged;
                // Called directly so range, unit and validation refresh for the new source even
                // though the source itself raised nothing.
                _selectedSource_PropertyChanged(null, null);
                if (_selectedSource != null)
                {
                    // On the combined channel the output number is appended, e.g. "Max (2)", so
                    // both outputs get distinct names; a null source leaves the name as it was.
                    if (feeder.MeasureChannel == ChannelEnum.ChannelComb)
                    {
                        _displayNameLblParts = new string[] { _selectedSource.DisplayNameStringId, $" ({Number})" };
                        DisplayName = $"{_selectedSource.DisplayName} ({Number})";
                    }
                    else
                    {
                        _displayNameLblParts = new string[] { _selectedSource.DisplayNameStringId };
                        DisplayName = _selectedSource.DisplayName;
                    }
                }
                RaisePropertyChanged(nameof(SelectedSource));
            }
        }

        /// <summary>
        /// True only for output 2 when the current selection is the source named "Max".
        /// </summary>
        private bool GetWasMaxSourceSelectedCh2()
        {
            var settigsToSelectFrom =
                AvailableSources.FirstOrDefault(x => x.Name == "Max");
            return Number == 2 && settigsToSelectFrom != null && settigsToSelectFrom == _selectedSource;
        }
        /// <summary>
        /// Handler for the selected source's own changes, also called directly by the setter; range
        /// and unit are read from the source, so they are raised again and validation re-runs.
        /// </summary>
        private void _selectedSource_PropertyChanged(object sender,
            PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(RangeMax));
            RaisePropertyChanged(nameof(RangeMin));
            RaisePropertyChanged(nameof(Unit));
            Validate();
        }

        public string Unit
        {
            get
            {
                if (_selectedSource == null) return "";
                return _selectedSource.UnitId;
            }
        }

        public double RangeMax
        {
            get
            {
                if (_selectedSource == null)
                    return 0;
                else
                    return _selectedSource.RangeMax;
            }
        }

        public double RangeMin
        {
            get
            {
                if (_selectedSource == null)
                    return 0;
                else
                    return _selectedSource.RangeMin;
            }
        }

        /// <summary>
        /// Upper bound for Hysteresis: 20% of the source span, reduced to the distance between the
        /// alert threshold and the opposite range end. Example: range 0 to 100 gives 20; Positive
        /// with alert 10 gives 10; Dual with alerts 60 and 40 gives min(60, 60) = 60, so 20 stays.
        /// Without a source both terms are 0.
        /// </summary>
        public double HysteresisMax
        {
            get
            {
                var maxHys = Math.Abs(RangeMax - RangeMin) * 0.2;
                double maxHytDueThresholds = 0;
                
                if (SelectedSource != null)
                {
                    switch (SelectedSource.CurrentAlarmMode)
                    {
                        case NumericScalarSource.AlarmingMode.Positive:
                            maxHytDueThresholds = Math.Abs(RangeMin - PosAlertAlarmThreshold);
                            break;
                        case NumericScalarSource.AlarmingMode.Negative:
                            maxHytDueThresholds = Math.Abs(RangeMax - NegAlertAlarmThreshold);
                            break;
                        case NumericScalarSource.AlarmingMode.Dual:
                            maxHytDueThresholds = Math.Min(Math.Abs(RangeMin - PosAlertAlarmThreshold), Math.Abs(RangeMax - NegAlertAlarmThreshold));
                            break;
                    }
                }
                
                if (maxHytDueThresholds < maxHys)
                    return maxHytDueThresholds;

                return maxHys;
            }
        }

        public double HysteresisMin => 0;

        #endregion
        

        #region Functionality

        /// <summary>
        /// Overrides the base flag to raise its own notification and re-validate, because check
        /// results are collected only for an enabled output.
        /// </summary>
        [DisplayName("lblEnabled")]
        [Description("ttEnabled")]
        [Group("Output_1")]
        [Order(1)]
        public override bool FunctionEnabled
        {
            get
            {
                return base.FunctionEnabled;
            }

            set
            {
                // The base stores the value first, so Validate already sees the new enabled state.
                base.FunctionEnabled = value;
                RaisePropertyChanged(nameof(FunctionEnabled));
                Validate();
            }
        }

        #endregion

        #region Thresholds

        /// <summary>
        /// Threshold setters store and notify without checks; the range comes from the
        /// RangeValidator attributes and the ordering from the cross-check methods. The label and
        /// description strings name the properties further down, which change with the alarm mode.
        /// </summary>
        [DisplayName("!PosDangerAlarmThresholdDisplayName")]
        [Description("!PosDangerAlarmThresholdDescription")]
        [Group("Output_2")]
        [Order(20)]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit")]
        [Active("!PosThresholdsActive")]
        [Visible("!PosThresholdsVisible")]
        public float PosDangerAlarmThreshold
        {
            get
            {
                return _posDangerAlarmThreshold;
            }

            set
            {
                 _posDangerAlarmThreshold = value;
                RaisePropertyChanged(nameof(PosDangerAlarmThreshold));
            }
        }

        [DisplayName("!PosAlertAlarmThresholdDisplayName")]
        [Description("!PosAlertAlarmThresholdDisplayName")]
        [Group("Output_2")]
        [Order(30)]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit")]
        [Active("!PosThresholdsActive")]
        [Visible("!PosThresholdsVisible")]
        public float PosAlertAlarmThreshold
        {
            get
            {
                return _posAlertAlarmThreshold;
            }

            set
            {
                 _posAlertAlarmThreshold = value;
                RaisePropertyChanged(nameof(PosAlertAlarmThreshold));
            }
        }

        [DisplayName("!NegAlertAlarmThresholdDisplayName")]
        [Description("!NegAlertAlarmThresholdDescription")]
        [Group("Output_2")]
        [Order(40)]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit")]
        [Active("!NegThresholdsActive")]
        [Visible("!NegThresholdsVisible")]
        public float NegAlertAlarmThreshold
        {
            get
            {
                return _negAlertAlarmThreshold;
            }

            set
            {
                 _negAlertAlarmThreshold = value;
                RaisePropertyChanged(nameof(NegAlertAlarmThreshold));
            }
        }

        [DisplayName("!NegDangerAlarmThresholdDisplayName")]
        [Description("!NegDangerAlarmThresholdDescription")]
        [Group("Output_2")]
        [Order(50)]
        [RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
        [Unit("!Unit")]
        [Active("!NegThresholdsActive")]
        [Visible("!NegThresholdsVisible")]
        public float NegDangerAlarmThreshold
        {
            get
            {
                return _negDangerAlarmThreshold;
            }

            set
            {
                 _negDangerAlarmThreshold = value;
                RaisePropertyChanged(nameof(NegDangerAlarmThreshold));
            }
        }

        /// <summary>
        /// Negative thresholds are editable for Negative and Dual sources of an enabled output
        /// without operating modes; with operating modes the per-mode values take their place.
        /// </summary>
        public bool NegThresholdsActive
        {
            get
            {
                if (SelectedSource == null)
                    return false;

                switch (SelectedSource.CurrentAlarmMode)
                {
                    case NumericScalarSource.AlarmingMode.Positive:
                        return false;
                    case NumericScalarSource.AlarmingMode.Negative:
                        return FunctionEnabled && !OperationModesUsed;
                    case NumericScalarSource.AlarmingMode.Dual:
                        return FunctionEnabled && !OperationModesUsed;
                    default:
                        throw new Exception("Invalid AlarmingMode");
                }
            }
        }

        /// <summary>
        /// Visibility ignores FunctionEnabled, so the fields stay shown but inactive while the
        /// output is off.
        /// </summary>
        public bool NegThresholdsVisible
        {
            get
            {
                if (SelectedSource == null)
                    return false;

                switch (SelectedSource.CurrentAlarmMode)
                {
                    case NumericScalarSource.AlarmingMode.Positive:
                        return false;
                    case NumericScalarSource.AlarmingMode.Negative:
                        return !OperationModesUsed;
                    case NumericScalarSource.AlarmingMode.Dual:
                        return !OperationModesUsed;
                    default:
                        throw new Exception("Invalid AlarmingMode");
                }
            }
        }

        /// <summary>
        /// OperationModeDisabled already combines FunctionEnabled with the absence of operating
        /// modes, so this gives the positive side the same rule as NegThresholdsActive.
        /// </summary>
        public bool PosThresholdsActive
        {
            get
            {
                if (SelectedSource == null)
                    return false;

                switch (SelectedSource.CurrentAlarmMode)
                {
                    case NumericScalarSource.AlarmingMode.Positive:
                        return OperationModeDisabled;
                    case NumericScalarSource.AlarmingMode.Negative:
                        return false;
                    case NumericScalarSource.AlarmingMode.Dual:
                        return OperationModeDisabled;
                    default:
                        throw new Exception("Invalid AlarmingMode");
                }
            }
        }
        /// <summary>
        /// Same visibility rule as NegThresholdsVisible, mirrored for Positive and Dual.
        /// </summary>
        public bool PosThresholdsVisible
        {
            get
            {
                if (SelectedSource == null)
                    return false;

                switch (SelectedSource.CurrentAlarmMode)
                {
                    case NumericScalarSource.AlarmingMode.Positive:
                        return OperationModesNotUsed;
                    case NumericScalarSource.AlarmingMode.Negative:
                        return false;
                    case NumericScalarSource.AlarmingMode.Dual:
                        return OperationModesNotUsed;
                    default:
                        throw new Exception("Invalid AlarmingMode");
                }
            }
        }
        /// <summary>
        /// Label keys switch with the alarm mode: Positive and Negative share the generic alert and
        /// danger labels, while Dual and a missing source use the directional ones; the three
        /// properties below follow the same pattern.
        /// </summary>
        public string NegAlertAlarmThresholdDisplayName
        {
            get
            {
                if (SelectedSource == null)
                    return @"lblUnterervoralarm";

                switch (SelectedSource.CurrentAlarmMode)
                {
                    case NumericScalarSource.AlarmingMode.Positive:
                    case NumericScalarSource.AlarmingMode.Negative:
                        return @"lblAlertAlarm";
                    case NumericScalarSource.AlarmingMode.Dual:
                        return @"lblUnterervoralarm";
                }

                throw new Exception("Invalid AlarmingMode");
            }
        }

        public string NegAlertAlarmThresholdDescription
        {
            get
            {
                if (SelectedSource == null)
                    return @"ttUnterervoralarm";

                switch (SelectedSource.CurrentAlarmMode)
                {
                    case NumericScalarSource.AlarmingMode.Positive:
                    case NumericScalarSource.AlarmingMode.Negative:
                        return @"ttAlertAlarm";
                    case NumericScalarSource.AlarmingMode.Dual:
                        return @"ttUnterervoralarm";

                }

                throw new Exception("Invalid AlarmingMode");
            }
        }

        public string PosAlertAlarmThresholdDisplayName
        {
            get
            {
                if (SelectedSource == null)
                    return @"lblOberervoralarm";

                switch (SelectedSource.CurrentAlarmMode)
                {
                    case NumericScalarSource.AlarmingMode.Positive:
                    case NumericScalarSource.AlarmingMode.Negative:
                        return @"lblAlertAlarm";
                    case NumericScalarSource.AlarmingMode.Dual:
                        return @"lblOberervoralarm";

                }

                throw new Exception("Invalid AlarmingMode");
            }
        }

        public string PosAlertAlarmThresholdDescription
        {
            get
            {
                if (SelectedSource == null)
                    return @"ttOberervoralarm";

                switch (SelectedSource.CurrentAlarmMode)
                {
                    case NumericScalarSource.AlarmingMode.Positive:
                    case NumericScalarSource.AlarmingMode.Negative:
                        return @"ttAlertAlarm";
                    case NumericScalarSource.AlarmingMode.Dual:
                        return @"ttOberervoralarm";
                }

                throw new Exception("Invalid AlarmingMode");
            }
        }

        public string NegDangerAlarmThresholdDisplayName
        {
            get
            {
                if (SelectedSource == null)
                    return @"lblUntererhauptalarm";

                switch (SelectedSource.CurrentAlarmMode)
                {
                    case NumericScalarSource.AlarmingMode.Positive:
                    case NumericScalarSource.AlarmingMode.Negative:
                        return @"lblDangerAlarm";
                    case NumericScalarSource.AlarmingMode.Dual:
                        return @"lblUntererhauptalarm";
                }

                throw new Exception("Invalid AlarmingMode");
            }
        }


        public string NegDangerAlarmThresholdDescription
        {
            get
            {
                if (SelectedSource == null)
                    return @"ttUntererhauptalarm";

                switch (SelectedSource.CurrentAlarmMode)
                {
                    case NumericScalarSource.AlarmingMode.Positive:
                    case NumericScalarSource.AlarmingMode.Negative:
                        return @"ttDangerAlarm";
                    case NumericScalarSource.AlarmingMode.Dual:
                        return @"ttUntererhauptalarm";
                }

                throw new Exception("Invalid AlarmingMode");
            }
        }

        public string PosDangerAlarmThresholdDisplayName
        {
            get
            {
                if (SelectedSource == null)
                    return "lblObererhauptalarm";

                switch (SelectedSource.CurrentAlarmMode)
                {
                    case NumericScalarSource.AlarmingMode.Positive:
                    case NumericScalarSource.AlarmingMode.Negative:
                        return @"lblDangerAlarm";
                    case NumericScalarSource.AlarmingMode.Dual:
                        return @"lblObererhauptalarm";
                }

                throw new Exception("Invalid AlarmingMode");
            }
        }

        public string PosDangerAlarmThresholdDescription
        {
            get
            {
                if (SelectedSource == null)
                    return "ttObererhauptalarm";

                switch (SelectedSource.CurrentAlarmMode)
                {
                    case NumericScalarSource.AlarmingMode.Positive:
                    case NumericScalarSource.AlarmingMode.Negative:
                        return @"ttDangerAlarm";
                    case NumericScalarSource.AlarmingMode.Dual:
                        return @"ttObererhauptalarm";
                }

                throw new Exception("Invalid AlarmingMode");
            }
        }


        /// <summary>
        /// The combined channel reports suppression per output; an output number other than 1 or 2
        /// yields the unknown-event id.
        /// </summary>
        public override ushort EventIdLimitSupressionActive
        {

            get
            {
                if (UsedMeasureChannel == ChannelEnum.ChannelComb)
                {
                    switch (Number)
                    {
                        case 1: return LogEventDefs.UM_LIMIT_SUPPRESSION_ACTIVE_MAIN1.Id;
                        case 2: return LogEventDefs.UM_LIMIT_SUPPRESSION_ACTIVE_MAIN2.Id;
                        default: return LogEventDefs.UNKOWN_EVENT.Id;
                    }
                }
                else
                {
                    return LogEventDefs.UM_LIMIT_SUPPRESSION_ACTIVE_MAIN.Id;
                }
            }
        }

        public override ushort EventIdLimitSupressionInactive
        {
            get
            {
                if (UsedMeasureChannel == ChannelEnum.ChannelComb)
                {
                    switch (Number)
                    {
                        case 1: return LogEventDefs.UM_LIMIT_SUPPRESSION_INACTIVE_MAIN1.Id;
                        case 2: return LogEventDefs.UM_LIMIT_SUPPRESSION_INACTIVE_MAIN2.Id;
                        default: return LogEventDefs.UNKOWN_EVENT.Id;
                    }
                }
                else
                {
                    return LogEventDefs.UM_LIMIT_SUPPRESSION_INACTIVE_MAIN.Id;
                }
            }
        }

        /// <summary>
        /// Hysteresis is shared by the alert and danger blocks; its allowed range follows
        /// HysteresisMax, so it narrows as the alert threshold nears the range end.
        /// </summary>
        [DisplayName("lblAlarmHysteresis")]
        [Description("ttHysteresis")]
        [Group("Output_2")]
        [Order(100)]
        [RangeValidator(Min = "!HysteresisMin", Max = "!HysteresisMax")]
        [Unit("!Unit")]
        [Active("!OperationModeDisabled")]
        [Visible("!OperationModesNotUsed")]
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
        /// DangerDelayTime and DangerDelayTimeWithDifferentOrderForDisplayOnly share
        /// _dangerDelayTime and each raises both names. Only one is visible at a time: the danger
        /// delay sits before the alert delay (order 105) except in Negative mode, where it follows
        /// it (order 107).
        /// </summary>
        [DisplayName("lblDangerDelay")]
        [Description("ttDigitalOutDelay")]
        [Group("Output_3")]
        [Order(105)]
        [RangeValidator(Min = "0", Max = "60")]
        [Unit("unit_second", "false")]
        [Active("!FunctionEnabled")]
        [DecimalPlaces("1")]
        [Visible("!ShowDangerDelayTimeAbove")]
        public float DangerDelayTime
        {
            get
            {
                return _dangerDelayTime;
            }

            set
            {
                _dangerDelayTime = value;
                RaisePropertyChanged(nameof(DangerDelayTime));
                RaisePropertyChanged(nameof(DangerDelayTimeWithDifferentOrderForDisplayOnly));
            }
        }

        /// <summary>
        /// Written to the alert block of each configured direction as milliseconds; 0 to 60 seconds
        /// with one decimal.
        /// </summary>
        [DisplayName("lblAlertDelay")]
        [Description("ttDigitalOutDelay")]
        [Group("Output_3")]
        [Order(106)]
        [RangeValidator(Min = "0", Max = "60")]
        [Unit("unit_second", "false")]
        [Active("!FunctionEnabled")]
        [DecimalPlaces("1")]
        [System.Xml.Serialization.XmlIgnore]
        public float AlertDelayTime
        {
            get
            {
                return _alertDelayTime;
            }

            set
            {
                _alertDelayTime = value;
                RaisePropertyChanged(nameof(AlertDelayTime));
            }
        }

        /// <summary>
        /// The XmlIgnore attribute keeps this duplicate out of XmlSerializer output, as on
        /// AlertDelayTime.
        /// </summary>
        [DisplayName("lblDangerDelay")]
        [Description("ttDigitalOutDelay")]
        [Group("Output_3")]
        [Order(107)]
        [RangeValidator(Min = "0", Max = "60")]
        [Unit("unit_second", "false")]
        [Active("!FunctionEnabled")]
        [DecimalPlaces("1")]
        [Visible("!ShowDangerDelayTimeBottom")]
        [System.Xml.Serialization.XmlIgnore]
        public float DangerDelayTimeWithDifferentOrderForDisplayOnly
        {
            get
            {
                return _dangerDelayTime;
            }

            set
            {
                _dangerDelayTime = value;
                RaisePropertyChanged(nameof(DangerDelayTime));
                RaisePropertyChanged(nameof(DangerDelayTimeWithDifferentOrderForDisplayOnly));
            }
        }

        /// <summary>
        /// Negative mode moves the danger delay field below the alert delay; a missing source keeps
        /// it above.
        /// </summary>
        public bool ShowDangerDelayTimeBottom
        {
            get
            {
                if (SelectedSource == null)
                    return false;
                if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Negative)
                    return true;
                return false;
            }
        }

        public bool ShowDangerDelayTimeAbove => !ShowDangerDelayTimeBottom;

        /// <summary>
        /// Latching is shared by every monitoring block of this output; when on,
        /// WriteMetadataToContainer also publishes the reset-latch card command.
        /// </summary>
        [DisplayName("lblLatching")]
        [Description("ttLatching")]
        [Group("Output_3")]
        [Order(120)]
        [Active("!FunctionEnabled")]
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
        /// Stored under its own ST-DOut key and decides whether the feeder's measurement-not-OK
        /// signal becomes the blocks' status source.
        /// </summary>
        [DisplayName("lblLimitSuppression")]
        [Description("ttLimitSuppression")]
        [Group("Output_3")]
        [Order(130)]
        [Active("!FunctionEnabled")]
        public override bool LimitSuppressionEnabled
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
        /// Limit multiplier shared by all monitoring blocks, 1.0 to 5.0; metadata for it is written
        /// only when it differs from 1.0 and ShowMultiplierValue is true.
        /// </summary>
        [DisplayName("lblLimitLevelMultiplier")]
        [Description("ttLimitlevelmultiplier")]
        [Group("Output_3")]
        [Order(160)]
        [RangeValidator(Min = "1.0", Max = "5.0")]
        [Active("!FunctionEnabled")]
        [Visible("!" + nameof(ShowMultiplierValue))]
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
        /// Setting this raises no notification, so a binding that has already read it keeps the old
        /// value.
        /// </summary>
        public bool ShowMultiplierValue
        {
            get
            {
                return _showMultiplierValue;
            }
            set
            {
                _showMultiplierValue = value;
            }
        }

        /// <summary>
        /// Cross-checks are skipped for a disabled output, without a source, or with operating
        /// modes, where each mode validates itself. Danger must lie at or beyond alert in the alarm
        /// direction: Positive and Dual need PosDanger ≥ PosAlert, Negative needs NegAlert ≥
        /// NegDanger. Example: PosAlert 70 with PosDanger 60 fails.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckUpperLimits()
        {
            if (!FunctionEnabled || SelectedSource == null || OperationModesUsed) return null;
            switch (SelectedSource.CurrentAlarmMode)
            {
                case NumericScalarSource.AlarmingMode.Positive:
                    if (PosDangerAlarmThreshold < PosAlertAlarmThreshold)
                        return GetCheckResult(() => PosDangerAlarmThreshold, () => PosAlertAlarmThreshold);
                    break;
                case NumericScalarSource.AlarmingMode.Negative:
                    if (NegAlertAlarmThreshold < NegDangerAlarmThreshold)
                        return GetCheckResult(() => NegAlertAlarmThreshold, () => NegDangerAlarmThreshold);
                    break;
                case NumericScalarSource.AlarmingMode.Dual:
                    if (PosDangerAlarmThreshold < PosAlertAlarmThreshold)
                        return GetCheckResult(() => PosDangerAlarmThreshold, () => PosAlertAlarmThreshold);
                    break;
            }
            return null;
        }

        /// <summary>
        /// In Dual mode the upper alert threshold must not lie below the lower one; PosAlert 30
        /// with NegAlert 40 fails.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckAlertLimitsOfDual()
        {
            if (!FunctionEnabled || SelectedSource == null || OperationModesUsed) return null;
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Dual &&
                PosAlertAlarmThreshold < NegAlertAlarmThreshold)
                return GetCheckResult(() => PosAlertAlarmThreshold, () => NegAlertAlarmThreshold);
            return null;
        }

        /// <summary>
        /// Dual's negative pair is checked here because CheckUpperLimits handles only the positive
        /// pair for Dual; NegAlert 20 with NegDanger 25 fails.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckLowerLimitsOfDual()
        {
            if (!FunctionEnabled || SelectedSource == null || OperationModesUsed) return null;
            if (SelectedSource.CurrentAlarmMode == NumericScalarSource.AlarmingMode.Dual &&
                NegAlertAlarmThreshold < NegDangerAlarmThreshold)
                return GetCheckResult(() => NegAlertAlarmThreshold, () => NegDangerAlarmThreshold);
            return null;
        }

        /// <summary>
        /// Builds a must-be-greater-than-or-equal message naming the first property's label, then
        /// the second's, falling back to the raw label key when the dictionary has no entry; both
        /// properties are attached so the UI can mark them.
        /// </summary>
        private CheckResult GetCheckResult<T>(Expression<Func<T>> first,
                                    Expression<Func<T>> second)
        {
            var dispNameFirst = PropertyHelper.GetDisplayName(this, first, "DixonProfileModule");
            var dispNameSecond = PropertyHelper.GetDisplayName(this, second, "DixonProfileModule");
            return new CheckResult()
            {
                Message = string.Format(resDic["lblMustBeGreaterThanOrEqualTo"] as string,
                        resDic[dispNameFirst] as string ?? dispNameFirst,
                        resDic[dispNameSecond] as string ?? dispNameSecond),
                PropertyInfos = { PropertyHelper.GetProperty(first), PropertyHelper.GetProperty(second) }
            };
        }
        
        /// <summary>
        /// Created on first access; this class only adds entries, in UpdateOperationModes, so
        /// hidden modes beyond the current count keep their values.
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
        }


        /// <summary>
        /// Only modes within the current global mode count are visible.
        /// </summary>
        public IEnumerable<IOperatingMode> OperatingModesToDisplay
        {
            get
            {
                return OperatingModes.Where(x => x.Visible);
            }
        }


        public List<IOperatingMode> InnerListOperatingModes => _operatingModes.ToList();


        /// <summary>
        /// Labels of the digital inputs that select operating modes, rebuilt by
        /// UpdateDigitalInputs; Column2Visible and the report texts depend on its count and order.
        /// </summary>
        public ObservableCollection<string> DigitalInputs
        {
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
        /// Hides every mode, then creates the missing ones and shows those with OrderNo below
        /// GlobalOperationModesCount. Example: count 4 then 2 leaves modes 2 and 3 in the
        /// collection but hidden, and returning to 4 shows them again with their earlier
        /// thresholds.
        /// </summary>
        private void UpdateOperationModes()
        {
            // The cast relies on every entry being created below as an OperatingMode.
            foreach (var operatingMode in OperatingModes)
            {
                ((OperatingMode)operatingMode).Visible = false;
            }
            for (byte i = 0; i < GlobalOperationModesCount; i++)
            {
                // Looked up by OrderNo rather than position, so an existing mode keeps its
                // settings when the count changes.
                OperatingMode operatingMode = OperatingModes.FirstOrDefault(x => x.OrderNo == i) as OperatingMode;
                if (operatingMode == null)
                {
                    // A new mode's DigitalInputState equals its number, which GetReportItems
                    // prints as input bits.
                    operatingMode = new OperatingMode(i, this) { DigitalInputState = i };
                    OperatingModes.Add(operatingMode);
                    PropertyChangedEventManager.AddHandler(operatingMode, OperatingMode_PropertyChanged, string.Empty);
                }
                operatingMode.Visible = true;
            }
            // Visibility changed in place, so the filtered view is raised explicitly.
            RaisePropertyChanged(nameof(OperatingModesToDisplay));
        }

        /// <summary>
        /// Attached through the weak PropertyChangedEventManager, so modes do not keep this view
        /// model alive. Any mode with changes marks the whole output as changed, and other mode
        /// properties, except CheckResultAvailable and Unit, re-run the full validation.
        /// </summary>
        private void OperatingMode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IOperatingMode.HasChanges))
            {
                _hasChangesOutputs = OperatingModes.Any(x => x.HasChanges);
                RaisePropertyChanged(nameof(HasChanges));
            }
            if (e.PropertyName != nameof(IOperatingMode.CheckResultAvailable) && e.PropertyName != nameof(Unit))
            {
                Validate();
            }
        }

        /// <summary>
        /// Collects every mode's validation messages numbered from 1, with the mode name when set,
        /// e.g. "2 ['Night']: …" for OrderNo 1; hidden modes are validated too. A disabled output
        /// keeps the list empty.
        /// </summary>
        private void Validate()
        {
            CheckResults.Clear();
            if (FunctionEnabled)
            {
                foreach (var operatingMode in OperatingModes)
                {
                    foreach (var checkResult in operatingMode.Validate())
                    {
                        if (string.IsNullOrEmpty(operatingMode.OperationModeName))
                        {
                            CheckResults.Add($"{operatingMode.OrderNo + 1}: {checkResult.Message}");
                        }
                        else
                        {
                            CheckResults.Add($"{operatingMode.OrderNo + 1} ['{operatingMode.OperationModeName}']: {checkResult.Message}");
                        }
                    }
                }
            }
            // ValueListViewModel_PropertyChanged is called directly to fold the new results into
            // CheckLevel.
            RaisePropertyChanged(nameof(CheckResults));
            RaisePropertyChanged(nameof(CheckResultsAvailable));
            ValueListViewModel_PropertyChanged(null, null);
        }

        /// <summary>
        /// Derived from CheckResults; the empty setter lets bindings write without effect.
        /// </summary>
        public bool CheckResultsAvailable
        {
            get
            {
                return CheckResults.Count() > 0;
            }
            set
            {
            }
        }

        public ObservableCollection<string> CheckResults
        {
            get
            {
                return _checkresults;
            }
            set
            {
                _checkresults = value;
                RaisePropertyChanged(nameof(CheckResults));
            }
        }

        /// <summary>
        /// Rebuilds the input labels from the inputs the digital input feeder reports as enabled
        /// for the operation-mode function, then refreshes every property derived from them and
        /// from the operating modes. Nothing happens without that feeder or function.
        /// </summary>
        private void UpdateDigitalInputs()
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(@">{0}(tag: {1})", System.Reflection.MethodBase.GetCurrentMethod().Name, tag);
            }
            if (_digitalInputFeeder?.OperationModeFct != null)
            {
                var digitalInputs = _digitalInputFeeder.GetEnabledDin(_digitalInputFeeder.OperationModeFct);
                DigitalInputs.Clear();
                foreach (var item in digitalInputs)
                {
                    // Each label is the shared "lblInputPin" format filled with the input's id.
                    DigitalInputs.Add(string.Format(i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")[@"lblInputPin"] as string, item));
                }
                RaisePropertyChanged(nameof(DigitalInputs));
                RaisePropertyChanged(nameof(Column2Visible));
                RaisePropertyChanged(nameof(OperationModesUsed));
                RaisePropertyChanged(nameof(OperationModesNotUsed));
                RaisePropertyChanged(nameof(OperationModesEnabled));
                RaisePropertyChanged(nameof(OperationModeDisabled));
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat(@"tag: {1}, Number: {2}, DigitalInputs.Count: {0}", DigitalInputs.Count(), tag, Number);
                }
                // Modes are rebuilt before validation so the new count is what Validate iterates.
                UpdateOperationModes();
                Validate();
            }

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(@"<{0}(tag: {1})", System.Reflection.MethodBase.GetCurrentMethod().Name, tag);
            }
        }

        /// <summary>
        /// A second column appears once two or more inputs select modes.
        /// </summary>
        public bool Column2Visible
        {
            get
            {
                return DigitalInputs.Count() > 1;
            }
        }

        /// <summary>
        /// Zero and false without basic settings, which leaves no operating modes to create or
        /// load.
        /// </summary>
        public uint GlobalOperationModesCount
        {
            get
            {
                if (_basicFeeder == null)
                {
                    return 0;
                }
                return _basicFeeder.OperatingModesCount;
            }
        }

        public bool GlobalOperationModesUsed
        {
            get
            {
                if (_basicFeeder == null)
                {
                    return false;
                }
                return _basicFeeder.OperatingModeEnabled;
            }
        }

        /// <summary>
        /// Copied from the basic settings' OperatingModeEnabled; the setter notifies every property
        /// derived from it without checking whether the value changed.
        /// </summary>
        public bool OperationModesEnabled
        {
            get
            {
                return _operationModesEnabled;
            }
            set
            {
                _operationModesEnabled = value;
                RaisePropertyChanged(nameof(OperationModesUsed));
                RaisePropertyChanged(nameof(OperationModesNotUsed));
                RaisePropertyChanged(nameof(OperatingModes));
                RaisePropertyChanged(nameof(OperationModeDisabled));
                RaisePropertyChanged(nameof(OperationModesEnabled));
            }
        }

        /// <summary>
        /// Operating modes apply only when enabled globally and when the output's configuration
        /// asks for multiple thresholds.
        /// </summary>
        public bool OperationModesUsed
        {
            get
            {
                return OperationModesEnabled && Config.ShowMultipleThresholds;
            }
        }

        public bool OperationModesNotUsed
        {
            get
            {
                return !OperationModesUsed;
            }
        }

        /// <summary>
        /// True when the single-threshold fields should be editable: an enabled output without
        /// operating modes.
        /// </summary>
        public bool OperationModeDisabled
        {
            get
            {
                return !OperationModesUsed && FunctionEnabled;
            }
        }
        /// <summary>
        /// Any change on the digital input feeder rebuilds the inputs and modes.
        /// </summary>
        private void DigitalInputFeeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateDigitalInputs();
        }

        #endregion

        #region DAV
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
        /// Creates one list view model per property group; the Group attributes on the properties
        /// (Output_1, Output_2, Output_3) decide which list shows each one. Each list's changes
        /// feed CheckLevel through a weak handler, and the final call computes it once all three
        /// lists exist.
        /// </summary>
        protected override void InitDavViewModel()
        {
            _output1ViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            PropertyChangedEventManager.AddHandler(_output1ViewModel, ValueListViewModel_PropertyChanged, "");
            _output1ViewModel.Groupfilter = "^Output_1$";
            _output1ViewModel.InnerActionCommand = ActionCmd;
            _output1ViewModel.Model = this;

            _output2ViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            PropertyChangedEventManager.AddHandler(_output2ViewModel, ValueListViewModel_PropertyChanged, "");
            _output2ViewModel.Groupfilter = "^Output_2$";
            _output2ViewModel.InnerActionCommand = ActionCmd;
            _output2ViewModel.Model = this;

            _output3ViewModel = ServiceLocator.Current.GetInstance<IValueListViewModel>();
            PropertyChangedEventManager.AddHandler(_output3ViewModel, ValueListViewModel_PropertyChanged, "");
            _output3ViewModel.Groupfilter = "^Output_3$";
            _output3ViewModel.InnerActionCommand = ActionCmd;
            _output3ViewModel.Model = this;
            ValueListViewModel_PropertyChanged(null, null);
        }


        /// <summary>
        /// Without operating modes CheckLevel is the worst of the three lists; with them the
        /// threshold list is replaced by Warn when any mode has check results, otherwise Ok. It
        /// returns early before InitDavViewModel has created the lists, and while no modes exist.
        /// </summary>
        private void ValueListViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!OperationModesUsed)
            {
                if (Output1ViewModel == null || Output2ViewModel == null || Output3ViewModel == null)
                    return;
                CheckLevel = CheckResult.GetWorst(Output1ViewModel.CheckLevel, Output2ViewModel.CheckLevel, Output3ViewModel.CheckLevel);
            }
            else
            {
                if (Output1ViewModel == null || Output3ViewModel == null || OperatingModes == null || OperatingModes.Count == 0)
                    return;
                var outputModesCheckLevel = OperatingModes.Any(o => o.CheckResultAvailable) ? CheckLevel.Warn : CheckLevel.Ok;
                CheckLevel = CheckResult.GetWorst(Output1ViewModel.CheckLevel, Output3ViewModel.CheckLevel, outputModesCheckLevel);
            }
        }
        #endregion
        /// <summary>
        /// Label parts for the output's name, set by the SelectedSource setter; empty until a
        /// source is selected.
        /// </summary>
        private string[] _displayNameLblParts = Array.Empty<string>();
        public override string[] DisplayNameLblParts
        {
            get
            {
                return _displayNameLblParts;
            }
        }

        public override string Group => "^Output$";

        /// <summary>
        /// A disabled output reports Ok whatever level is stored; the setter still stores levels,
        /// so enabling shows the last computed one.
        /// </summary>
        public override CheckLevel CheckLevel
        {
            get
            {
                if (!FunctionEnabled)
                    return CheckLevel.Ok;
                else
                    return base.CheckLevel;
            }
            protected set
            {
                base.CheckLevel = value;
            }
        }

        /// <summary>
        /// Places the thresholds at 20, 40, 60 and 80 % of the source span above RangeMin and needs
        /// a selected source. Example: range -10 to 90 gives NegDanger 10, NegAlert 30, PosAlert
        /// 50, PosDanger 70, which satisfies every cross-check.
        /// </summary>
        public override void SetDefaultLimits()
        {
            var diff = Math.Abs(SelectedSource.RangeMax - SelectedSource.RangeMin);
            PosAlertAlarmThreshold = (float)(diff * 0.6 + SelectedSource.RangeMin);
            PosDangerAlarmThreshold = (float)(diff * 0.8 + SelectedSource.RangeMin);
            NegAlertAlarmThreshold = (float)(diff * 0.4 + SelectedSource.RangeMin);
            NegDangerAlarmThreshold = (float)(diff * 0.2 + SelectedSource.RangeMin);
        }

        /// <summary>
        /// Builds the report lines: the Output_1 group first, then either one block per operating
        /// mode or the Output_2 group, then Output_3 numbered after them. A disabled output stops
        /// after Output_1.
        /// </summary>
        public IEnumerable<ReportItem> GetReportItems(int hierarchie, string groupNameId, ProfileConfigGroup cfgGroup, int propsOffset)
        {
            List<ReportItem> reportItems = new List<ReportItem>();
            string groupName = cfgGroup.DisplayName + " - " + DisplayName;
            // Outputs 1 and 2 get consecutive group orders within the configuration group.
            int groupOrder = cfgGroup.UiOrder + Number;

            reportItems.AddRange(ReportItemCreator.GetReportItemList(this, groupName, "(Output_1)", groupNameId, groupOrder, 100));
            if (this.FunctionEnabled == false)
                return reportItems;
            var index = 0;
            if (this.OperationModesUsed)
            {
                index = propsOffset + 1;
                // Visible modes in OrderNo order, each preceded by a header line with its name and
                // the input state that selects it.
                var modes = this.OperatingModes.Where(o => o.Visible).OrderBy(x => x.OrderNo);
                ushort modeNumber = 1;
                foreach (var mode in modes)
                {
                    var reportItemsMode = ReportItemCreator.GetReportItemList(mode, groupName, "(Output)", groupNameId, groupOrder, 100);
                    // Items are renumbered in their original order as index++ + OrderNo. Example:
                    // propsOffset 0, mode 0 with three items gets 1, 2, 3; index then jumps by 10
                    // to 14, so mode 1's items get 15, 16, 17. Each header takes the first listed
                    // item's order minus one.
                    foreach (var item in reportItemsMode.OrderBy(x => x.PropsOrder))
                    {
                        item.PropsOrder = index++ + mode.OrderNo;
                    }

                    string stringValue;
                    // The input text depends on how modes are selected: Modbus shows the running
                    // mode number and the off setting shows nothing.
                    if (_digitalInputFeeder.OperationModeFct.UseModbus)
                    {
                        stringValue = $@"Modbus : {modeNumber}";
                    }
                    else if (_digitalInputFeeder.OperationModeFct.UseOff)
                    {
                        stringValue = $@"";
                    }
                    else
                    {
                        // With up to two modes one input suffices and its value is bit 0 of
                        // DigitalInputState; with more, the first input shows bit 0 and the last
                        // bit 1. Example: state 2 with four modes reads first 0, last 1.
                        stringValue = $@"{this.DigitalInputs.Last()}: {mode.DigitalInputState & 1}";
                        if (modes.Count() > 2)
                        {
                            stringValue = $@"{this.DigitalInputs.First()}: {(mode.DigitalInputState >> 0) & 1}, {this.DigitalInputs.Last()}: {(mode.DigitalInputState >> 1) & 1}";
                        }
                    }

                    // A mode without report items gets no header, but it still advances index.
                    if (reportItemsMode != null && reportItemsMode.Count > 0)
                    {
                        var firstItem = reportItemsMode.First();
                        reportItems.Add(new ReportItem()
                        {
                            Description = mode.OperationModeName ?? "",
                            StringValue = stringValue,
                            Group = firstItem.Group,
                            GroupKey = firstItem.GroupKey,
                            GroupOrder = firstItem.GroupOrder,
                            PropsOrder = firstItem.PropsOrder - 1
                        });
                        reportItems.AddRange(reportItemsMode);
                    }
                    index += 10;
                    modeNumber++;
                }

            }
            else
            {

                // Without operating modes the Output_2 group follows, and Output_3 continues after
                // the highest order used so far.
                reportItems.AddRange(ReportItemCreator.GetReportItemList(this, groupName, "(Output_2)", groupNameId, groupOrder, 100));
                index = reportItems.Max(r => r.PropsOrder);
            }
            // In the operating-mode branch index continues from the last mode, so Output_3 is
            // listed after all mode blocks.
            reportItems.AddRange(ReportItemCreator.GetReportItemList(this, groupName, "(Output_3)", groupNameId, groupOrder, index + 1));
            return reportItems;
        }

        protected override bool IsFunctionEnabled(IMultiThresholdSettings config)
        {
            return config.EnableMultiThresholdDigitalOutput;
        }
    }
}
