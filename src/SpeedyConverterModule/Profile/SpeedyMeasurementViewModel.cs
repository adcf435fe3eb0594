/*
 * Holds the measuring range, detuning and target material chosen for the measurement section of a
 * Speedy converter profile, and writes them with DAC, calibration and compensation data into a
 * config's BSon document. Changes of sensor or cable length on the input view model reach
 * InputViewModel_PropertyChanged, which forces values for special sensors and restores the user's
 * earlier values when they are left. Every sensor-type flag reads through to a
 * SpeedyInputViewModel and is false when there is none. Two change detectors and the configuration
 * database manager share the dirty state, and ResetChanges clears all three together. The
 * cross-check methods report invalid combinations or database errors back to the UI.
 */
using CommonAdministrativeInterface;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase;
using CommonServiceLocator;
using Prism.Commands;
using Prism.Ioc;
using SpeedyBaseInterface.Configuration;
using SpeedyBaseInterface.ConfigurationDatabase;
using SpeedyBaseInterface.Linearization;
using SpeedyConverterModule.Profile.Interpolation;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Linq;
using SpeedyConverterModule.Profile.LinearizationDatabase;

namespace SpeedyConverterModule.Profile
{
    [I18NAttribute("SpeedyConverterModule")]
    public class SpeedyMeasurementViewModel : AbstractSpeedyMeasurementViewModel
    {
        /// <summary>
        /// Both detectors watch the same four properties; this one drives HasChanges and the other
        /// one drives HasChangesExt, so each flag can be reset on its own schedule.
        /// </summary>
        protected ChangeDetector<SpeedyMeasurementViewModel> _changeDetector;
        protected ChangeDetector<SpeedyMeasurementViewModel> _changeDetectorExt;
        /// <summary>
        /// Used as the concrete SpeedyCfgDatabaseImpl for base DAC, easy calibration and
        /// temperature compensation lookups keyed by the profile's SpeedyCfgDataKey.
        /// </summary>
        protected SpeedyCfgDatabaseImpl speedyConfigDatabase;
        private readonly IConfigurationDatabaseManager configurationDatabaseManager;

        private DelegateCommand<ActionHookEvent> _configParaSelectCmd;
        private MeasuringRangeSelect _selectedMeasuringRange = MeasuringRangeSelect.ONE;
        private DetuningSelect _selectedDetuning = DetuningSelect.NONE;
        /// <summary>
        /// Remembers the user's range before a Bently sensor forced ONE; null means nothing is
        /// waiting to be restored.
        /// </summary>
        private MeasuringRangeSelect? _selectedMeasuringRange_Old;
        /// <summary>
        /// Same as the range backup, for the detuning a Bently sensor overrode.
        /// </summary>
        private DetuningSelect? _selectedDetuning_Old;
        /// <summary>
        /// Backing fields filled by CheckDacValues from the database; they are not written through
        /// the properties there.
        /// </summary>
        private float _dac1Value;
        private float _dac2Value;

        public SpeedyMeasurementViewModel(AbstractSpeedyConfigProfile parent, AbstractSpeedyDAVViewModel feeder, IConfigurationDatabaseManager _configurationDatabaseManager)
            : base(parent)
        {
            this.configurationDatabaseManager = _configurationDatabaseManager;
            // Each new configuration from the database manager raises a change notice for
            // Dac1Value so the UI reads it again.
            this.configurationDatabaseManager.OnNewConfigurationEvent += ConfigurationDatabaseManager_OnNewConfigurationEvent;
            // The `as` cast yields null if the registered ISpeedyCfgDatabase is another type.
            this.speedyConfigDatabase = ServiceLocator.Current.GetInstance<ISpeedyCfgDatabase>() as SpeedyCfgDatabaseImpl;
            // Both fields above are assigned before Init(feeder) runs.
            this.Init(feeder);
        }

        private void ConfigurationDatabaseManager_OnNewConfigurationEvent(object sender, ConfigurationChangeSet e)
        {
            RaisePropertyChanged("Dac1Value");
        }

        protected override void InputViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a sensor or cable-length change re-evaluates range, detuning and material;
            // other input properties are ignored.
            if (e.PropertyName == "SelectedSensor" || e.PropertyName == "SystemCableLength")
            {
                // For a Bently sensor the previous choices are saved, the range is forced to ONE
                // and detuning follows the cable length: a SystemCableLength of exactly 9.0 gives
                // DETUNE2, any other length gives DETUNE1.
                if (this.IsBentlySensor)
                {
                    _selectedMeasuringRange_Old = SelectedMeasuringRange;
                    SelectedMeasuringRange = MeasuringRangeSelect.ONE;
                    if (this.InputViewModel.SystemCableLength == 9.0f)
                    {
                        _selectedDetuning_Old = SelectedDetuning;
                        SelectedDetuning = DetuningSelect.DETUNE2;
                    }
                    else
                    {
                        _selectedDetuning_Old = SelectedDetuning;
                        SelectedDetuning = DetuningSelect.DETUNE1;
                    }

                    SelectedMaterial = _componentDatabase.DefaultComponent.DefaultMaterial;
                }
                else
                {
                    // Leaving a Bently sensor restores each saved value once and clears the
                    // backup, so a later change does not restore it again.
                    if (_selectedDetuning_Old.HasValue)
                    {
                        SelectedDetuning = _selectedDetuning_Old.Value;
                        _selectedDetuning_Old = null;
                    }
                    if (_selectedMeasuringRange_Old.HasValue)
                    {
                        SelectedMeasuringRange = _selectedMeasuringRange_Old.Value;
                        _selectedMeasuringRange_Old = null;
                    }
                    // Compares the enum's numeric value against the regex; a range that is not
                    // valid for the sensor is forced back to ONE.
                    if (!Regex.IsMatch(string.Format("{0}",(int)SelectedMeasuringRange), ValidMeasuringRanges))
                    {
                        SelectedMeasuringRange = MeasuringRangeSelect.ONE;
                    }
                }

                // These three sensor types cannot keep a half-step range; for example a restored
                // TWO_POINT_FIVE becomes ONE here even if it passed the regex check above.
                if (IsPR6424 || IsPR6425 || IsPR6426)
                {
                    if (SelectedMeasuringRange == MeasuringRangeSelect.ONE_POINT_FIVE ||
                        SelectedMeasuringRange == MeasuringRangeSelect.TWO_POINT_FIVE)
                    {
                        SelectedMeasuringRange = MeasuringRangeSelect.ONE; // set ONE as default: changes may cause to much error in the linearity check
                    }
                }


                // These branches run last, so a Zalnevik or Custom002 sensor overrides whatever
                // the Bently or restore logic set before.
                if (IsZalnevikSpecial)
                {
                    SelectedMeasuringRange = MeasuringRangeSelect.ONE;
                    SelectedDetuning = DetuningSelect.NONE;
                    SelectedMaterial = _componentDatabase.GetComponent<MaterialComponent>(c => c.ID == Guid.Parse("C8AF1FEF-DEFF-430F-AE20-4B4E0C73AF42")).FirstOrDefault(); // CEA-42CrMo4-1-630-25 
                }
                else if (IsCustom002Special)
                {
                    SelectedMeasuringRange = MeasuringRangeSelect.FOUR;
                    SelectedDetuning = DetuningSelect.DETUNE2;
                    SelectedMaterial = _componentDatabase.DefaultComponent.DefaultMaterial;
                }
                else
                {
                    // This material is reserved for the Zalnevik special sensor; any other sensor
                    // falls back to the default material when it is still selected.
                    if (SelectedMaterial.ID.Equals(Guid.Parse("C8AF1FEF-DEFF-430F-AE20-4B4E0C73AF42")))
                    {
                        SelectedMaterial = _componentDatabase.DefaultComponent.DefaultMaterial;
                    }
                }
            }
        }

        protected override void InitChangeDetector()
        {
            this._changeDetector = new ChangeDetector<SpeedyMeasurementViewModel>(this);
            this._changeDetector.SetHasChanges = (x) => { this.HasChanges = x; };
            // SetOriginals takes the current values as the baseline; later differences from it
            // mark the view model as changed.
            this._changeDetector.Add(x => x.SelectedMeasuringRange)
                         .Add(x => x.SelectedMaterial)
                         .Add(x => x.SelectedDetuning)
                         .Add(x => x.OutputType)
                         .SetOriginals();

            this._changeDetectorExt = new ChangeDetector<SpeedyMeasurementViewModel>(this);
            this._changeDetectorExt.SetHasChanges = (x) => { this.HasChangesExt = x; };
            this._changeDetectorExt.Add(x => x.SelectedMeasuringRange)
                         .Add(x => x.SelectedMaterial)
                         .Add(x => x.SelectedDetuning)
                         .Add(x => x.OutputType)
                         .SetOriginals();
        }

        protected override void InitCommands()
        {
            // The command only acts on the "materialBtn" key; its can-execute check greys the
            // button out for sensors whose material is fixed.
            this.ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect, x => this.CanSelectMaterial(x));

            // reduce command noise
            var materialCmds = new InnerActionCmd();
            materialCmds.AddCmd(ConfigParaSelectCmd);
            this.ValueListViewModel.InnerActionCommand = materialCmds;
        }

        protected override void InitDefaults()
        {
            // The default material comes from the component database's default component.
            this.SelectedMaterial = _componentDatabase.DefaultComponent.DefaultMaterial;
        }

        public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
        {
            get
            {
                return this._configParaSelectCmd;
            }
            protected set
            {
                this._configParaSelectCmd = value;
                this.RaisePropertyChanged("ConfigParaSelectCmd");
            }
        }

        public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
        {
            // Keys other than "materialBtn" do nothing.
            if (actionHookEvent.ActionKey == "materialBtn")
            {
                SelectMaterial();
            }
        }

        private bool CanSelectMaterial(ActionHookEvent actionHookEvent)
        {
            // The material button is disabled for Bently, Zalnevik and Custom002 sensors, which
            // get their material set in InputViewModel_PropertyChanged; every other action key is
            // always allowed.
            return actionHookEvent.ActionKey == "materialBtn" ? (!this.IsBentlySensor) && (!this.IsZalnevikSpecial) && (!this.IsCustom002Special) : true;
        }

        protected override void ResetChanges()
        {
            // Resets both detectors to the current values and clears the pending changes in the
            // configuration database manager, so checks that read those changes see none
            // afterwards.
            this._changeDetector.SetOriginals();
            this._changeDetectorExt.SetOriginals();

            this.configurationDatabaseManager.ClearChanges();
        }

        /// <summary>
        /// Writes the UI values first, then linearization defaults, the material restore data, the
        /// database DAC values, easy calibration derived from those DACs, and finally temperature
        /// compensation. Any exception is logged and rethrown, so the closing debug line is only
        /// written on success.
        /// </summary>
        public override void WriteToContainer(AbstractSpeedyConfig config, bool tempCompSensDefault = false)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            try
            {
                // Requires the profile to be a SpeedyConfigProfile; the key selects every database
                // lookup below.
                SpeedyCfgDataKey key = (this.Profile as SpeedyConfigProfile).SpeedyCfgDataKey;

                // The factor is the enum's numeric value divided by 10, so a value of 15 is
                // written as 1.5.
                config.BSon.SetElement("Settings.UI.MeasuringRangeFactor", (int)this.SelectedMeasuringRange / 10f);
                config.BSon.SetElement("Settings.UI.TargetMat", this.Material);
                config.BSon.SetElement("Settings.UI.Detune", (int)this.SelectedDetuning);
                // ISO sensitivity writes 8.0 as UOut; any other output type writes 7.87.
                config.BSon.SetElement("Settings.UI.UOut", this.OutputType == OuputSensitivitySelect.ISO ? 8.0f : 7.87f);
                WriteDefaultLinearizationValues(config);
                WriteDefaultLinearizationPoints(config, key);

                // The material GUID is always stored so the selection can be restored from the
                // config.
                config.BSon.SetElement("Settings.ConfigRestore.TargetMatGUID", this.SelectedMaterial.ID.ToString());

                // Configs of version 3 and later also store the sensitivity and names of a custom
                // material; a NaN sensitivity is written as 1.0 and null or empty names as "".
                if (key.CfgVersion >= AbstractSpeedyConfigProfile.SPEEDY_CONFIG_VERSION_3)
                {
                    if (this.SelectedMaterial.IsCustomComponent)
                    {
                        config.BSon.SetElement("Settings.ConfigRestore.TrgtSens", Single.IsNaN(this.SelectedMaterial.Sensitivity) ? 1.0f : this.SelectedMaterial.Sensitivity);
                        config.BSon.SetElement("Settings.ConfigRestore.TrgtUSName", string.IsNullOrEmpty(this.SelectedMaterial.Name_US) ? "" : this.SelectedMaterial.Name_US);
                        config.BSon.SetElement("Settings.ConfigRestore.TargetMatNo", string.IsNullOrEmpty(this.SelectedMaterial.MaterialNumber) ? "" : this.SelectedMaterial.MaterialNumber);
                    }
                }

                // The base DAC is read once and reused for the easy calibration values, so both
                // stay consistent.
                BaseDac baseDac = this.speedyConfigDatabase.GetBaseDac(key);

                config.BSon.SetElement("Settings.Debug.Dac1Value", (float)baseDac.Dac1);
                config.BSon.SetElement("Settings.Debug.Dac2Value", (float)baseDac.Dac2);
                config.BSon.SetElement("Settings.Debug.UOutOffset", (float)baseDac.UOutOffset);

                EasyCalibration easyCalibration = this.speedyConfigDatabase.GetEasyCalibrationData(key);

                AbstractSpeedyMeasurementViewModel.WriteEasyCalibrationValues(config, easyCalibration, baseDac);

                #region Compensation

                TemperatureCompensationConverter temperatureCompensationConverter = this.speedyConfigDatabase.GetTemperaturCompensationConverter(key);
                TemperatureCompensationSensor temperatureCompensationSensor = this.speedyConfigDatabase.GetTemperaturCompensationSensor(key);

                // The key's config version is passed as a one-element array; tempCompSensDefault
                // is handed through unchanged.
                AbstractSpeedyConfig.WriteCompensationValues(config,
                                                             temperatureCompensationConverter,
                                                             temperatureCompensationSensor,
                                                             new ushort[] { key.CfgVersion },
                                                             tempCompSensDefault);

                
                #endregion 
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex);
                throw;
            }

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Returns the min max measuring range, dependent on trystor type.
        /// </summary>
        /// <returns></returns>
        public override Tuple<float, float> GetMRangeMinMax(SpeedyCfgDataKey speedyCfgDataKey)
        {
            // Delegates to the static helper on AbstractSpeedyConfig.
            return AbstractSpeedyConfig.GetMRangeMinMax(speedyCfgDataKey);
        }

        /// <summary>
        /// Always returns null, so it never reports an error; it only refreshes the DAC backing
        /// fields as a side effect.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckDacValues()
        {
            SpeedyConfigProfile speedyConfigProfile = this.Profile as SpeedyConfigProfile;
            if (speedyConfigProfile != null)
            {
                SpeedyCfgDataKey key = speedyConfigProfile.SpeedyCfgDataKey;

                // A lookup is attempted only when the key names a sensor, a material and a config
                // version and the cable length is above 1.0; otherwise the old DAC values stay.
                if (key != null && key.SensorId != Guid.Empty && key.Material != Guid.Empty && key.CfgVersion > 0 && key.SystemCableLength > 1.0f)
                {
                    try
                    {
                        BaseDac baseDac = speedyConfigDatabase.GetBaseDac(key);
                        _dac1Value = (float)baseDac.Dac1;
                        _dac2Value = (float)baseDac.Dac2;
                    }
                    catch (InterpolationException<BaseDac> ie)
                    {
                        if (Log.IsDebugEnabled)
                        {
                            Log.Debug(ie, ie);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, e);
                    }
                }
            }
            return null;
        }

        [CrossCheckMethod]
        public CheckResult CheckConfigChanges()
        {
            // An unsupported detune and sensor pair is reported first and points at
            // SelectedDetuning, before the database changes are looked at.
            if (!IsAllowedDetuneSensorCombination())
            {
                return new CheckResult()
                {
                    Message = this.i18nManager.GetResourceDictionary("SpeedyConverterModule")["lblDetune2NotSupported"] as string,
                    PropertyInfos = { PropertyHelper.GetProperty(() => this.SelectedDetuning) }
                }; 
            }


            // If any change of kind 2 is pending, no error is reported at all, even when kind 1
            // changes exist.
            if (this.configurationDatabaseManager.GetConfigChanges(2).Any())
            {
                return null;
            }

            // Only the first change of kind 1 is reported, using its exception message.
            var invalidValueError = this.configurationDatabaseManager.GetConfigChanges(1).FirstOrDefault();
            if(invalidValueError != null)
            {
                var result = new CheckResult() {
                    Message = invalidValueError.Exception.Message
                };

                // A LinearizationException does not mark the material; other exceptions do. Range
                // and detuning are marked only while their editors are active.
                if (!(invalidValueError.Exception is LinearizationException))
                {
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.Material));
                }

                if (this.MeasuringRangeActive)
                {
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.SelectedMeasuringRange));
                }

                if (this.DetuneActive)
                {
                    result.PropertyInfos.Add(PropertyHelper.GetProperty(() => this.SelectedDetuning));
                }

                return result;
            }

            return null;
        }

        public override bool IsBentlySensor
        {
            get
            {
                // Each sensor flag below follows this pattern: false when the input view model is
                // missing or not a SpeedyInputViewModel, otherwise the flag of that view model.
                var inputViewModel = this.InputViewModel as SpeedyInputViewModel;
                return inputViewModel != null && inputViewModel.IsBentlySensor;
            }
        }

        public override bool IsPR6424
        {
            get
            {
                var inputViewModel = this.InputViewModel as SpeedyInputViewModel;
                return inputViewModel != null && inputViewModel.IsPR6424;
            }
        }

        public override bool IsPR6425
        {
            get
            {
                var inputViewModel = this.InputViewModel as SpeedyInputViewModel;
                return inputViewModel != null && inputViewModel.IsPR6425;
            }
        }
    
        public override bool IsPR6426
        {
            get
            {
                var inputViewModel = this.InputViewModel as SpeedyInputViewModel;
                return inputViewModel != null && inputViewModel.IsPR6426;
            }
        }

        public override bool IsZalnevikSpecial
        {
            get
            {
                var inputViewModel = this.InputViewModel as SpeedyInputViewModel;
                return inputViewModel != null && inputViewModel.IsZalnevikSpecial;
            }
        }


        public override bool IsCustom002Special
        {
            get
            {
                var inputViewModel = this.InputViewModel as SpeedyInputViewModel;
                return inputViewModel != null && inputViewModel.IsCustom002Special;
            }
        }

        public override bool IsEZ1160
        {
            get
            {
                var inputViewModel = this.InputViewModel as SpeedyInputViewModel;
                return inputViewModel != null && inputViewModel.IsEZ1160;
            }
        }

        public override bool IsEZ1320
        {
            get
            {
                var inputViewModel = this.InputViewModel as SpeedyInputViewModel;
                return inputViewModel != null && inputViewModel.IsEZ1320;
            }
        }

        /// <summary>
        /// True only for a sensor cable component whose parent is a 5 mm or 8 mm Chameleon sensor;
        /// null or other components give false.
        /// </summary>
        protected static bool IsChameleon(BaseComponent comp)
        {
            var sensorComp = comp as EddyCurrentSensor_Cable;

            return sensorComp != null && (sensorComp.ParentComponent is ChameleonSensor5mm || sensorComp.ParentComponent is ChameleonSensor8mm);
        }
        #region MeasuringRange

        /// <summary>
        /// The regex is matched against the enum's numeric value. The checks run in order, so a
        /// Chameleon sensor that is not EZ1160 or EZ1320 gets 10/15/20 before the PR and EZ types
        /// get 10/20/30; Custom002 allows only 40, and every other sensor allows 10 to 30 in steps
        /// of 5.
        /// </summary>
        public string ValidMeasuringRanges
        {
            get
            {
                if(this.InputViewModel != null && IsChameleon((this.InputViewModel as SpeedyInputViewModel).SelectedSensor) && !IsEZ1160 && !IsEZ1320)
                {
                    return "^(10|15|20)$";
                }
                
                if (IsPR6424 || IsPR6425 || IsPR6426 || IsEZ1160 || IsEZ1320)
                {
                    return "^(10|20|30)$";
                }

                if (IsCustom002Special)
                {
                    return "^(40)$";
                }

                return "^(10|15|20|25|30)$";
            }
        }

        [DisplayName("lblMeasuringRangeMultiplier")]
        [Description("ttMeasuringRangeMultiplier")]
        [Group("Measurement")]
        [Order(10)]
        [ValidValueValidator(TheRegex = "!ValidMeasuringRanges")]
        [Active("!MeasuringRangeActive")]
        public override MeasuringRangeSelect SelectedMeasuringRange
        {
            get
            {
                return _selectedMeasuringRange; ;
            }
            set
            {
                _selectedMeasuringRange = value;
                RaisePropertyChanged("SelectedMeasuringRange");
            }
        }
        #endregion

        private string GetObsName(BaseComponent comp)
        {
            // An obsolete material that is not a custom component is shown as "(Obsolete: name)";
            // every other material shows its plain NameNew.
            return _componentDatabase.IsObsolete(comp.ID) && !_componentDatabase.IsCustomComponent(comp.ID)
                ? string.Format("({0}: {1})", "Obsolete", comp.NameNew)
                : comp.NameNew;
        }

        [DisplayName("lblSelectedMaterial")]
        [Description("ttSelectedMaterial")]
        [Group("Measurement")]
        [ActionHook("materialBtn", "...", "")]
        [ReadOnly(true)]
        [Order(20)]
        public override String Material
        {
            get
            {
                // An empty string stands for no selection.
                return _selectedMaterial == null ? "" : GetObsName(_selectedMaterial);
            }
        }

        private void SelectMaterial()
        {
            BaseComponent newComponent;

            // The dialog opens only when CheckComponent succeeds; otherwise the replacement it
            // returns is taken directly. The filter hides the Zalnevik-only material unless that
            // sensor is attached.
            if (this._componentDatabase.CheckComponent(this.SelectedMaterial, out newComponent))
            {
                newComponent = this._componentSelectionService.ShowSelectionDialog<MaterialComponent>(this.SelectedMaterial, s => s != null && (IsZalnevikSpecial || !s.ID.Equals(Guid.Parse("C8AF1FEF-DEFF-430F-AE20-4B4E0C73AF42")))); // No CEA-42CrMo4-1-630-25 
            }

            // A null result, such as a cancelled dialog, keeps the current material.
            if (newComponent != null)
            {
                SelectedMaterial = (MaterialComponent)newComponent;
            }
        }

        protected override MaterialComponent GetCheckedMaterial(MaterialComponent materialToCheck)
        {
            BaseComponent newComponent;

            // Returns the material unchanged when the database check passes; otherwise it returns
            // the replacement given by the check.
            return this._componentDatabase.CheckComponent(materialToCheck, out newComponent)
                ? materialToCheck
                : (MaterialComponent)newComponent;
        }
        #region Detuning

        public string ValidDetunes
        {
            get
            {
                // PR6426 sensors allow detune values 0 and 1 only; all other sensors also allow 2.
                return IsPR6426 ? "^(0|1)$" : "^(0|1|2)$";
            }
        }
        /// <summary>
        /// The detune frequency select.
        /// </summary>
        [DisplayName("lblSelectedDetuning")]
        [Description("ttSelectedDetuning")]
        [Group("Measurement")]
        [Order(30)]
        [RangeValidator(Min = "0", Max = "2")]
        [ValidValueValidator(TheRegex = "!ValidDetunes")]
        [Active("!DetuneActive")]
        public override DetuningSelect SelectedDetuning
        {
            get
            {
                return _selectedDetuning;
            }
            set
            {
                _selectedDetuning = value;
                RaisePropertyChanged("SelectedDetuning");
            }
        }
        #endregion

        #region DAC
        [Visible(false)]
        public float Dac1Value
        {
            get
            {
                return _dac1Value;
            }
            set
            {
                _dac1Value = value;
                RaisePropertyChanged("Dac1Value");
            }
        }

        [Visible(false)]
        public float Dac2Value
        {
            get
            {
                return _dac2Value;
            }
            set
            {
                _dac2Value = value;
                RaisePropertyChanged("Dac2Value");
            }
        }
        #endregion
        public bool DetuneActive
        {
            get
            {
                // Detuning and measuring range are editable under the same rule: an input view
                // model is present and the sensor is not Bently, Zalnevik or Custom002, the cases
                // in which InputViewModel_PropertyChanged forces them.
                return InputViewModel != null && !IsBentlySensor && !IsZalnevikSpecial && !IsCustom002Special;
            }
        }
        public bool MeasuringRangeActive
        {
            get
            {
                return InputViewModel != null && !IsBentlySensor && !IsZalnevikSpecial && !IsCustom002Special;
            }
        }
    }
}
