/*
 * Binds one measurement channel's sensor settings (sensor, converter, Ex protection, load
 * resistor, point ID, mounting angle, connection type and supply boost) to bindable properties,
 * and moves them to and from a device container. The selection setters take defaults from the
 * component database, flag obsolete components in the single Input config group, and recompute the
 * valid AC/DC ranges and conversion factor, then raise RangesAndCoChanged. WriteToContainer
 * derives supply, input window, hysteresis and unit for each sensor class and stores names and IDs
 * in the BasisInfo block. ReadFromContainer restores the selections, derives the same expected
 * values and checks them against the sensor block, throwing on the first mismatch. A change
 * detector tracks eight properties and takes a new baseline after each read.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterface.GlobalResources;
using GenericUIModule.WidgetDescription;
using log4net;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfilModule.Groups;
using AttributeGroup = CommonDAVFramework.Attributes.GroupAttribute;

namespace CommonProfileModule.Profile
{
    /// <summary>
    /// Holds the selections and derived electrical settings for one input channel. Many properties
    /// carry DisplayName, AttributeGroup, Order, Visible, Active or Icon attributes whose string
    /// arguments name other members of this class, such as UsesConverter, IsEditable or
    /// GetSensorIconName, so renaming those members means updating the attribute strings as well.
    /// </summary>
    [I18N("CommonProfileModule")]
    public class SensorInputViewModel : BindableBase, IResetCustomSetting, ISensorInput, IProfilePart
    {
        //PRQA S 4040 EOF

        #region [Constants]
        /// <summary>
        /// This seems to be necessary for the detection to work
        /// </summary>
        private const float SeismicDectectionCurrent = 0.1f;
        #endregion

        #region [Fields]
        /// <summary>
        /// Resolved from the service locator in the constructor. It provides the pick dialogs
        /// opened by SelectSensor, SelectConverter, SelectExProtection and SelectLoadResistor.
        /// </summary>
        private IComponentSelectionService _componentSelectionService;
        /// <summary>
        /// Component catalogue used by every selection setter, the parameter helpers and both
        /// container methods; it also serializes components into container metadata and reads them
        /// back. Resolved in the constructor, and UpdateConverter is the only member here that
        /// tests it for null.
        /// </summary>
        protected IDatabase _componentDatabase;
        /// <summary>
        /// One-based channel number. It picks the block addresses (only 1 and 2 map to sensor
        /// blocks) and the display-name key, and it is appended to every BasisInfo key, so channel
        /// 2 stores "PointId2", "Sensor2", "SensorID2" and so on.
        /// </summary>
        private int _channelNumber;
        private ChannelEnum _measureChannel;
        /// <summary>
        /// Address of this channel's Sensor block, set by InitBlockAddress; both container methods
        /// fetch the block through it.
        /// </summary>
        private BlockAddress _ba_Sensor;
        /// <summary>
        /// Holds the same address as _ba_Sensor and is exposed through the Source property of
        /// IProfilePart.
        /// </summary>
        private BlockAddress _ba_Sensor_Source;
        /// <summary>
        /// A single BasisInfo block at a fixed address shared by all channels; the channel-number
        /// suffix on each key keeps the channels from overwriting one another.
        /// </summary>
        private BlockAddress _ba_BasisInfo;
        /// <summary>
        /// Limits which sensors getParameterValues lists and which sensors the selection dialog
        /// offers. It can be null, because the parameterless constructor passes null.
        /// </summary>
        private Func<SensorComponent, bool> _sensorFilter;
        /// <summary>
        /// Per-sensor switches applied after the per-type values in both container methods. When
        /// one returns false, the lower or upper input limit is widened to float.MinValue or
        /// float.MaxValue. The default accepts every sensor, so the derived limits stay as they
        /// are.
        /// </summary>
        private Func<SensorComponent, bool> _checkLowerSensorLimitEnabled = delegate (SensorComponent x) { return true; };
        private Func<SensorComponent, bool> _checkUpperSensorLimitEnabled = delegate (SensorComponent x) { return true; };
        private GlobalResourceDictionary grd = new GlobalResourceDictionary();
        /// <summary>
        /// Tracks the eight properties registered in InitChangeDetector and reports through its
        /// SetHasChanges callback into HasChanges.
        /// </summary>
        private ChangeDetector<SensorInputViewModel> _changeDetector;
        private bool _hasChanges;
        /// <summary>
        /// Built lazily on the first read of ConfigGroups and holds the Input group only; the
        /// selection setters reach that group through First().
        /// </summary>
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;
        private string _getSensorIconName;
        /// <summary>
        /// A reused notification object. The SelectedSensor setter removes it from the Input
        /// group's notification list on every assignment and adds it back only for an obsolete,
        /// non-custom sensor. The converter, Ex-protection and load-resistor notifications below
        /// follow the same pattern.
        /// </summary>
        private ProfileConfigGroupNotification SensorNotification = new ProfileConfigGroupNotification("CommonProfileModule", "");
        private string _pointId = "";
        private SensorComponent _selectSensor;
        /// <summary>
        /// Mounting angle in degrees. UpdateMountingAngle resets it whenever a seismic sensor is
        /// selected, and both container methods pass it to CalculateLiftingCurrent for seismic
        /// sensors.
        /// </summary>
        private double _mountingAngle;
        private ConnectionTypeEnum _connectionType;
        private AbstractConverterComponent _selectedConverter;
        private string _getConverterIconName;
        private ProfileConfigGroupNotification ConverterNotification = new ProfileConfigGroupNotification("CommonProfileModule", "");
        private string _getExIconName;
        private ExProtectionComponent _selectedExProtection;
        private ProfileConfigGroupNotification ExProtectionNotification = new ProfileConfigGroupNotification("CommonProfileModule", "");
        private string _getLoadResIconName;
        private LoadResistor _selectedloadResistor;
        private ProfileConfigGroupNotification LoadResistorNotification = new ProfileConfigGroupNotification("CommonProfileModule", "");
        /// <summary>
        /// Set from outside this class. Only CheckSelectedLoadResistor reads it, where it requires
        /// a switched-on load resistor for Hall sensors.
        /// </summary>
        private bool _needsLoadResistor;
        private bool _sensorSupplyBoost;
        private bool _isEditable = true;

        // for sensor selection
        protected double _volt2SIFactor;
        /// <summary>
        /// The valid DC and AC limits are recomputed together by UpdataRangesAndCo and exposed
        /// read-only through the ISensorInput properties. They keep their previous values when no
        /// sensor-type branch matches or no sensor is selected.
        /// </summary>
        protected double _validDCRangeMin;
        protected double _validDCRangeMax;
        protected double _validACRangeMin;
        protected double _validACRangeMax;
        /// <summary>
        /// Localisation key of the measuring unit. It is fixed for some sensor classes and taken
        /// from the sensor's MeasuringUnitId for others.
        /// </summary>
        protected string _unitId;
        /// <summary>
        /// Runtime type of the sensor for which the ranges above were last computed.
        /// </summary>
        protected Type _selectedSensorType;
        private AbstractConfigProfile _profile;

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Icon key assigned to the Get...IconName properties when a newly selected component is
        /// obsolete and not custom. Each selection setter first resets its icon property to an
        /// empty string.
        /// </summary>
        private static string NOTIFICATION_ICON = "icoNeedsMaintenance";

        #endregion [Fields]
        /// <summary>
        /// Filter function to select the set of sensor, shown by sersor-combobox
        /// </summary>
        public Func<SensorComponent, bool> SensorFilter
        {
            // Returns the filter given to the constructor. There is no setter, so the filter stays
            // fixed for the life of the instance.
            get { return _sensorFilter; }
        }

        #region [Constructors/Destructors]
        /// <summary>
        /// Constructor
        /// </summary>
        public SensorInputViewModel()
            : this(1, // channelNumber
            ChannelEnum.Channel1, // measureChannel
            null, null,null)
        {
        }
        #region [Constructors/Destructors(SensorInputViewModel)]
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="channelNumber">Number of channel (1 or 2)</param>
        /// <param name="measureChannel">Default measure channel</param>
        /// <param name="sensorFilter">ViewModel specific sensor filter function </param>
        public SensorInputViewModel(int channelNumber, // PRQA S 3600
            ChannelEnum measureChannel,
            Func<SensorComponent, bool> sensorFilter,
            Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null,
            Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null) // PRQA S 3600
        {
            // PRQA S 1010,3010 DESTRUCTOR
            try
            {
                // Any exception during resolution is caught and ignored, so construction still
                // completes with both services left null.
                _componentSelectionService = CommonServiceLocator.ServiceLocator.Current.GetInstance<IComponentSelectionService>();
                _componentDatabase = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDatabase>();
            }
            catch { }

            // A null callback is replaced with an always-true delegate, so the container methods
            // can call both callbacks without null checks.
            _checkLowerSensorLimitEnabled = checkLowerSensorLimitEnabled ?? (delegate (SensorComponent x) { return true; });
            _checkUpperSensorLimitEnabled = checkUpperSensorLimitEnabled ?? (delegate (SensorComponent x) { return true; });
            _sensorFilter = sensorFilter;

            // The channel number must be stored before Init, because InitBlockAddress switches on
            // ChannelNumber.
            _channelNumber = channelNumber;
            _measureChannel = measureChannel;

            // Order matters. Init creates the command and the block addresses before the change
            // detector records its first baseline, and ConfigGroups, which every selection setter
            // touches, needs ConfigParaSelectCmd to exist already.
            Init();
            InitChangeDetector();
        }

        /// <summary>
        /// Get the channel number of sensor input.
        /// </summary>
        public int ChannelNumber
        {
            get { return _channelNumber; }
        }
        #endregion [Constructors/Destructors(SensorInputViewModel)]
        #endregion [Constructors/Destructors]

        #region [Methods]
        #region [Methods(Commands)]
        /// <summary>
        /// Initialization
        /// </summary>
        private void Init()
        {
            // The command must exist before ConfigGroups is first built, because
            // CreateConfigGroups passes ConfigParaSelectCmd into the group.
            InitCommands();

            InitBlockAddress();

        }

        // Initialize the block addresses of the container part
        private void InitBlockAddress()
        {
            // BasisInfo sits at one fixed address for every channel. Only channels 1 and 2 get
            // sensor addresses; any other channel number leaves _ba_Sensor and _ba_Sensor_Source
            // null.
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

        /// <summary>
        /// Create delegate commands
        /// </summary>
        protected void InitCommands()
        {
            // One command serves all four selection buttons, and ExecuteconfigParaSelect
            // dispatches on the event's ActionKey.
            ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect, delegate (ActionHookEvent x)
            {
                // CanExecute enables the Ex-protection button only while UsesExProtection is true
                // and enables every other key always. For example, with an ICON converter
                // selected, "exProtectionBtn" is disabled while "sensorBtn" stays enabled.
                return (x.ActionKey == "exProtectionBtn" && UsesExProtection) || x.ActionKey != "exProtectionBtn";
            });
        }

        /// <summary>
        /// Create changedetector
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<SensorInputViewModel>(this);
            // The callback passes the detector's change state into HasChanges, whose setter raises
            // PropertyChanged for bindings.
            _changeDetector.SetHasChanges = x =>
            {
                HasChanges = x;
            };
            // Only these eight properties count toward HasChanges. The derived ranges, icon names
            // and other computed members are not tracked.
            _changeDetector.Add(x => x.SelectedSensor);
            _changeDetector.Add(x => x.SelectedConverter);
            _changeDetector.Add(x => x.SelectedExProtection);
            _changeDetector.Add(x => x.SelectedLoadResistor);
            _changeDetector.Add(x => x.PointId);
            _changeDetector.Add(x => x.MountingAngle);
            _changeDetector.Add(x => x.ConnectionType);
            _changeDetector.Add(x => x.SensorSupplyBoost);
            // Records the initial defaults as the baseline before any data is loaded.
            // ReadFromContainer and the public SetOriginals record it again later.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Indicates whether the object has changes.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            private set
            {
                // The private setter raises PropertyChanged even when the value does not change.
                _hasChanges = value;
                RaisePropertyChanged("HasChanges");
            }
        }

        public void SetOriginals()
        {
            // Makes the current property values the new baseline, so they stop counting as
            // changes.
            _changeDetector.SetOriginals();
        }
        #endregion [Methods(Commands)]

        #region [Methods(ProfileConfigGroups)]
        /// <summary>
        /// Get the list of config groups
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // The list is built once and then reused. The setters depend on this, because a
                // notification added to First().NotificationItems earlier must be found in the
                // same group to be removed.
                if (this._configGroups == null)
                {
                    this._configGroups = this.CreateConfigGroups();
                }
                return this._configGroups;
            }
        }
        // Initialize the config groups
        protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // Create the list of config groups
            List<ProfileConfigGroup> cgList = new List<ProfileConfigGroup>();

            // Create the Input group
            WendyDavConfigGroup cgInput =
                new WendyDavConfigGroup(this,
                "^Input$",
                "^Input_O$",
                "CommonProfileModule",
                DisplayNameStringId_Key, //-- display name
                OverviewColumn.Input, //-- overview column index 
                MeasureChannel, //-- channel mask
                CommonDeviceInterface.Profile.GroupType.SensorInput,
                new ICommand[] { ConfigParaSelectCmd }); //-- commands

            // Only the Input group is created, so ConfigGroups.First() always refers to this
            // group.
            cgList.Add(cgInput);


            return cgList;
        }

        /// <summary>
        /// Get display name of config group
        /// </summary>
        public string DisplayNameStringId_Key
        {
            get
            {
                // Channels 1 to 4 each map to their own label key; any other channel number falls
                // back to "lblInput".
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
        #endregion [Methods(ProfileConfigGroups)]

        #region [Methods(ConfigParameter)]
        /// <summary>
        /// Reduce the name of parameter
        /// </summary>
        /// <param name="paraName">Name string of the parameter.</param>
        /// <returns>Reduced name string of the parameter</returns>
        private string stripParamName(string paraName)
        {
            // Keeps the text after the last dot. For example, "Input.Sensor" becomes "Sensor" and
            // "a.b.Converter" becomes "Converter"; a name without a dot is returned unchanged.
            string retval = paraName;
            if (retval.Contains("."))
            {   //PRQA S 3380
                retval = retval.Substring(retval.LastIndexOf('.') + 1);
            }
            return retval;
        }

        /// <summary>
        /// Set value of parameter.
        /// </summary>
        /// <param name="paraName">Name string of the parameter.</param>
        /// <param name="value">Value object of parameter.</param>
        private void setParameter(string paraName, object value)
        {
            // The value must be a component name string. The first database component with exactly
            // that name is selected, or null when none matches, and the property setter then
            // applies its usual side effects, such as default converters and notifications.
            string compName = (string)value;
            switch (stripParamName(paraName))
            {
                case "Sensor":
                    this.SelectedSensor = _componentDatabase.GetComponent<SensorComponent>(c => c.Name == compName).FirstOrDefault();
                    break;
                case "Converter":
                    this.SelectedConverter = _componentDatabase.GetComponent<ConverterComponent>(c => c.Name == compName).FirstOrDefault();
                    break;
                case "ExProtection":
                    this.SelectedExProtection = _componentDatabase.GetComponent<ExProtectionComponent>(c => c.Name == compName).FirstOrDefault();
                    break;
                case "LoadResistor":
                    this.SelectedLoadResistor = _componentDatabase.GetComponent<LoadResistor>(c => c.Name == compName).FirstOrDefault();
                    break;
                default:
                    // An unknown name throws after stripping, but the message shows the full name
                    // as it was passed in.
                    throw new System.Exception(string.Format("Undefined parameter '{0}'.", paraName));
            }
        }

        /// <summary>
        /// Get value of parameter.
        /// </summary>
        /// <param name="paraName">Name string of the parameter.</param>
        /// <returns>Value of parameter as object.</returns>
        private object getParameter(string paraName)
        {
            // Returns display strings, not components: an empty string when no sensor is set, null
            // for the other three when unset, and an "(Obsolete: ...)" text for obsolete
            // components that are not custom.
            switch (stripParamName(paraName))
            {
                case "Sensor":
                    return this.Sensor;
                case "Converter":
                    return this.Converter;
                case "ExProtection":
                    return this.ExProtection;
                case "LoadResistor":
                    return this.LoadResistor;
                default:
                    throw new System.Exception(string.Format("Undefined parameter '{0}'.", paraName));
            }
        }

        /// <summary>
        /// Get the list of possible values of a parameter.
        /// </summary>
        /// <param name="paraName">Name string of the parameter.</param>
        /// <returns>List of values as strings.</returns>
        private List<string> getParameterValues(string paraName)
        {
            List<string> list = new List<string>();
            IEnumerable<BaseComponent> comps = null;

            // The database is refreshed before every listing. Only the sensor list applies
            // _sensorFilter; converters, Ex protections and load resistors are listed unfiltered,
            // whatever sensor is selected.
            _componentDatabase.Refresh();

            switch (stripParamName(paraName))
            {
                case "Sensor":
                    comps = _componentDatabase.GetComponent<SensorComponent>(_sensorFilter);
                    break;
                case "Converter":
                    comps = _componentDatabase.GetComponent<ConverterComponent>();
                    break;
                case "ExProtection":
                    comps = _componentDatabase.GetComponent<ExProtectionComponent>();
                    break;
                case "LoadResistor":
                    comps = _componentDatabase.GetComponent<LoadResistor>();
                    break;
                default:
                    throw new System.Exception(string.Format("Undefined parameter '{0}'.", paraName));
            }
            // Names are added in the order the database returns them, and duplicates are kept.
            foreach (var c in comps)
            {
                list.Add(c.Name);
            }
            return list;
        }
        #endregion [Methods(ConfigParameter)]

        #region [Methods(Container)]
        /// <summary>
        /// Sets the configuration of sensor container block
        /// </summary>
        private void SetSensor(Sensor sensor, SensorSupplySelect supplyMode, float supplyValue, float inputRangeMin, float inputRangeMax, float hysteresis, SensorUnits sensorUnit, CheckMethod checkMethod = CheckMethod.WINDOW_INSIDE)
        {
            // Maps the block's one-based index to a zero-based Id (1 becomes 0, 2 becomes 1); any
            // other index leaves Id untouched.
            switch (sensor.Index)
            {
                case 1:
                    sensor.Id = (Int16)0;
                    break;
                case 2:
                    sensor.Id = (Int16)1;
                    break;
            }
            sensor.Supply.Supplymode = supplyMode;
            sensor.Supply.Supplyvalue = supplyValue;
            // Both voltage ranges get the same limits and hysteresis, but only range 1 uses the
            // requested check method; range 2 is always written with CheckMethod.OFF.
            VoltageRangeHelper.SetVoltageRange(sensor.Voltagerange1, inputRangeMin, inputRangeMax, hysteresis, checkMethod);
            VoltageRangeHelper.SetVoltageRange(sensor.Voltagerange2, inputRangeMin, inputRangeMax, hysteresis, CheckMethod.OFF);
            sensor.Sensorunitselect = sensorUnit;
        }

        /// <summary>
        /// Checks the configuration of sensor container block
        /// </summary>
        private void CheckSensor(Sensor sensor, SensorSupplySelect supplyMode, float supplyValue, float inputRangeMin, float inputRangeMax, float hysteresis, SensorUnits sensorUnit, CheckMethod checkMethod = CheckMethod.WINDOW_INSIDE)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(sensor.Index: {1}, inputRangeMax: {2}, hysteresis: {3})", MethodBase.GetCurrentMethod().Name, sensor.Index, inputRangeMax, hysteresis);
            }
            // When ProfileHelper reports the check as inactive, the method returns without
            // verifying anything.
            if (ProfileHelper.checkInactive()) //PRQA S 3200
            {
                return;
            }
            // Each test mirrors a write in SetSensor and throws ProfileConstandException naming
            // the first field that differs. The floats are compared exactly, so the caller must
            // derive the expected values with the same arithmetic that WriteToContainer used.
            switch (sensor.Index)
            {
                case 1:
                    if (sensor.Id != 0)
                    {
                        throw new ProfileConstandException("Sensor.Id");
                    }
                    break;
                case 2:
                    if (sensor.Id != 1)
                    {
                        throw new ProfileConstandException("Sensor.Id");
                    }
                    break;
            }
            if (sensor.Supply.Supplymode != supplyMode)
            {
                throw new ProfileConstandException("Sensor.Supply.Supplymode");
            }
            if (sensor.Supply.Supplyvalue != supplyValue)
            {
                throw new ProfileConstandException("Sensor.Supply.Supplyvalue");
            }
            // The range checks run in the same order as in SetSensor, and range 2 is expected to
            // have its check switched off.
            VoltageRangeHelper.CheckVoltageRange(sensor.Voltagerange1, inputRangeMin, inputRangeMax, hysteresis, checkMethod);
            VoltageRangeHelper.CheckVoltageRange(sensor.Voltagerange2, inputRangeMin, inputRangeMax, hysteresis, CheckMethod.OFF);
            if (sensor.Sensorunitselect != sensorUnit)
            {
                throw new ProfileConstandException("Sensor.Sensorunitselect");
            }
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Calculates the lifting current for the mounting direction and angle
        /// </summary>
        private float CalculateLiftingCurrent(MountingDirection mountingDirection, double mountingAngle, double maxLiftingCurrent)
        {
            // Converts degrees to radians. Horizontal mounting scales the maximum by |cos|,
            // vertical by |1 − cos|. For example, a maximum of 2.0 at 60° gives 2.0 × 0.5 = 1.0 in
            // both cases; at 0°, horizontal gives 2.0 and vertical gives 0.
            var rads = Math.PI * (mountingAngle / 180.0d);
            float val;
            switch (mountingDirection)
            {
                case MountingDirection.Horizontal:
                    val = (float)(maxLiftingCurrent * Math.Abs(Math.Cos(rads)));
                    break;
                case MountingDirection.Vertical:
                    // At angles beyond 90° the vertical factor exceeds 1; at 180° it is |1 − (−1)|
                    // = 2, so the result is twice the maximum.
                    val = (float)(maxLiftingCurrent * Math.Abs(1.0d - Math.Cos(rads)));
                    break;
                default:
                    // Every other direction, including Angle45Dec and Omnidirectional, yields 0,
                    // which both callers then raise to SeismicDectectionCurrent.
                    val = 0;
                    break;
            }
            return val;
        }

        /// <summary>
        /// Save component in status container metadata
        /// </summary>
        private void AddUsedComponent(AtgContainer container, BaseComponent component)
        {
            // Read-modify-write of the status metadata. The component is serialized under a path
            // keyed by its ID, and the updated document is written back, so the container carries
            // a copy of every component it references.
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(container);

            _componentDatabase.WriteToBson(metaData, UIMetaDataPaths.UsedComponentsPath(component.ID), component);
            ProfileHelper.SetStatusMetaData(container, metaData);
        }

        /// <summary>
        /// Read component from status container metadata if available
        /// </summary>
        //PRQA S 4020++
        private T GetUsedComponent<T>(AtgContainer container, Guid componentId, string componentName) where T : BaseComponent
        {
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(container);
            // A live database entry with the given ID is preferred. Only when the database has
            // none is the copy stored by AddUsedComponent read from the metadata. A missing ID key
            // reaches this method as Guid.Empty.
            T ret = _componentDatabase.GetComponent<T>(c => c.ID == componentId).FirstOrDefault();
            if (ret == null)
            {
                ret = _componentDatabase.ReadFromBson<T>(metaData, UIMetaDataPaths.UsedComponentsPath(componentId));
            }

            return ret;
        }

        /// <summary>
        /// This method checks all fields of a profile so that a profile that is to be send to the Wendy always meets the technical requirements. 
        /// It throws an exception, too, if the profile is not valid.
        /// </summary>
        public void WriteToContainer(AtgContainer container)
        {
            // General
            Sensor sensor = container.GetBlock<Sensor>(_ba_Sensor);
            // All values below go into one shared BasisInfo block, with keys suffixed by
            // ChannelNumber, such as "PointId1".
            BasisInfo intrm = container.GetBlock<BasisInfo>(_ba_BasisInfo);

            intrm.SetValue("PointId" + this.ChannelNumber, this.PointId);

            // Sensor Selection
            if (SelectedSensor != null)
            {
                // Defaults for a sensor that matches no branch below: supply disabled, a zero
                // window, no unit and a window-inside check. The branches are separate ifs, not
                // else-ifs, so a component that passes several type tests ends up with the values
                // of the last matching branch.
                SensorSupplySelect supplyMode = SensorSupplySelect.DISABLED;
                float supplyValue = 0;
                float inputRangeMin = 0;
                float inputRangeMax = 0;
                float hysteresis = 0;
                SensorUnits sensorUnit = SensorUnits.NO_UNIT;
                CheckMethod checkMethod = CheckMethod.WINDOW_INSIDE;

                intrm.SetValue("Sensor" + this.ChannelNumber, SelectedSensor.Name);
                intrm.SetValue("SensorID" + this.ChannelNumber, SelectedSensor.ID.ToString());

                // A copy of the sensor is stored in the container metadata, so GetUsedComponent
                // can restore it during a read even if the local database has no entry with that
                // ID.
                AddUsedComponent(container, SelectedSensor);

                if (SelectedSensor is EddyCurrentSensor ||
                    SelectedSensor is IEZEddyCurrentSensor)
                {
                    // Without a converter, nothing is derived for eddy-current sensors and the
                    // block receives the defaults above; CheckSelectedConverterSetting reports the
                    // missing converter separately.
                    if (SelectedConverter != null)
                    {
                        intrm.SetValue("Converter" + this.ChannelNumber, SelectedConverter.Name);
                        intrm.SetValue("ConverterID" + this.ChannelNumber, SelectedConverter.ID.ToString());
                        AddUsedComponent(container, SelectedConverter);
                        intrm.SetValue("SensorSupplyBoost" + this.ChannelNumber, SensorSupplyBoost);
                        sensor.Type = SensorType.EDDYCURRENT;
                        supplyMode = SensorSupplySelect.VOLTAGE;
                        // Boost forces a fixed −26 V supply instead of the converter's own
                        // voltage. The input window is the converter's output limits widened by
                        // 0.5 V on each side; for example, limits of −18 and −2 give a window of
                        // −18.5 to −1.5.
                        supplyValue = SensorSupplyBoost ? -26.0f : SelectedConverter.SupplyVoltage;
                        inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                        inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                        hysteresis = 0.5f;
                        sensorUnit = SensorUnits.MV_PER_UM;
                    }
                }
                if (SelectedSensor is InductiveSensor)
                {
                    if (SelectedConverter != null)
                    {
                        // Unlike the eddy-current branch, only the converter name is stored for
                        // inductive sensors, with no ID key and no metadata copy.
                        // ReadFromContainer therefore looks the converter up in the database with
                        // Guid.Empty and this name.
                        intrm.SetValue("Converter" + this.ChannelNumber, SelectedConverter.Name);
                        sensor.Type = SensorType.HALL;
                        supplyMode = SensorSupplySelect.VOLTAGE;
                        supplyValue = SelectedConverter.SupplyVoltage;
                        inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                        inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                        hysteresis = 0.5f;
                        sensorUnit = SensorUnits.MV_PER_UM;
                    }
                }

                if (SelectedSensor is LVDTSensor)
                {
                    if (SelectedConverter != null)
                    {
                        // The LVDT branch stores and derives exactly what the inductive branch
                        // does.
                        intrm.SetValue("Converter" + this.ChannelNumber, SelectedConverter.Name);
                        sensor.Type = SensorType.HALL;
                        supplyMode = SensorSupplySelect.VOLTAGE;
                        supplyValue = SelectedConverter.SupplyVoltage;
                        inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                        inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                        hysteresis = 0.5f;
                        sensorUnit = SensorUnits.MV_PER_UM;
                    }
                }

                if (SelectedSensor is PiezoElectricSensor)
                {
                    // Two-wire selects ICP and four-wire selects ICP_INT_SUPPLY; any other
                    // connection type leaves sensor.Type as the block already had it. The supply
                    // is the sensor's own current, with a fixed window of 1 V to 21 V.
                    switch (ConnectionType)
                    {
                        case ConnectionTypeEnum.TwoWire:
                            sensor.Type = SensorType.ICP;
                            break;
                        case ConnectionTypeEnum.FourWire:
                            sensor.Type = SensorType.ICP_INT_SUPPLY;
                            break;
                    }

                    var ss = (PiezoElectricSensor)SelectedSensor;
                    supplyMode = SensorSupplySelect.CURRENT;
                    supplyValue = ss.CurrentSupply;
                    inputRangeMin = 1f;
                    inputRangeMax = 21f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_M_PER_S2;
                }
                if (SelectedSensor is VoltageDrivenPiezoElectricSensor)
                {
                    // Uses a fixed −24 V supply with a window of −18.5 V to −1.5 V, under the
                    // EDDYCURRENT sensor type.
                    sensor.Type = SensorType.EDDYCURRENT;

                    supplyMode = SensorSupplySelect.VOLTAGE;
                    supplyValue = -24.0f;
                    inputRangeMin = -18.5f;
                    inputRangeMax = -1.5f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_M_PER_S2;
                }
                if (SelectedSensor is HallSensor)
                {

                    sensor.Type = SensorType.HALL;

                    var ss = (HallSensor)SelectedSensor;
                    // The load resistor is written only when one is selected. If it is switched
                    // on, the window is the sensor's DC limits with window-inside checking;
                    // otherwise a ±25 V window is written with checking off.
                    var SensorHasLoadResistor = false;
                    if (SelectedLoadResistor != null)
                    {
                        intrm.SetValue("LoadResistor" + ChannelNumber, SelectedLoadResistor.Name);
                        intrm.SetValue("LoadResistorID" + ChannelNumber, SelectedLoadResistor.ID.ToString());
                        AddUsedComponent(container, SelectedLoadResistor);
                        SensorHasLoadResistor = SelectedLoadResistor.IsLoadResistorOn;
                    }

                    supplyMode = SensorSupplySelect.VOLTAGE;
                    supplyValue = ss.VoltageSupply;
                    inputRangeMin = SensorHasLoadResistor ? ss.DCEuMin : -25f;
                    inputRangeMax = SensorHasLoadResistor ? ss.DCEuMax : 25f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.NO_UNIT;
                    checkMethod = SensorHasLoadResistor ? CheckMethod.WINDOW_INSIDE : CheckMethod.OFF;
                }
                if (SelectedSensor is SeismicSensor)
                {
                    var ss = (SeismicSensor)SelectedSensor;
                    // The supply current follows the mounting angle, and anything at or below
                    // SeismicDectectionCurrent is raised to it. For example, a horizontal sensor
                    // at its default 90° gives |cos 90°| ≈ 0, so 0.1 is written.
                    supplyValue = CalculateLiftingCurrent(ss.PreferredMountingDirection, MountingAngle, ss.CurrentOffset);
                    var limitedToNegative = supplyValue <= SeismicDectectionCurrent;
                    if (limitedToNegative)
                    {
                        supplyValue = SeismicDectectionCurrent;
                    }
                    intrm.SetValue("SensorConnectionType" + ChannelNumber, (int)ConnectionType);
                    // Four-wire normally selects internal supply. When the current had to be
                    // raised to the minimum, the plain SEISMIC type is used instead, the same as
                    // for two-wire.
                    switch (ConnectionType)
                    {
                        case ConnectionTypeEnum.TwoWire:
                            sensor.Type = SensorType.SEISMIC;
                            break;
                        case ConnectionTypeEnum.FourWire:
                            if (limitedToNegative)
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
                    // The angle and the connection type are stored so ReadFromContainer can repeat
                    // the same current calculation and arrive at the same value.
                    intrm.SetValue("SensorMountingAngle" + ChannelNumber, MountingAngle);
                    inputRangeMin = -5.5f;
                    inputRangeMax = 10.5f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_MM_PER_S;
                }
                if (SelectedSensor is LowFreqSeismicSensor)
                {
                    // Low-frequency seismic and IVP sensors share the ±15 V type, the 15 V supply
                    // and the ±11 V window; only the unit differs between the two branches.
                    sensor.Type = SensorType.PLUS_MINUS_15V;
                    supplyMode = SensorSupplySelect.VOLTAGE;
                    supplyValue = 15.0F;
                    inputRangeMin = -11.0F;
                    inputRangeMax = 11.0F;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_MM_PER_S;
                }
                if (SelectedSensor is IvpSensor)
                {
                    sensor.Type = SensorType.PLUS_MINUS_15V;
                    supplyMode = SensorSupplySelect.VOLTAGE;
                    supplyValue = 15.0F;
                    inputRangeMin = -11.0F;
                    inputRangeMax = 11.0F;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_UM;
                }
                if (SelectedSensor is LowFreqElectrodynamicSensor)
                {
                    sensor.Type = SensorType.EDDYCURRENT;
                    supplyMode = SensorSupplySelect.VOLTAGE;
                    supplyValue = -24.0f;
                    inputRangeMin = -11.1f;
                    inputRangeMax = -0.9f;
                    // This branch reuses the 0.1 value of SeismicDectectionCurrent as its
                    // hysteresis, instead of the 0.5 used by most branches.
                    hysteresis = SeismicDectectionCurrent;
                    sensorUnit = SensorUnits.MV_PER_MM_PER_S;
                }
                if (SelectedSensor is PiezoElectricICPSensor)
                {
                    // Same derivation as the PiezoElectricSensor branch, except for the unit.
                    var ss = (PiezoElectricICPSensor)SelectedSensor;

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
                    supplyValue = ss.CurrentSupply;
                    inputRangeMin = 1f;
                    inputRangeMax = 21f;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.MV_PER_MV;
                }
                if (SelectedSensor is VoltageInputComponent)
                {
                    var ss = (VoltageInputComponent)SelectedSensor;
                    // The coarse range picks the type: 0 to 30 V uses ICP_INT_SUPPLY, ±15 V uses
                    // PLUS_MINUS_15V and −30 to 0 V uses EDDYCURRENT; other values leave the type
                    // unchanged. No supply is driven, and the window is the component's own
                    // minimum and maximum voltage.
                    switch (ss.CoarseVoltageRange)
                    {
                        case CoarseVoltageRangeEnum._0To30Volt:
                            sensor.Type = SensorType.ICP_INT_SUPPLY;
                            break;
                        case CoarseVoltageRangeEnum._minus15To15Volt:
                            sensor.Type = SensorType.PLUS_MINUS_15V;
                            break;
                        case CoarseVoltageRangeEnum._minus30To0Volt:
                            sensor.Type = SensorType.EDDYCURRENT;
                            break;
                    }
                    supplyMode = SensorSupplySelect.DISABLED;
                    supplyValue = 0;
                    inputRangeMin = ss.MinVoltage;
                    inputRangeMax = ss.MaxVoltage;
                    hysteresis = 0.5f;
                    sensorUnit = SensorUnits.NO_UNIT;
                }
                if (SelectedSensor is StaticPressureSensor)
                {
                    var ss = (StaticPressureSensor)SelectedSensor;
                    // Static pressure sensors use the ICP_INT_SUPPLY type with no driven supply,
                    // their own voltage limits, and 0.1 hysteresis.
                    sensor.Type = SensorType.ICP_INT_SUPPLY;
                    supplyMode = SensorSupplySelect.DISABLED;
                    supplyValue = 0;
                    inputRangeMin = ss.MinVoltage;
                    inputRangeMax = ss.MaxVoltage;
                    hysteresis = SeismicDectectionCurrent;
                    sensorUnit = SensorUnits.MV_PER_MV;
                }
                if (SelectedSensor is MagneticPickupSensor)
                {
                    // GetMPUValues is virtual. It sets the block type itself and returns supply,
                    // window, hysteresis, unit and check method as one tuple, so a subclass can
                    // replace the magnetic-pickup settings in both container methods at once.
                    Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod> ret = GetMPUValues(sensor);
                    supplyMode = ret.Item1;
                    supplyValue = ret.Item2;
                    inputRangeMin = ret.Item3;
                    inputRangeMax = ret.Item4;
                    hysteresis = ret.Item5;
                    sensorUnit = ret.Item6;
                    checkMethod = ret.Item7;
                }
                // Runs after every type branch, so the callbacks override the derived limits. For
                // example, a callback that returns false for the lower limit makes the written
                // minimum float.MinValue.
                if (!_checkLowerSensorLimitEnabled(SelectedSensor))
                {
                    inputRangeMin = float.MinValue;
                }
                if (!_checkUpperSensorLimitEnabled(SelectedSensor))
                {
                    inputRangeMax = float.MaxValue;
                }
                // With no sensor selected this call is skipped, and the sensor block keeps its
                // existing settings apart from the barrier value below.
                SetSensor(sensor, supplyMode, supplyValue, inputRangeMin, inputRangeMax, hysteresis, sensorUnit, checkMethod);
            }

            // Ex Protection
            if (SelectedExProtection != null)
            {
                intrm.SetValue("ExProtection" + this.ChannelNumber, SelectedExProtection.Name);
                intrm.SetValue("ExProtectionID" + this.ChannelNumber, SelectedExProtection.ID.ToString());
                AddUsedComponent(container, SelectedExProtection);

                // The barrier resistor value is cast to a short; without an Ex protection, 0 is
                // written.
                sensor.Exmode_Barrierresistorvalue = (short)SelectedExProtection.Resistor;
            }
            else
            {
                sensor.Exmode_Barrierresistorvalue = 0;
            }
        }

        /// <summary>
        /// Default magnetic-pickup settings: supply and checking disabled, and a window open to the
        /// full float range. ReadFromContainer also calls it, so during a read it likewise sets the
        /// block's Type to MAGNETIC before CheckSensor compares the other values.
        /// </summary>
        protected virtual Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod> GetMPUValues(Sensor s)
        {
            s.Type = SensorType.MAGNETIC;
            return new Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod>(
                SensorSupplySelect.DISABLED,
                0,
                float.MinValue,
                float.MaxValue,
                0,
                SensorUnits.NO_UNIT,
                CheckMethod.OFF
                );
        }

        /// <summary>
        /// This method reads all fields of a profile from the container.
        /// </summary>
        public void ReadFromContainer(AtgContainer container) //PRQA S 1505
        {
            // General
            Sensor sensor = container.GetBlock<Sensor>(_ba_Sensor);
            // Reads the same two blocks that WriteToContainer fills, at the addresses chosen by
            // InitBlockAddress.
            BasisInfo intrm = container.GetBlock<BasisInfo>(_ba_BasisInfo);

            // PointId uses GetValue without a fallback, unlike the component keys below, which
            // fall back to a null name and Guid.Empty.
            PointId = intrm.GetValue<string>("PointId" + this.ChannelNumber);

            // Sensor Selection
            var name = intrm.GetValueOrFallback<string>("Sensor" + this.ChannelNumber, null);
            var id = Guid.Parse(intrm.GetValueOrFallback<string>("SensorID" + this.ChannelNumber, Guid.Empty.ToString()));
            // Assigning SelectedSensor runs its setter, which may install a default converter and
            // Ex protection and reset the mounting angle. The reads that follow overwrite those
            // defaults with the stored values, so this assignment has to come first.
            SelectedSensor = GetUsedComponent<SensorComponent>(container, id, name);

            // These locals start from the same defaults as in WriteToContainer, so CheckSensor
            // receives the values a write would have produced.
            var supplyMode = SensorSupplySelect.DISABLED;
            float supplyValue = 0;
            float inputRangeMin = 0;
            float inputRangeMax = 0;
            float hysteresis = 0;
            SensorUnits sensorUnit = SensorUnits.NO_UNIT;
            CheckMethod checkMethod = CheckMethod.WINDOW_INSIDE;

            if (SelectedSensor is EddyCurrentSensor ||
               SelectedSensor is IEZEddyCurrentSensor)
            {
                var nameConv = intrm.GetValueOrFallback<string>("Converter" + this.ChannelNumber, null);
                var idConv = Guid.Parse(intrm.GetValueOrFallback<string>("ConverterID" + this.ChannelNumber, Guid.Empty.ToString()));

                // Boost is read before the supply value is derived, because it selects the −26 V
                // supply.
                SensorSupplyBoost = intrm.GetValueOrFallback<bool>("SensorSupplyBoost" + this.ChannelNumber, false);

                SelectedConverter = GetUsedComponent<AbstractConverterComponent>(container, idConv, nameConv);

                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = SensorSupplyBoost ? -26.0f : SelectedConverter.SupplyVoltage;
                inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_UM;
            }
            if (SelectedSensor is InductiveSensor)
            {
                var nameConv = intrm.GetValueOrFallback<string>("Converter" + this.ChannelNumber, null);
                var idConv = Guid.Parse(intrm.GetValueOrFallback<string>("ConverterID" + this.ChannelNumber, Guid.Empty.ToString()));

                // Inductive and LVDT converters are looked up directly in the database by ID and
                // name, not through the container metadata.
                SelectedConverter = _componentDatabase.GetComponent<ICONConverter>(idConv, nameConv);

                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = SelectedConverter.SupplyVoltage;
                inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_UM;
            }
            if (SelectedSensor is LVDTSensor)
            {
                var nameConv = intrm.GetValueOrFallback<string>("Converter" + this.ChannelNumber, null);
                var idConv = Guid.Parse(intrm.GetValueOrFallback<string>("ConverterID" + this.ChannelNumber, Guid.Empty.ToString()));

                SelectedConverter = _componentDatabase.GetComponent<ICONConverter>(idConv, nameConv);

                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = SelectedConverter.SupplyVoltage;
                inputRangeMin = SelectedConverter.LowerVoltageLimit - 0.5f;
                inputRangeMax = SelectedConverter.UpperVoltageLimit + 0.5f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_UM;
            }
            if (SelectedSensor is PiezoElectricSensor)
            {
                var ss = (PiezoElectricSensor)SelectedSensor;
                // The connection type is not stored for piezoelectric sensors, so it is recovered
                // from the block's sensor type. Any type other than ICP or ICP_INT_SUPPLY is
                // rejected with ProfileConstandException.
                switch (sensor.Type)
                {
                    case SensorType.ICP_INT_SUPPLY:
                        ConnectionType = ConnectionTypeEnum.FourWire;
                        break;
                    case SensorType.ICP:
                        ConnectionType = ConnectionTypeEnum.TwoWire;
                        break;
                    default: throw new ProfileConstandException("Sensor.Type");
                }
                supplyMode = SensorSupplySelect.CURRENT;
                supplyValue = ss.CurrentSupply;
                inputRangeMin = 1f;
                inputRangeMax = 21f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_M_PER_S2;
            }
            if (SelectedSensor is VoltageDrivenPiezoElectricSensor)
            {
                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = -24.0f;
                inputRangeMin = -18.5f;
                inputRangeMax = -1.5f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_M_PER_S2;
            }
            if (SelectedSensor is HallSensor)
            {
                var ss = (HallSensor)SelectedSensor;
                var LoadResistorOn = false;
                // The load resistor is restored only when its key exists. Otherwise the Hall
                // sensor is expected to have the ±25 V window with checking off, which matches a
                // write without a load resistor.
                if (intrm.PathExist("LoadResistor" + ChannelNumber))
                {
                    var name2 = intrm.GetValueOrFallback<string>("LoadResistor" + this.ChannelNumber, null);
                    var id2 = Guid.Parse(intrm.GetValueOrFallback<string>("LoadResistorID" + this.ChannelNumber, Guid.Empty.ToString()));
                    SelectedLoadResistor = GetUsedComponent<LoadResistor>(container, id2, name2);
                    LoadResistorOn = SelectedLoadResistor.IsLoadResistorOn;
                }
                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = ss.VoltageSupply;
                inputRangeMin = LoadResistorOn ? ss.DCEuMin : -25f;
                inputRangeMax = LoadResistorOn ? ss.DCEuMax : 25f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.NO_UNIT;
                checkMethod = LoadResistorOn ? CheckMethod.WINDOW_INSIDE : CheckMethod.OFF;

            }
            if (SelectedSensor is MagneticPickupSensor)
            {
                Tuple<SensorSupplySelect, float, float, float, float, SensorUnits, CheckMethod> ret = GetMPUValues(sensor);
                supplyMode = ret.Item1;
                supplyValue = ret.Item2;
                // A stored range-1 minimum strictly between 0.02 and 0.03 is taken as the expected
                // value, so 0.025 passes; any other stored minimum is expected to equal the
                // tuple's minimum.
                inputRangeMin = sensor.Voltagerange1.Min > 0.02f && sensor.Voltagerange1.Min < 0.03f ? sensor.Voltagerange1.Min : ret.Item3;
                inputRangeMax = ret.Item4;
                hysteresis = ret.Item5;
                sensorUnit = ret.Item6;
                checkMethod = ret.Item7;
            }

            if (SelectedSensor is SeismicSensor)
            {
                var ss = (SeismicSensor)SelectedSensor;
                // Connection type and angle come from BasisInfo and are set after SelectedSensor,
                // so they replace the defaults its setter applied. The current is then recomputed
                // and clamped exactly as in WriteToContainer.
                ConnectionType = (ConnectionTypeEnum)intrm.GetValue<int>("SensorConnectionType" + ChannelNumber);
                MountingAngle = intrm.GetValue<double>("SensorMountingAngle" + ChannelNumber);
                supplyValue = CalculateLiftingCurrent(ss.PreferredMountingDirection, MountingAngle, ss.CurrentOffset);
                if (supplyValue <= SeismicDectectionCurrent)
                {
                    supplyValue = SeismicDectectionCurrent;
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
                supplyValue = 15.0F;
                inputRangeMin = -11.0F;
                inputRangeMax = 11.0F;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_MM_PER_S;
            }
            if (SelectedSensor is IvpSensor)
            {
                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = 15.0F;
                inputRangeMin = -11.0F;
                inputRangeMax = 11.0F;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_UM;
            }
            if (SelectedSensor is LowFreqElectrodynamicSensor)
            {
                supplyMode = SensorSupplySelect.VOLTAGE;
                supplyValue = -24.0f;
                inputRangeMin = -11.1f;
                inputRangeMax = -0.9f;
                hysteresis = SeismicDectectionCurrent;
                sensorUnit = SensorUnits.MV_PER_MM_PER_S;
            }
            if (SelectedSensor is PiezoElectricICPSensor)
            {
                var ss = (PiezoElectricICPSensor)SelectedSensor;
                switch (sensor.Type)
                {
                    case SensorType.ICP_INT_SUPPLY:
                        ConnectionType = ConnectionTypeEnum.FourWire;
                        break;
                    case SensorType.ICP:
                        ConnectionType = ConnectionTypeEnum.TwoWire;
                        break;
                    default: throw new ProfileConstandException("Sensor.Type");
                }
                supplyMode = SensorSupplySelect.CURRENT;
                supplyValue = ss.CurrentSupply;
                inputRangeMin = 1f;
                inputRangeMax = 21f;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.MV_PER_MV;
            }
            if (SelectedSensor is VoltageInputComponent)
            {
                var ss = (VoltageInputComponent)SelectedSensor;
                switch (ss.CoarseVoltageRange)
                {
                    case CoarseVoltageRangeEnum._0To30Volt:
                        // As in WriteToContainer, the derived type is written into the block here
                        // instead of being verified.
                        sensor.Type = SensorType.ICP_INT_SUPPLY;
                        break;
                    case CoarseVoltageRangeEnum._minus15To15Volt:
                        sensor.Type = SensorType.PLUS_MINUS_15V;
                        break;
                    case CoarseVoltageRangeEnum._minus30To0Volt:
                        sensor.Type = SensorType.EDDYCURRENT;
                        break;
                }
                supplyMode = SensorSupplySelect.DISABLED;
                supplyValue = 0;
                inputRangeMin = ss.MinVoltage;
                inputRangeMax = ss.MaxVoltage;
                hysteresis = 0.5f;
                sensorUnit = SensorUnits.NO_UNIT;
            }
            if (SelectedSensor is StaticPressureSensor)
            {
                var ss = (StaticPressureSensor)SelectedSensor;

                sensor.Type = SensorType.ICP_INT_SUPPLY;
                supplyMode = SensorSupplySelect.DISABLED;
                supplyValue = 0;
                inputRangeMin = ss.MinVoltage;
                inputRangeMax = ss.MaxVoltage;
                hysteresis = SeismicDectectionCurrent;
                sensorUnit = SensorUnits.MV_PER_MV;
            }
            // The limit callbacks are applied last, as in WriteToContainer, so the expected window
            // matches the one that was written.
            if (!_checkLowerSensorLimitEnabled(SelectedSensor))
            {
                inputRangeMin = float.MinValue;
            }
            if (!_checkUpperSensorLimitEnabled(SelectedSensor))
            {
                inputRangeMax = float.MaxValue;
            }
            // Throws on the first mismatch, leaving in place the selections already assigned
            // above; the Ex protection and the change-detector baseline below are then not
            // updated.
            CheckSensor(sensor, supplyMode, supplyValue, inputRangeMin, inputRangeMax, hysteresis, sensorUnit, checkMethod);

            // Ex Protection
            var name1 = intrm.GetValueOrFallback<string>("ExProtection" + this.ChannelNumber, null);
            // Ex protection is read last and replaces any default that the SelectedSensor setter
            // assigned for inductive or LVDT sensors.
            var id1 = Guid.Parse(intrm.GetValueOrFallback<string>("ExProtectionID" + this.ChannelNumber, Guid.Empty.ToString()));
            SelectedExProtection = GetUsedComponent<ExProtectionComponent>(container, id1, name1);

            // Takes a new baseline so the freshly loaded values do not count as user changes.
            _changeDetector.SetOriginals();
        }
        #endregion  [Methods (Container)]

        #region [Methods(IFreezeable)]
        /// <summary>
        /// Resets the customized setting of a group.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            //do nothing, because selected attributes will not changed when enter or leave customized setting
        }

        public bool GetCustomSettings(string groupName)
        {
            // Custom settings are not supported by this input: both queries return false, and
            // SetCustomSettings ignores its arguments.
            return false;
        }

        public void SetCustomSettings(string groupName, bool value)
        {
        }

        /// <summary>
        /// Checks if a setting, different from the datum setting, is defined for the sensor input or converter input. In customized setting interface some controls will be disabled.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            return false;
        }
        #endregion [Methods(IFreezeable)]
        /// <summary>
        /// Selection of configuration parameter with ActionHook Event
        /// </summary>
        /// <param name="actionHookEvent">ActionHook event</param>
        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            // Each known key opens the matching selection dialog, and unknown keys are ignored.
            // The CanExecute delegate from InitCommands keeps the Ex-protection key from reaching
            // here while UsesExProtection is false.
            if (actionHookEvent.ActionKey == "sensorBtn")
            {
                SelectSensor();
            }
            if (actionHookEvent.ActionKey == "converterBtn")
            {
                SelectConverter();
            }
            if (actionHookEvent.ActionKey == "exProtectionBtn")
            {
                SelectExProtection();
            }
            if (actionHookEvent.ActionKey == "loadResistorBtn")
            {
                SelectLoadResistor();
            }
        }
        #endregion [Methods]
        #region [State]
        #region [State(Commands)]
        /// <summary>
        /// Get configuration parameter selection command
        /// </summary>
        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get { return _configParaSelectCmd; }
            protected set
            {
                // Raises PropertyChanged so bindings follow a replaced command. A group already
                // built by CreateConfigGroups keeps the command instance it was given.
                _configParaSelectCmd = value;
                RaisePropertyChanged("ConfigParaSelectCmd");
            }
        }
        #endregion [State(Commands)]
        #region [State(Input)]

        #region [PointId]
        /// <summary>
        /// Point ID (PT ID)
        /// </summary>
        [CommonDAVFramework.Attributes.Important(true)]
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [Cardinality(64, "ascii")]
        [AttributeGroup("Input")]
        [Order(10)]
        public string PointId
        {
            get { return this._pointId; }
            set
            {
                // Stored under "PointId" plus the channel number and tracked by the change
                // detector.
                this._pointId = value;
                RaisePropertyChanged("PointId");
            }
        }
        #endregion [PointId]

        #region [Sensor]
        /// <summary>
        /// Configuration parameter 'Sensor'.
        /// </summary>
        [DisplayName("lblSensor")]
        [Description("ttSensor")]
        [AttributeGroup("Input")]
        [Order(20)]
        [ReadOnly(true)]
        [ActionHook("sensorBtn", "...", "")]
        [Active("!IsEditable")]
        [Icon("!GetSensorIconName")]
        public string Sensor
        {
            get
            {
                // Returns an empty string when no sensor is selected; otherwise returns the
                // display name built by GetObsName.
                if (_selectSensor == null)
                {
                    return "";
                }

                return this.GetObsName(_selectSensor);
            }
        }

        private string GetObsName(BaseComponent comp)
        {
            // A component that the database marks obsolete and that is not custom is shown as
            // "(Obsolete: name)"; all others show their NameNew unchanged.
            if (_componentDatabase.IsObsolete(comp.ID) && !_componentDatabase.IsCustomComponent(comp.ID))
            {
                return $"(Obsolete: {comp.NameNew})";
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
        /// Configuration parameter 'Sensor' for important parameter overview.
        /// </summary>
        [CommonDAVFramework.Attributes.Important(true)]
        [DisplayName("lblSensor")]
        [Description("ttSensor")]
        [AttributeGroup("Input")]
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
        /// Returns the selected sensor.
        /// </summary>
        public SensorComponent SelectedSensor
        {
            get
            {
                return _selectSensor;
            }
            set
            {
                // Every assignment first clears the icon and removes the sensor notification, so
                // an obsolete warning for the previous sensor does not remain.
                GetSensorIconName = "";
                if (this.ConfigGroups.First().NotificationItems.Contains(this.SensorNotification))
                {
                    this.ConfigGroups.First().NotificationItems.Remove(this.SensorNotification);
                }
                if (value != null)
                {
                    // The message key and source are refreshed whenever an obsolete record exists.
                    // The notification and icon are added back only when the value differs from
                    // the current sensor and is obsolete and not custom, so assigning the same
                    // sensor again leaves the warning removed.
                    var re = _componentDatabase.GetObsoleteComponent(value.ID);
                    if (re != null)
                    {
                        SensorNotification.MessageId = re.ObsoleteObject.MsgKey;
                        SensorNotification.Src = value;
                        if (_selectSensor != value)
                        {
                            if (_componentDatabase.IsObsolete(value.ID) && !_componentDatabase.IsCustomComponent(value.ID))
                            {
                                this.ConfigGroups.First().NotificationItems.Add(this.SensorNotification);
                                this.GetSensorIconName = NOTIFICATION_ICON;
                            }
                        }
                    }
                }
                // The field is assigned before the ranges and the mounting angle are recomputed,
                // because both read SelectedSensor.
                this._selectSensor = value;
                UpdataRangesAndCo();
                UpdateMountingAngle();
                RaisePropertyChanged("SelectedSensor");
                RaisePropertyChanged("Sensor");

                // Converter defaults depend on the sensor class, and inductive and LVDT sensors
                // also receive the database's default Ex protection. UpdateConverter may replace
                // or clear the current converter, which runs the converter setter and recomputes
                // the ranges again.
                if (_selectSensor is EddyCurrentSensor)
                {
                    UpdateConverter<ConverterComponent>("CON 011 -2/-18V");
                }
                else if (_selectSensor is IEZEddyCurrentSensor)
                {
                    UpdateConverter<EZ1000Converter>("CON 011 -2/-18V");
                }

                if (_selectSensor is InductiveSensor)
                {
                    UpdateConverter<ICONConverter>("A6500-LC 4V/(100mV/V)");
                    SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                }
                else if (_selectSensor is LVDTSensor)
                {
                    UpdateConverter<ICONConverter>("A6500-LC 4V/(100mV/V)");
                    SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                }

            }
        }

        /// <summary>
        /// Select sensor.
        /// </summary>
        public void SelectSensor()
        {
            BaseComponent ret = null;
            // CheckComponent decides whether a dialog is shown. When it returns true, the user
            // picks from the filtered list; when it returns false, whatever it placed in ret is
            // applied directly. A null result, such as a cancelled dialog, keeps the current
            // sensor.
            if (_componentDatabase.CheckComponent(SelectedSensor, out ret))
            {
                ret = _componentSelectionService.ShowSelectionDialog<SensorComponent>(SelectedSensor, _sensorFilter);
            }
            if (ret != null)
            {
                SelectedSensor = (SensorComponent)ret;
            }
        }
        private void UpdateMountingAngle()
        {
            if (SelectedSensor != null)
            {
                if (SelectedSensor is SeismicSensor)
                {
                    // Default angle for each preferred direction: horizontal 90°, vertical 0°,
                    // Angle45Dec 45°, and 0° for everything else. Non-seismic sensors keep the
                    // previous angle.
                    switch (((SeismicSensor)SelectedSensor).PreferredMountingDirection)
                    {
                        case MountingDirection.Horizontal:
                            MountingAngle = 90.0d;
                            break;
                        case MountingDirection.Vertical:
                            MountingAngle = 0.0d;
                            break;
                        case MountingDirection.Angle45Dec:
                            MountingAngle = 45.0d;
                            break;
                        case MountingDirection.Omnidirectional:
                            MountingAngle = 0.0d;
                            break;
                        default:
                            MountingAngle = 0.0d;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Usage of the mounting angle is only needed for specific sensors
        /// </summary>
        //PRQA S 4040++
        public bool UsesMountingAngle
        {
            get
            {
                // Omnidirectional seismic sensors hide the angle field; for them,
                // CalculateLiftingCurrent yields 0 whatever the angle.
                return SelectedSensor is SeismicSensor &&
                    ((SeismicSensor)SelectedSensor).PreferredMountingDirection != MountingDirection.Omnidirectional;
            }
        }

        public float GetMountingAngleMin
        {
            get
            {
                // Non-seismic sensors fall back to a range of 0° to 180°.
                if (SelectedSensor is SeismicSensor)
                {
                    return ((SeismicSensor)SelectedSensor).MountingAngleMin;
                }
                return 0.0f;
            }
        }

        public float GetMountingAngleMax
        {
            get
            {
                if (SelectedSensor is SeismicSensor)
                {
                    return ((SeismicSensor)SelectedSensor).MountingAngleMax;
                }
                return 180.0f;
            }
        }

        /// <summary>
        /// Mounting angle of a seismic sensor to calculate the correct output
        /// </summary>
        [DisplayName("lblMountingAngle")]
        [Description("ttMountingAngle")]
        [Visible("!UsesMountingAngle")]
        [AttributeGroup("Input")]
        [Unit("unit_grad", "false")]
        [Order(25)]
        [RangeValidator(Min = "!GetMountingAngleMin", Max = "!GetMountingAngleMax")]
        public double MountingAngle
        {
            get { return (double)this._mountingAngle; }
            set
            {
                // The setter does not clamp; the permitted range comes from GetMountingAngleMin
                // and GetMountingAngleMax through the RangeValidator attribute.
                _mountingAngle = value;
                RaisePropertyChanged("MountingAngle");
            }
        }
        //PRQA S 4040--

        /// <summary>
        /// Returns if the connection type is required for the selected sensor.
        /// </summary>
        public bool UsesConnectionType
        {
            get
            {
                // These are the three classes whose container branches use ConnectionType, either
                // writing it or recovering it from the sensor type.
                return SelectedSensor is SeismicSensor ||
                    SelectedSensor is PiezoElectricSensor ||
                    SelectedSensor is PiezoElectricICPSensor;
            }
        }

        /// <summary>
        /// Selected sensor connection type
        /// </summary>
        [DisplayName("lblConnectionType")]
        [Description("ttConnectionType")]
        [Visible("!UsesConnectionType")]
        [AttributeGroup("Input")]
        [Active("!IsEditable")]
        [Order(26)]
        public ConnectionTypeEnum ConnectionType
        {
            get { return this._connectionType; }
            set
            {
                _connectionType = value;
                RaisePropertyChanged("ConnectionType");
            }
        }


        #endregion [Sensor]

        #region [Converter]
        /// <summary>
        /// Returns if converter widget is required for the selected sensor.
        /// </summary>
        public bool UsesConverter
        {
            get
            {
                // The converter field is shown for eddy-current, inductive and LVDT sensors, the
                // same condition under which CheckSelectedConverterSetting requires a converter.
                return
                    SelectedSensor is AbstractEddyCurrentSensor ||
                    SelectedSensor is InductiveSensor ||
                    SelectedSensor is LVDTSensor;
            }
        }

        /// <summary>
        /// Select converter.
        /// </summary>
        public void SelectConverter()
        {
            BaseComponent ret = null;
            if (_componentDatabase.CheckComponent(SelectedConverter, out ret))
            {
                // Eddy-current sensors that also implement IEZEddyCurrentSensor get a dialog over
                // both converter families when their NameId is one of the two listed labels, and
                // over ConverterComponent only otherwise. IEZ sensors that are not
                // EddyCurrentSensor get EZ1000 converters only.
                if (SelectedSensor is IEZEddyCurrentSensor)
                {
                    if (SelectedSensor is EddyCurrentSensor)
                    {
                        if ("lblPR6424".Equals(SelectedSensor.NameId) ||
                             "lblPR6426".Equals(SelectedSensor.NameId))
                        {
                            Func<AbstractConverterComponent, bool> converterFilter = delegate (AbstractConverterComponent c)
                            {
                                return c is ConverterComponent || c is EZ1000Converter;
                            };

                            ret = _componentSelectionService.ShowSelectionDialog<AbstractConverterComponent>(SelectedConverter, converterFilter);

                        }
                        else
                        {
                            ret = _componentSelectionService.ShowSelectionDialog<ConverterComponent>(SelectedConverter as ConverterComponent);
                        }

                    }
                    else
                    {
                        ret = _componentSelectionService.ShowSelectionDialog<EZ1000Converter>(SelectedConverter as EZ1000Converter);
                    }
                }
                else if (SelectedSensor is InductiveSensor)
                {
                    // Inductive and LVDT sensors both choose from ICON converters.
                    ret = _componentSelectionService.ShowSelectionDialog<ICONConverter>(SelectedConverter as ICONConverter);
                }
                else if (SelectedSensor is LVDTSensor)
                {
                    ret = _componentSelectionService.ShowSelectionDialog<ICONConverter>(SelectedConverter as ICONConverter);
                }
            }

            // Sensors that match none of the branches get no dialog, and ret then holds whatever
            // CheckComponent returned.
            if (ret != null)
            {
                SelectedConverter = (AbstractConverterComponent)ret;
            }
        }

        /// <summary>
        /// Returns the selected converter.
        /// </summary>
        public AbstractConverterComponent SelectedConverter
        {
            get
            {
                return _selectedConverter;
            }
            set
            {
                // Same obsolete-notification handling as SelectedSensor, using
                // ConverterNotification and GetConverterIconName.
                GetConverterIconName = "";
                if (this.ConfigGroups.First().NotificationItems.Contains(this.ConverterNotification))
                {
                    this.ConfigGroups.First().NotificationItems.Remove(this.ConverterNotification);
                }
                if (value != null)
                {

                    var re = _componentDatabase.GetObsoleteComponent(value.ID);
                    if (re != null)
                    {
                        ConverterNotification.MessageId = re.ObsoleteObject.MsgKey;
                        ConverterNotification.Src = value;
                        if (_selectedConverter != value)
                        {
                            if (_componentDatabase.IsObsolete(value.ID) && !_componentDatabase.IsCustomComponent(value.ID))
                            {
                                this.ConfigGroups.First().NotificationItems.Add(this.ConverterNotification);
                                this.GetConverterIconName = NOTIFICATION_ICON;
                            }
                        }
                    }
                }
                _selectedConverter = value;
                // Recomputing here matters for eddy-current sensors, whose conversion factor
                // includes the converter's SensitivityFactor.
                UpdataRangesAndCo();
                RaisePropertyChanged("SelectedConverter");
                RaisePropertyChanged("Converter");
            }
        }

        /// <summary>
        /// Configuration parameter 'Converter'.
        /// </summary>
        [DisplayName("lblConverter")]
        [Description("ttConverter")]
        [AttributeGroup("Input")]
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
                    // Returns null rather than an empty string when unset, unlike Sensor.
                    return null;
                }

                return this.GetObsName(_selectedConverter);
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
        #endregion [Converter]


        #region [ExProtection]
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
        /// Returns the selected explosive protection.
        /// </summary>
        public ExProtectionComponent SelectedExProtection
        {
            get
            {
                return _selectedExProtection;
            }
            set
            {
                // Same clear-then-re-add pattern as the sensor setter, but the obsolete warning is
                // raised only while UsesExProtection is true; otherwise the component is stored
                // without a notification.
                GetExIconName = "";
                if (this.ConfigGroups.First().NotificationItems.Contains(this.ExProtectionNotification))
                {
                    this.ConfigGroups.First().NotificationItems.Remove(this.ExProtectionNotification);
                }
                if (value != null && UsesExProtection)
                {
                    var re = _componentDatabase.GetObsoleteComponent(value.ID);
                    if (re != null)
                    {
                        ExProtectionNotification.MessageId = re.ObsoleteObject.MsgKey;
                        ExProtectionNotification.Src = value;
                        if (_selectedExProtection != value)
                        {
                            if (_componentDatabase.IsObsolete(value.ID) && !_componentDatabase.IsCustomComponent(value.ID))
                            {
                                this.ConfigGroups.First().NotificationItems.Add(this.ExProtectionNotification);
                                this.GetExIconName = NOTIFICATION_ICON;
                            }
                        }
                    }
                }
                _selectedExProtection = value;
                RaisePropertyChanged("SelectedExProtection");
                RaisePropertyChanged("ExProtection");
            }
        }


        /// <summary>
        /// Select explosive protection.
        /// </summary>
        public void SelectExProtection()
        {
            BaseComponent ret = null;
            // Same CheckComponent and dialog flow as SelectSensor, with no filter.
            if (_componentDatabase.CheckComponent(SelectedExProtection, out ret))
            {
                ret = _componentSelectionService.ShowSelectionDialog<ExProtectionComponent>(SelectedExProtection);
            }
            if (ret != null)
            {
                SelectedExProtection = (ExProtectionComponent)ret;
            }
        }

        /// <summary>
        /// Returns if explosive protection required for the selected sensor/converter.
        /// </summary>
        public bool UsesExProtection
        {
            get
            {
                // True only when the converter is absent or is not an ICONConverter, and a sensor
                // is selected whose ID differs from the fixed GUID below. For example, any sensor
                // paired with an ICON converter hides the field and disables its button.
                if (SelectedConverter == null || (SelectedConverter != null && !(SelectedConverter is ICONConverter)))
                {
                    if (SelectedSensor != null)
                    {
                        return !SelectedSensor.ID.Equals(Guid.Parse("513048BF-B7FA-49BF-A0CC-AB6930EFE82B"));
                    }
                    return false;
                }
                return false;
            }
        }
        /// <summary>
        /// Configuration parameter 'ExProtection'.
        /// </summary>
        [DisplayName("lblExProtection")]
        [Description("ttExProtection")]
        [AttributeGroup("Input")]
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

                return this.GetObsName(_selectedExProtection);
            }
        }
        #endregion [ExProtection]

        #region [LoadResistor]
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
        /// Returns the selected load resistor.
        /// </summary>
        public LoadResistor SelectedLoadResistor
        {
            get
            {
                return _selectedloadResistor;
            }
            set
            {
                // Mirrors the Ex-protection setter, including its UsesExProtection condition for
                // the obsolete warning.
                GetLoadResIconName = "";
                if (this.ConfigGroups.First().NotificationItems.Contains(this.LoadResistorNotification))
                {
                    this.ConfigGroups.First().NotificationItems.Remove(this.LoadResistorNotification);
                }
                if (value != null && UsesExProtection)
                {
                    var re = _componentDatabase.GetObsoleteComponent(value.ID);
                    if (re != null)
                    {
                        LoadResistorNotification.MessageId = re.ObsoleteObject.MsgKey;
                        LoadResistorNotification.Src = value;
                        if (_selectedloadResistor != value)
                        {
                            if (_componentDatabase.IsObsolete(value.ID) && !_componentDatabase.IsCustomComponent(value.ID))
                            {
                                this.ConfigGroups.First().NotificationItems.Add(this.LoadResistorNotification);
                                this.GetLoadResIconName = NOTIFICATION_ICON;
                            }
                        }
                    }
                }
                _selectedloadResistor = value;
                RaisePropertyChanged("SelectedLoadResistor");
                RaisePropertyChanged("LoadResistor");
            }
        }

        /// <summary>
        /// Select load resistor.
        /// </summary>
        public void SelectLoadResistor()
        {
            BaseComponent ret = null;
            // Same CheckComponent and dialog flow as SelectSensor, offering every load resistor.
            if (_componentDatabase.CheckComponent(SelectedLoadResistor, out ret))
            {
                ret = _componentSelectionService.ShowSelectionDialog<LoadResistor>(SelectedLoadResistor);
            }
            if (ret != null)
            {
                SelectedLoadResistor = (LoadResistor)ret;
            }
        }

        /// <summary>
        /// Configuration parameter 'LoadResistor'.
        /// </summary>
        [DisplayName("lblLoadResistor")]
        [Description("lblLoadResistorDesc")]
        [AttributeGroup("Input")]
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

                return this.GetObsName(_selectedloadResistor);
            }
        }
        /// <summary>
        /// Returns if load resistor widget is required for the selected sensor.
        /// </summary>
        public bool UsesLoadResistor
        {
            get
            {
                // Only Hall sensors use a load resistor; both container methods also handle it
                // only in the Hall branch.
                return SelectedSensor is HallSensor;
            }
        }

        public bool NeedsLoadResistor
        {
            get
            {
                return _needsLoadResistor;
            }
            set
            {
                // Setting this raises no PropertyChanged, so bound views are not told when it
                // changes.
                _needsLoadResistor = value;
            }
        }
        #endregion [LoadResistor]


        #region [SensorSupplyBoost]
        /// <summary>
        /// Returns if SensorSupplyBoost is needed for the selected sensor.
        /// </summary>
        public bool UsesSupplyBoost
        {
            get
            {
                // Matches the two sensor classes whose eddy-current write branch reads
                // SensorSupplyBoost.
                return this.SelectedSensor is EddyCurrentSensor ||
                    this.SelectedSensor is IEZEddyCurrentSensor;
            }
        }

        /// <summary>
        ///  Configuration parameter
        /// </summary>
        [DisplayName("lblSensorSupplyBoost")]
        [Description("lblSensorSupplyBoostDesc")]
        [AttributeGroup("Input")]
        [Order(60)]
        [Visible("!UsesSupplyBoost")]
        [Active("!IsEditable")]
        public bool SensorSupplyBoost
        {
            get
            {
                return this._sensorSupplyBoost;
            }
            set
            {
                // A change here alters the supply written for eddy-current sensors: −26 V instead
                // of the converter's voltage.
                this._sensorSupplyBoost = value;
                RaisePropertyChanged("SensorSupplyBoost");
            }
        }
        #endregion [SensorSupplyBoost]
        #region [CheckSelected(Sensor|Converter|LoadResistor|ExProtection)Setting()]
        /// <summary>
        /// Check the setting of selected sensor.
        /// This method validates the sensor selection, it must not be null.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedSensorSetting()
        {
            CheckResult ret = null;
            // Each cross-check returns null when valid and otherwise a CheckResult whose message
            // puts the localized display name into the "must be selected" template and which lists
            // the offending property.
            if (this.SelectedSensor == null)
            {
                //error
                ret = new CheckResult();
                // PRQA S 4025,3200 ++
                string propName = PropertyHelper.GetDisplayName(() => Sensor, "CommonProfileModule");
                // PRQA S 4025,3200 --
                ret.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "CommonProfileModule"), propName);
                ret.PropertyInfos.Add(PropertyHelper.GetProperty(() => Sensor));
            }

            return ret;
        }


        /// <summary>
        /// Check the setting of selected converter.
        ///  Converter selection must be null, if converter is not required.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedConverterSetting()
        {
            CheckResult ret = null;
            // Fails only when a converter is required; a converter left set on other sensors is
            // accepted.
            if (this.UsesConverter && this.SelectedConverter == null)
            {
                //error
                ret = new CheckResult();
                // PRQA S 4025,3200 ++
                string propName = PropertyHelper.GetDisplayName(() => Converter, "CommonProfileModule");
                // PRQA S 4025,3200 --
                ret.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "CommonProfileModule"), propName);
                ret.PropertyInfos.Add(PropertyHelper.GetProperty(() => Converter));
            }

            return ret;
        }

        /// <summary>
        /// Check if a explosive protection is selected.
        ///  Explosive protection selection must be null, if explosive protection not allowed.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedExProtectionSetting()
        {
            CheckResult ret = null;
            // Fails only when Ex protection applies and none is selected.
            if (this.SelectedExProtection == null && this.UsesExProtection)
            {
                //error
                ret = new CheckResult();
                // PRQA S 4025,3200 ++
                string propName = PropertyHelper.GetDisplayName(() => ExProtection, "CommonProfileModule");
                // PRQA S 4025,3200 --
                ret.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "CommonProfileModule"), propName);
                ret.PropertyInfos.Add(PropertyHelper.GetProperty(() => ExProtection));
            }

            return ret;

        }

        /// <summary>
        /// Check if a Loadresistor is selected.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSelectedLoadResistor()
        {
            CheckResult ret = null;
            // First stage: a Hall sensor without any load resistor fails and returns at once.
            if (this.SelectedLoadResistor == null && this.UsesLoadResistor)
            {
                //error
                ret = new CheckResult();
                // PRQA S 4025,3200 ++
                string propName = PropertyHelper.GetDisplayName(() => LoadResistor, "CommonProfileModule");
                // PRQA S 4025,3200 --
                ret.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeSelected", "CommonProfileModule"), propName);
                ret.PropertyInfos.Add(PropertyHelper.GetProperty(() => LoadResistor));
                return ret;
            }
            // Second stage: with NeedsLoadResistor set, the resistor must also be switched on. The
            // first stage has already returned for a missing resistor, so here only a resistor
            // whose IsLoadResistorOn is false fails.
            if (this.UsesLoadResistor && NeedsLoadResistor)
            {
                if (this.SelectedLoadResistor == null || !SelectedLoadResistor.IsLoadResistorOn)
                {
                    ret = new CheckResult();
                    ret.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustSelectLoadResistor", "CommonProfileModule"));
                    ret.PropertyInfos.Add(PropertyHelper.GetProperty(() => LoadResistor));
                    return ret;
                }
            }
            return ret;
        }
        #endregion [CheckSelected(Sensor|Converter|LoadResistor|ExProtection)Setting()]

        #endregion [State(Input)]

        #region [State(Misc)]

        #region [Editablity]
        public bool IsEditable
        {
            get { return this._isEditable; }
            set
            {
                // Raises no PropertyChanged; the Active attributes on the selection properties
                // name this member.
                this._isEditable = value;
            }
        }
        #endregion [Editablity]
        #endregion [State(Misc)]
        #endregion [State]

        #region [Interface(ISensorInput)]

        /// <summary>
        /// Raised when the ranges and the conversion factor have been updated.
        /// </summary>
        public event Action RangesAndCoChanged;

        /// <summary>
        /// Hook for subclasses: returning true skips the built-in per-type ranges below, and
        /// RangesAndCoChanged is still raised.
        /// </summary>
        public virtual bool UpdateRangesAndCoSpecial()
        {
            return false;
        }
        private void UpdataRangesAndCo()
        {

            // Runs after every sensor or converter change. The branches are separate ifs, so a
            // sensor that passes several type tests keeps the values of the last one.
            if (this.SelectedSensor != null && !this.UpdateRangesAndCoSpecial())
            {
                // PRQA S 4040 ++
                if (null != this.SelectedSensor && this.SelectedSensor is AbstractEddyCurrentSensor && this.SelectedConverter != null)
                {
                    this._volt2SIFactor = this.SelectedSensor.Volt2Value * this.SelectedConverter.SensitivityFactor;
                    this._validACRangeMin = -5.0;
                    this._validACRangeMax = 5.0;
                    this._validDCRangeMin = -18.0;
                    this._validDCRangeMax = -2.0;
                    this._unitId = "unit_micrometer";
                    this._selectedSensorType = this.SelectedSensor.GetType();
                }
                if (null != this.SelectedSensor && this.SelectedSensor is SeismicSensor)
                {
                    this._volt2SIFactor = this.SelectedSensor.Volt2Value;
                    this._validACRangeMin = -4.0;
                    this._validACRangeMax = 4.0;
                    // The seismic DC lower bound scales with coil impedance: an impedance of 4000
                    // gives 4000 × 0.0001 × 0.75 = 0.3.
                    this._validDCRangeMin = ((SeismicSensor)this.SelectedSensor).Impedance * 0.0001f * 0.75d;
                    this._validDCRangeMax = 10.0;
                    this._unitId = "unit_millimeter_per_second";
                    this._selectedSensorType = this.SelectedSensor.GetType();
                }
                if (null != this.SelectedSensor && this.SelectedSensor is LowFreqSeismicSensor)
                {
                    this._volt2SIFactor = this.SelectedSensor.Volt2Value;
                    this._validACRangeMin = -4.0;
                    this._validACRangeMax = 4.0;
                    this._validDCRangeMin = -10.0;
                    this._validDCRangeMax = 10.0;
                    this._unitId = "unit_millimeter_per_second";
                    this._selectedSensorType = this.SelectedSensor.GetType();
                }
                if (null != this.SelectedSensor && this.SelectedSensor is IvpSensor)
                {
                    this._volt2SIFactor = this.SelectedSensor.Volt2Value;
                    this._validACRangeMin = -5.0;
                    this._validACRangeMax = 5.0;
                    this._validDCRangeMin = -5.0;
                    this._validDCRangeMax = 5.0;
                    this._unitId = "unit_micrometer";
                    this._selectedSensorType = this.SelectedSensor.GetType();
                }
                // Because && binds tighter than ||, this branch runs for any PiezoElectricSensor
                // or PiezoElectricICPSensor. For an ICP sensor that is not a PiezoElectricSensor
                // the cast yields null, so the AC range falls back to ±4.
                if (null != this.SelectedSensor && this.SelectedSensor is PiezoElectricSensor || this.SelectedSensor is PiezoElectricICPSensor)
                {
                    var ss = this.SelectedSensor as PiezoElectricSensor;
                    this._volt2SIFactor = this.SelectedSensor.Volt2Value;
                    this._validACRangeMin = null != ss ? ss.ValidACRangeMin : -4;
                    this._validACRangeMax = null != ss ? ss.ValidACRangeMax : 4;
                    this._validDCRangeMin = 2.0;
                    this._validDCRangeMax = 20.0;
                    this._unitId = this.SelectedSensor.MeasuringUnitId;
                    this._selectedSensorType = this.SelectedSensor.GetType();
                }
                if (null != this.SelectedSensor && this.SelectedSensor is VoltageDrivenPiezoElectricSensor)
                {
                    this._volt2SIFactor = this.SelectedSensor.Volt2Value;
                    this._validACRangeMin = -4.0;
                    this._validACRangeMax = 4.0;
                    this._validDCRangeMin = -18.5;
                    this._validDCRangeMax = -1.5;
                    this._unitId = this.SelectedSensor.MeasuringUnitId;
                    this._selectedSensorType = this.SelectedSensor.GetType();
                }
                if (null != this.SelectedSensor && this.SelectedSensor is HallSensor)
                {
                    this._volt2SIFactor = this.SelectedSensor.Volt2Value;
                    this._validACRangeMin = -12;
                    this._validACRangeMax = 12;
                    this._validDCRangeMin = 0.0;
                    this._validDCRangeMax = 24.0;
                    this._unitId = "unit_volt";
                    this._selectedSensorType = this.SelectedSensor.GetType();
                }
                if (null != this.SelectedSensor && this.SelectedSensor is LowFreqElectrodynamicSensor)
                {
                    this._volt2SIFactor = this.SelectedSensor.Volt2Value;
                    this._validACRangeMin = -5.0;
                    this._validACRangeMax = 5.0;
                    this._validDCRangeMin = -11.0;
                    this._validDCRangeMax = -1.0;
                    this._unitId = this.SelectedSensor.MeasuringUnitId;
                    this._selectedSensorType = this.SelectedSensor.GetType();

                }
                if (null != this.SelectedSensor && this.SelectedSensor is VoltageInputComponent)
                {
                    var vi = this.SelectedSensor as VoltageInputComponent;
                    this._volt2SIFactor = this.SelectedSensor.Volt2Value;
                    // The AC limits are half the voltage span on either side of zero. For example,
                    // a minimum of 0 and a maximum of 10 give a span of 10, so AC runs from −5 to
                    // 5 and DC from 0 to 10.
                    var vRange = Math.Abs(vi.MaxVoltage - vi.MinVoltage);
                    this._validACRangeMin = -(vRange / 2.0);
                    this._validACRangeMax = vRange / 2.0;
                    this._validDCRangeMin = vi.MinVoltage;
                    this._validDCRangeMax = vi.MaxVoltage;
                    this._unitId = this.SelectedSensor.MeasuringUnitId;
                    this._selectedSensorType = this.SelectedSensor.GetType();
                }
                if (null != this.SelectedSensor && this.SelectedSensor is MagneticPickupSensor)
                {
                    this._volt2SIFactor = this.SelectedSensor.Volt2Value;
                    this._validACRangeMin = -24;
                    this._validACRangeMax = 24;
                    this._validDCRangeMin = -24;
                    this._validDCRangeMax = 24;
                    this._unitId = this.SelectedSensor.MeasuringUnitId;
                    this._selectedSensorType = this.SelectedSensor.GetType();
                }
                if (null != this.SelectedSensor && this.SelectedSensor is StaticPressureSensor)
                {
                    var vi = this.SelectedSensor as StaticPressureSensor;
                    this._volt2SIFactor = this.SelectedSensor.Volt2Value;
                    this._validACRangeMin = -4.5;
                    this._validACRangeMax = 4.5;
                    this._validDCRangeMin = vi.MinVoltage;
                    this._validDCRangeMax = vi.MaxVoltage;
                    this._unitId = this.SelectedSensor.MeasuringUnitId;
                    this._selectedSensorType = this.SelectedSensor.GetType();
                }

                // PRQA S 4040 --
            }

            // Raised even when no sensor is selected or a subclass handled the update, so
            // listeners always re-read the range properties.
            this.RangesAndCoChanged?.Invoke();
        }

        protected virtual void UpdateConverter<Tconv>(string defaultConvName = "CON 011 -2/-18V") where Tconv : AbstractConverterComponent // PRQA S 4241
        {
            if (_componentDatabase != null)
            {
                // Picks the default converter family from the type argument, then keeps, clears or
                // replaces the current converter through the SelectedConverter setter.
                AbstractConverterComponent baseConv = _componentDatabase.DefaultComponent.DefaultConverter;
                // IsAssignableFrom makes each test hold when Tconv is the named type or one of its
                // base types, so a broad base-type argument can match both tests, and the EZ
                // default then wins.
                if (typeof(Tconv).IsAssignableFrom(typeof(ICONConverter)))
                {
                    baseConv = _componentDatabase.DefaultComponent.DefaultICONConverterDynamic;
                }
                if (typeof(Tconv).IsAssignableFrom(typeof(EZ1000Converter)))
                {
                    baseConv = _componentDatabase.DefaultComponent.DefaultEZConverter;
                    // Clearing the backing field directly bypasses the setter, so the null test
                    // that follows always installs the EZ default.
                    _selectedConverter = null;
                }

                if (this.SelectedConverter == null)
                {
                    this.SelectedConverter = baseConv;
                }
                else
                {
                    // A converter of a different runtime type is cleared. One of the same type is
                    // replaced by the default whenever the database holds a component with its ID.
                    if (typeof(Tconv) != this.SelectedConverter.GetType())
                    {
                        this.SelectedConverter = null;
                    }
                    else
                    {
                        if (_componentDatabase.GetComponent<Tconv>(c => c.ID == this.SelectedConverter.ID).FirstOrDefault() != null)
                        {
                            this.SelectedConverter = baseConv;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Conversion Factor from value to SI-Unit.
        /// </summary>
        public double Volt2SIFactor
        {
            // This getter and the range, unit and type getters below return values last set by
            // UpdataRangesAndCo.
            get { return _volt2SIFactor; }
        }

        /// <summary>
        /// Minimum of valid DC range.
        /// </summary>
        public double ValidDCRangeMin
        {
            get { return _validDCRangeMin; }
        }

        /// <summary>
        /// Maximum of valid DC range.
        /// </summary>
        public double ValidDCRangeMax
        {
            get { return _validDCRangeMax; }
        }

        /// <summary>
        /// Minimum of valid AC range.
        /// </summary>
        public double ValidACRangeMin
        {
            get { return _validACRangeMin; }
        }

        /// <summary>
        /// Maximum of valid AC range.
        /// </summary>
        public double ValidACRangeMax
        {
            get { return _validACRangeMax; }
        }

        /// <summary>
        /// Get the unit ID
        /// </summary>
        public string UnitId
        {
            get { return _unitId; }
        }

        /// <summary>
        /// Returns the type of selected sensor
        /// </summary>
        public System.Type SelectedSensorType
        {
            get { return _selectedSensorType; }
        }
        #endregion [Interface(ISensorInput)]

        #region [Interface(IProfilePart)]
        /// <summary>
        /// Source.
        /// </summary>
        public BlockAddress Source
        {
            // Returns the same address as the channel's Sensor block, so it is null for channels
            // other than 1 and 2.
            get { return _ba_Sensor_Source; }
        }

        /// <summary>
        /// Returns the selected channel.
        /// </summary>
        public ChannelEnum MeasureChannel
        {
            get { return _measureChannel; }
        }

        /// <summary>
        /// This input never reports a voltage offset.
        /// </summary>
        public float VoltageOffset { get { return 0; } }

        public AbstractConfigProfile Profile
        {
            // A plain holder set from outside; nothing in this class reads it.
            get { return _profile; }
            set
            {
                this._profile = value;
            }
        }
        #endregion [Interface(IProfilePart)]
    }
}
