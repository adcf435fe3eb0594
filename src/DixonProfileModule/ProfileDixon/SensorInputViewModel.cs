/*
 * Keeps the state of one measurement input channel: the chosen sensor, converter, barrier
 * (ExProtection), load resistor, mounting angle and wiring, plus optional user limits for the AC,
 * DC and AC/DC ranges. Each selection setter recomputes the default voltage windows and the
 * conversion factor in UpdateRangesAndCo, keeps obsolete-component notices on the single config
 * group up to date, and may reset the custom limits. WriteToContainer turns the selection into a
 * device Sensor block and BasisInfo keys. ReadFromContainer restores the selection from those
 * keys, rebuilds the expected block values the same way, and lets CheckSensor compare them. The
 * constructor must finish Init before InitChangeDetector, and any selection setter builds
 * ConfigGroups on first use, which the notices and CrossCheck depend on. Cross-check methods and
 * value lists, filtered by the Group attribute, feed the UI validation level.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDAVFramework.ViewModel;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Interfaces;
using GenericUIModule.WidgetDescription;
using Prism.Mvvm;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfilModule.Groups;

namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Base view model for a sensor input. Derived classes can change its behaviour through
    /// UpdateRangesAndCoSpecial, GetMPUValuesSensor, OnSelectedSensorChanged, the converter
    /// selection hooks and the virtual ValidXxx range getters. The same "TorvoZo" id string is
    /// passed to every localized lookup and notification in this class.
    /// </summary>
    [I18N("TorvoZo")]
    public class SensorInputViewModel : BindableBase, ISensorInputExt
    {
        /// <summary>
        /// Has the same value as the 0.1 floor that WriteToContainer and ReadFromContainer apply as
        /// a literal to the seismic lifting current.
        /// </summary>
        protected const float SeismicDectectionCurrent = 0.1f;

        /// <summary>
        /// Opens the selection dialogs in SelectSensor, SelectExProtection, SelectLoadResistor and
        /// the converter selection methods. It stays null if the constructor could not resolve it.
        /// </summary>
        protected CommonDeviceInterfaces.ComponentsDatabase.IComponentSelectionService _componentSelectionService;

        /// <summary>
        /// Backs obsolete and custom checks, default components, converter lookups by type, and the
        /// BSON copies of used components that are written to and read from the container metadata.
        /// </summary>
        protected CommonDeviceInterfaces.ComponentsDatabase.IDatabase _componentDatabase;

        /// <summary>
        /// The dictionary is created on the first access of I18nResources, which DisplayName and
        /// ConverterDisplayName use for their label lookups.
        /// </summary>
        private readonly Lazy<I18NResourceDictionary> _i18nResources = new Lazy<I18NResourceDictionary>(() => new I18NResourceDictionary()
        {
            ModuleId = "SharedDictionaries_Gobal"
        });

        /// <summary>
        /// The channel number is fixed at construction. It selects the block addresses and the
        /// display label, and it is the suffix of every BasisInfo key. For example, channel 2
        /// writes "PointId2", "SensorID2" and "SensorInput2.AC.Min".
        /// </summary>
        private int _channelNumber;

        /// <summary>
        /// Stored as given and only returned through MeasureChannel.
        /// </summary>
        private ChannelEnum _measureChannel;

        /// <summary>
        /// Both container methods fetch the channel's Sensor block from this address with
        /// container.GetBlock&lt;Sensor&gt;.
        /// </summary>
        protected BlockAddress _ba_Sensor;

        /// <summary>
        /// Set to the same address as _ba_Sensor and exposed read-only through the Source property.
        /// </summary>
        private BlockAddress _ba_Sensor_Source;

        /// <summary>
        /// The BasisInfo block is shared by every channel. Channel-suffixed keys keep one channel's
        /// values apart from another's.
        /// </summary>
        protected BlockAddress _ba_BasisInfo;
        /// <summary>
        /// This predicate is handed to the component selection dialog in SelectSensor to limit
        /// which sensors are offered.
        /// </summary>
        private Func<SensorComponent, bool> _sensorFilter;
        protected I18NResourceDictionary I18nResources => _i18nResources.Value;

        public Func<SensorComponent, bool> SensorFilter
        {
            get
            {
                return _sensorFilter;
            }
        }

        /// <summary>
        /// Both start as accept-all predicates. The constructor replaces a null argument with the
        /// same default, so the write and read paths can call them without a null check.
        /// </summary>
        protected Func<SensorComponent, bool> _checkLowerSensorLimitEnabled = x => true;
        protected Func<SensorComponent, bool> _checkUpperSensorLimitEnabled = x => true;

        /// <summary>
        /// The three value lists are created lazily by their properties. Each one shows the
        /// properties of its model whose Group attribute matches its regular expression.
        /// </summary>
        private IValueListViewModel _sensorInputVLViewModel;
        private IValueListViewModel _sensorInputVLOptionalViewModel;
        private IValueListViewModel _bypassAffectsCokVLViewModel;

        /// <summary>
        /// Tracks the properties registered in InitChangeDetector. A property that is not
        /// registered there, such as EnableCustomSettings, does not mark the model as changed.
        /// </summary>
        private ChangeDetector<SensorInputViewModel> _changeDetector;

        private bool _hasChanges;

        /// <summary>
        /// Resolved during field initialization, which runs before the constructor body, so it is
        /// outside the constructor's try block. Expanded reads and writes the flag on this shared
        /// manager rather than on per-instance state.
        /// </summary>
        private IOptionalParameterManager optParaMgr = CommonServiceLocator.ServiceLocator.Current.GetInstance<IOptionalParameterManager>();

        /// <summary>
        /// Cached after the first call to CreateConfigGroups. The selection setters reach the
        /// single group through ConfigGroups.First().
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;

        /// <summary>
        /// The one group built by CreateConfigGroups. CrossCheck writes its CheckLevel, so it must
        /// exist before CrossCheck runs.
        /// </summary>
        private I18nProfileConfigGroup cfgGroup;

        private string _displayName;

        private bool _enableCustomSettings;

        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;

        private string _getSensorIconName;

        private SensorComponent _selectSensor;

        private double _mountingAngle;

        private ConnectionTypeEnum _connectionType;

        /// <summary>
        /// Set by UpdateRangesAndCo or a derived override. It decides whether custom AC/DC limits
        /// replace the defaults in the write and read paths, and it is exposed as text through
        /// AcDcOptRangeEnable for the Visible attribute.
        /// </summary>
        protected bool acDcOptRangeEnable;

        private float _acdcMin;

        private float _acdcMax;

        private float _acdcHysteresis;

        /// <summary>
        /// Enables the custom AC limits. ValidACRangeMin and ValidACRangeMax return AcMin and AcMax
        /// only while this and EnableCustomSettings are both true.
        /// </summary>
        protected bool acOptRangeEnable;

        private double _acMin;

        private double _acMax;

        /// <summary>
        /// Enables the custom DC limits. ValidDCRangeMin and ValidDCRangeMax return DcMin and DcMax
        /// only while this and EnableCustomSettings are both true.
        /// </summary>
        protected bool dcOptRangeEnable;

        private double _dcMin;

        private double _dcMax;

        /// <summary>
        /// UpdateConverter clears this field directly, bypassing the SelectedConverter setter with
        /// its notices, range update and custom-setting reset.
        /// </summary>
        protected AbstractConverterComponent _selectedConverter;

        private string _getConverterIconName;

        private string _getExIconName;

        private ExProtectionComponent _selectedExProtection;

        private string _getLoadResIconName;

        private LoadResistor _selectedloadResistor;

        /// <summary>
        /// Set from outside and not raised as a change. CheckSelectedLoadResistor uses it to
        /// require that the chosen resistor is switched on.
        /// </summary>
        private bool _needsLoadResistor;

        private bool _sensorSupplyBoost;

        /// <summary>
        /// Set from outside. CheckSelectedSensorSetting turns it into a validation message when a
        /// sensor is selected.
        /// </summary>
        private bool _sensorUnitMissmatch;

        /// <summary>
        /// Holds the DC limits as computed before a custom barrier overrides them.
        /// CheckExProtectionDcRange compares them with the barrier's own DC range.
        /// </summary>
        protected double DcRangeMaxWarn;

        protected double DcRangeMinWarn;

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Icon name put into the matching Get…IconName property while an obsolete notice for that
        /// component is shown. Clearing the property to "" removes the marker.
        /// </summary>
        private static readonly string NOTIFICATION_ICON = "icoNeedsMaintenance";

        /// <summary>
        /// Starts as an empty string. WriteToContainer writes it unconditionally under "PointId"
        /// plus the channel number.
        /// </summary>
        private string _pointId = "";

        /// <summary>
        /// One notice instance exists per component kind and is reused. The setters add and remove
        /// exactly this instance, so the group never holds more than one notice of a kind at a
        /// time.
        /// </summary>
        private ProfileConfigGroupNotification SensorNotification = new ProfileConfigGroupNotification("TorvoZo", "");

        private ProfileConfigGroupNotification ConverterNotification = new ProfileConfigGroupNotification("TorvoZo", "");

        private ProfileConfigGroupNotification ExProtectionNotification = new ProfileConfigGroupNotification("TorvoZo", "");

        private ProfileConfigGroupNotification LoadResistorNotification = new ProfileConfigGroupNotification("TorvoZo", "");

        /// <summary>
        /// This is the starting bound for the custom DC and AC/DC validators until a sensor sets
        /// its own range.
        /// </summary>
        private float _voltageRangeMin = -30.5f;

        /// <summary>
        /// Upper counterpart of _voltageRangeMin. Together they bound the RangeValidator of
        /// AcDcMin, AcDcMax, DcMin and DcMax until UpdateRangesAndCo sets the sensor's window.
        /// </summary>
        private float _voltageRangeMax = 30.5f;

        /// <summary>
        /// While false, OptionalParameterEnabled returns "false" and CheckACDCRange, CheckACRange
        /// and CheckDCRange report nothing.
        /// </summary>
        private bool _isEditable = true;

        /// <summary>
        /// Conversion factor set by the matching branch of UpdateRangesAndCo or a derived override.
        /// When no branch matches, it keeps its last value.
        /// </summary>
        protected double _volt2SIFactor;

        /// <summary>
        /// The computed default limits. ValidXxx returns them unless custom settings apply, and
        /// ResetCustomSetting copies them into the custom properties.
        /// </summary>
        protected double _validDCRangeMin;

        protected double _validDCRangeMax;

        protected double _validACRangeMin;

        protected double _validACRangeMax;

        /// <summary>
        /// The AC/DC defaults are floats, unlike the double AC and DC defaults, so
        /// ResetCustomSetting copies them with float delegates.
        /// </summary>
        protected float _validACDCRangeMin;

        protected float _validACDCRangeMax;

        /// <summary>
        /// Default AC/DC hysteresis. UpdateRangesAndCo sets it in every base branch, using 0.5, 0.1
        /// or 0 depending on the sensor kind.
        /// </summary>
        protected float _validACDCRangeHysteresis;

        /// <summary>
        /// Unit identifier chosen for the selected sensor. It is a fixed id for some kinds and the
        /// sensor's MeasuringUnitId for others.
        /// </summary>
        protected string _unitId;

        protected Type _selectedSensorType;

        /// <summary>
        /// Only stored and returned. Nothing in this class reads it.
        /// </summary>
        private AbstractConfigProfile _profile;

        /// <summary>
        /// InitChangeDetector is virtual and runs inside this constructor, so a derived override
        /// executes before the derived constructor body. It must not rely on fields that the
        /// derived constructor has not yet set.
        /// </summary>
        public SensorInputViewModel(int channelNumber, ChannelEnum measureChannel, IBypassAffectsCokViewModel bypassAffectsCokVm, Func<SensorComponent, bool> sensorFilter, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
        {
            try
            {
                // If resolving the services fails, the error is swallowed and the fields stay
                // null. UpdateConverter guards against a null database, but other members do not.
                _componentSelectionService = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonDeviceInterfaces.ComponentsDatabase.IComponentSelectionService>();
                _componentDatabase = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonDeviceInterfaces.ComponentsDatabase.IDatabase>();
            }
            catch
            {

            }
            // A null argument becomes an accept-all predicate, so upper and lower limit checks
            // stay active unless a caller supplies a predicate that rejects the sensor.
            _checkLowerSensorLimitEnabled = checkLowerSensorLimitEnabled ?? (x => true);
            _checkUpperSensorLimitEnabled = checkUpperSensorLimitEnabled ?? (x => true);
            _sensorFilter = sensorFilter;
            _channelNumber = channelNumber;
            _measureChannel = measureChannel;
            // The bypass model must implement INotifyPropertyChanged, otherwise the cast in the
            // next statement throws InvalidCastException. PropertyChangedEventManager subscribes
            // weakly, so the bypass model does not keep this instance alive.
            BypassAffectsCokViewModel = bypassAffectsCokVm;
            // Changes in the bypass model both refresh the group check level and feed its
            // HasChanges into this model's flag.
            PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)BypassAffectsCokViewModel, (object s, PropertyChangedEventArgs e) =>
            {
                CrossCheck();
                BypassAffectsCokViewModel_PropertyChanged(s, e);
            }, "");
            // Init creates the commands and block addresses first. InitChangeDetector then records
            // the starting values, so construction itself counts as no change.
            Init();
            InitChangeDetector();
        }

        /// <summary>
        /// The main value list is created on first access and bound to this model for the "Input"
        /// group. Every property change in it re-runs CrossCheck. Its action buttons invoke
        /// ConfigParaSelectCmd.
        /// </summary>
        public IValueListViewModel SensorInputVLViewModel
        {
            get
            {
                if (_sensorInputVLViewModel == null)
                {
                    _sensorInputVLViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonDAVFramework.ViewModel.IValueListViewModel>();
                    PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_sensorInputVLViewModel, (object e, PropertyChangedEventArgs s) => { CrossCheck(); }, "");
                    _sensorInputVLViewModel.Groupfilter = "^Input$";
                    _sensorInputVLViewModel.Model = this;
                    _sensorInputVLViewModel.InnerActionCommand = ConfigParaSelectCmd;
                }
                return _sensorInputVLViewModel;
            }
        }

        /// <summary>
        /// The optional value list shows the "Input_O" custom range properties. It gets no action
        /// command, because none of those properties carries an ActionHook.
        /// </summary>
        public IValueListViewModel SensorInputVLOptionalViewModel
        {
            get
            {
                if (_sensorInputVLOptionalViewModel == null)
                {
                    _sensorInputVLOptionalViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonDAVFramework.ViewModel.IValueListViewModel>();
                    PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_sensorInputVLOptionalViewModel, (object e, PropertyChangedEventArgs s) => { CrossCheck(); }, "");
                    _sensorInputVLOptionalViewModel.Groupfilter = "^Input_O$";
                    _sensorInputVLOptionalViewModel.Model = this;
                }
                return _sensorInputVLOptionalViewModel;
            }
        }

        /// <summary>
        /// Bound to the bypass view model rather than to this model. It gets no CrossCheck
        /// subscription of its own, since the constructor already reacts to the bypass model's
        /// changes.
        /// </summary>
        public IValueListViewModel BypassAffectsCokVLViewModel
        {
            get
            {
                if (_bypassAffectsCokVLViewModel == null)
                {
                    _bypassAffectsCokVLViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonDAVFramework.ViewModel.IValueListViewModel>();
                    _bypassAffectsCokVLViewModel.Groupfilter = "^BypassCOK$";
                    _bypassAffectsCokVLViewModel.Model = BypassAffectsCokViewModel;
                }
                return _bypassAffectsCokVLViewModel;
            }
        }

        /// <summary>
        /// The group's level is the worst of the three value lists. It requires cfgGroup, which is
        /// created together with ConfigGroups.
        /// </summary>
        private void CrossCheck()
        {
            // Reading the three list properties also creates any list that has not been built yet.
            cfgGroup.CheckLevel = CheckResult.GetWorst(SensorInputVLViewModel.CheckLevel, BypassAffectsCokVLViewModel.CheckLevel, SensorInputVLOptionalViewModel.CheckLevel);
        }

        public int ChannelNumber
        {
            get
            {
                return _channelNumber;
            }
        }

        /// <summary>
        /// Bound by the view to restore the computed defaults into the custom range fields through
        /// ResetCustomSetting.
        /// </summary>
        public DelegateCommand ResetDefaultCmd { get; private set; }

        /// <summary>
        /// Order matters: the command must exist before SensorInputVLViewModel hands it to its
        /// list, and the block addresses must exist before any container access.
        /// </summary>
        private void Init()
        {
            InitCommands();
            InitBlockAddress();
            ResetDefaultCmd = new DelegateCommand(() =>
            {
                ResetCustomSetting();
            });
        }

        private void InitBlockAddress()
        {
            // Only channels 1 and 2 get a sensor block address. For any other channel, _ba_Sensor
            // and Source stay null.
            _ba_BasisInfo = new BlockAddress(10, 1, 0);
            switch (ChannelNumber)
            {
                case 1:
                    _ba_Sensor = new BlockAddress(1, 1, 0);
                    _ba_Sensor_Source = new BlockAddress(1, 1, 0);
                    break;
                case 2:
                    _ba_Sensor = new BlockAddress(1, 2, 0);
                    _ba_Sensor_Source = new BlockAddress(1, 2, 0);
                    break;
            }
        }

        protected void InitCommands()
        {
            // The barrier button is executable only while a barrier applies. All other action keys
            // are always executable.
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect, x => (x.ActionKey == "exProtectionBtn" && UsesExProtection) || x.ActionKey != "exProtectionBtn");
        }

        /// <summary>
        /// Registers the fifteen properties whose values make up this input's change state, then
        /// records the current values as the starting point.
        /// </summary>
        protected virtual void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<SensorInputViewModel>(this);
            _changeDetector.SetHasChanges = delegate (bool x)
            {
                // Changes in the bypass model count as changes here too.
                HasChanges = x || BypassAffectsCokViewModel.HasChanges;
            };
            // Selection, wiring and custom-limit properties are tracked. EnableCustomSettings,
            // IsEditable and NeedsLoadResistor are not, so toggling them alone does not set
            // HasChanges.
            _changeDetector.Add((SensorInputViewModel x) => x.SelectedSensor);
            _changeDetector.Add((SensorInputViewModel x) => x.SelectedConverter);
            _changeDetector.Add((SensorInputViewModel x) => x.SelectedExProtection);
            _changeDetector.Add((SensorInputViewModel x) => x.SelectedLoadResistor);
            _changeDetector.Add((SensorInputViewModel x) => x.MountingAngle);
            _changeDetector.Add((SensorInputViewModel x) => x.ConnectionType);
            _changeDetector.Add((SensorInputViewModel x) => x.SensorSupplyBoost);
            _changeDetector.Add((SensorInputViewModel x) => x.PointId);
            _changeDetector.Add((SensorInputViewModel x) => x.AcMin);
            _changeDetector.Add((SensorInputViewModel x) => x.AcMax);
            _changeDetector.Add((SensorInputViewModel x) => x.DcMin);
            _changeDetector.Add((SensorInputViewModel x) => x.DcMax);
            _changeDetector.Add((SensorInputViewModel x) => x.AcDcMin);
            _changeDetector.Add((SensorInputViewModel x) => x.AcDcMax);
            _changeDetector.Add((SensorInputViewModel x) => x.AcDcHysteresis);
            // Taken at the end of construction, before any container has been read.
            // ReadFromContainer takes it again once loading is done.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value stays the
        /// same. Both the change detector callback and the bypass handler assign it.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            protected set
            {
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Resets only this model's change baseline. The bypass view model keeps its own state,
        /// which still feeds HasChanges.
        /// </summary>
        public virtual void SetOriginals()
        {
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Built on first read and then reused. The selection setters call this, so assigning any
        /// selection creates cfgGroup as a side effect.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (_configGroups == null)
                {
                    _configGroups = CreateConfigGroups();
                }
                return _configGroups;
            }
        }

        /// <summary>
        /// Builds a single group that carries the view factory, this model as data, an overview
        /// summary over all properties (".*"), and GetReportItems as the report callback.
        /// </summary>
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> List = new List<ProfileConfigGroup>();

            cfgGroup = new I18nProfileConfigGroup("TorvoZo", DisplayNameStringId_Key, CreateView(), this, new WendyProfilModule.Groups.DavGroupSummary(this, ".*")
            {
                Column = OverviewColumn.Input,
                Type = GroupType.SensorInput
            }, GetReportItems);
            List.Add(cfgGroup);

            return List;
        }

        /// <summary>
        /// The integer argument is not used. Items are collected in the order Input, BypassCOK,
        /// Input_O, with 0, 100 and 200 passed as the trailing argument to each call.
        /// </summary>
        private List<ReportItem> GetReportItems(int arg)
        {
            List<ReportItem> list = ReportItemCreator.GetReportItemList(this, DisplayName, "^Input$", DisplayName, 0);
            list.AddRange(ReportItemCreator.GetReportItemList(BypassAffectsCokViewModel, DisplayName, "^BypassCOK$", DisplayName, 0, 100));
            list.AddRange(ReportItemCreator.GetReportItemList(this, DisplayName, "^Input_O$", DisplayName, 0, 200));
            return list;
        }

        /// <summary>
        /// Returns a factory rather than a view. Each call of the factory creates a new
        /// SensorInputGroupView whose DataContext is the object passed in.
        /// </summary>
        protected Func<object, FrameworkElement> CreateView()
        {
            return x => new SensorInputGroupView() { DataContext = x };
        }

        /// <summary>
        /// Channels 1 to 4 get their own label key, and any other number falls back to "lblInput".
        /// For example, channel 3 gets "lblInput3", even though InitBlockAddress sets sensor
        /// addresses only for 1 and 2.
        /// </summary>
        public string DisplayNameStringId_Key
        {
            get
            {
                switch (ChannelNumber)
                {
                    case 1:
                        return "lblInput1";
                    case 2:
                        return "lblInput2";
                    case 3:
                        return "lblInput3";
                    case 4:
                        return "lblInput4";
                    default:
                        return "lblInput";
                }
            }
        }

        /// <summary>
        /// Cached after the first successful lookup. If the resource is missing or is not a string,
        /// the as-cast gives null, nothing is cached, and the lookup runs again on the next read.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (_displayName == null)
                {
                    _displayName = I18nResources[DisplayNameStringId_Key] as String;
                }
                return _displayName;
            }
        }

        /// <summary>
        /// Only channel indices 1 and 2 get an Id, which is the index minus one. Other indices keep
        /// their existing Id. The second voltage range always gets the same limits with NoCheck.
        /// </summary>
        private void SetSensor(Sensor sensor, SensorSupplySelect supplyMode, float supplyValue, float inputRangeMin, float inputRangeMax, float hysteresis, SensorUnits sensorUnit, CheckMethod checkMethod = CheckMethod.WINDOW_INSIDE)
        {
            switch (sensor.Index)
            {
                case 1:
                    sensor.Id = 0;
                    break;
                case 2:
                    sensor.Id = 1;
                    break;
            }
            sensor.Supply.Supplymode = supplyMode;
            sensor.Supply.Supplyvalue = supplyValue;
            VoltageRangeHelper.SetVoltageRange(sensor.Voltagerange1, inputRangeMin, inputRangeMax, hysteresis, checkMethod);
            VoltageRangeHelper.SetVoltageRange(sensor.Voltagerange2, inputRangeMin, inputRangeMax, hysteresis, CheckMethod.OFF);
            sensor.Sensorunitselect = sensorUnit;
        }

        /// <summary>
        /// Verifies the device sensor block against values recomputed from the stored selection.
        /// The first field that differs throws ProfileConstandException with that field's name. The
        /// supply value uses exact float equality, so the read path must compute it the same way
        /// WriteToContainer does.
        /// </summary>
        private void CheckSensor(Sensor sensor, SensorSupplySelect supplyMode, float supplyValue, float inputRangeMin, float inputRangeMax, float hysteresis, SensorUnits sensorUnit, CheckMethod checkMethod = CheckMethod.WINDOW_INSIDE)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(sensor.Index: {1}, inputRangeMax: {2}, hysteresis: {3})", MethodBase.GetCurrentMethod().Name, sensor.Index, inputRangeMax, hysteresis);
            }
            // When ProfileHelper.checkInactive() is true, the whole verification is skipped,
            // including the Id check.
            if (ProfileHelper.checkInactive())
            {
                return;
            }
            // An index other than 1 or 2 skips the Id comparison, just as SetSensor leaves the Id
            // unchanged for such indices.
            switch (sensor.Index)
            {
                case 1:
                    if (sensor.Id != 0)
                    {
                        throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Sensor.Id");
                    }
                    break;
                case 2:
                    if (sensor.Id != 1)
                    {
                        throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Sensor.Id");
                    }
                    break;
            }
            if (sensor.Supply.Supplymode != supplyMode)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Sensor.Supply.Supplymode");
            }
            if (sensor.Supply.Supplyvalue != supplyValue)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Sensor.Supply.Supplyvalue");
            }
            VoltageRangeHelper.CheckVoltageRange(sensor.Voltagerange1, inputRangeMin, inputRangeMax, hysteresis, checkMethod);
            VoltageRangeHelper.CheckVoltageRange(sensor.Voltagerange2, inputRangeMin, inputRangeMax, hysteresis, CheckMethod.OFF);
            if (sensor.Sensorunitselect != sensorUnit)
            {
                throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Sensor.Sensorunitselect");
            }
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Converts an angle in degrees into the seismic lifting current. With a non-negative
        /// maximum the result is never negative because of Math.Abs, and the result is narrowed
        /// from double to float.
        /// </summary>
        protected float CalculateLiftingCurrent(MountingDirection mountingDirection, double mountingAngle, double maxLiftingCurrent)
        {
            // The angle is given in degrees and converted to radians. For example, at 60°: Vertical
            // gives max·|cos| = max·0.5, and Horizontal gives max·|1−cos| = max·0.5. At 90°,
            // Vertical gives 0 and Horizontal gives the full max.
            double angleInRadians = Math.PI * (mountingAngle / 180.0);
            // Any other mounting direction, such as Angle45Dec or Omnidirectional, gives 0. The caller
            // then raises that to the 0.1 floor.
            return (float)(mountingDirection switch
            {
                MountingDirection.Vertical => maxLiftingCurrent * Math.Abs(Math.Cos(angleInRadians)),
                MountingDirection.Horizontal => maxLiftingCurrent * Math.Abs(1.0 - Math.Cos(angleInRadians)),
                _ => 0.0,
            });
        }

        /// <summary>
        /// The full component is stored in the container's status metadata under its ID. A device
        /// can then be read back even when that component is not in the local database.
        /// </summary>
        protected void AddUsedComponent(DravaRia.AtgCommunication.AtgContainer container, CommonDeviceInterfaces.ComponentsDatabase.BaseComponent component)
        {
            BsonParser.BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);
            // The storage path is keyed by the component ID. Writing the same component again
            // targets the same entry, and GetUsedComponent reads it back with the same ID.
            _componentDatabase.WriteToBson(statusMetaData, UIMetaDataPaths.UsedComponentsPath(component.ID), component);
            ProfileHelper.SetStatusMetaData(container, statusMetaData);
        }

        /// <summary>
        /// Returns null when the database has no match and ReadFromBson also yields null.
        /// ReadFromContainer assigns that result directly to the selection properties.
        /// </summary>
        protected T GetUsedComponent<T>(DravaRia.AtgCommunication.AtgContainer container, Guid componentId) where T : BaseComponent
        {
            BsonParser.BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(container);
            // The live component database takes priority. The copy saved in the container's status
            // metadata is used only when the database does not return the ID.
            T component = _componentDatabase.GetComponent<T>((T c) => c.ID == componentId).FirstOrDefault();
            if (component == null)
            {
                component = _componentDatabase.ReadFromBson<T>(statusMetaData, UIMetaDataPaths.UsedComponentsPath(componentId));
            }
            return component;
        }

        /// <summary>
        /// Order of work: the bypass model writes its own data, then the point id, then the sensor
        /// block and its BasisInfo keys only if a sensor is selected, and finally the barrier
        /// resistor. Each sensor-kind block overwrites the locals that SetSensor receives at the
        /// end.
        /// </summary>
        public virtual void WriteToContainer(DravaRia.AtgCommunication.AtgContainer container)
        {
            BypassAffectsCokViewModel.WriteToContainer(container);
            Sensor sensor = container.GetBlock<Sensor>(_ba_Sensor);
            DravaRia.AtgCommunication.BasisInfo basisInfo = container.GetBlock<DravaRia.AtgCommunication.BasisInfo>(_ba_BasisInfo);
            // The point id is written even when no sensor is selected.
            basisInfo.SetValue("PointId" + ChannelNumber, PointId);
            if (SelectedSensor != null)
            {
                // These starting values reach the device if no sensor-kind block below matches:
                // supply disabled, range 0 to 0, hysteresis 0, no unit and the WINDOW_INSIDE
                // check.
                SensorSupplySelect supplyMode = SensorSupplySelect.DISABLED;
                float supplyValue = 0f;
                float inputRangeMin = 0f;
                float inputRangeMax = 0f;
                float hysteresis = 0f;
                SensorUnits sensorUnit = SensorUnits.NO_UNIT;
                CheckMethod checkMethod = CheckMethod.WINDOW_INSIDE;
                // The custom limits are stored only while a sensor is selected. They are stored
                // even when custom settings are off.
                basisInfo.SetValue($"SensorInput{ChannelNumber}.CustSetting", EnableCustomSettings);
                basisInfo.SetValue($"SensorInput{ChannelNumber}.AC.Min", (float)AcMin);
                basisInfo.SetValue($"SensorInput{ChannelNumber}.AC.Max", (float)AcMax);
                basisInfo.SetValue($"SensorInput{ChannelNumber}.DC.Min", (float)DcMin);
                basisInfo.SetValue($"SensorInput{ChannelNumber}.DC.Max", (float)DcMax);
                basisInfo.SetValue($"SensorInput{ChannelNumber}.ACDC.Min", (float)AcDcMin);
                basisInfo.SetValue($"SensorInput{ChannelNumber}.ACDC.Max", (float)AcDcMax);
                basisInfo.SetValue($"SensorInput{ChannelNumber}.ACDC.Hysteresis", (float)AcDcHysteresis);
                // Both name and ID are stored. ReadFromContainer resolves the sensor by ID only,
                // first from the database and then from the used-component copy written by
                // AddUsedComponent.
                basisInfo.SetValue($"Sensor{ChannelNumber}", SelectedSensor.Name);
                basisInfo.SetValue($"SensorID{ChannelNumber}", SelectedSensor.ID.ToString());
                AddUsedComponent(container, SelectedSensor);

                // The sensor-kind blocks below are independent ifs, not else-ifs. A sensor
                // matching several types ends up with the values from the last matching block, so
                // their order matters.
                if (SelectedSensor is EddyCurrentSensor || SelectedSensor is CommonDeviceInterface.ComponentsDatabase.IEZEddyCurrentSensor)
                {
                    if (SelectedConverter != null)
                    {
                        basisInfo.SetValue($"Converter{ChannelNumber}", SelectedConverter.Name);
                        basisInfo.SetValue($"ConverterID{ChannelNumber}", SelectedConverter.ID.ToString());
                        AddUsedComponent(container, SelectedConverter);
                        // The boost flag is stored only for eddy current sensors that have a
                        // converter. ReadFromContainer falls back to false when the key is
                        // missing.
                        basisInfo.SetValue($"SensorSupplyBoost{ChannelNumber}", SensorSupplyBoost);
                        sensor.Type = SensorType.EDDYCURRENT;
                        supplyMode = SensorSupplySelect.VOLTAGE;
                        // When the boost is on, a fixed -26 replaces the converter's own supply
                        // voltage. The read path applies the same rule, so the check matches.
                        supplyValue = SensorSupplyBoost ? -26f : SelectedConverter.SupplyVoltage;
                        // There is a 0.5 V margin beyond the converter limits. Limits of -18 and
                        // -2 give an input range of -18.5 to -1.5.
                        inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                        inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                        hysteresis = 0.5f;
                        sensorUnit = SensorUnits.MV_PER_UM;
                    }
                }

                // CE134 is handled here and is excluded from the generic piezo block below, so
                // that block cannot overwrite its converter-based range.
                if (SelectedSensorIsCE134 && SelectedConverter != null)
                {
                    basisInfo.SetValue($"Converter{ChannelNumber}", SelectedConverter.Name);
                    basisInfo.SetValue($"ConverterID{ChannelNumber}", SelectedConverter.ID.ToString());
                    AddUsedComponent(container, SelectedConverter);
                    sensor.Type = SensorType.ICP_INT_SUPPLY;
                    supplyMode = SensorSupplySelect.DISABLED;
                    supplyValue = SelectedConverter.SupplyVoltage;
                    inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                    inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_M_PER_S2;
                }

                // Inductive and LVDT sensors record only the converter name, not its ID or a
                // used-component entry. The read path therefore looks the converter up by ID and
                // name in the database.
                if (SelectedSensor is InductiveSensor && SelectedConverter != null)
                {
                    basisInfo.SetValue($"Converter{ChannelNumber}", SelectedConverter.Name);
                    // Inductive and LVDT sensors are written with the HALL sensor type, a voltage
                    // supply and the converter's limits widened by 0.5 V.
                    sensor.Type = SensorType.HALL;
                    supplyMode = SensorSupplySelect.VOLTAGE;
                    supplyValue = SelectedConverter.SupplyVoltage;
                    inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                    inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_UM;
                }

                if (SelectedSensor is LVDTSensor && SelectedConverter != null)
                {
                    basisInfo.SetValue($"Converter{ChannelNumber}", SelectedConverter.Name);
                    sensor.Type = SensorType.HALL;
                    supplyMode = SensorSupplySelect.VOLTAGE;
                    supplyValue = SelectedConverter.SupplyVoltage;
                    inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                    inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_UM;
                }

                // Two-wire maps to ICP and four-wire to ICP_INT_SUPPLY. ReadFromContainer reverses this
                // mapping from sensor.Type, so the two must stay in step.
                if (SelectedSensor is PiezoElectricSensor && !SelectedSensorIsCE134)
                {
                    switch (ConnectionType)
                    {
                        case ConnectionTypeEnum.TwoWire:
                            sensor.Type = SensorType.ICP;
                            break;
                        case ConnectionTypeEnum.FourWire:
                            sensor.Type = SensorType.ICP_INT_SUPPLY;
                            break;
                    }
                    // The cast is valid because this block is entered only when SelectedSensor is
                    // PiezoElectricSensor.
                    PiezoElectricSensor piezoElectricSensor = (PiezoElectricSensor)SelectedSensor;
                    supplyMode = SensorSupplySelect.CURRENT;
                    supplyValue = piezoElectricSensor.CurrentSupply;
                    inputRangeMin = 1f;
                    inputRangeMax = 21f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_M_PER_S2;
                }

                // These sensors store no converter. Supply and window are fixed: -24 V supply and
                // -18.5 to -1.5 V input.
                if (SelectedSensor is VoltageDrivenPiezoElectricSensor)
                {
                    sensor.Type = SensorType.EDDYCURRENT;
                    supplyMode = SensorSupplySelect.VOLTAGE;
                    supplyValue = -24f;
                    inputRangeMin = -18.5f;
                    inputRangeMax = -1.5f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_M_PER_S2;
                }

                if (SelectedSensor is HallSensor)
                {
                    sensor.Type = SensorType.HALL;
                    HallSensor hallSensor = (HallSensor)SelectedSensor;
                    bool loadResStatus = false;
                    // Without a load resistor, or with one switched off, the range falls back to
                    // ±25 and no check is done. Only an active resistor enables the sensor's DC
                    // limits with WINDOW_INSIDE.
                    if (SelectedLoadResistor != null)
                    {
                        // The load resistor name and ID are written only when a resistor is
                        // selected. ReadFromContainer checks for the name key before looking up
                        // the ID.
                        basisInfo.SetValue($"LoadResistor{ChannelNumber}", SelectedLoadResistor.Name);
                        basisInfo.SetValue($"LoadResistorID{ChannelNumber}", SelectedLoadResistor.ID.ToString());
                        AddUsedComponent(container, SelectedLoadResistor);
                        loadResStatus = SelectedLoadResistor.IsLoadResistorOn;
                    }
                    supplyMode = SensorSupplySelect.VOLTAGE;
                    supplyValue = hallSensor.VoltageSupply;
                    inputRangeMin = (loadResStatus ? hallSensor.DCEuMin : (-25f));
                    inputRangeMax = (loadResStatus ? hallSensor.DCEuMax : 25f);
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.NO_UNIT;
                    checkMethod = (loadResStatus ? CheckMethod.WINDOW_INSIDE : CheckMethod.OFF);
                }

                if (SelectedSensor is SeismicSensor)
                {
                    SeismicSensor seismicSensor = (SeismicSensor)SelectedSensor;
                    // Example: a sensor whose preferred direction is Vertical, at 90°, gives
                    // max·|cos 90°| = 0. That is clamped to 0.1, and four-wire wiring is then
                    // written as SEISMIC instead of SEISMIC_INT_SUPPLY.
                    supplyValue = CalculateLiftingCurrent(seismicSensor.PreferredMountingDirection, MountingAngle, seismicSensor.CurrentOffset);
                    // The lifting current never goes below 0.1. When the clamp applies, four-wire
                    // wiring is also written as a DC current type instead of AC.
                    bool isClamped = supplyValue <= 0.1f;
                    if (isClamped)
                    {
                        supplyValue = 0.1f;
                    }
                    // Connection type and angle are stored only for seismic sensors. The read path
                    // reads them without a fallback.
                    basisInfo.SetValue($"SensorConnectionType{ChannelNumber}", (int)ConnectionType);
                    switch (ConnectionType)
                    {
                        case ConnectionTypeEnum.TwoWire:
                            sensor.Type = SensorType.SEISMIC;
                            break;
                        case ConnectionTypeEnum.FourWire:
                            if (isClamped)
                            {
                                sensor.Type = SensorType.SEISMIC;
                            }
                            else
                            {
                                sensor.Type = SensorType.SEISMIC_INT_SUPPLY;
                            }
                            break;
                    }

                    supplyMode = SensorSupplySelect.CURRENT;
                    // The angle is stored as a double. ReadFromContainer reads it as a double with
                    // no fallback.
                    basisInfo.SetValue($"SensorMountingAngle{ChannelNumber}", MountingAngle);
                    inputRangeMin = -5.5f;
                    inputRangeMax = 10.5f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_MM_PER_S;
                }

                // Fixed ±15 V supply and an input window of -11 to 11 V, with the unit in mV per
                // mm/s.
                if (SelectedSensor is LowFreqSeismicSensor)
                {
                    sensor.Type = SensorType.PLUS_MINUS_15V;
                    supplyMode = SensorSupplySelect.VOLTAGE;
                    supplyValue = 15f;
                    inputRangeMin = -11f;
                    inputRangeMax = 11f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_MM_PER_S;
                }

                // Same supply and window as the block above, but the unit is mV per µm.
                if (SelectedSensor is IvpSensor)
                {
                    sensor.Type = SensorType.PLUS_MINUS_15V;
                    supplyMode = SensorSupplySelect.VOLTAGE;
                    supplyValue = 15f;
                    inputRangeMin = -11f;
                    inputRangeMax = 11f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_UM;
                }

                // A negative window from -11.1 to -0.9 V with only 0.1 V hysteresis, unlike the
                // 0.5 V used by most kinds.
                if (SelectedSensor is LowFreqElectrodynamicSensor)
                {
                    sensor.Type = SensorType.EDDYCURRENT;
                    supplyMode = SensorSupplySelect.VOLTAGE;
                    supplyValue = -24f;
                    inputRangeMin = -11.1f;
                    inputRangeMax = -0.9f;
                    hysteresis = 0.1f;
                    sensorUnit = SensorUnits.MV_PER_MM_PER_S;
                }

                // Wiring is handled as for generic piezo sensors, but the unit is mV per mbar. The
                // connection type is not stored; the read path recovers it from sensor.Type.
                if (SelectedSensor is PiezoElectricICPSensor)
                {
                    PiezoElectricICPSensor piezoElectricICPSensor = (PiezoElectricICPSensor)SelectedSensor;
                    switch (ConnectionType)
                    {
                        case ConnectionTypeEnum.TwoWire:
                            sensor.Type = SensorType.ICP;
                            break;
                        case ConnectionTypeEnum.FourWire:
                            sensor.Type = SensorType.ICP_INT_SUPPLY;
                            break;
                    }
                    supplyMode = SensorSupplySelect.CURRENT;
                    supplyValue = piezoElectricICPSensor.CurrentSupply;
                    inputRangeMin = 1f;
                    inputRangeMax = 21f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_MBAR;
                }

                // The device type and supply depend on both the coarse range and the supply type.
                // Combinations not listed keep whatever type and supply earlier blocks set.
                VoltageInputComponent voltageInputComponent = SelectedSensor as VoltageInputComponent;
                if ((object)voltageInputComponent != null)
                {
                    switch (voltageInputComponent.CoarseVoltageRange)
                    {
                        case CoarseVoltageRangeEnum._0To30Volt:
                            switch (voltageInputComponent.SupplyType)
                            {
                                case SupplyType.Disabled_Supply:
                                    sensor.Type = SensorType.ICP_INT_SUPPLY;
                                    supplyMode = SensorSupplySelect.DISABLED;
                                    supplyValue = 0f;
                                    break;
                                case SupplyType.Positve_Supply_Voltage:
                                    sensor.Type = SensorType.HALL;
                                    supplyMode = SensorSupplySelect.VOLTAGE;
                                    supplyValue = 24f;
                                    break;
                                case SupplyType.Supply_Current:
                                    sensor.Type = SensorType.ICP_INT_SUPPLY;
                                    supplyMode = SensorSupplySelect.CURRENT;
                                    supplyValue = voltageInputComponent.SupplyCurrent;
                                    break;
                            }
                            break;
                        case CoarseVoltageRangeEnum._minus15To15Volt:
                            switch (voltageInputComponent.SupplyType)
                            {
                                case SupplyType.Disabled_Supply:
                                    sensor.Type = SensorType.PLUS_MINUS_15V;
                                    supplyMode = SensorSupplySelect.DISABLED;
                                    supplyValue = 0f;
                                    break;
                                case SupplyType.PlusMinus15_Supply_Voltage:
                                    sensor.Type = SensorType.PLUS_MINUS_15V;
                                    supplyMode = SensorSupplySelect.VOLTAGE;
                                    supplyValue = 15f;
                                    break;
                                case SupplyType.Supply_Current:
                                    sensor.Type = SensorType.SEISMIC_INT_SUPPLY;
                                    supplyMode = SensorSupplySelect.CURRENT;
                                    supplyValue = voltageInputComponent.SupplyCurrent;
                                    break;
                            }
                            break;
                        case CoarseVoltageRangeEnum._minus30To0Volt:
                            switch (voltageInputComponent.SupplyType)
                            {
                                case SupplyType.Disabled_Supply:
                                    sensor.Type = SensorType.EDDYCURRENT;
                                    supplyMode = SensorSupplySelect.DISABLED;
                                    supplyValue = 0f;
                                    break;
                                case SupplyType.Negativ_Supply_Voltage:
                                    sensor.Type = SensorType.EDDYCURRENT;
                                    supplyMode = SensorSupplySelect.VOLTAGE;
                                    supplyValue = voltageInputComponent.SupplyVoltage;
                                    break;
                            }
                            break;
                    }
                    // The input window always comes from the component's own minimum and maximum,
                    // whatever its range and supply combination.
                    inputRangeMin = voltageInputComponent.MinVoltage;
                    inputRangeMax = voltageInputComponent.MaxVoltage;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.NO_UNIT;
                }

                // Static pressure sensors take supply voltage and window from the component, with
                // 0.1 V hysteresis and a kPa unit.
                if (SelectedSensor is StaticPressureSensor)
                {
                    StaticPressureSensor staticPressureSensor = (StaticPressureSensor)SelectedSensor;
                    sensor.Type = SensorType.HALL;
                    supplyMode = SensorSupplySelect.VOLTAGE;
                    supplyValue = staticPressureSensor.VoltageSupply;
                    inputRangeMin = staticPressureSensor.MinVoltage;
                    inputRangeMax = staticPressureSensor.MaxVoltage;
                    hysteresis = 0.1f;
                    sensorUnit = SensorUnits.MV_PER_KPA;
                }

                if (SelectedSensor is MagneticPickupSensor)
                {
                    // The virtual hook sets the sensor type itself and returns the remaining
                    // values. A derived class can replace the whole magnetic-pickup setup this
                    // way.
                    Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod> tuple = GetMPUValuesSensor(sensor);
                    supplyMode = tuple.Item1;
                    supplyValue = tuple.Item2;
                    inputRangeMin = tuple.Item3;
                    inputRangeMax = tuple.Item4;
                    hysteresis = tuple.Item5;
                    sensorUnit = tuple.Item6;
                    checkMethod = tuple.Item7;
                }
                // Custom AC/DC limits replace the per-type defaults only when the sensor kind
                // enables that range.
                if (EnableCustomSettings && acDcOptRangeEnable)
                {
                    inputRangeMax = AcDcMax;
                    inputRangeMin = AcDcMin;
                    hysteresis = AcDcHysteresis;
                }
                // These run after the custom override, so a disabled limit always wins.
                // float.MinValue and float.MaxValue effectively remove the bound.
                if (!_checkLowerSensorLimitEnabled(SelectedSensor))
                {
                    inputRangeMin = float.MinValue;
                }
                if (!_checkUpperSensorLimitEnabled(SelectedSensor))
                {
                    inputRangeMax = float.MaxValue;
                }
                // A single call puts the final type-independent values into the block, after all
                // overrides. The sensor type itself was already set on the block by the matching
                // branches above.
                SetSensor(sensor, supplyMode, supplyValue, inputRangeMin, inputRangeMax, hysteresis, sensorUnit, checkMethod);
            }
            // The barrier resistor is written even when no sensor is selected. Without a barrier
            // it is explicitly zeroed, so an earlier value does not stay in the block. The
            // resistor value is narrowed to short.
            if (SelectedExProtection != null)
            {
                basisInfo.SetValue($"ExProtection{ChannelNumber}", SelectedExProtection.Name);
                basisInfo.SetValue($"ExProtectionID{ChannelNumber}", SelectedExProtection.ID.ToString());
                AddUsedComponent(container, SelectedExProtection);
                sensor.Exmode_Barrierresistorvalue = (short)SelectedExProtection.Resistor;
            }
            else
            {
                sensor.Exmode_Barrierresistorvalue = 0;
            }
        }

        /// <summary>
        /// Returns supply mode, supply value, min, max, hysteresis, unit and check method in that
        /// order, and sets the block's type. Both container methods unpack Item1 to Item7 in this
        /// order, so an override must keep it.
        /// </summary>
        protected virtual Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod> GetMPUValuesSensor(Sensor s)
        {
            // Default magnetic-pickup setup: no supply, unbounded range, zero hysteresis and no
            // check.
            s.Type = SensorType.MAGNETIC;
            return new Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod>(SensorSupplySelect.DISABLED, 0f, float.MinValue, float.MaxValue, 0f, SensorUnits.NO_UNIT, CheckMethod.OFF);
        }

        /// <summary>
        /// Restores the selection through the property setters, which also recompute ranges, pick
        /// default converters and reset custom settings along the way. It then rebuilds the
        /// expected block values like WriteToContainer and lets CheckSensor throw
        /// ProfileConstandException on the first mismatch.
        /// </summary>
        public virtual void ReadFromContainer(DravaRia.AtgCommunication.AtgContainer container)
        {
            BypassAffectsCokViewModel.ReadFromContainer(container);
            Sensor sensor = container.GetBlock<Sensor>(_ba_Sensor);
            DravaRia.AtgCommunication.BasisInfo basisInfo = container.GetBlock<DravaRia.AtgCommunication.BasisInfo>(_ba_BasisInfo);
            // GetValue is used here without a fallback, unlike the ID keys read below.
            PointId = basisInfo.GetValue<string>($"PointId{ChannelNumber}");
            // A missing ID falls back to the Guid.Empty text. A malformed stored string makes
            // Guid.Parse throw.
            Guid sensorId = Guid.Parse(basisInfo.GetValueOrFallback($"SensorID{ChannelNumber}", Guid.Empty.ToString()));
            // The setter runs OnSelectedSensorChanged, which may already install a default
            // converter or barrier. The stored converter, read further down, replaces it.
            SelectedSensor = GetUsedComponent<SensorComponent>(container, sensorId);
            Guid exProtectionId = Guid.Parse(basisInfo.GetValueOrFallback($"ExProtectionID{ChannelNumber}", Guid.Empty.ToString()));
            // The barrier is assigned after the sensor, so the stored barrier, or null if none is
            // found, replaces any default barrier the sensor setter chose.
            SelectedExProtection = GetUsedComponent<ExProtectionComponent>(container, exProtectionId);
            SensorSupplySelect supplyMode = SensorSupplySelect.DISABLED;
            float supplyValue = 0f;
            float inputRangeMin = 0f;
            float inputRangeMax = 0f;
            float hysteresis = 0f;
            SensorUnits sensorUnit = SensorUnits.NO_UNIT;
            CheckMethod checkMethod = CheckMethod.WINDOW_INSIDE;
            if (SelectedSensor is EddyCurrentSensor || SelectedSensor is CommonDeviceInterface.ComponentsDatabase.IEZEddyCurrentSensor)
            {
                Guid converterId = Guid.Parse(basisInfo.GetValueOrFallback($"ConverterID{ChannelNumber}", Guid.Empty.ToString()));
                // The boost must be restored before the supply value is computed two lines down,
                // because a true value swaps in the fixed -26.
                SensorSupplyBoost = basisInfo.GetValueOrFallback($"SensorSupplyBoost{ChannelNumber}", fallbackValue: false);
                SelectedConverter = GetUsedComponent<CommonDeviceInterface.ComponentsDatabase.AbstractConverterComponent>(container, converterId);
                supplyMode = SensorSupplySelect.VOLTAGE;
                // The read path needs a converter here. If none can be resolved, the property
                // access fails.
                supplyValue = (SensorSupplyBoost ? (-26f) : SelectedConverter.SupplyVoltage);
                inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_UM;
            }
            if (SelectedSensorIsCE134)
            {
                Guid converterId = Guid.Parse(basisInfo.GetValueOrFallback($"ConverterID{ChannelNumber}", Guid.Empty.ToString()));
                SelectedConverter = GetUsedComponent<CommonDeviceInterface.ComponentsDatabase.AbstractConverterComponent>(container, converterId);
                supplyMode = SensorSupplySelect.DISABLED;
                supplyValue = SelectedConverter.SupplyVoltage;
                inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_M_PER_S2;
            }
            // Write stores only the converter name for inductive sensors, so the ID falls back to
            // Guid.Empty unless a ConverterID entry exists. The database lookup receives both the
            // ID and the name.
            if (SelectedSensor is InductiveSensor)
            {
                string converterName = basisInfo.GetValueOrFallback<string>($"Converter{ChannelNumber}", (string)null);
                Guid guid = Guid.Parse(basisInfo.GetValueOrFallback<string>($"ConverterID{ChannelNumber}", Guid.Empty.ToString()));
                SelectedConverter = _componentDatabase.GetComponent<CommonDeviceInterface.ComponentsDatabase.ICONConverter>(guid, converterName);
                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = SelectedConverter.SupplyVoltage;
                inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_UM;
            }

            if (SelectedSensor is LVDTSensor)
            {
                string converterName = basisInfo.GetValueOrFallback<string>($"Converter{ChannelNumber}", (string)null);
                Guid guid = Guid.Parse(basisInfo.GetValueOrFallback<string>($"ConverterID{ChannelNumber}", Guid.Empty.ToString()));
                SelectedConverter = _componentDatabase.GetComponent<CommonDeviceInterface.ComponentsDatabase.ICONConverter>(guid, converterName);
                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = SelectedConverter.SupplyVoltage;
                inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_UM;
            }

            if (SelectedSensor is CommonDeviceInterfaces.ComponentsDatabase.PiezoElectricSensor && !SelectedSensorIsCE134)
            {
                PiezoElectricSensor piezoElectricSensor = (PiezoElectricSensor)SelectedSensor;
                // Wiring is not stored for piezo sensors. It is recovered from the device sensor
                // type, and any other type is rejected.
                switch (sensor.Type)
                {
                    case SensorType.ICP:
                        ConnectionType = ConnectionTypeEnum.TwoWire;
                        break;
                    case SensorType.ICP_INT_SUPPLY:
                        ConnectionType = ConnectionTypeEnum.FourWire;
                        break;
                    default:
                        throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Sensor.Type");
                }
                supplyMode = SensorSupplySelect.CURRENT;
                supplyValue = piezoElectricSensor.CurrentSupply;
                inputRangeMin = 1f;
                inputRangeMax = 21f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_M_PER_S2;
            }

            // As in the write path, these fixed values are checked without recovering anything
            // from the block's sensor type.
            if (SelectedSensor is VoltageDrivenPiezoElectricSensor)
            {
                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = -24f;
                inputRangeMin = -18.5f;
                inputRangeMax = -1.5f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_M_PER_S2;
            }

            if (SelectedSensor is HallSensor)
            {
                HallSensor hallSensor = (HallSensor)SelectedSensor;
                bool isLoadResistorOn = false;
                // The load resistor is looked up only if its name key exists. Otherwise the Hall
                // range falls back to ±25 with no check, matching the write path.
                if (basisInfo.PathExist($"LoadResistor{ChannelNumber}"))
                {
                    Guid loadResistorId = Guid.Parse(basisInfo.GetValueOrFallback($"LoadResistorID{ChannelNumber}", Guid.Empty.ToString()));
                    SelectedLoadResistor = GetUsedComponent<LoadResistor>(container, loadResistorId);
                    isLoadResistorOn = SelectedLoadResistor.IsLoadResistorOn;
                }
                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = hallSensor.VoltageSupply;
                inputRangeMin = (isLoadResistorOn ? hallSensor.DCEuMin : (-25f));
                inputRangeMax = (isLoadResistorOn ? hallSensor.DCEuMax : 25f);
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.NO_UNIT;
                checkMethod = (isLoadResistorOn ? CheckMethod.WINDOW_INSIDE : CheckMethod.OFF);
            }
            // GetMPUValuesSensor also sets the type on the block being read. CheckSensor does not
            // compare sensor.Type, so this assignment causes no mismatch.
            if (SelectedSensor is MagneticPickupSensor)
            {
                Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod> tuple = GetMPUValuesSensor(sensor);
                supplyMode = tuple.Item1;
                supplyValue = tuple.Item2;
                inputRangeMin = tuple.Item3;
                inputRangeMax = tuple.Item4;
                hysteresis = tuple.Item5;
                sensorUnit = tuple.Item6;
                checkMethod = tuple.Item7;
            }

            if (SelectedSensor is SeismicSensor)
            {
                SeismicSensor seismicSensor = (SeismicSensor)SelectedSensor;
                // GetValue has no fallback here, so a seismic entry without a stored connection
                // type or angle cannot be loaded.
                ConnectionType = (ConnectionTypeEnum)basisInfo.GetValue<int>($"SensorConnectionType{ChannelNumber}");
                MountingAngle = basisInfo.GetValue<double>($"SensorMountingAngle{ChannelNumber}");
                // The current is recomputed from the restored angle with the same 0.1 floor, so
                // CheckSensor compares it with the value that was written.
                supplyValue = CalculateLiftingCurrent(seismicSensor.PreferredMountingDirection, MountingAngle, seismicSensor.CurrentOffset);
                if (supplyValue <= 0.1f)
                {
                    supplyValue = 0.1f;
                }
                supplyMode = SensorSupplySelect.CURRENT;
                inputRangeMin = -5.5f;
                inputRangeMax = 10.5f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_MM_PER_S;
            }

            if (SelectedSensor is LowFreqSeismicSensor)
            {
                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = 15f;
                inputRangeMin = -11f;
                inputRangeMax = 11f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_MM_PER_S;
            }

            if (SelectedSensor is IvpSensor)
            {
                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = 15f;
                inputRangeMin = -11f;
                inputRangeMax = 11f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_UM;
            }

            if (SelectedSensor is LowFreqElectrodynamicSensor)
            {
                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = -24f;
                inputRangeMin = -11.1f;
                inputRangeMax = -0.9f;
                hysteresis = 0.1f;
                sensorUnit = SensorUnits.MV_PER_MM_PER_S;
            }

            if (SelectedSensor is PiezoElectricICPSensor)
            {
                PiezoElectricICPSensor piezoElectricICPSensor = (PiezoElectricICPSensor)SelectedSensor;
                switch (sensor.Type)
                {
                    case SensorType.ICP:
                        ConnectionType = ConnectionTypeEnum.TwoWire;
                        break;
                    case SensorType.ICP_INT_SUPPLY:
                        ConnectionType = ConnectionTypeEnum.FourWire;
                        break;
                    default:
                        throw new WendyBaseInterface.WendyProfile.ProfileConstandException("Sensor.Type");
                }
                supplyMode = SensorSupplySelect.CURRENT;
                supplyValue = piezoElectricICPSensor.CurrentSupply;
                inputRangeMin = 1f;
                inputRangeMax = 21f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_MBAR;
            }

            // As in the write path, the nested switch assigns sensor.Type on the block being read.
            // Only the supply mode, supply value, window and unit go into the comparison.
            if (SelectedSensor is VoltageInputComponent)
            {
                VoltageInputComponent voltageInputComponent = (VoltageInputComponent)SelectedSensor;
                switch (voltageInputComponent.CoarseVoltageRange)
                {
                    case CoarseVoltageRangeEnum._0To30Volt:
                        switch (voltageInputComponent.SupplyType)
                        {
                            case SupplyType.Disabled_Supply:
                                sensor.Type = SensorType.ICP_INT_SUPPLY;
                                supplyMode = SensorSupplySelect.DISABLED;
                                supplyValue = 0f;
                                break;
                            case SupplyType.Positve_Supply_Voltage:
                                sensor.Type = SensorType.HALL;
                                supplyMode = SensorSupplySelect.VOLTAGE;
                                supplyValue = 24f;
                                break;
                            case SupplyType.Supply_Current:
                                sensor.Type = SensorType.ICP_INT_SUPPLY;
                                supplyMode = SensorSupplySelect.CURRENT;
                                supplyValue = voltageInputComponent.SupplyCurrent;
                                break;
                        }
                        break;
                    case CoarseVoltageRangeEnum._minus15To15Volt:
                        switch (voltageInputComponent.SupplyType)
                        {
                            case SupplyType.Disabled_Supply:
                                sensor.Type = SensorType.PLUS_MINUS_15V;
                                supplyMode = SensorSupplySelect.DISABLED;
                                supplyValue = 0f;
                                break;
                            case SupplyType.PlusMinus15_Supply_Voltage:
                                sensor.Type = SensorType.PLUS_MINUS_15V;
                                supplyMode = SensorSupplySelect.VOLTAGE;
                                supplyValue = 15f;
                                break;
                            case SupplyType.Supply_Current:
                                sensor.Type = SensorType.SEISMIC_INT_SUPPLY;
                                supplyMode = SensorSupplySelect.CURRENT;
                                supplyValue = voltageInputComponent.SupplyCurrent;
                                break;
                        }
                        break;
                    case CoarseVoltageRangeEnum._minus30To0Volt:
                        switch (voltageInputComponent.SupplyType)
                        {
                            case SupplyType.Disabled_Supply:
                                sensor.Type = SensorType.EDDYCURRENT;
                                supplyMode = SensorSupplySelect.DISABLED;
                                supplyValue = 0f;
                                break;
                            case SupplyType.Negativ_Supply_Voltage:
                                sensor.Type = SensorType.EDDYCURRENT;
                                supplyMode = SensorSupplySelect.VOLTAGE;
                                supplyValue = voltageInputComponent.SupplyVoltage;
                                break;
                        }
                        break;
                }
                inputRangeMin = voltageInputComponent.MinVoltage;
                inputRangeMax = voltageInputComponent.MaxVoltage;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.NO_UNIT;
            }

            // This block also assigns the HALL type on the read block. The comparison uses the
            // component's supply and window with 0.1 V hysteresis.
            if (SelectedSensor is StaticPressureSensor)
            {
                StaticPressureSensor staticPressureSensor = (StaticPressureSensor)SelectedSensor;
                sensor.Type = SensorType.HALL;
                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = staticPressureSensor.VoltageSupply;
                inputRangeMin = staticPressureSensor.MinVoltage;
                inputRangeMax = staticPressureSensor.MaxVoltage;
                hysteresis = 0.1f;
                sensorUnit = SensorUnits.MV_PER_KPA;
            }
            // Custom values must be read after all the component setters above have run. Those
            // setters set UseCustomSettings to false, which resets the custom ranges. Reading
            // earlier would lose the stored values.
            EnableCustomSettings = basisInfo.GetValueOrFallback($"SensorInput{ChannelNumber}.CustSetting", fallbackValue: false);
            AcMin = basisInfo.GetValueOrFallback($"SensorInput{ChannelNumber}.AC.Min", 0f);
            AcMax = basisInfo.GetValueOrFallback($"SensorInput{ChannelNumber}.AC.Max", 0f);
            DcMin = basisInfo.GetValueOrFallback($"SensorInput{ChannelNumber}.DC.Min", 0f);
            DcMax = basisInfo.GetValueOrFallback($"SensorInput{ChannelNumber}.DC.Max", 0f);
            AcDcMin = basisInfo.GetValueOrFallback($"SensorInput{ChannelNumber}.ACDC.Min", 0f);
            AcDcMax = basisInfo.GetValueOrFallback($"SensorInput{ChannelNumber}.ACDC.Max", 0f);
            AcDcHysteresis = basisInfo.GetValueOrFallback($"SensorInput{ChannelNumber}.ACDC.Hysteresis", 0f);
            // Overrides are applied in the same order as in WriteToContainer: custom AC/DC limits
            // first, then disabled lower or upper bounds. The expected values therefore match what
            // was written.
            if (EnableCustomSettings && acDcOptRangeEnable)
            {
                inputRangeMax = AcDcMax;
                inputRangeMin = AcDcMin;
                hysteresis = AcDcHysteresis;
            }
            if (!_checkLowerSensorLimitEnabled(SelectedSensor))
            {
                inputRangeMin = float.MinValue;
            }
            if (!_checkUpperSensorLimitEnabled(SelectedSensor))
            {
                inputRangeMax = float.MaxValue;
            }
            // Throws on the first differing field, so SetOriginals below runs only for a block
            // that matched.
            CheckSensor(sensor, supplyMode, supplyValue, inputRangeMin, inputRangeMax, hysteresis, sensorUnit, checkMethod);
            // The change baseline is taken only after every property has been loaded, so a freshly
            // read device reports no changes.
            SetOriginals();
        }

        /// <summary>
        /// Copies the raw computed defaults from the _valid… fields into the seven custom
        /// properties. It does not use the ValidXxx getters, which may return the custom values
        /// themselves. The DC defaults may already be the barrier's limits.
        /// </summary>
        public virtual void ResetCustomSetting()
        {
            // Each value goes through its property setter, so the UI hears about the matching
            // Valid…Range property too.
            PropertyHelper.ForcePropertyChange(delegate (double x)
            {
                AcMax = x;
            }, _validACRangeMax);
            PropertyHelper.ForcePropertyChange(delegate (double x)
            {
                AcMin = x;
            }, _validACRangeMin);
            PropertyHelper.ForcePropertyChange(delegate (double x)
            {
                DcMax = x;
            }, _validDCRangeMax);
            PropertyHelper.ForcePropertyChange(delegate (double x)
            {
                DcMin = x;
            }, _validDCRangeMin);
            PropertyHelper.ForcePropertyChange(delegate (float x)
            {
                AcDcMax = x;
            }, _validACDCRangeMax);
            PropertyHelper.ForcePropertyChange(delegate (float x)
            {
                AcDcMin = x;
            }, _validACDCRangeMin);
            PropertyHelper.ForcePropertyChange(delegate (float x)
            {
                AcDcHysteresis = x;
            }, _validACDCRangeHysteresis);
        }

        /// <summary>
        /// A plain setter with no notification. SetCustomSettings raises the related property
        /// changes.
        /// </summary>
        public virtual bool EnableCustomSettings
        {
            get
            {
                return _enableCustomSettings;
            }
            set
            {
                _enableCustomSettings = value;
            }
        }

        /// <summary>
        /// A virtual hook, so a derived class can store the custom flag elsewhere.
        /// UseCustomSettings reads it through this method.
        /// </summary>
        public virtual bool GetCustomSettings()
        {
            return EnableCustomSettings;
        }

        /// <summary>
        /// Does nothing when the value is unchanged. Otherwise it raises OptionalParameterEnabled
        /// and all seven custom range properties, but not the ValidXxx properties.
        /// </summary>
        public virtual void SetCustomSettings(bool value)
        {
            if (EnableCustomSettings != value)
            {
                EnableCustomSettings = value;
                RaisePropertyChanged("OptionalParameterEnabled");
                RaisePropertyChanged("AcMax");
                RaisePropertyChanged("AcMin");
                RaisePropertyChanged("DcMax");
                RaisePropertyChanged("DcMin");
                RaisePropertyChanged("AcDcMax");
                RaisePropertyChanged("AcDcMin");
                RaisePropertyChanged("AcDcHysteresis");
            }
        }

        /// <summary>
        /// Always true in this class. A derived class can return false to collapse the custom
        /// settings area through CustomSettingVisible.
        /// </summary>
        public virtual bool HasCustomSettings()
        {
            return true;
        }

        public Visibility CustomSettingVisible
        {
            get
            {
                if (!HasCustomSettings())
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Example: switching from custom to default calls SetCustomSettings(false), which raises
        /// the notifications, and then ResetCustomSetting overwrites AcMin to AcDcHysteresis with
        /// the defaults. Switching to custom keeps the current field values.
        /// </summary>
        public bool UseCustomSettings
        {
            get
            {
                return GetCustomSettings();
            }
            set
            {
                // Switching back to default settings copies the computed defaults into the custom
                // fields. The fields then show what the device will use.
                SetCustomSettings(value);
                if (!value)
                {
                    ResetCustomSetting();
                }
                RaisePropertyChanged("UseCustomSettings");
                RaisePropertyChanged("UseDefaultSettings");
            }
        }

        /// <summary>
        /// The inverse view of UseCustomSettings for a second radio button. UseDefaultSettings is
        /// raised once by UseCustomSettings and once more here.
        /// </summary>
        public bool UseDefaultSettings
        {
            get
            {
                return !UseCustomSettings;
            }
            set
            {
                UseCustomSettings = !value;
                RaisePropertyChanged("UseDefaultSettings");
            }
        }

        /// <summary>
        /// Reads and writes the shared optional parameter manager, so every input that uses it sees
        /// the same expanded state.
        /// </summary>
        public bool Expanded
        {
            get
            {
                return optParaMgr.ShowOptionalParameter;
            }
            set
            {
                optParaMgr.ShowOptionalParameter = value;
            }
        }

        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get
            {
                return _configParaSelectCmd;
            }
            protected set
            {
                _configParaSelectCmd = value;
                RaisePropertyChanged("ConfigParaSelectCmd");
            }
        }

        /// <summary>
        /// The keys match the ActionHook attributes on the Sensor, Converter, ExProtection and
        /// LoadResistor properties. Any other key is ignored.
        /// </summary>
        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            if (actionHookEvent.ActionKey == "sensorBtn")
            {
                SelectSensor();
            }
            else if (actionHookEvent.ActionKey == "converterBtn")
            {
                SelectConverter();
            }
            else if (actionHookEvent.ActionKey == "exProtectionBtn")
            {
                SelectExProtection();
            }
            else if (actionHookEvent.ActionKey == "loadResistorBtn")
            {
                SelectLoadResistor();
            }
        }

        /// <summary>
        /// The point id is limited to 64 characters of the "ascii" kind by its Cardinality
        /// attribute. The setter itself performs no check.
        /// </summary>
        [Important(true)]
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Cardinality(64, "ascii")]
        [Group("Input")]
        [Order(10)]
        public string PointId
        {
            get
            {
                return _pointId;
            }
            set
            {
                _pointId = value;
                RaisePropertyChanged("PointId");
            }
        }

        /// <summary>
        /// Read-only text for the sensor row. The button on this row sends "sensorBtn" to
        /// ConfigParaSelectCmd, and an obsolete sensor shows the notice icon through
        /// GetSensorIconName.
        /// </summary>
        [DisplayName("lblSensor")]
        [Description("ttSensor")]
        [Group("Input")]
        [Order(20)]
        [ReadOnly(true)]
        [ActionHook("sensorBtn", "...", "")]
        [Active("!IsEditable")]
        [Icon("!GetSensorIconName")]
        public string Sensor
        {
            get
            {
                if (_selectSensor == null)
                {
                    return "";
                }
                return GetObsName(_selectSensor);
            }
        }

        /// <summary>
        /// Shared by the Sensor, Converter, ExProtection and LoadResistor display strings. It needs
        /// the component database, which the constructor may have failed to resolve.
        /// </summary>
        private string GetObsName(BaseComponent comp)
        {
            if (_componentDatabase.IsObsolete(comp.ID) && !_componentDatabase.IsCustomComponent(comp.ID))
            {
                // An obsolete, non-custom component shows as "(Obsolete: name)". Custom components
                // are never marked.
                return $"({"Obsolete"}: {comp.NameNew})";
            }
            return comp.NameNew;
        }

        public string GetSensorIconName
        {
            get
            {
                return _getSensorIconName;
            }
            set
            {
                _getSensorIconName = value;
                RaisePropertyChanged("GetSensorIconName");
            }
        }

        /// <summary>
        /// A hidden duplicate of Sensor with the same group and order, marked Important so the
        /// sensor name is included in that set of properties.
        /// </summary>
        [Important(true)]
        [DisplayName("lblSensor")]
        [Description("ttSensor")]
        [Group("Input")]
        [Order(20)]
        [Visible(false)]
        [ReadOnly(true)]
        public string SensorImportant
        {
            get
            {
                return Sensor;
            }
        }

        /// <summary>
        /// A setter step may assign other selections: OnSelectedSensorChanged can change the
        /// converter and barrier, and those setters recompute ranges again and reset custom
        /// settings.
        /// </summary>
        public SensorComponent SelectedSensor
        {
            get
            {
                return _selectSensor;
            }
            set
            {
                // The icon is cleared first, so a sensor that is not obsolete shows no marker from
                // the previous choice.
                GetSensorIconName = "";
                // Reading ConfigGroups here builds the config group on first use. That also
                // creates cfgGroup, which CrossCheck needs, so any selection setter is enough to
                // make the group exist.
                if (ConfigGroups.First().NotificationItems.Contains(SensorNotification))
                {
                    ConfigGroups.First().NotificationItems.Remove(SensorNotification);
                }
                if (value != null)
                {
                    CommonDeviceInterface.ComponentsDatabase.UpdateSet.ObsoleteComponents obsoleteComponent = _componentDatabase.GetObsoleteComponent(value.ID);
                    if (obsoleteComponent != null)
                    {
                        SensorNotification.MessageId = obsoleteComponent.ObsoleteObject.MsgKey;
                        SensorNotification.Src = value;
                        // The obsolete notice is added only when the value actually changes and is
                        // neither current nor custom. The notice from the previous selection was
                        // removed above.
                        if ((object)_selectSensor != value && _componentDatabase.IsObsolete(value.ID) && !_componentDatabase.IsCustomComponent(value.ID))
                        {
                            ConfigGroups.First().NotificationItems.Add(SensorNotification);
                            GetSensorIconName = NOTIFICATION_ICON;
                        }
                    }
                }
                // Captured before the field is overwritten. Custom settings are reset only when
                // one sensor is replaced by a different one. Going from null to a sensor, as the
                // first load does, keeps the stored custom values.
                bool isSensorReplaced = _selectSensor != null && !((object)_selectSensor).Equals(value);
                _selectSensor = value;
                // Ranges are computed for the new sensor with the converter still set from before.
                // OnSelectedSensorChanged may then replace the converter, which recomputes the
                // ranges again.
                UpdateRangesAndCo();
                // Resets the angle to the sensor's preferred direction. ReadFromContainer assigns
                // the stored angle afterwards, so a loaded angle is kept.
                UpdateMountingAngle();
                RaisePropertyChanged("SelectedSensor");
                RaisePropertyChanged("Sensor");
                OnSelectedSensorChanged();
                if (isSensorReplaced)
                {
                    UseCustomSettings = false;
                }
            }
        }

        /// <summary>
        /// Each SelectedConverter or SelectedExProtection assignment made here goes through its
        /// setter, which also resets custom settings to the computed defaults.
        /// </summary>
        protected virtual void OnSelectedSensorChanged()
        {
            if (SelectedSensor is EddyCurrentSensor)
            {
                if (SelectedSensorIsPR6426Custom002)
                {
                    UpdateConverter<CommonDeviceInterface.ComponentsDatabase.EZ1000Converter>();
                }
                else
                {
                    UpdateConverter<ConverterComponent>();
                }
            }
            else if (SelectedSensor is CommonDeviceInterface.ComponentsDatabase.IEZEddyCurrentSensor)
            {
                UpdateConverter<CommonDeviceInterface.ComponentsDatabase.EZ1000Converter>();
            }
            // Inductive and LVDT sensors always get the ICON converter named here and the
            // database's default barrier.
            if (SelectedSensor is InductiveSensor || SelectedSensor is LVDTSensor)
            {
                UpdateConverter<CommonDeviceInterface.ComponentsDatabase.ICONConverter>("A6500-LC 4V/(100mV/V)");
                // An ICON converter makes UsesExProtection false. The barrier row is then hidden
                // and gets no obsolete notice, but WriteToContainer still writes this barrier's
                // resistor when it is non-null.
                SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
            }
            else if (SelectedSensorIsCE134)
            {
                // CE134 uses no regular converter here. Clearing it goes through the setter, which
                // recomputes the ranges and resets custom settings.
                SelectedConverter = null;
            }
        }

        public void SelectSensor()
        {
            BaseComponent obsoleteReplace2;
            // When CheckComponent reports true, the dialog decides. Otherwise the replacement it
            // returns through the out parameter is applied directly. A null result leaves the
            // selection unchanged.
            if (_componentDatabase.CheckComponent(SelectedSensor, out obsoleteReplace2))
            {
                obsoleteReplace2 = _componentSelectionService.ShowSelectionDialog(SelectedSensor, _sensorFilter);
            }
            if (obsoleteReplace2 != null)
            {
                SelectedSensor = (SensorComponent)obsoleteReplace2;
            }
        }

        /// <summary>
        /// CE134 is recognised by the sensor's NameId, not by its type. Several branches exclude it
        /// from the generic piezo handling.
        /// </summary>
        public bool SelectedSensorIsCE134
        {
            get
            {
                if (SelectedSensor != null && SelectedSensor.NameId == "lblCE134")
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// This variant is recognised by one fixed component ID. OnSelectedSensorChanged uses it to
        /// choose the EZ1000 converter type.
        /// </summary>
        public bool SelectedSensorIsPR6426Custom002
        {
            get
            {
                if (SelectedSensor != null && SelectedSensor.ID == Guid.Parse("DBDBD82E-F86B-40B5-B82D-186D5A8880B2"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A non-seismic sensor leaves the angle untouched. Every seismic selection overwrites it:
        /// Vertical gives 90, Angle45Dec gives 45, and every other direction gives 0.
        /// </summary>
        private void UpdateMountingAngle()
        {
            if (SelectedSensor != null && SelectedSensor is SeismicSensor)
            {
                switch (((SeismicSensor)SelectedSensor).PreferredMountingDirection)
                {
                    case MountingDirection.Vertical:
                        MountingAngle = 90.0;
                        break;
                    case MountingDirection.Horizontal:
                        MountingAngle = 0.0;
                        break;
                    case MountingDirection.Angle45Dec:
                        MountingAngle = 45.0;
                        break;
                    case MountingDirection.Omnidirectional:
                        MountingAngle = 0.0;
                        break;
                    default:
                        MountingAngle = 0.0;
                        break;
                }
            }
        }

        public bool UsesMountingAngle
        {
            get
            {
                // Four-direction seismic sensors hide the angle even though UpdateMountingAngle
                // still sets it to 0.
                if (SelectedSensor is SeismicSensor && ((SeismicSensor)SelectedSensor).PreferredMountingDirection != MountingDirection.Omnidirectional)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Without a seismic sensor the angle range defaults to 0 to 180 degrees.
        /// </summary>
        public float GetMountingAngleMin
        {
            get
            {
                if (SelectedSensor is SeismicSensor)
                {
                    return ((SeismicSensor)SelectedSensor).MountingAngleMin;
                }
                return 0f;
            }
        }

        /// <summary>
        /// Without a seismic sensor the range ends at 180 degrees, matching the 0 lower bound from
        /// GetMountingAngleMin.
        /// </summary>
        public float GetMountingAngleMax
        {
            get
            {
                if (SelectedSensor is SeismicSensor)
                {
                    return ((SeismicSensor)SelectedSensor).MountingAngleMax;
                }
                return 180f;
            }
        }

        /// <summary>
        /// The RangeValidator takes its bounds from the sensor through GetMountingAngleMin and
        /// GetMountingAngleMax. The setter stores any value and does not clamp it.
        /// </summary>
        [DisplayName("lblMountingAngle")]
        [Description("ttMountingAngle")]
        [Visible("!UsesMountingAngle")]
        [Group("Input")]
        [Unit("unit_grad", "false")]
        [Order(25)]
        [RangeValidator(Min = "!GetMountingAngleMin", Max = "!GetMountingAngleMax")]
        public double MountingAngle
        {
            get
            {
                return _mountingAngle;
            }
            set
            {
                _mountingAngle = value;
                RaisePropertyChanged("MountingAngle");
            }
        }

        /// <summary>
        /// Covers the same sensor kinds whose wiring WriteToContainer maps to a sensor type:
        /// seismic, non-CE134 piezo and ICP piezo.
        /// </summary>
        public bool UsesConnectionType
        {
            get
            {
                if (SelectedSensor is SeismicSensor || (SelectedSensor is CommonDeviceInterfaces.ComponentsDatabase.PiezoElectricSensor && !SelectedSensorIsCE134) || SelectedSensor is PiezoElectricICPSensor)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Stored for seismic sensors, and recovered from sensor.Type for the two piezo kinds when
        /// reading.
        /// </summary>
        [DisplayName("lblConnectionType")]
        [Description("ttConnectionType")]
        [Visible("!UsesConnectionType")]
        [Group("Input")]
        [Active("!IsEditable")]
        [Order(26)]
        public ConnectionTypeEnum ConnectionType
        {
            get
            {
                return _connectionType;
            }
            set
            {
                _connectionType = value;
                RaisePropertyChanged("ConnectionType");
            }
        }

        /// <summary>
        /// Returned as text for the Active attribute. It is "true" only when custom settings are on
        /// and the model is editable, which unlocks the "Input_O" fields.
        /// </summary>
        public virtual string OptionalParameterEnabled
        {
            get
            {
                if (!EnableCustomSettings || !IsEditable)
                {
                    return "false";
                }
                return "true";
            }
        }

        /// <summary>
        /// Text form of acDcOptRangeEnable, read by the Visible attribute of the AC/DC fields and
        /// compared as a string in CheckACDCRange.
        /// </summary>
        public virtual string AcDcOptRangeEnable
        {
            get
            {
                if (!acDcOptRangeEnable)
                {
                    return "false";
                }
                return "true";
            }
        }

        /// <summary>
        /// Set by UpdateRangesAndCo for each sensor kind. It bounds the AcDcMin, AcDcMax, DcMin and
        /// DcMax validators; for example, an eddy current sensor allows -30.5 to 0.5 V.
        /// </summary>
        public float VoltageRangeMin
        {
            get
            {
                return _voltageRangeMin;
            }
            set
            {
                _voltageRangeMin = value;
                RaisePropertyChanged("VoltageRangeMin");
            }
        }

        public float VoltageRangeMax
        {
            get
            {
                return _voltageRangeMax;
            }
            set
            {
                _voltageRangeMax = value;
                RaisePropertyChanged("VoltageRangeMax");
            }
        }

        /// <summary>
        /// Lower custom AC/DC limit. It replaces the input minimum written to the device only while
        /// custom settings and acDcOptRangeEnable are both on.
        /// </summary>
        [DisplayName("lblSignalFullRangeMin")]
        [Description("lblSignalFullRangeMin")]
        [Group("Input_O")]
        [Active("!OptionalParameterEnabled")]
        [Visible("!AcDcOptRangeEnable")]
        [RangeValidator(Min = "!VoltageRangeMin", Max = "!VoltageRangeMax")]
        [Order(100)]
        [Unit("unit_volt", "false")]
        public float AcDcMin
        {
            get
            {
                return _acdcMin;
            }
            set
            {
                _acdcMin = value;
                RaisePropertyChanged("AcDcMin");
            }
        }

        /// <summary>
        /// Upper custom AC/DC limit. CheckACDCRange reports an error if AcDcMin is greater than
        /// this value while the range is editable and enabled.
        /// </summary>
        [DisplayName("lblSignalFullRangeMax")]
        [Description("lblSignalFullRangeMax")]
        [Group("Input_O")]
        [Active("!OptionalParameterEnabled")]
        [Visible("!AcDcOptRangeEnable")]
        [RangeValidator(Min = "!VoltageRangeMin", Max = "!VoltageRangeMax")]
        [Order(110)]
        [Unit("unit_volt", "false")]
        public float AcDcMax
        {
            get
            {
                return _acdcMax;
            }
            set
            {
                _acdcMax = value;
                RaisePropertyChanged("AcDcMax");
            }
        }

        /// <summary>
        /// The hysteresis is limited to 0 to 0.5 V, independent of the sensor range.
        /// </summary>
        [DisplayName("lblSignalFullRangeHysteresis")]
        [Description("lblSignalFullRangeHysteresis")]
        [Group("Input_O")]
        [Active("!OptionalParameterEnabled")]
        [Visible("!AcDcOptRangeEnable")]
        [RangeValidator(Min = "0", Max = "0.5")]
        [Order(115)]
        [Unit("unit_volt", "false")]
        public float AcDcHysteresis
        {
            get
            {
                return _acdcHysteresis;
            }
            set
            {
                _acdcHysteresis = value;
                RaisePropertyChanged("AcDcHysteresis");
            }
        }

        public virtual string AcOptRangeEnable
        {
            get
            {
                if (!acOptRangeEnable)
                {
                    return "false";
                }
                return "true";
            }
        }

        /// <summary>
        /// Fixed ±15 V validator whatever the sensor. The setter also raises ValidACRangeMin,
        /// because that getter may return this value.
        /// </summary>
        [DisplayName("lblACMin")]
        [Description("lblACMin")]
        [Group("Input_O")]
        [Active("!OptionalParameterEnabled")]
        [Visible("!AcOptRangeEnable")]
        [RangeValidator(Min = "-15", Max = "15")]
        [Order(120)]
        [Unit("unit_volt", "false")]
        public double AcMin
        {
            get
            {
                return _acMin;
            }
            set
            {
                _acMin = value;
                RaisePropertyChanged("AcMin");
                RaisePropertyChanged("ValidACRangeMin");
            }
        }

        /// <summary>
        /// Upper custom AC limit. The setter also raises ValidACRangeMax, because that getter may
        /// return this value.
        /// </summary>
        [DisplayName("lblACMax")]
        [Description("lblACMax")]
        [Group("Input_O")]
        [Active("!OptionalParameterEnabled")]
        [Visible("!AcOptRangeEnable")]
        [RangeValidator(Min = "-15", Max = "15")]
        [Order(130)]
        [Unit("unit_volt", "false")]
        public double AcMax
        {
            get
            {
                return _acMax;
            }
            set
            {
                _acMax = value;
                RaisePropertyChanged("AcMax");
                RaisePropertyChanged("ValidACRangeMax");
            }
        }

        /// <summary>
        /// Text form of dcOptRangeEnable, used by the Visible attribute of the DC fields and by
        /// CheckDCRange.
        /// </summary>
        public virtual string DcOptRangeEnable
        {
            get
            {
                if (!dcOptRangeEnable)
                {
                    return "false";
                }
                return "true";
            }
        }

        /// <summary>
        /// Lower custom DC limit, bounded by the sensor's voltage window. The setter also raises
        /// ValidDCRangeMin, because that getter may return this value.
        /// </summary>
        [DisplayName("lblDCMin")]
        [Description("lblDCMin")]
        [Group("Input_O")]
        [Active("!OptionalParameterEnabled")]
        [Visible("!DcOptRangeEnable")]
        [RangeValidator(Min = "!VoltageRangeMin", Max = "!VoltageRangeMax")]
        [Order(140)]
        [Unit("unit_volt", "false")]
        public double DcMin
        {
            get
            {
                return _dcMin;
            }
            set
            {
                _dcMin = value;
                RaisePropertyChanged("DcMin");
                RaisePropertyChanged("ValidDCRangeMin");
            }
        }

        /// <summary>
        /// Upper custom DC limit. The setter also raises ValidDCRangeMax, because that getter may
        /// return this value.
        /// </summary>
        [DisplayName("lblDCMax")]
        [Description("lblDCMax")]
        [Group("Input_O")]
        [Active("!OptionalParameterEnabled")]
        [Visible("!DcOptRangeEnable")]
        [RangeValidator(Min = "!VoltageRangeMin", Max = "!VoltageRangeMax")]
        [Order(150)]
        [Unit("unit_volt", "false")]
        public double DcMax
        {
            get
            {
                return _dcMax;
            }
            set
            {
                _dcMax = value;
                RaisePropertyChanged("DcMax");
                RaisePropertyChanged("ValidDCRangeMax");
            }
        }

        /// <summary>
        /// Eddy current, inductive, LVDT and CE134 sensors need a converter.
        /// CheckSelectedConverterSetting reports an error while one of these has none.
        /// </summary>
        public virtual bool UsesConverter
        {
            get
            {
                if (SelectedSensor is AbstractEddyCurrentSensor || SelectedSensor is InductiveSensor || SelectedSensor is LVDTSensor || SelectedSensorIsCE134)
                {
                    return true;
                }
                return false;
            }
        }

        public void SelectConverter()
        {
            BaseComponent obsoleteReplace;
            // The converter dialog opens only when CheckComponent returns true.
            if (_componentDatabase.CheckComponent(SelectedConverter, out obsoleteReplace))
            {
                obsoleteReplace = SelectConverterAccordingToSelectedSensor(obsoleteReplace);
                if (obsoleteReplace != null)
                {
                    SelectedConverter = (AbstractConverterComponent)obsoleteReplace;
                }
            }
        }

        /// <summary>
        /// A sensor that matches none of the branches returns the passed-in value unchanged.
        /// SelectConverter then assigns it if it is non-null.
        /// </summary>
        protected virtual BaseComponent SelectConverterAccordingToSelectedSensor(BaseComponent converter)
        {
            if (SelectedSensor is CommonDeviceInterface.ComponentsDatabase.IEZEddyCurrentSensor)
            {
                converter = SelectEddyCurrentConverter();
            }
            else if (SelectedSensorIsCE134)
            {
                // For CE134, only ConverterComponent entries that the sensor's own converter list
                // reports are offered.
                Func<AbstractConverterComponent, bool> filter2 = (AbstractConverterComponent c) => c is ConverterComponent && SelectedSensor.FindConverter(c.NameId);
                converter = _componentSelectionService.ShowSelectionDialog(SelectedConverter, filter2);
            }
            else if (SelectedSensor is InductiveSensor)
            {
                // Inductive and LVDT sensors get the unfiltered ICON converter dialog, preselected
                // with the current converter if it is an ICON converter.
                converter = _componentSelectionService.ShowSelectionDialog((SelectedConverter as CommonDeviceInterface.ComponentsDatabase.ICONConverter), (Func<CommonDeviceInterface.ComponentsDatabase.ICONConverter, bool>)null);
            }
            else if (SelectedSensor is LVDTSensor)
            {
                converter = _componentSelectionService.ShowSelectionDialog((SelectedConverter as CommonDeviceInterface.ComponentsDatabase.ICONConverter), (Func<CommonDeviceInterface.ComponentsDatabase.ICONConverter, bool>)null);
            }
            return converter;
        }

        protected virtual BaseComponent SelectEddyCurrentConverter()
        {
            if (SelectedSensor is EddyCurrentSensor)
            {
                // The converter choice is keyed on the sensor's NameId. Unlisted eddy-current
                // names get the unfiltered ConverterComponent dialog.
                switch (SelectedSensor.NameId)
                {
                    case "lblPR6422":
                    case "lblPR6423":
                        return _componentSelectionService.ShowSelectionDialog(SelectedConverter, GetFilterForConverterSelection(includeEZ1000: false));
                    case "lblPR6424":
                    case "lblPR6425":
                    case "lblPR6426":
                        return _componentSelectionService.ShowSelectionDialog(SelectedConverter, GetFilterForConverterSelection());
                    case "lblPR6426Custom002":
                        return _componentSelectionService.ShowSelectionDialog<AbstractConverterComponent>(SelectedConverter as EZ1000Converter, (Func<CommonDeviceInterface.ComponentsDatabase.AbstractConverterComponent, bool>)((CommonDeviceInterface.ComponentsDatabase.AbstractConverterComponent c) => c is CommonDeviceInterface.ComponentsDatabase.EZ1000Converter));
                    default:
                        return _componentSelectionService.ShowSelectionDialog(SelectedConverter as ConverterComponent);
                }
            }
            // Eddy current sensors that are not EddyCurrentSensor get the EZ1000 converter dialog
            // without a filter.
            return _componentSelectionService.ShowSelectionDialog(SelectedConverter as EZ1000Converter);
        }

        protected Func<AbstractConverterComponent, bool> GetFilterForConverterSelection(bool includeEZ1000 = true)
        {
            Func<AbstractConverterComponent, bool> result = (AbstractConverterComponent c) => true;
            if (includeEZ1000)
            {
                // The broad filter admits standard converters, except Kistler and GSI12 names,
                // plus EZ1000. The narrow one leaves out EZ1000. In both, entries for which
                // FindConverter is true are excluded.
                result = (AbstractConverterComponent c) => ((c is ConverterComponent && !(c is KistlerConverter) && !c.NameId.StartsWith("lblGSI12")) || c is EZ1000Converter) && !SelectedSensor.FindConverter(c.NameId);
            }
            else
            {
                result = (AbstractConverterComponent c) => c is CommonDeviceInterfaces.ComponentsDatabase.ConverterComponent && !(c is KistlerConverter) && !((CommonDeviceInterfaces.ComponentsDatabase.BaseComponent)c).NameId.StartsWith("lblGSI12") && !SelectedSensor.FindConverter(((CommonDeviceInterfaces.ComponentsDatabase.BaseComponent)c).NameId);
            }
            return result;
        }

        /// <summary>
        /// Follows the same pattern as SelectedSensor: clear the icon, drop the old notice, add a
        /// new one if the component is obsolete and not custom, then store the value and recompute
        /// ranges.
        /// </summary>
        public AbstractConverterComponent SelectedConverter
        {
            get
            {
                return _selectedConverter;
            }
            set
            {
                GetConverterIconName = "";
                if (ConfigGroups.First().NotificationItems.Contains(ConverterNotification))
                {
                    ConfigGroups.First().NotificationItems.Remove(ConverterNotification);
                }
                if (value != null)
                {
                    CommonDeviceInterface.ComponentsDatabase.UpdateSet.ObsoleteComponents obsoleteComponent = _componentDatabase.GetObsoleteComponent(value.ID);
                    if (obsoleteComponent != null)
                    {
                        ConverterNotification.MessageId = obsoleteComponent.ObsoleteObject.MsgKey;
                        ConverterNotification.Src = value;
                        if ((object)_selectedConverter != value && _componentDatabase.IsObsolete(value.ID) && !_componentDatabase.IsCustomComponent(value.ID))
                        {
                            ConfigGroups.First().NotificationItems.Add(ConverterNotification);
                            GetConverterIconName = NOTIFICATION_ICON;
                        }
                    }
                }
                _selectedConverter = value;
                UpdateRangesAndCo();
                RaisePropertyChanged("SelectedConverter");
                RaisePropertyChanged("Converter");
                // Any converter change discards custom limits, because the defaults were just
                // recomputed for it.
                UseCustomSettings = false;
            }
        }

        [DisplayName("!ConverterDisplayName")]
        [Description("!ConverterDescription")]
        [Group("Input")]
        [Order(30)]
        [ReadOnly(true)]
        [ActionHook("converterBtn", "...", "")]
        [Visible("!UsesConverter")]
        [Active("!IsEditable")]
        [Icon("!GetConverterIconName")]
        public string Converter
        {
            get
            {
                if (_selectedConverter == null)
                {
                    return null;
                }
                return GetObsName(_selectedConverter);
            }
        }

        /// <summary>
        /// For CE134 the converter row is labelled as ex protection. The label is looked up again
        /// on every read.
        /// </summary>
        public virtual string ConverterDisplayName
        {
            get
            {
                if (SelectedSensorIsCE134)
                {
                    return I18nResources["lblExProtection"] as String;
                }
                return I18nResources["lblConverter"] as String;
            }
        }

        /// <summary>
        /// Returns the tooltip key rather than text. It switches to the ex protection tooltip for
        /// CE134, in step with ConverterDisplayName.
        /// </summary>
        public virtual string ConverterDescription
        {
            get
            {
                if (SelectedSensorIsCE134)
                {
                    return "ttExProtection";
                }
                return "ttConverter";
            }
        }

        public string GetConverterIconName
        {
            get
            {
                return _getConverterIconName;
            }
            set
            {
                _getConverterIconName = value;
                RaisePropertyChanged("GetConverterIconName");
            }
        }

        public string GetExIconName
        {
            get
            {
                return _getExIconName;
            }
            set
            {
                _getExIconName = value;
                RaisePropertyChanged("GetExIconName");
            }
        }

        /// <summary>
        /// An obsolete notice is considered only while UsesExProtection is true. The value itself
        /// is stored either way, so a hidden barrier can still be set.
        /// </summary>
        public ExProtectionComponent SelectedExProtection
        {
            get
            {
                return _selectedExProtection;
            }
            set
            {
                GetExIconName = "";
                if (ConfigGroups.First().NotificationItems.Contains(ExProtectionNotification))
                {
                    ConfigGroups.First().NotificationItems.Remove(ExProtectionNotification);
                }
                if (value != null && UsesExProtection)
                {
                    CommonDeviceInterface.ComponentsDatabase.UpdateSet.ObsoleteComponents obsoleteComponent = _componentDatabase.GetObsoleteComponent(value.ID);
                    if (obsoleteComponent != null)
                    {
                        ExProtectionNotification.MessageId = obsoleteComponent.ObsoleteObject.MsgKey;
                        ExProtectionNotification.Src = value;
                        if ((object)_selectedExProtection != value && _componentDatabase.IsObsolete(value.ID) && !_componentDatabase.IsCustomComponent(value.ID))
                        {
                            ConfigGroups.First().NotificationItems.Add(ExProtectionNotification);
                            GetExIconName = NOTIFICATION_ICON;
                        }
                    }
                }
                _selectedExProtection = value;
                UpdateRangesAndCo();
                RaisePropertyChanged("SelectedExProtection");
                RaisePropertyChanged("ExProtection");
                UseCustomSettings = false;
            }
        }

        /// <summary>
        /// Follows the same pattern as SelectSensor: the dialog opens when CheckComponent returns
        /// true, and any non-null result replaces the selection.
        /// </summary>
        public void SelectExProtection()
        {
            BaseComponent obsoleteReplace;
            if (_componentDatabase.CheckComponent(SelectedExProtection, out obsoleteReplace))
            {
                obsoleteReplace = _componentSelectionService.ShowSelectionDialog(SelectedExProtection);
            }
            if (obsoleteReplace != null)
            {
                SelectedExProtection = (ExProtectionComponent)obsoleteReplace;
            }
        }

        public bool UsesExProtection
        {
            get
            {
                // A barrier is used only without an ICON converter and only for a selected
                // non-CE134 sensor, excluding one specific sensor ID.
                if (SelectedConverter == null || (SelectedConverter != null && !(SelectedConverter is CommonDeviceInterface.ComponentsDatabase.ICONConverter)))
                {
                    if (!SelectedSensorIsCE134 && SelectedSensor != null)
                    {
                        return !SelectedSensor.ID.Equals(Guid.Parse("513048BF-B7FA-49BF-A0CC-AB6930EFE82B"));
                    }
                    return false;
                }
                return false;
            }
        }

        [DisplayName("lblExProtection")]
        [Description("ttExProtection")]
        [Group("Input")]
        [Order(40)]
        [ReadOnly(true)]
        [ActionHook("exProtectionBtn", "...", "")]
        [Visible("!UsesExProtection")]
        [Active("!IsEditable")]
        [Icon("!GetExIconName")]
        public string ExProtection
        {
            get
            {
                if (_selectedExProtection == null)
                {
                    return null;
                }
                return GetObsName(_selectedExProtection);
            }
        }

        public string GetLoadResIconName
        {
            get
            {
                return _getLoadResIconName;
            }
            set
            {
                _getLoadResIconName = value;
                RaisePropertyChanged("GetLoadResIconName");
            }
        }

        /// <summary>
        /// Unlike the other selection setters, this one neither recomputes the ranges nor resets
        /// custom settings. The load resistor only matters to WriteToContainer and
        /// CheckSelectedLoadResistor.
        /// </summary>
        public LoadResistor SelectedLoadResistor
        {
            get
            {
                return _selectedloadResistor;
            }
            set
            {
                GetLoadResIconName = "";
                if (ConfigGroups.First().NotificationItems.Contains(LoadResistorNotification))
                {
                    ConfigGroups.First().NotificationItems.Remove(LoadResistorNotification);
                }
                // The load resistor notice also depends on UsesExProtection, not on
                // UsesLoadResistor.
                if (value != null && UsesExProtection)
                {
                    CommonDeviceInterface.ComponentsDatabase.UpdateSet.ObsoleteComponents obsoleteComponent = _componentDatabase.GetObsoleteComponent(value.ID);
                    if (obsoleteComponent != null)
                    {
                        LoadResistorNotification.MessageId = obsoleteComponent.ObsoleteObject.MsgKey;
                        LoadResistorNotification.Src = value;
                        if ((object)_selectedloadResistor != value && _componentDatabase.IsObsolete(value.ID) && !_componentDatabase.IsCustomComponent(value.ID))
                        {
                            ConfigGroups.First().NotificationItems.Add(LoadResistorNotification);
                            GetLoadResIconName = NOTIFICATION_ICON;
                        }
                    }
                }
                _selectedloadResistor = value;
                RaisePropertyChanged("SelectedLoadResistor");
                RaisePropertyChanged("LoadResistor");
            }
        }

        /// <summary>
        /// Follows the same pattern as SelectSensor: a non-null component from the dialog or from
        /// CheckComponent's out parameter replaces the resistor.
        /// </summary>
        public void SelectLoadResistor()
        {
            BaseComponent obsoleteReplace;
            if (_componentDatabase.CheckComponent(SelectedLoadResistor, out obsoleteReplace))
            {
                obsoleteReplace = _componentSelectionService.ShowSelectionDialog(SelectedLoadResistor);
            }
            if (obsoleteReplace != null)
            {
                SelectedLoadResistor = (LoadResistor)obsoleteReplace;
            }
        }

        [DisplayName("lblLoadResistor")]
        [Description("lblLoadResistorDesc")]
        [Group("Input")]
        [Order(50)]
        [ReadOnly(true)]
        [ActionHook("loadResistorBtn", "...", "")]
        [Visible("!UsesLoadResistor")]
        [Active("!IsEditable")]
        [Icon("!GetLoadResIconName")]
        public string LoadResistor
        {
            get
            {
                if (_selectedloadResistor == null)
                {
                    return null;
                }
                return GetObsName(_selectedloadResistor);
            }
        }

        public bool UsesLoadResistor
        {
            get
            {
                // Only Hall sensors show and check a load resistor.
                return SelectedSensor is HallSensor;
            }
        }

        /// <summary>
        /// A plain flag with no change notification. It only affects CheckSelectedLoadResistor.
        /// </summary>
        public bool NeedsLoadResistor
        {
            get
            {
                return _needsLoadResistor;
            }
            set
            {
                _needsLoadResistor = value;
            }
        }

        public bool UsesSupplyBoost
        {
            get
            {
                // The supply boost applies only to eddy-current sensors, matching the -26 V write
                // path.
                return SelectedSensor is EddyCurrentSensor || SelectedSensor is CommonDeviceInterface.ComponentsDatabase.IEZEddyCurrentSensor;
            }
        }

        [DisplayName("lblSensorSupplyBoost")]
        [Description("lblSensorSupplyBoostDesc")]
        [Group("Input")]
        [Order(60)]
        [Visible("!UsesSupplyBoost")]
        [Active("!IsEditable")]
        public bool SensorSupplyBoost
        {
            get
            {
                return _sensorSupplyBoost;
            }
            set
            {
                _sensorSupplyBoost = value;
                RaisePropertyChanged("SensorSupplyBoost");
            }
        }

        /// <summary>
        /// Set once in the constructor. This model forwards container reads and writes to it and
        /// combines its HasChanges with its own.
        /// </summary>
        public IBypassAffectsCokViewModel BypassAffectsCokViewModel { get; private set; }

        /// <summary>
        /// Reports only this model's tracked properties. HasChanges adds the bypass model's state
        /// on top.
        /// </summary>
        public virtual bool InnerHasChanges
        {
            get
            {
                return _changeDetector.HasChanges;
            }
        }

        /// <summary>
        /// Only the bypass model's HasChanges property matters here. For example, bypass changed
        /// and this model unchanged gives HasChanges true.
        /// </summary>
        protected void BypassAffectsCokViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                HasChanges = BypassAffectsCokViewModel.HasChanges || InnerHasChanges;
            }
        }

        public bool SensorUnitMissmatch
        {
            get
            {
                return _sensorUnitMissmatch;
            }
            set
            {
                _sensorUnitMissmatch = value;
                RaisePropertyChanged("SensorUnitMissmatch");
            }
        }

        /// <summary>
        /// Returns null when there is nothing to report. A missing sensor takes priority over a
        /// unit mismatch, and both messages point to the Sensor property.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedSensorSetting()
        {
            CheckResult checkResult = null;
            if (SelectedSensor == null)
            {
                checkResult = new CheckResult();
                string displayName = PropertyHelper.GetDisplayName(() => Sensor, "TorvoZo");
                checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "TorvoZo"), displayName);
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => Sensor));
            }
            else if (SensorUnitMissmatch)
            {
                checkResult = new CheckResult();
                string displayName2 = PropertyHelper.GetDisplayName(() => Sensor, "TorvoZo");
                checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lblSensorsRequireSameMeasUnit_Sensor", "TorvoZo"), displayName2);
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => Sensor));
            }
            return checkResult;
        }

        /// <summary>
        /// Reports a missing converter only for sensor kinds where UsesConverter is true.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedConverterSetting()
        {
            CheckResult checkResult = null;
            if (UsesConverter && SelectedConverter == null)
            {
                checkResult = new CheckResult();
                string displayName = PropertyHelper.GetDisplayName(this, () => Converter, "TorvoZo");
                checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "TorvoZo"), displayName);
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => Converter));
            }
            return checkResult;
        }

        /// <summary>
        /// Reports a missing barrier only while UsesExProtection is true, so an ICON converter or
        /// CE134 never triggers it.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedExProtectionSetting()
        {
            CheckResult checkResult = null;
            if (SelectedExProtection == null && UsesExProtection)
            {
                checkResult = new CheckResult();
                string displayName = PropertyHelper.GetDisplayName(() => ExProtection, "TorvoZo");
                checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "TorvoZo"), displayName);
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => ExProtection));
            }
            return checkResult;
        }

        /// <summary>
        /// Example: eddy current defaults of -18 to -2 V are saved as the warning limits. A custom
        /// barrier with DCRangeMax -1 gives -2 &lt; -1, which produces the warning.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckExProtectionDcRange()
        {
            CheckResult checkResult = null;
            // CustomExprotectionWithDisabledDefaultDCRange already requires a non-null barrier, so
            // the dereference below is covered. The result is a warning, not an error.
            if (CustomExprotectionWithDisabledDefaultDCRange && (DcRangeMaxWarn < SelectedExProtection.DCRangeMax || DcRangeMinWarn > SelectedExProtection.DCRangeMin))
            {
                checkResult = new CheckResult();
                string displayName = PropertyHelper.GetDisplayName(() => ExProtection, "TorvoZo");
                checkResult.Level = CheckLevel.Warn;
                checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lblExProtectionDcRange", "TorvoZo"));
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => ExProtection));
            }
            return checkResult;
        }

        private bool CustomExprotectionWithDisabledDefaultDCRange
        {
            get
            {
                if (UsesExProtection && SelectedExProtection != null && SelectedExProtection.IsCustomComponent && !SelectedExProtection.UseDefaultDCRange)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns early for a missing but required resistor, so at most one of the two messages is
        /// produced.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedLoadResistor()
        {
            CheckResult checkResult = null;
            if (SelectedLoadResistor == null && UsesLoadResistor)
            {
                checkResult = new CheckResult();
                string displayName = PropertyHelper.GetDisplayName(() => LoadResistor, "TorvoZo");
                checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "TorvoZo"), displayName);
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => LoadResistor));
                return checkResult;
            }
            // Reached only when a resistor is selected or none is used. When NeedsLoadResistor is
            // set, the resistor must also be switched on.
            if (UsesLoadResistor && NeedsLoadResistor && (SelectedLoadResistor == null || !SelectedLoadResistor.IsLoadResistorOn))
            {
                checkResult = new CheckResult();
                checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustSelectLoadResistor", "TorvoZo"));
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => LoadResistor));
            }
            return checkResult;
        }

        [CrossCheckMethod]
        public CheckResult CheckACDCRange()
        {
            CheckResult checkResult = null;
            // The range enable flag is exposed as the text "true"/"false" for attribute binding,
            // so it is compared as a string.
            if (IsEditable && AcDcOptRangeEnable == "true" && AcDcMin > AcDcMax)
            {
                checkResult = new CheckResult();
                string displayName = PropertyHelper.GetDisplayName(() => AcDcMin, "TorvoZo");
                string displayName2 = PropertyHelper.GetDisplayName(() => AcDcMax, "TorvoZo");
                checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanOrEqualTo", "TorvoZo"), displayName2, displayName);
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => AcDcMin));
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => AcDcMax));
            }
            return checkResult;
        }

        [CrossCheckMethod]
        public CheckResult CheckACRange()
        {
            CheckResult checkResult = null;
            // Same pattern as CheckACDCRange, applied to the custom AC limits while the AC range
            // is enabled.
            if (IsEditable && AcOptRangeEnable == "true" && AcMin > AcMax)
            {
                checkResult = new CheckResult();
                string displayName = PropertyHelper.GetDisplayName(() => AcMin, "TorvoZo");
                string displayName2 = PropertyHelper.GetDisplayName(() => AcMax, "TorvoZo");
                checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanOrEqualTo", "TorvoZo"), displayName2, displayName);
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => AcMin));
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => AcMax));
            }
            return checkResult;
        }

        [CrossCheckMethod]
        public CheckResult CheckDCRange()
        {
            CheckResult checkResult = null;
            // Same pattern, applied to the custom DC limits. Equal minimum and maximum pass.
            if (IsEditable && DcOptRangeEnable == "true" && DcMin > DcMax)
            {
                checkResult = new CheckResult();
                string displayName = PropertyHelper.GetDisplayName(() => DcMin, "TorvoZo");
                string displayName2 = PropertyHelper.GetDisplayName(() => DcMax, "TorvoZo");
                checkResult.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanOrEqualTo", "TorvoZo"), displayName2, displayName);
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => DcMin));
                checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => DcMax));
            }
            return checkResult;
        }

        /// <summary>
        /// A plain flag with no change notification. Views bound to OptionalParameterEnabled are
        /// not told when it changes.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return _isEditable;
            }
            set
            {
                _isEditable = value;
            }
        }

        /// <summary>
        /// Raised at the end of every UpdateRangesAndCo run, after any barrier override has been
        /// applied.
        /// </summary>
        public event Action RangesAndCoChanged;

        /// <summary>
        /// The base class always returns false, so the built-in branches of UpdateRangesAndCo run.
        /// A derived class returns true when it has set the ranges itself.
        /// </summary>
        public virtual bool UpdateRangesAndCoSpecial()
        {
            return false;
        }

        /// <summary>
        /// Called by the sensor, converter and barrier setters. A sensor kind with no matching
        /// branch, or an eddy current sensor without a converter, keeps all range fields and enable
        /// flags from the previous run.
        /// </summary>
        protected virtual void UpdateRangesAndCo()
        {
            // A derived class can take over the whole range setup by returning true from
            // UpdateRangesAndCoSpecial. The barrier override and the change event below still run.
            if (SelectedSensor != null && !UpdateRangesAndCoSpecial())
            {
                if (SelectedSensor is AbstractEddyCurrentSensor && SelectedConverter != null)
                {
                    VoltageRangeMin = -30.5f;
                    VoltageRangeMax = 0.5f;
                    _volt2SIFactor = SelectedSensor.Volt2Value * SelectedConverter.SensitivityFactor;
                    _validACRangeMin = -5.0;
                    _validACRangeMax = 5.0;
                    _validDCRangeMin = -18.0;
                    _validDCRangeMax = -2.0;
                    // Example: converter limits of -18 and -2 V give an AC/DC window of -18.5 to
                    // -1.5 V. The DC defaults stay fixed at -18 to -2 whatever the converter.
                    _validACDCRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                    _validACDCRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                    _validACDCRangeHysteresis = 0.5f;
                    acDcOptRangeEnable = true;
                    acOptRangeEnable = true;
                    dcOptRangeEnable = true;
                    _unitId = "unit_micrometer";
                    _selectedSensorType = SelectedSensor.GetType();
                }
                else
                {
                    SeismicSensor seismicSensor = SelectedSensor as SeismicSensor;
                    if (seismicSensor != null)
                    {
                        VoltageRangeMin = -15.5f;
                        VoltageRangeMax = 15.5f;
                        _volt2SIFactor = SelectedSensor.Volt2Value;
                        _validACRangeMin = -4.0;
                        _validACRangeMax = 4.0;
                        // Derived from impedance. For example, an impedance of 10000 gives 10000 ×
                        // 0.0001 × 0.75 = 0.75 V.
                        _validDCRangeMin = seismicSensor.Impedance * 0.0001f * 0.75;
                        _validDCRangeMax = 10.0;
                        _validACDCRangeMin = -5.5f;
                        _validACDCRangeMax = 10.5f;
                        _validACDCRangeHysteresis = 0.5f;
                        acDcOptRangeEnable = true;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;
                        _unitId = "unit_millimeter_per_second";
                        _selectedSensorType = SelectedSensor.GetType();
                    }
                    else if (SelectedSensor is LowFreqSeismicSensor)
                    {
                        VoltageRangeMin = -15.5f;
                        VoltageRangeMax = 15.5f;
                        _volt2SIFactor = SelectedSensor.Volt2Value;
                        _validACRangeMin = -4.0;
                        _validACRangeMax = 4.0;
                        _validDCRangeMin = -10.0;
                        _validDCRangeMax = 10.0;
                        _validACDCRangeMin = -11f;
                        _validACDCRangeMax = 11f;
                        _validACDCRangeHysteresis = 0.5f;
                        acDcOptRangeEnable = true;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;
                        _unitId = "unit_millimeter_per_second";
                        _selectedSensorType = SelectedSensor.GetType();
                    }
                    else if (SelectedSensor is IvpSensor)
                    {
                        VoltageRangeMin = -15.5f;
                        VoltageRangeMax = 15.5f;
                        _volt2SIFactor = SelectedSensor.Volt2Value;
                        _validACRangeMin = -5.0;
                        _validACRangeMax = 5.0;
                        _validDCRangeMin = -5.0;
                        _validDCRangeMax = 5.0;
                        _validACDCRangeMin = -11f;
                        _validACDCRangeMax = 11f;
                        _validACDCRangeHysteresis = 0.5f;
                        acDcOptRangeEnable = true;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;
                        _unitId = "unit_micrometer";
                        _selectedSensorType = SelectedSensor.GetType();
                    }
                    else if (SelectedSensor is CommonDeviceInterfaces.ComponentsDatabase.PiezoElectricSensor || SelectedSensor is PiezoElectricICPSensor)
                    {
                        VoltageRangeMin = -0.5f;
                        VoltageRangeMax = 30.5f;
                        CommonDeviceInterfaces.ComponentsDatabase.PiezoElectricSensor piezoElectricSensor = SelectedSensor as CommonDeviceInterfaces.ComponentsDatabase.PiezoElectricSensor;
                        _volt2SIFactor = SelectedSensor.Volt2Value;
                        _validACRangeMin = ((piezoElectricSensor != null) ? piezoElectricSensor.ValidACRangeMin : (-4f));
                        _validACRangeMax = ((piezoElectricSensor != null) ? piezoElectricSensor.ValidACRangeMax : 4f);
                        _validDCRangeMin = 2.0;
                        _validDCRangeMax = 20.0;
                        // For CE134 the AC/DC limits follow the converter with a 0.5 V margin,
                        // falling back to 1 to 21 while no converter is set.
                        _validACDCRangeMin = ((!SelectedSensorIsCE134) ? 1f : ((SelectedConverter != null) ? (SelectedConverter.LowerVoltageLimit - 0.5f) : 1f));
                        _validACDCRangeMax = ((!SelectedSensorIsCE134) ? 21f : ((SelectedConverter != null) ? (SelectedConverter.UpperVoltageLimit + 0.5f) : 21f));
                        _validACDCRangeHysteresis = 0.5f;
                        acDcOptRangeEnable = true;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;
                        _unitId = SelectedSensor.MeasuringUnitId;
                        _selectedSensorType = SelectedSensor.GetType();
                    }
                    else if (SelectedSensor is VoltageDrivenPiezoElectricSensor)
                    {
                        VoltageRangeMin = -30.5f;
                        VoltageRangeMax = 0.5f;
                        _volt2SIFactor = SelectedSensor.Volt2Value;
                        _validACRangeMin = -4.0;
                        _validACRangeMax = 4.0;
                        _validDCRangeMin = -18.5;
                        _validDCRangeMax = -1.5;
                        _validACDCRangeMin = -18.5f;
                        _validACDCRangeMax = -1.5f;
                        _validACDCRangeHysteresis = 0.5f;
                        acDcOptRangeEnable = true;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;
                        _unitId = SelectedSensor.MeasuringUnitId;
                        _selectedSensorType = SelectedSensor.GetType();
                    }
                    else if (SelectedSensor is HallSensor)
                    {
                        VoltageRangeMin = -0.5f;
                        VoltageRangeMax = 30.5f;
                        _volt2SIFactor = SelectedSensor.Volt2Value;
                        _validACRangeMin = -12.0;
                        _validACRangeMax = 12.0;
                        _validDCRangeMin = 0.0;
                        _validDCRangeMax = 24.0;
                        _validACDCRangeHysteresis = 0.5f;
                        // The AC/DC range is off for Hall sensors, and its min and max are not set
                        // here. The previous sensor's values stay in those fields.
                        acDcOptRangeEnable = false;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;
                        _unitId = "unit_volt";
                        _selectedSensorType = SelectedSensor.GetType();
                    }
                    else if (SelectedSensor is LowFreqElectrodynamicSensor)
                    {
                        VoltageRangeMin = -15.5f;
                        VoltageRangeMax = 15.5f;
                        _volt2SIFactor = SelectedSensor.Volt2Value;
                        _validACRangeMin = -5.0;
                        _validACRangeMax = 5.0;
                        _validDCRangeMin = -11.0;
                        _validDCRangeMax = -1.0;
                        _validACDCRangeMin = -11.1f;
                        _validACDCRangeMax = -0.9f;
                        _validACDCRangeHysteresis = 0.1f;
                        acDcOptRangeEnable = true;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;
                        _unitId = SelectedSensor.MeasuringUnitId;
                        _selectedSensorType = SelectedSensor.GetType();
                    }
                    else if (SelectedSensor is AbstractVoltageInputComponent)
                    {
                        VoltageInputComponent voltageInputComponent = SelectedSensor as VoltageInputComponent;
                        if (voltageInputComponent != null)
                        {
                            VoltageRangeMin = voltageInputComponent.VoltageRangeMin;
                            VoltageRangeMax = voltageInputComponent.VoltageRangeMax;
                            _volt2SIFactor = SelectedSensor.Volt2Value;
                            // The AC window is centred on zero with a span equal to the DC span.
                            // For example, 0 to 10 V gives AC limits of -5 to +5.
                            double dcSpan = Math.Abs(voltageInputComponent.MaxVoltage - voltageInputComponent.MinVoltage);
                            _validACRangeMin = 0.0 - dcSpan / 2.0;
                            _validACRangeMax = dcSpan / 2.0;
                            _validDCRangeMin = voltageInputComponent.MinVoltage;
                            _validDCRangeMax = voltageInputComponent.MaxVoltage;
                            _validACDCRangeMin = voltageInputComponent.MinVoltage;
                            _validACDCRangeMax = voltageInputComponent.MaxVoltage;
                        }
                        _validACDCRangeHysteresis = 0.5f;
                        acDcOptRangeEnable = true;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;
                        _unitId = SelectedSensor.MeasuringUnitId;
                        _selectedSensorType = SelectedSensor.GetType();
                    }
                    else if (SelectedSensor is MagneticPickupSensor)
                    {
                        VoltageRangeMin = -30.5f;
                        VoltageRangeMax = 30.5f;
                        _volt2SIFactor = SelectedSensor.Volt2Value;
                        _validACRangeMin = -24.0;
                        _validACRangeMax = 24.0;
                        _validDCRangeMin = -24.0;
                        _validDCRangeMax = 24.0;
                        // For magnetic pickups the AC/DC range is unbounded with zero hysteresis,
                        // in line with GetMPUValuesSensor.
                        _validACDCRangeMin = float.MinValue;
                        _validACDCRangeMax = float.MaxValue;
                        _validACDCRangeHysteresis = 0f;
                        acDcOptRangeEnable = false;
                        acOptRangeEnable = true;
                        dcOptRangeEnable = true;
                        _unitId = SelectedSensor.MeasuringUnitId;
                        _selectedSensorType = SelectedSensor.GetType();
                    }
                    else
                    {
                        StaticPressureSensor staticPressureSensor = SelectedSensor as StaticPressureSensor;
                        if (staticPressureSensor != null)
                        {
                            // The AC range is disabled for static pressure sensors, so custom AC
                            // limits never apply. The DC and AC/DC defaults both follow the
                            // sensor's voltage limits.
                            VoltageRangeMin = -0.5f;
                            VoltageRangeMax = 30.5f;
                            _volt2SIFactor = SelectedSensor.Volt2Value;
                            _validACRangeMin = -4.5;
                            _validACRangeMax = 4.5;
                            _validDCRangeMin = staticPressureSensor.MinVoltage;
                            _validDCRangeMax = staticPressureSensor.MaxVoltage;
                            _validACDCRangeMin = staticPressureSensor.MinVoltage;
                            _validACDCRangeMax = staticPressureSensor.MaxVoltage;
                            _validACDCRangeHysteresis = 0.1f;
                            acDcOptRangeEnable = true;
                            acOptRangeEnable = false;
                            dcOptRangeEnable = true;
                            _unitId = SelectedSensor.MeasuringUnitId;
                            _selectedSensorType = SelectedSensor.GetType();
                        }
                    }
                }
            }
            // The default DC limits are saved before a custom barrier replaces them.
            // CheckExProtectionDcRange compares these saved defaults with the barrier's range.
            DcRangeMaxWarn = _validDCRangeMax;
            DcRangeMinWarn = _validDCRangeMin;
            // A custom barrier that disables the default DC range imposes its own DC limits.
            if (CustomExprotectionWithDisabledDefaultDCRange)
            {
                _validDCRangeMax = SelectedExProtection.DCRangeMax;
                _validDCRangeMin = SelectedExProtection.DCRangeMin;
            }
            OnRangesAndCoChanged();
        }

        /// <summary>
        /// Safe to call without subscribers, because the null-conditional invoke skips a null
        /// event.
        /// </summary>
        protected void OnRangesAndCoChanged()
        {
            this.RangesAndCoChanged?.Invoke();
        }

        /// <summary>
        /// Example: for Tconv ConverterComponent with a selected ConverterComponent that the
        /// database returns, the converter becomes the default. A converter of another exact type
        /// is cleared. Nothing happens if the database could not be resolved.
        /// </summary>
        protected virtual void UpdateConverter<Tconv>(string defaultConvName = "CON 011 -2/-18V") where Tconv : AbstractConverterComponent
        {
            if (_componentDatabase != null)
            {
                AbstractConverterComponent defaultConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                // This is true when Tconv is ICONConverter or one of its base types. The dynamic
                // ICON default then replaces the general default.
                if (typeof(Tconv).IsAssignableFrom(typeof(ICONConverter)))
                {
                    defaultConverter = _componentDatabase.DefaultComponent.DefaultICONConverterDynamic;
                }
                if (typeof(Tconv).IsAssignableFrom(typeof(EZ1000Converter)))
                {
                    defaultConverter = _componentDatabase.DefaultComponent.DefaultEZConverter;
                    // The backing field is cleared directly, without the setter, so the null check
                    // below always installs the EZ default for EZ-compatible types.
                    _selectedConverter = null;
                }
                // Each SelectedConverter assignment in this method goes through the setter, which
                // recomputes the ranges and resets the custom limits.
                if (SelectedConverter == null)
                {
                    SelectedConverter = defaultConverter;
                    return;
                }
                // Exact type comparison: a converter of a derived type also counts as a mismatch
                // and is cleared.
                if (typeof(Tconv) != SelectedConverter.GetType())
                {
                    SelectedConverter = null;
                    return;
                }
                // When the current converter is found in the database as Tconv, it is replaced by
                // the default.
                if (_componentDatabase.GetComponent((Tconv c) => c.ID == SelectedConverter.ID).FirstOrDefault() != null)
                {
                    SelectedConverter = defaultConverter;
                }
            }
        }

        /// <summary>
        /// Exposes the factor computed by UpdateRangesAndCo or a derived override. It keeps its
        /// last value when no branch matched.
        /// </summary>
        public double Volt2SIFactor
        {
            get
            {
                return _volt2SIFactor;
            }
        }

        public virtual double ValidDCRangeMin
        {
            get
            {
                // With custom settings on and the range enabled, the user values replace the
                // computed limits. Otherwise the defaults apply, which may be barrier-adjusted.
                if (EnableCustomSettings && dcOptRangeEnable)
                {
                    return DcMin;
                }
                return _validDCRangeMin;
            }
        }

        public virtual double ValidDCRangeMax
        {
            get
            {
                if (EnableCustomSettings && dcOptRangeEnable)
                {
                    return DcMax;
                }
                return _validDCRangeMax;
            }
        }

        /// <summary>
        /// Example: with custom settings on, the AC range enabled and AcMin -3, this returns -3.
        /// With custom settings off, it returns the computed default, such as -4 for a seismic
        /// sensor.
        /// </summary>
        public virtual double ValidACRangeMin
        {
            get
            {
                if (EnableCustomSettings && acOptRangeEnable)
                {
                    return AcMin;
                }
                return _validACRangeMin;
            }
        }

        public virtual double ValidACRangeMax
        {
            get
            {
                if (EnableCustomSettings && acOptRangeEnable)
                {
                    return AcMax;
                }
                return _validACRangeMax;
            }
        }

        public string UnitId
        {
            get
            {
                return _unitId;
            }
        }

        public Type SelectedSensorType
        {
            get
            {
                return _selectedSensorType;
            }
        }

        /// <summary>
        /// Returns the source address set for channels 1 and 2. Other channels get null.
        /// </summary>
        public BlockAddress Source
        {
            get
            {
                return _ba_Sensor_Source;
            }
        }

        public ChannelEnum MeasureChannel
        {
            get
            {
                return _measureChannel;
            }
        }

        /// <summary>
        /// Only static pressure sensors have an offset. Every other sensor, and no selection, gives
        /// 0.
        /// </summary>
        public float VoltageOffset
        {
            get
            {
                if (SelectedSensor != null && SelectedSensor is StaticPressureSensor)
                {
                    return ((StaticPressureSensor)SelectedSensor).VoltageOffset;
                }
                return 0f;
            }
        }

        /// <summary>
        /// Stored and returned unchanged. No code in this class uses it.
        /// </summary>
        public AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            set
            {
                _profile = value;
            }
        }
    }
}
