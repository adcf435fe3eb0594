/*
 * Keeps a SpeedyCfgDataKey in step with the sensor and measurement choices in the profile's view
 * models, and uses that key to look up device data in the Speedy configuration database. When the
 * input or measurement view model raises a change, the handlers copy the selected values into the
 * key. Once a sensor or material is set and a config version above zero is known, they register
 * the change with ConfigurationDatabaseManager. Reading or writing a device container rebuilds the
 * key from the view models through UpdateKey, and each database getter queries with the current
 * key. InitServices sets up the database and the manager that the view-model factories pass on.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Events;
using SpeedyBaseInterface.Configuration;
using SpeedyBaseInterface.ConfigurationDatabase;
using SpeedyBaseInterface.Linearization;
using SpeedyConverterModule.Profile.ConfigurationDatabase;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SpeedyConverterModule.Profile
{
    public class SpeedyConfigProfile : AbstractSpeedyConfigProfile
    {
        /// <summary>
        /// Key dumps are built only when debug logging is on, because PrintKey queries the
        /// components database.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Created in InitServices and handed to the input and measurement view models, so it must
        /// exist before GetInputViewModel or GetMeasurementViewModel runs; it records configuration
        /// changes against SpeedyCfgDataKey.
        /// </summary>
        public IConfigurationDatabaseManager ConfigurationDatabaseManager { get; set; }
        protected ISpeedyCfgDatabase _speedyConfigDatabase;

        /// <summary>
        /// Resolved from the service locator on the first Value access rather than when the profile
        /// is built; InitServices forces that resolution.
        /// </summary>
        protected Lazy<IDatabase> componentsDatabase = new Lazy<IDatabase>(()
        => { return (CommonServiceLocator.ServiceLocator.Current.GetInstance<IDatabase>()) as IDatabase; });

        /// <summary>
        /// With a null key, the first read of SpeedyCfgDataKey builds the key from the view models
        /// through UpdateKey.
        /// </summary>
        public SpeedyConfigProfile(SpeedyCfgDataKey key = null)
            : base(key)
        {
        }
        protected override void InputViewModel_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Only these two properties feed the key; any other input change is ignored here.
            if (e.PropertyName == "SelectedSensor" || e.PropertyName == "SystemCableLength")
            {
                var ViewModel = InputViewModel as SpeedyInputViewModel;
                // With no sensor chosen yet there is nothing to put in the key, so the key is left
                // untouched.
                if (ViewModel.SelectedSensor == null)
                    return;
                // The key stores the parent component's ID and variant, not those of the
                // cable-specific sensor entry.
                SpeedyCfgDataKey.SensorId = ((ViewModel.SelectedSensor) as EddyCurrentSensor_Cable).ParentComponent.ID;
                SpeedyCfgDataKey.Variant = ((ViewModel.SelectedSensor) as EddyCurrentSensor_Cable).ParentComponent.Variant;
                SpeedyCfgDataKey.SystemCableLength = ViewModel.SystemCableLength;
                if (e.PropertyName == "SystemCableLength")
                {
                    // This list is checked only for a SystemCableLength change. Setting the length
                    // to 1.5 records the localized "msgSelectCable" message and returns before any
                    // template change, while 5 falls through. A SelectedSensor change with a
                    // listed length still goes on to the template step.
                    if (SpeedyCfgDataKey.SystemCableLength == 0.5 ||
                        SpeedyCfgDataKey.SystemCableLength == 1.0 ||
                        SpeedyCfgDataKey.SystemCableLength == 1.5 ||
                        SpeedyCfgDataKey.SystemCableLength == 2.0 ||
                        SpeedyCfgDataKey.SystemCableLength == 3.0)
                    {
                        ConfigurationDatabaseManager.AddConfigurationChange(
                            SpeedyCfgDataKey, e.PropertyName,
                            string.Format(_i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["msgSelectCable"] as String),
                            (int)CommonProjectInterface.ChangeState.ConfigurationChangeStateArt.Message);
                        return;
                    }
                }

                Guid guid = Guid.Empty;
                // A sensor ID equal to Guid.Empty means no sensor is set, so no change is
                // recorded.
                if (!guid.Equals(SpeedyCfgDataKey.SensorId))
                {
                    // Without an editor device the key keeps its earlier CfgVersion; with one, it
                    // takes the version the device requests.
                    if (EditorDeviceContext != null)
                    {
                        var OscDevice = EditorDeviceContext as SpeedyDevice;
                        SpeedyCfgDataKey.CfgVersion = OscDevice.ReqConfigVersion;
                    }
                    // A version of zero or less counts as unknown, and no template change is
                    // queued.
                    if (SpeedyCfgDataKey.CfgVersion > 0)
                        ConfigurationDatabaseManager.AddConfigurationChange(SpeedyCfgDataKey, e.PropertyName, (int)CommonProjectInterface.ChangeState.ConfigurationChangeStateArt.ChangeTemplate);
                }
            }
        }

        protected override void MeasurementViewModel_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Same flow as the input handler: copy the selections into the key, then queue a
            // template change when a material and a positive config version are known.
            if (e.PropertyName == "SelectedMeasuringRange"
                || e.PropertyName == "OutputType" || e.PropertyName == "SelectedMaterial"
                || e.PropertyName == "SelectedDetuning")
            {
                var ViewModel = MeasurementViewModel as SpeedyMeasurementViewModel;
                if (ViewModel != null)
                {
                    // With no material selected, the components database's default material stands
                    // in.
                    SpeedyCfgDataKey.Material = (ViewModel.SelectedMaterial == null) ? componentsDatabase.Value.DefaultComponent.DefaultMaterial.ID : ViewModel.SelectedMaterial.ID;
                    // Enum selections are stored in the key as their integer values.
                    SpeedyCfgDataKey.MRange = (int)ViewModel.SelectedMeasuringRange;
                    SpeedyCfgDataKey.Detune = (int)ViewModel.SelectedDetuning;
                    SpeedyCfgDataKey.OutputType = (int)ViewModel.OutputType;
                    Guid guid = Guid.Empty;
                    if (!guid.Equals(SpeedyCfgDataKey.Material))
                    {
                        if (EditorDeviceContext != null)
                        {
                            var OscDevice = EditorDeviceContext as SpeedyDevice;
                            SpeedyCfgDataKey.CfgVersion = OscDevice.ReqConfigVersion;
                        }
                        if (SpeedyCfgDataKey.CfgVersion > 0)
                            ConfigurationDatabaseManager.AddConfigurationChange(SpeedyCfgDataKey, e.PropertyName, (int)CommonProjectInterface.ChangeState.ConfigurationChangeStateArt.ChangeTemplate);
                    }
                }
            }
        }

        private SpeedyCfgDataKey _speedyCfgDataKey;

        /// <summary>
        /// Built lazily: the first read with no key assigned runs UpdateKey on a new key. Only this
        /// class sets it, through InitKey, ReadFromContainer and WriteToContainer.
        /// </summary>
        public SpeedyCfgDataKey SpeedyCfgDataKey
        {
            get
            {
                if (_speedyCfgDataKey == null)
                {
                    _speedyCfgDataKey = UpdateKey(_speedyCfgDataKey);
                }
                return _speedyCfgDataKey;
            }
            private set
            {
                _speedyCfgDataKey = value;
            }
        }

        public override ConfigurationType ConfigurationType
        {
            get
            {
                // SpeedyConfigProfileFactory.CreateFromConfig builds this profile only for configs
                // of this type.
                return global::SpeedyConverterModule.Profile.ConfigurationType.Standard;
            }
        }
        /// <summary>
        ///     Provides way to convert any configuration into new service profile.
        ///     All necessary logic should be here !!!
        /// </summary>
        /// <param name="config"></param>
        public override void ReadFromContainer(IDeviceConfig config)
        {
            // The base read runs first, so the key is rebuilt from whatever state that read leaves
            // in the view models.
            base.ReadFromContainer(config);
            SpeedyCfgDataKey = UpdateKey(SpeedyCfgDataKey);
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("read Key: {0}", PrintKey(SpeedyCfgDataKey));
            }
        }

        protected string PrintKey(SpeedyCfgDataKey _key)
        {
            // Names are looked up only for the log text; a sensor that is not found prints empty,
            // and a material that is not found prints "<No Material>".
            var sensor = componentsDatabase.Value.GetComponent<AbstractEddyCurrentSensor>(s => s.ID == _key.SensorId)
                .FirstOrDefault();
            var material = componentsDatabase.Value.GetComponent<MaterialComponent>(m => m.ID == _key.Material)
                .FirstOrDefault();
            return string.Format("Sensor: {0}, Variant: {1}, CfgVersion: {2}, MRange: {3}, ",
                sensor?.NameNew, _key.Variant, _key.CfgVersion, _key.MRange) +
                string.Format("SystemCableLength: {0}, Material: {1}, ",
                _key.SystemCableLength, (material != null) ? material.NameNew : "<No Material>") +
                string.Format("Detune: {0}, OutputType: {1}",
                _key.Detune, _key.OutputType);
        }

        protected override void InitServices()
        {
            // Resolves the Speedy configuration database that the getters at the end of this class
            // query.
            _speedyConfigDatabase = CommonServiceLocator.ServiceLocator.Current.GetInstance<ISpeedyCfgDatabase>();
            var i18n = _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
            // Reading componentsDatabase.Value here resolves the lazy components database.
            ConfigurationDatabaseManager = new ConfigurationDatabaseManager(_speedyConfigDatabase, i18n, componentsDatabase.Value);
        }

        protected override void InitKey(SpeedyCfgDataKey key)
        {
            SpeedyCfgDataKey = key;
        }

        protected override AbstractSpeedyInputViewModel GetInputViewModel()
        {
            return new SpeedyInputViewModel(this, BasicViewModel, ConfigurationDatabaseManager);
        }

        protected override AbstractSpeedyMeasurementViewModel GetMeasurementViewModel()
        {
            return new SpeedyMeasurementViewModel(this, InputViewModel, ConfigurationDatabaseManager);
        }

        protected override AbstractSpeedyCalibrationViewModel GetCalibrationViewModel()
        {
            return new SpeedyCalibrationViewModel(this, InputViewModel, MeasurementViewModel);
        }

        /// <summary>
        /// Fills the given key, or a new one when it is null, from the current view models. Each
        /// part is copied only when its source exists, so parts with no source keep their old
        /// values. CfgVersion is always overwritten with GetRequestedSpeedyCfgVersion.
        /// </summary>
        private SpeedyCfgDataKey UpdateKey(SpeedyCfgDataKey key)
        {
            if (key == null)
                key = new SpeedyCfgDataKey();

            // Sensor fields are copied only when a sensor is selected.
            var selections = InputViewModel as SpeedyInputViewModel;
            if (selections != null && selections.SelectedSensor != null)
            {
                key.SensorId = ((selections.SelectedSensor) as EddyCurrentSensor_Cable).ParentComponent.ID;
                key.Variant = ((selections.SelectedSensor) as EddyCurrentSensor_Cable).ParentComponent.Variant;
                key.SystemCableLength = selections.SystemCableLength;
            }
            // Unlike the sensor part, the measurement values are copied whenever the view model
            // exists, using the default material when none is selected.
            if (MeasurementViewModel != null)
            {
                key.Material = (MeasurementViewModel.SelectedMaterial == null) ? componentsDatabase.Value.DefaultComponent.DefaultMaterial.ID : MeasurementViewModel.SelectedMaterial.ID;
                key.MRange = (int)MeasurementViewModel.SelectedMeasuringRange;
                key.Detune = (int)MeasurementViewModel.SelectedDetuning;
                key.OutputType = (int)MeasurementViewModel.OutputType;
            }

            key.CfgVersion = GetRequestedSpeedyCfgVersion();
            return key;
        }
        /// <summary>
        /// Writes the profile specific in a device config
        /// </summary>
        /// <param name="config"></param>
        public override void WriteToContainer(IDeviceConfig config, bool tempCompSensDefault = false)
        {
            // Update OscCfgKey in case any property has changed without being updated.
            // This is not the case with the OscCfgKey itself, so we don't need to do it there
            SpeedyCfgDataKey = UpdateKey(SpeedyCfgDataKey);
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("write with Key: {0}", PrintKey(SpeedyCfgDataKey));
            }
            base.WriteToContainer(config, tempCompSensDefault);
        }

        /// <summary>
        /// Each getter below reads the key through the property, so an unset key is built first;
        /// the result depends on the key's sensor, material and other fields.
        /// </summary>
        public override BaseDac GetBaseDacValues()
        {
            return _speedyConfigDatabase.GetBaseDac(SpeedyCfgDataKey);
        }

        public override bool IsSensorWithTemperaturCompensation()
        {
            return _speedyConfigDatabase.IsSensorWithTemperaturCompensation(SpeedyCfgDataKey);
        }

        public override TemperatureCompensationSensor GetTemperaturCompensationSensor()
        {
            return _speedyConfigDatabase.GetTemperaturCompensationSensor(SpeedyCfgDataKey);
        }

        public override LinearizationOutputEntry GetLinearizationOutput()
        {
            return _speedyConfigDatabase.GetLinearizationOutput(SpeedyCfgDataKey);
        }

        public override LinearizationInputEntry GetLinearizationInput()
        {
            return _speedyConfigDatabase.GetLinearizationInput(SpeedyCfgDataKey);
        }

    }
}
