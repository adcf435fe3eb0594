/*
 * Maps a Speedy device configuration, held as a BSON document, to and from four view models
 * (basic, input, measurement, calibration) that a subclass supplies, and reports their combined
 * change state to the profile editor. The constructor builds the view models and subscribes to
 * their HasChanges notifications, so a change in any of them raises HasChanges on the profile.
 * Reading checks the metadata, fills each view model in a fixed order and then sets the calibrated
 * flag. Writing follows the same order and adds the software version, the configuration type and
 * the calibration status. The config version requested by the attached device decides which
 * optional fields are written, with 0 standing for the latest version, 4. A static helper finds
 * linearization points around a target voltage and extrapolates when one side is missing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.I18n;
using SpeedyBaseInterface.Configuration;
using SpeedyBaseInterface.Linearization;
using SpeedyConverterModule.Helper;
using WendyBaseInterface.WendyProfile;
using log4net;
using BsonParser;
using System.Collections.Generic;
using System.Diagnostics;

namespace SpeedyConverterModule.Profile
{
    /// <summary>
    /// Base for Speedy config profiles. Subclasses supply the three device-specific view models,
    /// the configuration type, and the base DAC, temperature compensation and linearization data
    /// through the abstract members.
    /// </summary>
    public abstract class AbstractSpeedyConfigProfile : AbstractConfigProfile
    {
        /// <summary>
        /// Config format versions. Writing compares the requested version against 3 and 4, and
        /// GetLatestConfigVersion returns 4.
        /// </summary>
        public static readonly ushort SPEEDY_CONFIG_VERSION_1 = 1;
        public static readonly ushort SPEEDY_CONFIG_VERSION_2 = 2;
        public static readonly ushort SPEEDY_CONFIG_VERSION_3 = 3;
        public static readonly ushort SPEEDY_CONFIG_VERSION_4 = 4;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Key prefix under which IsFromFile, ConfigurationType and AlreadyCalibratedConfig are
        /// stored in the BSON document.
        /// </summary>
        private const string CONFIG_RESTORE_PATH = "Settings.ConfigRestore.";
        protected Ii18nManager _i18nManager;
        protected ResourceDictionary strings;
        private ProfileConfigGroup _selectedGroup;
        /// <summary>
        /// Stays null until ReadFromContainer sets it. HasChangesExt counts only an explicit false
        /// as a change, so null and true both leave it unaffected.
        /// </summary>
        private bool? _alreadyCalibratedConfig;

        protected abstract AbstractSpeedyInputViewModel GetInputViewModel();
        protected abstract AbstractSpeedyMeasurementViewModel GetMeasurementViewModel();
        protected abstract AbstractSpeedyCalibrationViewModel GetCalibrationViewModel();
        public abstract ConfigurationType ConfigurationType { get; }

        protected SpeedyBasicViewModel BasicViewModel { get; set; }
        protected AbstractSpeedyInputViewModel InputViewModel { get; set; }
        public AbstractSpeedyMeasurementViewModel MeasurementViewModel { get; protected set; }
        public AbstractSpeedyCalibrationViewModel CalibrationViewModel { get; set; }

        /// <summary>
        /// The i18n strings are loaded first because ReadMetaDataFromContainer uses them for its
        /// error message. InitKey and InitServices run before InitViewModels, so any state they set
        /// is already there when the view model factories are called. These virtual calls run
        /// before the body of the subclass constructor.
        /// </summary>
        public AbstractSpeedyConfigProfile(SpeedyCfgDataKey key = null) : base()
        {
            _i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
            strings = _i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
            RemoveAllHandler();
            InitKey(key);
            InitServices();
            InitViewModels();
        }

        /// <summary>
        /// Detaches the same weak-event subscriptions that InitViewModels attaches, with the same
        /// sources, handlers and property names.
        /// </summary>
        private void RemoveAllHandler()
        {
            PropertyChangedEventManager.RemoveHandler(BasicViewModel, HasChanges_PropertyChanged, "HasChanges");
            PropertyChangedEventManager.RemoveHandler(InputViewModel, HasChanges_PropertyChanged, "HasChanges");
            PropertyChangedEventManager.RemoveHandler(InputViewModel, InputViewModel_PropertyChanged, "");
            PropertyChangedEventManager.RemoveHandler(MeasurementViewModel, HasChanges_PropertyChanged, "HasChanges");
            PropertyChangedEventManager.RemoveHandler(MeasurementViewModel, MeasurementViewModel_PropertyChanged, "");
            PropertyChangedEventManager.RemoveHandler(CalibrationViewModel, HasChanges_PropertyChanged, "HasChanges");
        }

        /// <summary>
        /// The view models come from the abstract factories. PropertyChangedEventManager subscribes
        /// weakly, so the view models hold no strong reference to the profile. The empty property
        /// name subscribes to every property change of the input and measurement view models and
        /// routes it to the virtual hooks. The basic and calibration view models have no such hook.
        /// </summary>
        protected virtual void InitViewModels()
        {
            BasicViewModel = new SpeedyBasicViewModel();
            InputViewModel = GetInputViewModel();
            MeasurementViewModel = GetMeasurementViewModel();
            CalibrationViewModel = GetCalibrationViewModel();

            PropertyChangedEventManager.AddHandler(BasicViewModel, HasChanges_PropertyChanged, "HasChanges");
            PropertyChangedEventManager.AddHandler(InputViewModel, HasChanges_PropertyChanged, "HasChanges");
            PropertyChangedEventManager.AddHandler(InputViewModel, InputViewModel_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(MeasurementViewModel, HasChanges_PropertyChanged, "HasChanges");
            PropertyChangedEventManager.AddHandler(MeasurementViewModel, MeasurementViewModel_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(CalibrationViewModel, HasChanges_PropertyChanged, "HasChanges");
        }


        protected virtual void InitServices()
        {
        }

        protected virtual void InitKey(SpeedyCfgDataKey key)
        {
        }

        /// <summary>
        /// Re-raises HasChanges on the profile. Its getter ORs the four view models' flags, so
        /// listeners read the combined value again.
        /// </summary>
        protected void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("HasChanges");
        }

        protected virtual void InputViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected virtual void MeasurementViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Returns the device's requested version when it is nonzero, or when the device is not
        /// verified, has no config or is offline; in those three states even 0 is returned. For
        /// example, an offline device with ReqConfigVersion 0 yields 0, while the same value in any
        /// other state yields 4. Without a device context the result is always 4.
        /// </summary>
        public ushort GetRequestedSpeedyCfgVersion()
        {
            if (EditorDeviceContext != null)
            {
                SpeedyDevice devContext = EditorDeviceContext as SpeedyDevice;
                if (devContext.ReqConfigVersion != 0 || devContext.OnlineState == OnlineStateEnum.NotVerified || devContext.OnlineState == OnlineStateEnum.CfgNo || devContext.OnlineState == OnlineStateEnum.Offline)
                {
                    return devContext.ReqConfigVersion;
                }
                else
                {
                    return GetLatestConfigVersion();
                }
            }
            else
            {
                return GetLatestConfigVersion();
            }
        }

        #region IProfileInterface-Members

        /// <summary>
        /// Groups are concatenated in the order basic, input, measurement, calibration.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
        {
            var result = new List<ProfileConfigGroup>();
            result.AddRange(BasicViewModel.GetConfigGroups());
            result.AddRange(InputViewModel.GetConfigGroups());
            result.AddRange(MeasurementViewModel.GetConfigGroups());
            result.AddRange(CalibrationViewModel.GetConfigGroups());
            return result;
        }

        public override bool HasChanges
        {
            get { return BasicViewModel.HasChanges || InputViewModel.HasChanges || MeasurementViewModel.HasChanges || CalibrationViewModel.HasChanges; }
        }

        /// <summary>
        /// True when the input or measurement view model reports external changes, or when the
        /// loaded config was explicitly marked as not calibrated.
        /// </summary>
        public override bool HasChangesExt
        {
            get { return InputViewModel.HasChangesExt || MeasurementViewModel.HasChangesExt || AlreadyCalibratedConfig is false; }
        }

        /// <summary>
        /// Only logs entry and exit and changes no state.
        /// </summary>
        public override void SetHasChanges()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        public override ProfileConfigGroup SelectedGroup
        {
            get
            {
                return _selectedGroup;
            }
            set
            {
                _selectedGroup = value;
                RaisePropertyChanged("SelectedGroup");
            }
        }

        public override IDeviceConfig CreateNewDefaultConfig()
        {
            return new AbstractSpeedyConfig();
        }

        /// <summary>
        /// Rejects configs whose stored version is newer than the latest, for example 5 against 4,
        /// by throwing ProfileLoadException with a localized message. A missing version reads as 0
        /// and passes. IsFromFile falls back to false when the key is absent.
        /// </summary>
        protected void ReadMetaDataFromContainer(AbstractSpeedyConfig config)
        {
            ushort configVersion = GetConfigVersion(config);
            if (configVersion > GetLatestConfigVersion())
            {
                throw new ProfileLoadException(string.Format(strings["msgCannotReadConfigVersion_X"] as string, configVersion));
            }
            string settingsPath = CONFIG_RESTORE_PATH + "IsFromFile";
            IsFromFile = config.BSon.GetElementValueOrFallback(settingsPath, false);
        }

        /// <summary>
        /// Returns 0 when Settings.Debug.ConfigVersion is absent.
        /// </summary>
        public static ushort GetConfigVersion(AbstractSpeedyConfig config)
        {
            return config.BSon.GetElementValueOrFallback<ushort>("Settings.Debug.ConfigVersion", 0);
        }

        public bool IsFromFile { get; set; }

        private static void UpdateAlreadyCalibratedConfig(BsonDocument bson, bool isAlreadyCalibrated)
        {
            bson.SetElement(CONFIG_RESTORE_PATH+"AlreadyCalibratedConfig", isAlreadyCalibrated);
        }

        public override void WriteToContainer(IDeviceConfig config)
        {
            WriteToContainer(config, false);
        }

        /// <summary>
        /// Configs that are not AbstractSpeedyConfig are ignored. Metadata is written first, then
        /// the view models in the same order that reading uses. tempCompSensDefault reaches only
        /// the measurement view model. IsFromFile is written after the view models.
        /// </summary>
        public virtual void WriteToContainer(IDeviceConfig config, bool tempCompSensDefault = false)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}", MethodBase.GetCurrentMethod().Name);
            }

            if (!(config is AbstractSpeedyConfig))
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
                }
                return;
            }

            AbstractSpeedyConfig c = (AbstractSpeedyConfig)config;
            WriteMetaDataToContainer(c);

            BasicViewModel.WriteToContainer(c);
            InputViewModel.WriteToContainer(c);
            MeasurementViewModel.WriteToContainer(c, tempCompSensDefault);
            CalibrationViewModel.WriteToContainer(c);

            string settingsPath = CONFIG_RESTORE_PATH + "IsFromFile";
            c.BSon.SetElement(settingsPath, IsFromFile);
            // ConfigurationType is stored only when version 4 or later is requested, where a
            // requested version of 0 counts as the latest. A null device context also skips this.
            if (EditorDeviceContext is SpeedyDevice reqDevContext && (reqDevContext.ReqConfigVersion == 0 ? GetLatestConfigVersion() : reqDevContext.ReqConfigVersion) >= SPEEDY_CONFIG_VERSION_4)
            {
                // The enum value is stored as a short.
                c.BSon.SetElement(CONFIG_RESTORE_PATH + "ConfigurationType", (short)ConfigurationType);
            }

            //Add calibration status
            bool isAlreadyCalibratedConfig = !InputViewModel.HasChangesExt && !MeasurementViewModel.HasChangesExt && CalibrationViewModel.SelectedCalibrationMethod != null;
            // The flag is true only when neither the input nor the measurement view model reports
            // external changes and a calibration method is selected.
            UpdateAlreadyCalibratedConfig(c.BSon, isAlreadyCalibratedConfig);

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("{0}", c.BSon.GetContentAsString());
            }

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("<{0}", MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Does a normal write, then lets the selected calibration method write with the context,
        /// and finally marks the config as calibrated. This overwrites the flag that
        /// WriteToContainer computed. A calibration method must be selected, because it is
        /// dereferenced here.
        /// </summary>
        public void WriteToContainer(IDeviceConfig config, IReadWriteContext readWriteContext)
        {
            AbstractSpeedyConfig c = (AbstractSpeedyConfig)config;
            WriteToContainer(c, false);
            CalibrationViewModel.SelectedCalibrationMethod.WriteToContainer(c, readWriteContext);
            UpdateAlreadyCalibratedConfig(c.BSon, true);
        }


        /// <summary>
        /// The affected-sensor check reads the device's current BSON root before anything is
        /// written. Without a context the base class handles the write; with one, the context type
        /// decides whether base DACs are copied and whether IsFromFile is set. For example, an
        /// export to file copies the DACs and sets IsFromFile. A drag and drop of a from-file
        /// config without external changes skips the copy and keeps IsFromFile true.
        /// </summary>
        public override void WriteToContainerSpecial(IDeviceConfig config, IReadWriteContext readWriteContext = null)
        {
            SpeedyDevice devContext = (EditorDeviceContext as SpeedyDevice);
            AbstractSpeedyConfig abstractConfig = (AbstractSpeedyConfig)config;

            bool hadAffectedSensorAndTempCompUsed = SensorTempCompBugHelper.IsConfigWithAffectedSensorAndEnabledTempComp(devContext.BsonConfigRoot);

            if (readWriteContext == null)
            {
                //do normal write (to container)
                base.WriteToContainerSpecial(config, readWriteContext);
            }
            else
            {
                //do write in context mode
                WriteToContainer(abstractConfig, false);

                if (readWriteContext.Type == WriteContextType.EXPORT_TO_FILE || IsFromFile == false)
                {
                    //anjust baseDacs for from file or out send
                    devContext.CopyCalibrationSettings(abstractConfig, GetBaseDacValues(), null);
                }

                // Anjust IsFromFlag for from file
                if (readWriteContext.Type == WriteContextType.EXPORT_TO_FILE || (IsFromFile && readWriteContext.Type == WriteContextType.DRAG_AND_DROP && HasChangesExt == false))
                {
                    SpeedyDevice.SetIsFromFile(abstractConfig, true);
                }
            }

            // normaly temp comp sens valuse are default values because of HasChanges but for from file values must not be default values
            if (hadAffectedSensorAndTempCompUsed)
            {
                // Copies the sensor values from the device's current root onto the newly written
                // config, replacing the ones the write produced.
                TemperatureCompensationSensor tempCompSens = TemperatureCompensationHelper.GetTempCompSensValues(devContext.BsonConfigRoot);
                TemperatureCompensationHelper.SetTempCompensationSensor(abstractConfig.BSon, tempCompSens);
            }
        }

        /// <summary>
        /// EditorDeviceContext must be a SpeedyDevice, because it is dereferenced without a check.
        /// A requested version of 0 is stored as the latest version. The application assembly
        /// version follows, with Major stored as a short and Minor and Build stored as ushort.
        /// </summary>
        protected void WriteMetaDataToContainer(AbstractSpeedyConfig config)
        {
            SpeedyDevice devContext = (EditorDeviceContext as SpeedyDevice);
            string settingsPath = "Settings.Debug";
            config.BSon.SetElement(settingsPath + ".ConfigVersion", devContext.ReqConfigVersion == 0 ? GetLatestConfigVersion() : devContext.ReqConfigVersion);

            settingsPath = "Version.SW";
            Version v = System.Windows.Application.ResourceAssembly.GetName().Version;
            config.BSon.SetElement(settingsPath + ".Major", (short)v.Major);
            config.BSon.SetElement(settingsPath + ".Minor", (ushort)v.Minor);
            config.BSon.SetElement(settingsPath + ".Build", (ushort)v.Build);

            // A zero Revision field is written only for config versions 3 and below, where a
            // requested version of 0 counts as the latest.
            if ((devContext.ReqConfigVersion == 0 ? GetLatestConfigVersion() : devContext.ReqConfigVersion) <= SPEEDY_CONFIG_VERSION_3)
            {
                config.BSon.SetElement(settingsPath + ".Revision", 0);
            }
        }



        /// <summary>
        /// Metadata is read first, so a config that is too new throws before any view model is
        /// touched. AlreadyCalibratedConfig is assigned last, and its setter raises notifications
        /// and refreshes the calibration view model.
        /// </summary>
        public override void ReadFromContainer(IDeviceConfig config)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            if (!(config is AbstractSpeedyConfig))
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
                }

                return;
            }

            AbstractSpeedyConfig c = (AbstractSpeedyConfig)config;
            
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("{0}", c.BSon.GetContentAsString());
            }


            ReadMetaDataFromContainer(c);

            BasicViewModel.ReadFromContainer(c);
            InputViewModel.ReadFromContainer(c);
            MeasurementViewModel.ReadFromContainer(c);
            CalibrationViewModel.ReadFromContainer(c);
            AlreadyCalibratedConfig = c.GetAlreadyCalibratedConfig();

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }
        #endregion

        #region IProfileInstanceInterface-Members

        public abstract BaseDac GetBaseDacValues();
        public abstract bool IsSensorWithTemperaturCompensation();
        public abstract TemperatureCompensationSensor GetTemperaturCompensationSensor();
        public abstract LinearizationInputEntry GetLinearizationInput();
        public abstract LinearizationOutputEntry GetLinearizationOutput();

        /// <summary>
        /// Walks the input values and the calculated output values in pairs and stops at the
        /// shorter sequence. It keeps the entry with the highest output below the target as the
        /// lower point and the entry with the lowest output above it as the upper point. Outputs
        /// equal to the target are ignored. For example, outputs 1000, 2000 and 3000 with target
        /// 2500 give lower 2000 and upper 3000. Returns null when either entry is null.
        /// </summary>
        public static IEnumerable<LinearizationDataEntry> GetLinPointsAroundTargetVoltage(LinearizationInputEntry inLin, LinearizationOutputEntry outLin, OuputSensitivitySelect outputType, float targetVoltage)
        {
            if (inLin == null || outLin == null)
            {
                return null;
            }
            var iInputEnumerator = inLin.LinearizationIn.GetEnumerator();
            var iOutputEnumerator = (new List<ushort>(AbstractSpeedyConfig.CalculateAPI(outputType, outLin.LinearizationOut))).GetEnumerator();

            // Sentinels: an output of 0 or 0xFFFF after the loop means that side was not found.
            // Because the comparisons are strict, a real output of 0 can never become the lower
            // point.
            LinearizationDataEntry lowerPoint = new LinearizationDataEntry() { Input = 0, Output = 0 };
            LinearizationDataEntry upperPoint = new LinearizationDataEntry() { Input = 0xFFFF, Output = 0xFFFF };

            while (iInputEnumerator.MoveNext() && iOutputEnumerator.MoveNext())
            {
                if (iOutputEnumerator.Current < targetVoltage && iOutputEnumerator.Current > lowerPoint.Output)
                {
                    lowerPoint = new LinearizationDataEntry() { Input = iInputEnumerator.Current, Output = iOutputEnumerator.Current };
                }
                else if (iOutputEnumerator.Current > targetVoltage && iOutputEnumerator.Current < upperPoint.Output)
                {
                    upperPoint = new LinearizationDataEntry() { Input = iInputEnumerator.Current, Output = iOutputEnumerator.Current };
                }
            }

            // If no point was found on one side, the result is extrapolated along the line through
            // the first two entries, or through the last two when only the upper side is
            // missing.
            if (lowerPoint.Output == 0 || upperPoint.Output == 0xFFFF) //the number of API entries isn't sufficient, apply interpolation
            {
                // The interpolation reads the CalculateAPI results, as the loop above does. It
                // needs at least two entries, otherwise ElementAt throws.
                int start = (lowerPoint.Output == 0) ? 0 : ((new List<ushort>(outLin.LinearizationOut)).Count() - 2);

                ushort output2 = (new List<ushort>(AbstractSpeedyConfig.CalculateAPI(outputType, outLin.LinearizationOut))).ElementAt(start + 1);
                ushort output1 = (new List<ushort>(AbstractSpeedyConfig.CalculateAPI(outputType, outLin.LinearizationOut))).ElementAt(start);
                ushort input2 = (new List<ushort>(inLin.LinearizationIn)).ElementAt(start + 1);
                ushort input1 = (new List<ushort>(inLin.LinearizationIn)).ElementAt(start);

                // Rounds to the nearest whole value before the line is evaluated.
                ushort intTargetVoltage = (ushort)(Math.Round(targetVoltage)); //only accuracy of 1mV supported

                float slope = ((float)(input2 - input1)) / (output2 - output1);
                // Example with start 0, inputs 100 and 200, outputs 1000 and 2000, and target 500:
                // slope 100/1000 = 0.1, so the input is round(100 + 0.1 * (500 - 1000)) = 50.
                short tmpInput = (short)Math.Round(input1 + slope * (intTargetVoltage - output1));
                if (tmpInput < 0) //value cant be smaller than zero, min API outside allowed target voltage range--> high deviation expected
                {
                    return null; //no supporting points for adaption possible
                }
                ushort dynamicInput = (ushort)tmpInput;

                //generate interpolated supporting point
                lowerPoint = new LinearizationDataEntry() { Input = input2, Output = output2 };
                upperPoint = new LinearizationDataEntry() { Input = dynamicInput, Output = intTargetVoltage }; //round, because any further digits will be deleted in thermometer
            }

            var result = new List<LinearizationDataEntry>() { lowerPoint, upperPoint };
            return result;
        }

        /// <summary>
        /// Combines the subclass-supplied linearization entries with the measurement view model's
        /// current output type.
        /// </summary>
        public IEnumerable<LinearizationDataEntry> GetLinearizationData()
        {
            LinearizationOutputEntry lout = this.GetLinearizationOutput();
            LinearizationInputEntry lin = this.GetLinearizationInput();

            return AbstractSpeedyConfig.GetLinearizationData(lout, lin, MeasurementViewModel.OutputType);
        }

        public override string ProfileName
        {
            get
            {
                return "Speedy Profile";
            }
        }
        public override string ProfileVersion
        {
            get
            {
                return "0.9";
            }
        }
        #endregion

        /// <summary>
        /// Keeps the groups that have a summary and are not on the combined channel, ordered by the
        /// summary's Order. The query is evaluated again each time it is enumerated.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> TabCollection
        {
            get
            {
                return  ConfigGroups
                    .Where(groupOverview => groupOverview.GroupSummary != null && groupOverview.GroupSummary.Channel != ChannelEnum.ChannelComb)
                    .OrderBy(groupOverview => groupOverview.GroupSummary.Order);
                }
        }

        /// <summary>
        /// Saving and closing are blocked while the calibration view model reports that calibration
        /// is needed.
        /// </summary>
        public override bool IsSaveAndCloseAllowed
        {
            get { return !CalibrationViewModel.NeedCalibration; }
        }

        public bool? AlreadyCalibratedConfig
        {
            get { return _alreadyCalibratedConfig; }
            // HasChangesExt is raised as well because its getter reads this value. The calibration
            // view model is then asked to refresh its state properties.
            set
            {
                _alreadyCalibratedConfig = value;
                RaisePropertyChanged("AlreadyCalibratedConfig");
                RaisePropertyChanged("HasChangesExt");
                CalibrationViewModel.ForceUpdateOfCalStateProperties();
            }
        }

        #region IDisposable Members

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// The latest version is also used in place of a requested version of 0 when writing.
        /// </summary>
        public static ushort GetLatestConfigVersion()
        {
            return SPEEDY_CONFIG_VERSION_4;
        }
    }
}
