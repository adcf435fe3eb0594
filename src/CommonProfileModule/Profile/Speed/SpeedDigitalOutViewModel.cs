/*
 * Manages the digital outputs of a speed profile: by default four regular outputs plus a default
 * output on pin 5 that starts with both LED flags set. Property changes from each output feed back
 * into this model's change flag, summary strings, validation list and the check level of its
 * single config group. ReadFromContainer loads the bypass flag from the status metadata, the
 * limit-suppression flag from a BasisInfo block and then every output, and WriteToContainer writes
 * the flag and every output back. The feeder measurements are shared: each output gets them, and
 * BypassAffectsCok reads and writes them directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using DravaRia.AtgCommunication;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Mvvm;
using WendyBaseInterface;
using WendyProfileModule;
using WendyProfilModule.Groups;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.Speed
{
  [I18N("CommonProfileModule")]
  public class SpeedDigitalOutViewModel : BindableBase
  {
    /// <summary>
    /// The constructor replaces a null argument with an empty sequence, so the LINQ calls below
    /// need no null checks.
    /// </summary>
    protected IEnumerable<IScalarMeasurement> _feederMeasurements;

    protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

    /// <summary>
    /// Tracks only LimitSuppressionEnabled and BypassAffectsCok; the outputs report their own
    /// changes through their HasChanges property.
    /// </summary>
    private ChangeDetector<SpeedDigitalOutViewModel> _changeDetector;
    /// <summary>
    /// The one group created by InitConfigGroups; SetCheckFailed and GetReportItems set and read it
    /// after going through ConfigGroups, which builds it if needed.
    /// </summary>
    private ProfileConfigGroup cfgGroup;
    private List<ProfileConfigGroup> _configGroups = new List<ProfileConfigGroup>();

    protected AbstarctDigitalInProcessingPart<WendyMonitorFunctionProperty> feederDI;
    /// <summary>
    /// Own-property changes reported by the change detector; combined with _hasChangesOutputs in
    /// HasChanges.
    /// </summary>
    private bool _hasChanges;
    private bool _hasChangesOutputs;
    /// <summary>
    /// Starts true and keeps its current value when a loaded container has no entry for it.
    /// </summary>
    private bool _limitSuppressionEnabled = true;

    private List<SpeedDigitalOutDataObject> _outputs;

    private ObservableCollection<string> _checkresults = new ObservableCollection<string>();

    private bool _bypassAffectsCokAvailable;

    public SpeedDigitalOutViewModel(AbstarctDigitalInProcessingPart<WendyMonitorFunctionProperty> _feederDI, IEnumerable<IScalarMeasurement> feeder = null)
    {
      _feederMeasurements = feeder ?? Enumerable.Empty<IScalarMeasurement>();
      feederDI = _feederDI;
      // The handler is subscribed only for a non-redundant SpeedDigitalInViewModel feeder; in
      // every other case BypassAffectsCokAvailable stays false. The direct call sets the initial
      // value before any event fires.
      if (feederDI != null && feederDI is SpeedDigitalInViewModel && (feederDI as SpeedDigitalInViewModel).IsRedundant == false)
      {
        feederDI.OnExternalBlockingChanged += FeederDI_OnExternalBlockingChanged;
        FeederDI_OnExternalBlockingChanged();
      }

      // InitOutputs is virtual and runs inside this constructor, so an override executes before a
      // derived constructor body does.
      InitOutputs();
      InitChangeDetector();
    }

    private void FeederDI_OnExternalBlockingChanged(object sender = null, EventArgs e = null)
    {
      // Availability is true if any of the three queried indices reports external blocking
      // selected.
      BypassAffectsCokAvailable = feederDI.IsExternalBlockingSelected(-1) || feederDI.IsExternalBlockingSelected(1) || feederDI.IsExternalBlockingSelected(2);
    }

    protected virtual void InitOutputs()
    {
      // Each output gets its own array of the feeder measurements. The pin-5 default output owns
      // both LEDs at the start, so each LED begins assigned to some output.
      _outputs = new List<SpeedDigitalOutDataObject>
      {
        new SpeedDigitalOutDataObject(1, _feederMeasurements.ToArray()),
        new SpeedDigitalOutDataObject(2, _feederMeasurements.ToArray()),
        new SpeedDigitalOutDataObject(3, _feederMeasurements.ToArray()),
        new SpeedDigitalOutDataObject(4, _feederMeasurements.ToArray()),
        new SpeedDigitalOutDataObjectDefault(5, _feederMeasurements.ToArray()) { Led1 = true, Led2 = true }
      };
      foreach (var output in Outputs)
      {
        // Registers a weak-event handler; the empty property name subscribes to changes of every
        // property of the output.
        PropertyChangedEventManager.AddHandler(output, output_PropertyChanged, "");
      }
    }

    protected void output_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "HasChanges")
      {
        // Recomputed across all outputs rather than taken from the sender, so the flag stays set
        // while any other output still has changes.
        _hasChangesOutputs = _outputs.Any(x => x.HasChanges);
        RaisePropertyChanged("HasChanges");
      }
      if (e.PropertyName == "SelectedFunction")
      {
        RaisePropertyChanged("ConfFct");
      }

      if (e.PropertyName == "Led1")
      {
        // When the last output gives up Led1, the default output takes it back. Example: pin 2
        // holds Led1 and the user clears it; no output has Led1 left, so pin 5 gets Led1 again.
        if (!Outputs.Any(o => o.Led1))
        {
          var defaultOutputLimit = Outputs.Find(o => o is SpeedDigitalOutDataObjectDefault);
          if (defaultOutputLimit != null)
          {
            defaultOutputLimit.Led1 = true;
          }
        }
        RaisePropertyChanged("Led1");
      }
      if (e.PropertyName == "Led2")
      {
        if (!Outputs.Any(o => o.Led2))
        {
          var defaultOutputLimit = Outputs.Find(o => o is SpeedDigitalOutDataObjectDefault);
          if (defaultOutputLimit != null)
          {
            defaultOutputLimit.Led2 = true;
          }
        }
        RaisePropertyChanged("Led2");
      }

      // Every other property change reruns validation; the check level is then updated for all
      // changes, including this one.
      if (e.PropertyName != "CheckResultAvailable")
      {
        Validate();
      }

      SetCheckFailed();
    }

    private void InitChangeDetector()
    {
      _changeDetector = new ChangeDetector<SpeedDigitalOutViewModel>(this);
      // The detector reports its state through this delegate, which writes only the own-property
      // part of HasChanges.
      _changeDetector.SetHasChanges = delegate (bool x) { HasChanges = x; };
      _changeDetector.Add(x => x.LimitSuppressionEnabled);
      _changeDetector.Add(x => x.BypassAffectsCok);
      // Records the current values as the baseline; ReadFromContainer calls this again after
      // loading.
      _changeDetector.SetOriginals();
    }

    public bool HasChanges
    {
      // True when either the tracked own properties or any output has changes; the setter changes
      // only the own-property part.
      get { return _hasChanges || _hasChangesOutputs; }
      protected set
      {
        if (_hasChanges != value)
        {
          _hasChanges = value;
          RaisePropertyChanged("HasChanges");
        }
      }
    }

    protected void InitConfigGroups()
    {
      _configGroups = new List<ProfileConfigGroup>();

      // Builds one localized group whose view gets this model as DataContext, with a summary on
      // the output column and GetReportItems as the report callback.
      cfgGroup = new I18nProfileConfigGroup("CommonProfileModule", "lblDigitalOutputs",
        x => new SpeedDigitalOutConfigView { DataContext = x }, this,
        new DavGroupSummary(this, ".*") { Column = OverviewColumn.Output, Type = GroupType.DigitalOutput, Channel = ChannelEnum.ChannelComb },
        GetReportItems);
      _configGroups.Add(cfgGroup);
    }

    public IEnumerable<ProfileConfigGroup> ConfigGroups
    {
      get
      {
        // Lazy creation: the field starts as an empty list, so the first read builds the group.
        if (_configGroups == null || _configGroups.Count() == 0)
        {
          InitConfigGroups();
        }
        return _configGroups;
      }
    }

    public void WriteToContainer(AtgContainer configContainer)
    {
      // The flag is written first and then passed to each output, which writes its own data using
      // it.
      configContainer.GetBlock<BasisInfo>(10, 1).SetValue(LIMIT_SUPPRESSION_ENABLED, LimitSuppressionEnabled);
      foreach (var _output in Outputs)
      {
        _output.WriteToContainer(configContainer, LimitSuppressionEnabled);
      }
    }

    public void ReadFromContainer(AtgContainer configContainer)
    {
      BsonDocument profileMetaData = ProfileHelper.GetStatusMetaData(configContainer);
      // The value is read from the status metadata for channel 1 and defaults to true when
      // missing; the setter pushes it to every feeder.
      BypassAffectsCok = profileMetaData.GetElementValueOrFallback(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(1), true);

      var blocklimit = configContainer.GetBlock<BasisInfo>(10, 1);
      // A missing entry keeps the current flag and only logs a warning, so older containers still
      // load.
      if (blocklimit.PathExist(LIMIT_SUPPRESSION_ENABLED) == true)
      {
        LimitSuppressionEnabled = blocklimit.GetValue<bool>(LIMIT_SUPPRESSION_ENABLED);
      }
      else
      {
        Log.Warn("No entry found in BasisInfo for LimitSuppressionEnabled");
      }

      // Outputs are read after the flag because each output receives it.
      foreach (var _output in Outputs)
      {
        _output.ReadFromContainer(configContainer, LimitSuppressionEnabled);
      }
      // Same LED fallback as in output_PropertyChanged. ResetChangeDetector then makes the forced
      // default part of the loaded baseline, so it is not reported as a user change.
      if (!Outputs.Any(o => o.Led1))
      {
        var defaultOutputLimit = Outputs.Find(o => o is SpeedDigitalOutDataObjectDefault);
        if (defaultOutputLimit != null)
        {
          defaultOutputLimit.Led1 = true;
          defaultOutputLimit.ResetChangeDetector();
        }
      }
      if (!Outputs.Any(o => o.Led2))
      {
        var defaultOutputLimit = Outputs.Find(o => o is SpeedDigitalOutDataObjectDefault);
        if (defaultOutputLimit != null)
        {
          defaultOutputLimit.Led2 = true;
          defaultOutputLimit.ResetChangeDetector();
        }
      }
      // Makes the loaded values the new originals, so right after a load only later edits count as
      // changes.
      _changeDetector.SetOriginals();

      // Validation must run before SetCheckFailed, which sets the group's check level from the
      // refilled CheckResults.
      Validate();
      SetCheckFailed();
    }

    public string Name
    {
      get { return i18nManager.GetResourceDictionary("CommonProfileModule")["lblDigitalOutputs"] as string; }
    }

    public List<SpeedDigitalOutDataObject> Outputs
    {
      get { return _outputs; }
      protected set { _outputs = value; }
    }

    public bool LimitSuppressionEnabled
    {
      get { return _limitSuppressionEnabled; }
      set
      {
        _limitSuppressionEnabled = value;
        // The constant equals the property name, so the normal binding notification is raised.
        RaisePropertyChanged(LIMIT_SUPPRESSION_ENABLED);
      }
    }
    public bool BypassAffectsCok
    {
      get
      {
        // True when at least one feeder implementing IBypassCok has the flag set; with no feeders
        // the result is false.
        return _feederMeasurements.Where(x => x is IBypassCok)
        .Any(x => (x as IBypassCok).BypassAffectsCok);
      }
      set
      {
        // Each feeder is set through both casts where they apply; feeders matching neither type
        // are skipped by the null-conditional access.
        foreach (var feederToSet in _feederMeasurements)
        {
          (feederToSet as AbstractSpeedMeasurementViewModel)?.BypassAffectsCok = value;
          (feederToSet as IBypassCok)?.BypassAffectsCok = value;
        }
        RaisePropertyChanged("BypassAffectsCok");
      }
    }

    public bool BypassAffectsCokAvailable
    {
      get { return _bypassAffectsCokAvailable; }
      set
      {
        _bypassAffectsCokAvailable = value;
        RaisePropertyChanged("BypassAffectsCokAvailable");
      }
    }

    [Important]
    [DisplayName("lblConfFct")]
    [Group("DigitalOut")]
    [Order(10)]
    public string ConfFct
    {
      get
      {
        // Comma-joined pins of non-default outputs whose selected function is not off. Example:
        // pins 1 and 3 active gives "1,3".
        return string.Join(",", Outputs
          .Where(o => o is SpeedDigitalOutDataObjectDefault == false && o.SelectedFunction != null && o.SelectedFunction.Function_Not_Off == true)
          .Select(o => o.OutputPin.ToString()).ToArray());
      }
    }

    [Important]
    [DisplayName("lblLed1")]
    [Group("DigitalOut")]
    [Order(20)]
    public string Led1
    {
      get
      {
        // Uses the first output in list order with Led1 set. If none has it, or its pin is not
        // positive, the "not OK" text for channel 1 is returned; otherwise the pin text, for
        // example pin 2.
        int pinNumber = 0;
        if (Outputs.Any(o => o.Led1))
        {
          pinNumber = Outputs.Where(o => o.Led1).First().OutputPin;
        }
        if (pinNumber <= 0)
        {
          return string.Format(i18nManager.GetResourceDictionary("CommonProfileModule")["lblChXNotOK"] as string, 1);
        }
        return string.Format(i18nManager.GetResourceDictionary("CommonProfileModule")["lblOutputPin"] as string, pinNumber);
      }
    }

    [Important]
    [DisplayName("lblLed2")]
    [Group("DigitalOut")]
    [Order(30)]
    public string Led2
    {
      get
      {
        // Same lookup as Led1, using Led2 and channel 2 in the "not OK" text.
        int pinNumber = 0;
        if (Outputs.Any(o => o.Led2))
        {
          pinNumber = Outputs.Where(o => o.Led2).First().OutputPin;
        }
        if (pinNumber <= 0)
        {
          return string.Format(i18nManager.GetResourceDictionary("CommonProfileModule")["lblChXNotOK"] as string, 2);
        }

        return string.Format(i18nManager.GetResourceDictionary("CommonProfileModule")["lblOutputPin"] as string, pinNumber);
      }
    }

    /// <summary>
    /// Serves both as the BasisInfo key and as the property-change name of LimitSuppressionEnabled.
    /// </summary>
    private const string LIMIT_SUPPRESSION_ENABLED = "LimitSuppressionEnabled";

    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public ObservableCollection<string> CheckResults
    {
      get { return _checkresults; }
      set
      {
        _checkresults = value;
        RaisePropertyChanged("CheckResults");
      }
    }

    private void Validate()
    {
      // The list is cleared and rebuilt from only the outputs flagged IsDigitalOut, and each
      // message is prefixed with its output's header.
      CheckResults.Clear();

      foreach (var output in _outputs.Where(o => o.IsDigitalOut))
      {
        foreach (var checkResult in output.Validate())
        {
          CheckResults.Add($"{output.Header}: {checkResult.Message}");
        }
      }
      RaisePropertyChanged("CheckResults");
      RaisePropertyChanged("CheckResultsAvailable");
    }

    public bool CheckResultsAvailable
    {
      get
      {
        // Derived from CheckResults; the empty setter only allows binding and ignores any value.
        return CheckResults.Count() > 0;
      }
      set { }
    }

    private void SetCheckFailed()
    {
      // Reading ConfigGroups builds the group if needed, so cfgGroup is set before its check level
      // is written.
      if (ConfigGroups.FirstOrDefault()!=null)
        cfgGroup.CheckLevel = CheckResultsAvailable ? CheckLevel.Error : CheckLevel.Ok;

    }

    /// <summary>
    /// Builds the report rows for each digital output, then one limit-suppression row. PropsOrder
    /// is pin times 10 plus a counter that is not reset between outputs. Example: pin 1 rows get
    /// 11, 12, 13; if pin 2 follows after three rows, its header gets 24.
    /// </summary>
    private List<ReportItem> GetReportItems(int hierarchie)
    {
      var result = new List<ReportItem>();

      var dictionary = i18nManager.GetResourceDictionary("CommonProfileModule");
      var sourceDescription = dictionary["lblSelectedSource"] as string;
      var functionDescription = dictionary["lblSelectedFunction"] as string;
      var limitDescription = dictionary["lblLimit"] as string;
      var hystDescription = dictionary["lblHysteresis"] as string;
      var modeDescription = dictionary["lblCircuitMode"] as string;

      var led1Description = dictionary["lblLed1"] as string;
      var led2Description = dictionary["lblLed2"] as string;

      string currentGroupkey = "lblDigitalOut";
      int currentPropsOrder = 1;
      int distance = 10;
      // Every row uses the config group's UI order, so all rows sort into the same report group.
      int currentGroupOrder = cfgGroup.UiOrder;

      foreach (var output in _outputs.Where(o => o.IsDigitalOut))
      {
        // A per-pin group key keeps each output's rows together, for example lblDigitalOut3 for
        // pin 3.
        currentGroupkey = "lblDigitalOut" + output.OutputPin;
        result.Add(new ReportItem()
        {
          Group = ConfigGroups.FirstOrDefault()?.DisplayName,
          Description = output.Header,
          StringValue = "",
          GroupKey = currentGroupkey,
          GroupOrder = currentGroupOrder,
          PropsOrder = output.OutputPin * distance + currentPropsOrder++,
        });
        result.Add(new ReportItem()
        {
          Group = ConfigGroups.FirstOrDefault()?.DisplayName,
          Description = sourceDescription,
          StringValue = $"{output.SelectedDataSource.Item1.DisplayName}-{output.SelectedDataSource.Item2.DisplayName}",
          GroupKey = currentGroupkey,
          GroupOrder = currentGroupOrder,
          PropsOrder = output.OutputPin * distance + currentPropsOrder++,
        });
        // Function, limit and hysteresis rows are added only for numeric scalar sources; the limit
        // row is added only when the function is not off.
        if (output.SelectedDataSource.Item2 is NumericScalarSource)
        {
          result.Add(new ReportItem()
          {
            Group = ConfigGroups.FirstOrDefault()?.DisplayName,
            Description = functionDescription,
            StringValue = output.SelectedFunction.DisplayName,
            GroupKey = currentGroupkey,
            GroupOrder = currentGroupOrder,
            PropsOrder = output.OutputPin * distance + currentPropsOrder++
          });
          if (output.SelectedFunction.Function_Not_Off == true)
          {
            result.Add(new ReportItem()
            {
              Group = ConfigGroups.FirstOrDefault()?.DisplayName,
              Description = limitDescription,
              StringValue = output.LimitBNum.Value,
              GroupKey = currentGroupkey,
              Unit = output.SelectedDataSource.Item2.Unit,
              GroupOrder = currentGroupOrder,
              PropsOrder = output.OutputPin * distance + currentPropsOrder++,
            });
          }
          if (output.HysteresisActive)
          {
            result.Add(new ReportItem()
            {
              Group = ConfigGroups.FirstOrDefault()?.DisplayName,
              Description = hystDescription,
              StringValue = output.HysteresisNum.Value,
              GroupKey = currentGroupkey,
              Unit = output.SelectedDataSource.Item2.Unit,
              GroupOrder = currentGroupOrder,
              PropsOrder = output.OutputPin * distance + currentPropsOrder++,
            });
          }
        }
        // Circuit-mode and LED rows depend only on the function being not off, whatever the source
        // type.
        if (output.SelectedFunction.Function_Not_Off == true)
        {
          result.Add(new ReportItem()
          {
            Group = ConfigGroups.FirstOrDefault()?.DisplayName,
            Description = modeDescription,
            StringValue = output.SelectedCircuitMode.DisplayName,
            GroupKey = currentGroupkey,
            GroupOrder = currentGroupOrder,
            PropsOrder = output.OutputPin * distance + currentPropsOrder++,
          });
          if (output.Led1)
          {
            result.Add(new ReportItem()
            {
              Group = ConfigGroups.FirstOrDefault()?.DisplayName,
              Description = led1Description,
              StringValue = dictionary["lblYes"] as string,
              GroupKey = currentGroupkey,
              GroupOrder = currentGroupOrder,
              PropsOrder = output.OutputPin * distance + currentPropsOrder++,
            });
          }
          if (output.Led2)
          {
            result.Add(new ReportItem()
            {
              Group = ConfigGroups.FirstOrDefault()?.DisplayName,
              Description = led2Description,
              StringValue = dictionary["lblYes"] as string,
              GroupKey = currentGroupkey,
              GroupOrder = currentGroupOrder,
              PropsOrder = output.OutputPin * distance + currentPropsOrder++,
            });
          }
        }
      }
      // The final row goes back to the shared key, and its order of 60 plus the counter places it
      // after the rows of pins up to 5.
      currentGroupkey = "lblDigitalOut";
      string limitSuppressionString = LimitSuppressionEnabled ? dictionary["lblYes"] as string : dictionary["lblNo"] as string;
      result.Add(new ReportItem()
      {
        Group = ConfigGroups.FirstOrDefault()?.DisplayName,
        Description = dictionary["lblLimitSuppression"] as string,
        StringValue = limitSuppressionString,
        GroupKey = currentGroupkey,
        GroupOrder = currentGroupOrder,
        PropsOrder = 6 * distance + currentPropsOrder++
      });
      return result;
    }
  }
}
