/*
 * Edits the input side of a converter profile: the measuring point id, the chosen eddy-current
 * sensor and extension cable, and their serial numbers. Assigning a sensor first passes it through
 * a firmware-version match, then may reset the cable to the database's default extension cable,
 * and re-announces the derived display and length properties. WriteToContainer and
 * ReadFromContainer move these values into and out of the config's BSon document, and reading
 * re-baselines both change detectors so a freshly loaded profile counts as unchanged.
 * CheckConfigChanges turns pending configuration-database changes into a check result that points
 * the UI at the sensor or cable field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonUIInterface.UiTaskHandler;
using log4net;
using Prism.Commands;
using SpeedyBaseInterface.ConfigurationDatabase;
using SpeedyConverterModule;

namespace SpeedyConverterModule.Profile
{
  [I18NAttribute("SpeedyConverterModule")]
  public class SpeedyInputViewModel : AbstractSpeedyInputViewModel
  {
    #region fields

    /// <summary>
    /// Watches point id, sensor, sensor serial, cable and cable serial, and reports through
    /// HasChanges.
    /// </summary>
    ChangeDetector<SpeedyInputViewModel> _changeDetector;
    /// <summary>
    /// Watches only the sensor and cable choice and reports through HasChangesExt, so a hardware
    /// change can be told apart from edits to the id or serial numbers.
    /// </summary>
    ChangeDetector<SpeedyInputViewModel> _changeDetectorExt;
    /// <summary>
    /// Shared with GetMatchingSensor, which records firmware mismatches here, and with
    /// CheckConfigChanges, which reads pending changes back.
    /// </summary>
    protected IConfigurationDatabaseManager configurationDatabaseManager;
    private DelegateCommand<ActionHookEvent> _configParaSelectCmd;
    BaseComponent _selectedSensor;
    CableComponent _selectedCable;
    string _getCableIconName;
    string _cableSerialNo;
    /// <summary>
    /// Cache of the last computed total length; it is returned unchanged while the sensor or cable
    /// is null.
    /// </summary>
    float _systemCableLength;
    /// <summary>
    /// Cache of the last sensor cable length; it is returned unchanged while no sensor is selected.
    /// </summary>
    float _cableLengthSensor;
    bool _updateOfMSRequired;

    #endregion

    #region constructor

    public SpeedyInputViewModel(AbstractSpeedyConfigProfile parent, AbstractSpeedyDAVViewModel feeder, IConfigurationDatabaseManager databaseManager) : base(parent)
    {
      configurationDatabaseManager = databaseManager;
      // Every new change set only refreshes the SensorSerialNo binding; the change set's content
      // is not read.
      configurationDatabaseManager.OnNewConfigurationEvent += ConfigurationDatabaseManager_OnNewConfigurationEvent;
      this.Init(feeder);
    }

    /// <summary>
    /// Each detector first gets its watched properties and then SetOriginals; ReadFromContainer and
    /// ProfileEditorDeviceContext_PropertyChanged call SetOriginals again to re-baseline after
    /// loading or swapping the sensor.
    /// </summary>
    protected override void InitChangeDetector()
    {
      this._changeDetector = new ChangeDetector<SpeedyInputViewModel>(this);
      this._changeDetector.SetHasChanges = new Action<bool>(x => HasChanges = x);
      this._changeDetector.Add(x => x.PointId);
      this._changeDetector.Add(x => x.SelectedSensor);
      this._changeDetector.Add(x => x.SensorSerialNo);
      this._changeDetector.Add(x => x.SelectedCable);
      this._changeDetector.Add(x => x.CableSerialNo);
      this._changeDetector.SetOriginals();
      this._changeDetectorExt = new ChangeDetector<SpeedyInputViewModel>(this);
      this._changeDetectorExt.SetHasChanges = new Action<bool>(x => HasChangesExt = x);
      this._changeDetectorExt.Add(x => x.SelectedSensor);
      this._changeDetectorExt.Add(x => x.SelectedCable);
      this._changeDetectorExt.SetOriginals();
    }

    private void ConfigurationDatabaseManager_OnNewConfigurationEvent(object sender, ConfigurationChangeSet e)
    {
      RaisePropertyChanged(nameof(SensorSerialNo));
    }

    /// <summary>
    /// The sensor is assigned first, so its setter may already put in the default extension cable;
    /// the second line assigns that cable regardless.
    /// </summary>
    protected override void InitDefaults()
    {
      this.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic_Cable;
      this.SelectedCable = _componentDatabase.DefaultComponent.DefaultExtensionCable;
    }

    /// <summary>
    /// The selection is restored later only from the two GUIDs under Settings.ConfigRestore. The
    /// type strings come from ToString and the lengths from the computed properties, and both
    /// variant entries are always written as the literal "TBD".
    /// </summary>
    public override void WriteToContainer(AbstractSpeedyConfig config)
    {
      SpeedyInputViewModel.Log.DebugFormat(">{0}", (object) MethodBase.GetCurrentMethod().Name);
      string key1 = "Settings.UI";
      config.BSon.SetElement(key1 + ".PointId", this.PointId);
      config.BSon.SetElement(key1 + ".SensType", ((object) SelectedSensor).ToString());
      config.BSon.SetElement(key1 + ".SensVariant", "TBD");
      config.BSon.SetElement(key1 + ".SensCableLength", this.CableLengthSensor);
      config.BSon.SetElement(key1 + ".SensSerialNo", this.SensorSerialNo);
      config.BSon.SetElement(key1 + ".ExtCableType", ((object) SelectedCable).ToString());
      config.BSon.SetElement(key1 + ".ExtCableVariant", "TBD");
      // SelectedCable is read directly here, so it must be non-null when writing.
      config.BSon.SetElement(key1 + ".ExtCableLength", this.SelectedCable.Length);
      config.BSon.SetElement(key1 + ".CableSerialNo", this.CableSerialNo);
      // Sensor cable length plus extension length, e.g. a 1 m sensor cable with an 8 m extension
      // stores 9.
      config.BSon.SetElement(key1 + ".SysCableLength", this.SystemCableLength);
      string key2 = "Settings.ConfigRestore";
      config.BSon.SetElement(key2 + ".SensGUID", this.SelectedSensor.ID.ToString());
      config.BSon.SetElement(key2 + ".CableGUID", ((BaseComponent) this.SelectedCable).ID.ToString());
      SpeedyInputViewModel.Log.DebugFormat("<{0}", (object) MethodBase.GetCurrentMethod().Name);
    }

    protected override void InitCommands()
    {
      // CanExecute always returns true. The command is wrapped in an InnerActionCmd and handed to
      // ValueListViewModel, so the "..." buttons from the ActionHook attributes on Sensor and
      // Cable reach ExecuteconfigParaSelect.
      ConfigParaSelectCmd = new DelegateCommand<ActionHookEvent>(ExecuteconfigParaSelect, x => { return true; });

      var actionCommand = new InnerActionCmd();
      actionCommand.AddCmd(ConfigParaSelectCmd);
      ValueListViewModel.InnerActionCommand = (ICommand)actionCommand;
    }

    public DelegateCommand<ActionHookEvent> ConfigParaSelectCmd
    {
      get { return _configParaSelectCmd; }
      protected set { _configParaSelectCmd = value; RaisePropertyChanged(nameof(ConfigParaSelectCmd)); }
    }

    /// <summary>
    /// Dispatches on the ActionHook key: "sensorBtn" opens sensor selection, "cableBtn" opens cable
    /// selection, and any other key does nothing.
    /// </summary>
    public void ExecuteconfigParaSelect(ActionHookEvent actionHookEvent)
    {
      if (actionHookEvent.ActionKey == "sensorBtn")
        this.SelectSensor();

      if (actionHookEvent.ActionKey == "cableBtn")
        this.SelectCable();
    }
    
    /// <summary>
    /// Any exception while reading, such as Guid.Parse rejecting a missing or malformed GUID
    /// string, is logged and keeps the properties assigned up to that point. Both detectors are
    /// re-baselined at the end even when nothing was read.
    /// </summary>
    public override void ReadFromContainer(AbstractSpeedyConfig config)
    {
      string key1 = "Settings.UI";
      string key2 = "Settings.ConfigRestore";
      if (config.BSon != null)
      {
        try
        {
          if (config.BSon != null && config.BSon.Elements.Count > 0)
          {
            PointId = config.BSon.GetElementValue<string>(key1 + ".PointId");

            var sensGuid = Guid.Parse(config.BSon.GetElementValue<string>(key2 + ".SensGUID"));
            var cableGuid = Guid.Parse(config.BSon.GetElementValue<string>(key2 + ".CableGUID"));
            // The stored pair may come back swapped for an adaptor-less sensor with the default
            // cable; see GetSelectedSensorAndCable.
            var sensCableCombination = GetSelectedSensorAndCable(sensGuid, cableGuid);
            // The sensor must be assigned before the cable, because its setter may replace the
            // cable with the default; assigning the cable afterwards puts the resolved one back.
            SelectedSensor = sensCableCombination.Item1;
            SensorSerialNo = config.BSon.GetElementValue<string>(key1 + ".SensSerialNo");
            SelectedCable = sensCableCombination.Item2;
            // When the cable resolves to the default extension cable, the serial number is cleared
            // to an empty string instead of being read.
            CableSerialNo = sensCableCombination.Item2.Equals(_componentDatabase.DefaultComponent.DefaultExtensionCable) ? "" : config.BSon.GetElementValue<string>(key1 + ".CableSerialNo");
          }
        }
        catch (Exception ex)
        {
          SpeedyInputViewModel.Log.Error((object) ex, ex);
        }
      }
      this._changeDetector.SetOriginals();
      this._changeDetectorExt.SetOriginals();
    }

    /// <summary>
    /// Looks up both components by ID; either becomes null when no entry matches. For cable-type
    /// sensors under one of the three labels that have an adaptor plug, the pair is replaced by the
    /// adaptor-less entry of the same parent whose cable length equals the combined length, paired
    /// with the default extension cable. Example: an adaptor-plug entry with a 1 m cable and a 4 m
    /// extension looks for the adaptor-less entry with 5 m; if there is none, the sensor becomes
    /// null.
    /// </summary>
    private Tuple<SubComponent<AbstractEZEddyCurrentSensor>, CableComponent> GetSelectedSensorAndCable(Guid sensGuid, Guid cableGuid)
    {
      var sensor = _componentDatabase.GetComponent<SubComponent<AbstractEZEddyCurrentSensor>>(e => e.ID == sensGuid).FirstOrDefault();
      var cable = _componentDatabase.GetComponent<CableComponent>(e => e.ID == cableGuid).FirstOrDefault();
      var retVal = new Tuple<SubComponent<AbstractEZEddyCurrentSensor>, CableComponent>(sensor, cable);

      string[] labels = { "lblPR6424", "lblPR6425", "lblPR6426" };

      if (IsPR64XX(sensor, labels))
      {
        var sensDb = (EddyCurrentSensor_Cable)sensor;
        if (sensDb.HasAdaptorPlug)
        {
          var sysCableLength = sensDb.CableLength + cable.Length;
          retVal = new Tuple<SubComponent<AbstractEZEddyCurrentSensor>, CableComponent>(_componentDatabase.GetComponent<EddyCurrentSensor_Cable>(e =>e.ParentComponent.ID == sensor.ParentComponent.ID && !e.HasAdaptorPlug && e.CableLength == sysCableLength).FirstOrDefault(), _componentDatabase.DefaultComponent.DefaultExtensionCable);
        }
      }

      return retVal;
    }

    public override bool IsPR64XX(SubComponent<AbstractEZEddyCurrentSensor> sensorCable, string[] labels)
    {
      // A null sensor gives false, because the type test fails before ParentComponent is read.
      return IsSensor_Cable(sensorCable) && labels.Contains(sensorCable.ParentComponent.NameId);
    }

    public override bool IsSensor_Cable(SubComponent<AbstractEZEddyCurrentSensor> sensor)
    {
      return sensor is EddyCurrentSensor_Cable;
    }

    [DisplayName("lblSensor")]
    [Description("ttSelectSensor")]
    [Group("Input")]
    [Order(20)]
    [ActionHook("sensorBtn", "...", "")]
    [ReadOnly(true)]
    [Icon("!GetSensorIconName")]
    public string Sensor
    {
      get
      {
        if (_selectedSensor == null) return string.Empty;
        // Name, with an obsolete marker where that applies, followed by the converted sensor cable
        // length and the unit name, e.g. "Name (5 m)" when the conversion yields 5 and the unit
        // name is "m".
        return string.Format("{0} ({1} {2})", GetObsName(_selectedSensor), i18nManager.ConvertValue(CableLengthSensor,"unit_meter"), i18nManager.GetUnitName("unit_meter"));
      }
    }

    public BaseComponent SelectedSensor
    {
      get { return _selectedSensor; }
      set
      {
        // A value that is not a SubComponent<AbstractEZEddyCurrentSensor> becomes null through the
        // as cast, and the stored sensor may differ from the assigned one after the version match.
        _selectedSensor = GetMatchingSensor(value as SubComponent<AbstractEZEddyCurrentSensor>);
        RaisePropertyChanged(nameof(SelectedSensor));
        RaisePropertyChanged(nameof(Sensor));

        // The cable is reset to the default extension cable when the new sensor has a fixed cable
        // without an adaptor plug (IsExtCableActive false), or when the current cable does not
        // match it.
        if (!this.IsExtCableActive || !SelectedCable.MatchesSensor(_selectedSensor))
        {
          SelectedCable = _componentDatabase.DefaultComponent.DefaultExtensionCable;
        }
        RaisePropertyChanged(nameof(SystemCableLength));
      }
    }

    /// <summary>
    /// Acts only when a device is known and the sensor's parent is invalid for the device's
    /// required config version. It then looks for an entry with the same parent NameId and Variant
    /// that is valid and returns it. If there is none, a change is recorded under the profile's key
    /// with the property name SelectedSensor, which CheckConfigChanges looks for, and the original
    /// sensor is returned.
    /// </summary>
    private BaseComponent GetMatchingSensor(SubComponent<AbstractEZEddyCurrentSensor> sensor)
    {
      if (sensor != null && SpeedyDevice != null && !sensor.ParentComponent.ValidForCfgVersion(SpeedyDevice.ReqConfigVersion))
      {
        var newSensor = _componentDatabase.GetComponent<SubComponent<AbstractEZEddyCurrentSensor>>(s => s.ParentComponent.NameId.Equals(sensor.ParentComponent.NameId) && s.ParentComponent.ValidForCfgVersion(SpeedyDevice.ReqConfigVersion) && s.ParentComponent.Variant.Equals(sensor.ParentComponent.Variant)).FirstOrDefault();
        if (newSensor == null)
        {
          var prof = Profile as SpeedyConfigProfile;
          configurationDatabaseManager.AddConfigurationChange(prof.SpeedyCfgDataKey, nameof(SelectedSensor), string.Format(i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["msgSensorNotSupportedByFirmware"] as string), 2);
        }
        else
        {
          return newSensor;
        }
      }

      return sensor;
    }

    private string GetObsName(BaseComponent comp)
    {
      // The name is wrapped as "(Obsolete: name)" only for obsolete IDs that are not custom
      // components.
      if(_componentDatabase.IsObsolete(comp.ID) && !this._componentDatabase.IsCustomComponent(comp.ID))
        return string.Format("({0}: {1})", (object) "Obsolete", (object) ((object) comp).ToString());

      return ((object) comp).ToString();
    }

    /// <summary>
    /// Whether a dialog opens depends on CheckComponent. When it returns false, its out value is
    /// still applied if non-null, and a null result leaves the selection unchanged.
    /// </summary>
    private void SelectSensor()
    {
      BaseComponent selectedComp;
      if(_componentDatabase.CheckComponent(SelectedSensor, out selectedComp))
      {
        // Outside developer mode the filter is a whitelist. It allows adaptor-less entries of the
        // three PR labels, every lblBN3300XL entry, and for the listed EZ and custom labels either
        // adaptor-plug entries or cable lengths of 5, 10, 15 or 30 (only 5 or 10 for some).
        // Entries must also be valid for the config version and not DeveloperOnly, and lblEZ1320
        // is absent. The developer-mode filter admits every other label freely and keeps only the
        // length rules, without version or DeveloperOnly tests.
        if (!this.DevModeActive)
          selectedComp = _componentSelectionService.ShowSelectionDialog(this.SelectedSensor as EddyCurrentSensor_Cable, (e => (e.ParentComponent.NameId == "lblPR6424" && !e.HasAdaptorPlug || e.ParentComponent.NameId == "lblPR6425" && !e.HasAdaptorPlug || e.ParentComponent.NameId == "lblPR6426" && !e.HasAdaptorPlug || e.ParentComponent.NameId == "lblBN3300XL" || e.ParentComponent.NameId == "lblEZ1050" && (e.HasAdaptorPlug || e.CableLength == 5.0 || e.CableLength == 10.0 || e.CableLength == 15.0 || e.CableLength == 30.0) || e.ParentComponent.NameId == "lblEZ1080" && (e.HasAdaptorPlug || e.CableLength == 5.0 || e.CableLength == 10.0 || e.CableLength == 15.0 || e.CableLength == 30.0) || e.ParentComponent.NameId == "lblEZ1160" && (e.HasAdaptorPlug || e.CableLength == 5.0 || e.CableLength == 10.0) || e.ParentComponent.NameId == "lblEZ1080DEMO" && (e.HasAdaptorPlug || e.CableLength == 5.0 || e.CableLength == 10.0) || e.ParentComponent.NameId == "lblEZ1080Custom001" && (e.HasAdaptorPlug || e.CableLength == 5.0 || e.CableLength == 10.0) || e.ParentComponent.NameId == "lblPR6426Custom002" && !e.HasAdaptorPlug && e.CableLength == 10.0) && (e.ParentComponent.ValidForCfgVersion(SpeedyDevice.ReqConfigVersion) && e.DeveloperOnly == DevModeActive)));
        else
          selectedComp = _componentSelectionService.ShowSelectionDialog(this.SelectedSensor as EddyCurrentSensor_Cable, (e => !(e.ParentComponent.NameId == "lblEZ1050" || e.ParentComponent.NameId == "lblEZ1080" || e.ParentComponent.NameId == "lblEZ1160" || e.ParentComponent.NameId == "lblEZ1320" || e.ParentComponent.NameId == "lblEZ1080DEMO" || e.ParentComponent.NameId == "lblEZ1080Custom001" || e.ParentComponent.NameId == "lblPR6426Custom002") || e.ParentComponent.NameId == "lblEZ1050" && (e.HasAdaptorPlug || e.CableLength == 5.0 || e.CableLength == 10.0 || e.CableLength == 15.0 || e.CableLength == 30.0) || e.ParentComponent.NameId == "lblEZ1080" && (e.HasAdaptorPlug || e.CableLength == 5.0 || e.CableLength == 10.0 || e.CableLength == 15.0 || e.CableLength == 30.0) || e.ParentComponent.NameId == "lblEZ1160" && (e.HasAdaptorPlug || e.CableLength == 5.0 || e.CableLength == 10.0) || e.ParentComponent.NameId == "lblEZ1320" && (e.HasAdaptorPlug || e.CableLength == 5.0 || e.CableLength == 10.0) || e.ParentComponent.NameId == "lblEZ1080DEMO" && (e.HasAdaptorPlug || e.CableLength == 5.0 || e.CableLength == 10.0) || e.ParentComponent.NameId == "lblEZ1080Custom001" && (e.HasAdaptorPlug || e.CableLength == 5.0 || e.CableLength == 10.0) || (e.ParentComponent.NameId == "lblPR6426Custom002" && !e.HasAdaptorPlug && e.CableLength == 10.0)));
      }
      if (selectedComp != null)
        SelectedSensor = selectedComp;
    }

    [DisplayName("lblCable")]
    [Description("ttSelectCable")]
    [Group("Input")]
    [Order(40)]
    [ActionHook("cableBtn", "...", "")]
    [ReadOnly(true)]
    [Icon("!GetCableIconName")]
    [Active("!IsExtCableActive")]
    public string Cable
    {
      get
      {
        if (_selectedCable == null) return string.Empty;
        return string.Format("{0} ({1} {2})",GetObsName(_selectedCable), i18nManager.ConvertValue(_selectedCable.Length, "unit_meter") , i18nManager.GetUnitName("unit_meter"));
      }
    }

    public CableComponent SelectedCable
    {
      get { return _selectedCable; }
      set {      
        // Stored as given, without a match check; matching is enforced only by SelectCable's
        // filter and the SelectedSensor setter.
        _selectedCable = value; 
        RaisePropertyChanged(nameof(SelectedCable));
        RaisePropertyChanged(nameof(Cable));
        RaisePropertyChanged(nameof(SystemCableLength));
        
      }
    }

    /// <summary>
    /// The dialog offers only cables for which MatchesSensor holds for the current sensor, and
    /// outside developer mode only those that are not DeveloperOnly. The result is cast to
    /// CableComponent.
    /// </summary>
    private void SelectCable()
    {
      BaseComponent selectedComp;
      if (_componentDatabase.CheckComponent(SelectedCable, out selectedComp))
      {
        if (!DevModeActive)
          selectedComp = _componentSelectionService.ShowSelectionDialog(SelectedCable,s => s != null && s.MatchesSensor(SelectedSensor) && s.DeveloperOnly == DevModeActive);
        else
          selectedComp = _componentSelectionService.ShowSelectionDialog(SelectedCable,s => s != null && s.MatchesSensor(SelectedSensor));
      }
      if (selectedComp != null)
        SelectedCable = (CableComponent) selectedComp;
    }

    public bool IsExtCableActive
    {
      get
      {
        EddyCurrentSensor_Cable sensor = SelectedSensor as EddyCurrentSensor_Cable;
        // False only for a cable-type sensor without an adaptor plug; in that single case the
        // extension cable stays locked to the default.
        return sensor == null || sensor.HasAdaptorPlug;
      }
    }

    public string GetCableIconName
    {
      get { return _getCableIconName; }
      set { _getCableIconName = value; RaisePropertyChanged(nameof(GetCableIconName)); }
    }

    [DisplayName("lblSerialnumber")]
    [Description("ttSerialnumber")]
    [Group("Input")]
    [Order(50)]
    [Active("!IsExtCableActive")]
    [Cardinality(18, "ascii")]
    public string CableSerialNo
    {
      get { return _cableSerialNo; }
      set { _cableSerialNo = value; RaisePropertyChanged(nameof(CableSerialNo)); }
    }

    [DisplayName("lblCableLength")]
    [Description("lblCableLength")]
    [Group("Input")]
    [Order(60)]
    [Visible(false)]
    public override float SystemCableLength
    {
      get
      {
        if (SelectedCable != null && SelectedSensor != null)
        {
          var sensor = SelectedSensor as EddyCurrentSensor_Cable;
          _systemCableLength = (float)(sensor.CableLength + SelectedCable.Length);
          
        }
        return _systemCableLength;
      }
    }


    [Visible(false)]
    [System.Xml.Serialization.XmlIgnore]
    public float CableLengthSensor
    {
      get
      {
        if (SelectedSensor != null)
        {
          var sensor = SelectedSensor as EddyCurrentSensor_Cable;
          // Taken from the sensor's own fixed cable and cached for the case where no sensor is
          // selected.
          _cableLengthSensor = (float)sensor.CableLength;
        }

        return _cableLengthSensor;
      }
    }

    /// <summary>
    /// Returns null when nothing is wrong; otherwise the first failing rule wins. The order is: no
    /// sensor, a detune/sensor combination rejected by the measurement view model, pending
    /// measure-task changes, then pending input-frequency changes.
    /// </summary>
    [CrossCheckMethod]
    public CheckResult CheckConfigChanges()
    {
      CheckResult checkResult = null;
      if (SelectedSensor == null)
      {
        checkResult = new CheckResult();
        checkResult.Message = i18nManager.GetResourceDictionary("SpeedyConverterModule")["lblSelectSensor"] as string;
        checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => Sensor));
        return checkResult;
      }

      // If the profile or measurement view model is null, the ?. chain yields null, and null ==
      // false is false, so the detune check is skipped.
      if (SpeedyProfile?.MeasurementViewModel?.IsAllowedDetuneSensorCombination() == false)
      {
        checkResult = new CheckResult() { Message = i18nManager.GetResourceDictionary("SpeedyConverterModule")["lblDetune2NotSupported"] as string };
        checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => Sensor));
        return checkResult;
      }

      var changeSet = configurationDatabaseManager.GetConfigChanges(TaskId.MEASURE_TASK);
      if (changeSet.Any())
      {
        checkResult = new CheckResult();
        // Only the first change's message is shown. The cable is highlighted when a
        // SystemCableLength change exists and the cable is editable, otherwise the sensor if a
        // SelectedSensor change exists, otherwise no field.
        checkResult.Message = changeSet.First().Exception.Message;

        if (changeSet.Any(c => c.Property.Equals(nameof(SpeedyInputViewModel.SystemCableLength))) && this.IsExtCableActive)
        {
          checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => Cable));
        }
        else if (changeSet.Any(c => c.Property.Equals(nameof(SpeedyInputViewModel.SelectedSensor))))
        {
          checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => Sensor));
        }
      }
      else
      {
        // Input-frequency problems are consulted only when no measure-task change is pending; they
        // mark the sensor and, if editable, the cable too.
        var setFreq = configurationDatabaseManager.GetConfigChanges(TaskId.SET_INPUTFREQ_TASK).FirstOrDefault();
        if (setFreq != null)
        {
          checkResult = new CheckResult();
          checkResult.Message = setFreq.Exception.Message;
          checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => Sensor));
          if (this.IsExtCableActive)
          {
            checkResult.PropertyInfos.Add(PropertyHelper.GetProperty(() => Cable));
          }
        }
      }

      return checkResult;
    }

    public override bool UpdateOfMSRequired
    {
      get
      {
        return _updateOfMSRequired;
      }

      set
      {
        _updateOfMSRequired = value;

        // The first config group is captured before the asynchronous UI calls; the add tolerates a
        // null group, and the remove is guarded by the null check above.
        var cfgGrp = GetConfigGroups().FirstOrDefault();

        if (_updateOfMSRequired)
        {
          if (SelectedSensor != null)
          {
            // Setting true with a sensor selected adds the shared notification on the UI thread
            // and switches the sensor icon. Setting false removes it only if present and then
            // clears the icon.
            _sensorNotification.MessageId = "msgReqConfigVersionUpdateMS";
            _sensorNotification.Src = value;
            UiTaskHandler.DoInGUIASync(() => { cfgGrp?.NotificationItems.Add(_sensorNotification); });
            GetSensorIconName = NOTIFICATION_ICON;
          }
        }
        else
        {
          if (cfgGrp != null && cfgGrp.NotificationItems.Contains(_sensorNotification))
          {
            UiTaskHandler.DoInGUIASync(() => { cfgGrp.NotificationItems.Remove(_sensorNotification); });
            GetSensorIconName = null;
          }
        }
        RaisePropertyChanged(nameof(UpdateOfMSRequired));
      }
    }

    protected override void ProfileEditorDeviceContext_PropertyChanged(object sender = null, PropertyChangedEventArgs e = null)
    {
      base.ProfileEditorDeviceContext_PropertyChanged(sender, e);
      // In multipoint calibration the sensor field is replaced by the entry with this fixed ID,
      // bypassing the SelectedSensor setter. No version match, cable reset or change notification
      // happens, and both detectors are re-baselined so the swap does not count as a user edit.
      if (SpeedyDevice?.CalState == (int)CalibrationStates.Multipoint)
      {
        var defSensor = _componentDatabase.GetComponent<EddyCurrentSensor_Cable>(s => s.ID == Guid.Parse("6A8A32C0-36E5-40D4-822D-30DE40680321")).FirstOrDefault();
        if (defSensor != null)
        {
          _selectedSensor = defSensor;
          this._changeDetector.SetOriginals();
          this._changeDetectorExt.SetOriginals();
        }
      }
    }

    #region special sensor check


    public bool IsBentlySensor
    {
      get
      {
        // Type test only: true for that subclass, false for null or any other type.
        return this.SelectedSensor is BentlyEddyCurrentSensor_Cable;
      }
    }
    

    public bool IsPR6424
    {
      get
      {
        // Each label check here is false for no sensor or a non-cable-type sensor, and otherwise
        // compares the parent NameId with a single label string.
        var sensDb = this.SelectedSensor as EddyCurrentSensor_Cable;
        return (sensDb != null && sensDb.ParentComponent.NameId.Equals("lblPR6424"));
      }
    }

    public bool IsPR6425
    {
      get
      {
        var sensDb = this.SelectedSensor as EddyCurrentSensor_Cable;
        return (sensDb != null && sensDb.ParentComponent.NameId.Equals("lblPR6425"));
      }
    }

    public bool IsPR6426
    {
      get
      {
        var sensDb = this.SelectedSensor as EddyCurrentSensor_Cable;
        return (sensDb != null && sensDb.ParentComponent.NameId.Equals("lblPR6426"));
      }
    }


    public bool IsZalnevikSpecial
    {
      get
      {
        var sensDb = this.SelectedSensor as EddyCurrentSensor_Cable;
        return (sensDb != null && sensDb.ParentComponent.NameId.Equals("lblEZ1080Custom001"));
      }
    }
    

    public bool IsCustom002Special
    {
      get
      {
        var sensDb = this.SelectedSensor as EddyCurrentSensor_Cable;
        return (sensDb != null && sensDb.ParentComponent.NameId.Equals("lblPR6426Custom002"));
      }
    }


    public bool IsEZ1160
    {
      get
      {
        var sensDb = this.SelectedSensor as EddyCurrentSensor_Cable;
        return (sensDb != null && sensDb.ParentComponent.NameId.Equals("lblEZ1160"));
      }
    }

    public bool IsEZ1320
    {
      get
      {
        var sensDb = this.SelectedSensor as EddyCurrentSensor_Cable;
        return (sensDb != null && sensDb.ParentComponent.NameId.Equals("lblEZ1320"));
      }
    }

    public bool IsEZ1050
    {
      get
      {
        var sensDb = this.SelectedSensor as EddyCurrentSensor_Cable;
        return (sensDb != null && sensDb.ParentComponent.NameId.Equals("lblEZ1050"));
      }
    }

    public bool IsEZ1080
    {
      get
      {
        var sensDb = this.SelectedSensor as EddyCurrentSensor_Cable;
        return (sensDb != null && sensDb.ParentComponent.NameId.Equals("lblEZ1080"));
      }
    }

    #endregion
    #endregion
  }
}
