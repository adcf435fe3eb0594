/*
 * Configures one digital output of a device profile. It turns the alarm subparts of the selected
 * feeder into logic blocks, output blocks and LED displays in an AtgContainer, and checks that
 * same layout when a container is read back. The constructor picks block addresses by output
 * number, builds one subpart list per feeder and then starts change tracking. WriteToContainer
 * allocates an alert and a danger logic block under this output's tag, gives each enabled subpart
 * one input slot on both, and writes the channel-OK output, the LEDs and the status metadata.
 * ReadFromContainer walks the same order and throws ProfileConstandException on the first
 * mismatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CommonDAVFramework.Attributes;
using CommonAdministrativeInterface;
using CommonAdministrativeInterface.Settings;
using CommonAdministrativeInterface.Reporting;
using DravaRia.AtgCommunication;
using log4net;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Common;
using WendyProfilModule.Groups;
using CommonDAVFramework.Helper;
using CommonProfileModule.Profile.DigitalOutputSubparts;
using CommonUIInterfaces.I18n;
using System.Collections.ObjectModel;
using System.Windows;
using CommonDeviceInterface.Profile;
using WendyBaseInterface.WendyProfile;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using System.Linq.Expressions;
using Prism.Mvvm;


namespace CommonProfileModule.Profile
{
  /// <summary>
  /// ViewModel containing the alarm limits for DigitalOutNumber DigitalOutNumber
  /// </summary>
  [I18NAttribute("CommonProfileModule")]
  public class DigitalOutputViewModel : BindableBase, IProfilePart, IBypassCokOutput, IBypassCok
  {
    #region ConstructorAndFields
    /// <summary>
    /// Indexes into the logic blocks that carry this output's tag. WriteToContainer allocates the
    /// alert block first and the danger block second, and ReadFromContainer expects them at these
    /// positions among the tag-filtered blocks.
    /// </summary>
    private const Int32 AlertOr = 0;
    private const Int32 DangerOr = 1;
    private static readonly ILog log = LogManager.GetLogger(typeof(DigitalOutputViewModel));
    /// <summary>
    /// Supplies the LED pattern values that are written to and compared on the red and green
    /// displays.
    /// </summary>
    private LEDStateConst ledstateConst = new LEDStateConst();

    /// <summary>
    /// Points to the BasisInfo block (10,1,0), where the index of the selected feeder is stored
    /// under the key "DOut{n}.SelectedFeeder".
    /// </summary>
    DravaRia.AtgCommunication.BlockAddress ba_basisInfo;
    /// <summary>
    /// Set to 0x41 for output 1 and 0x42 for output 2. Every logic block this output allocates gets
    /// this tag, which is how ReadFromContainer finds them again. For any other output number it
    /// stays 0.
    /// </summary>
    protected ushort tag;
    /// <summary>
    /// The output and LED addresses are set only for output numbers 1 and 2. For any other number
    /// they stay null.
    /// </summary>
    DravaRia.AtgCommunication.BlockAddress ba_digitalOutCOK;
    DravaRia.AtgCommunication.BlockAddress ba_digitalOutAlert;
    DravaRia.AtgCommunication.BlockAddress ba_digitalOutDanger;
    DravaRia.AtgCommunication.BlockAddress ba_ledRed;
    DravaRia.AtgCommunication.BlockAddress ba_ledGreen;

    /// <summary>
    /// Dictionary containing the defined Subparts for each available feeder. Each potential feeder can have individual subparts.
    /// THIS HAS TO BE DEFINED BEFORE THE CONSTRUCTOR IS CALLED, EVEN IF THE SUBPARTS CAN BE INITIALIZED INSIDE.
    /// </summary>
    protected Dictionary<IMeasurement, IEnumerable<AbstractDigitalOutputSubpartViewModel>> _digitalOutputSubpartsDictionary = new Dictionary<IMeasurement, IEnumerable<AbstractDigitalOutputSubpartViewModel>>();

    /// <summary>
    /// Each element is a key in _digitalOutputSubpartsDictionary. SelectedFeeder must be one of
    /// them, because DigitalOutputSubparts looks up the dictionary by it.
    /// </summary>
    protected IMeasurement[] _availableFeeder;
    private IMeasurement _selectedFeeder;

    /// <summary>
    /// Resolved from the service locator in a field initializer, so it is ready before any
    /// constructor body runs, including the virtual calls made from it.
    /// </summary>
    protected Ii18nManager i18nManager = (Ii18nManager)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(Ii18nManager));
    /// <summary>
    /// Provides the channel-OK, not-OK, delayed not-OK and global warning sources used for the COK
    /// output and the green LED.
    /// </summary>
    private IChannelOk _channelOkFeeder;
    /// <summary>
    /// Chooses the block addresses and tag, the BypassAffectsCok vs BypassAffectsCok2 flag, the
    /// name, the report level and the status metadata label.
    /// </summary>
    protected int _digitalOutNumber;

    /// <summary>
    /// Bypass is only affecting COK of this DI, if the selected feeder has no special case bypass affection.
    /// </summary>
    private bool _bypassAffectsCokAvailable = true;

    /// <summary>
    /// Reference to DI, which composite bypass has to be written to the output DigitalOutNumber DigitalOutNumber tag with the first used channel numer
    /// This reference sets _bypassAffectsCokAvailable, if external bypass DI is marked as affecting the cok
    /// </summary>
    protected AbstractDigitalInViewModel feederDI;

    /// <summary>
    /// Gives output 1 with no channel-OK source and no feeder DI. Because the params array is
    /// empty, no feeder is selected and no subparts are built.
    /// </summary>
    public DigitalOutputViewModel()
      : this(1, null, null)
    {
    }

    /// <summary>
    /// Tracks SelectedCircuitMode and SelectedFeeder and reports the result into _hasChanges.
    /// _hasChangesOutputParts holds the separate result for the subparts.
    /// </summary>
    private ChangeDetector<DigitalOutputViewModel> _changeDetector;
    private IEnumerable<ProfileConfigGroup> _configGroups;
    protected ProfileConfigGroup _cfgGroup;
    private bool _hasChanges;
    private bool _hasChangesOutputParts;
    private CircuitModeI18NWrapper _selectedcircuitMode;
    /// <summary>
    /// Filled by the constructor with CLOSED followed by OPEN.
    /// </summary>
    private ObservableCollection<CircuitModeI18NWrapper> _availableCircuitMode = new ObservableCollection<CircuitModeI18NWrapper>();
    private CommonDeviceInterfaces.Device.IConfigurableDevice _editorDeviceContext;
    private AbstractConfigProfile _profile;
    /// <summary>
    /// Taken from the first feeder at construction. Changing SelectedFeeder later does not update
    /// it.
    /// </summary>
    private ChannelEnum _measureChannel;
    private string _resKeyGroupName;
    #endregion ConstructorAndFields

    #region constructor

    /// <summary>
    /// Order matters. Feeders and the output number must be set before InitSubpartViewModels, which
    /// reads both. The circuit modes must be filled before InitChangeDetector so that their
    /// starting values become the baseline.
    /// </summary>
    public DigitalOutputViewModel(int digitalOutNumber, IChannelOk channelOkFeeder, AbstractDigitalInViewModel _feederDi, params IMeasurement[] availableFeeder)
    {
      if (_feederDi != null)
      {
        feederDI = _feederDi;
        // The handler has default parameters, so it can also be called directly right after
        // subscribing. That initial call brings BypassAffectsCokAvailable in line with the DI's
        // current state.
        feederDI.OnExternalBlockingChanged += new EventHandler(FeederDI_OnExternalBlockingChanged);
        FeederDI_OnExternalBlockingChanged();
      }

      _channelOkFeeder = channelOkFeeder;
      _availableFeeder = availableFeeder;
      // Null when no feeders are passed. In that case the channel below keeps its default value.
      _selectedFeeder = availableFeeder.FirstOrDefault();

      _digitalOutNumber = digitalOutNumber;

      // The channel is read from the first feeder; without feeders it keeps its default.
      if (_selectedFeeder != null)
      {
        _measureChannel = _selectedFeeder.MeasureChannel;
      }

      // Virtual call from the constructor. A derived override runs before the derived constructor
      // body, so it can rely only on field initializers and the fields set above.
      InitSubpartViewModels();

      ba_basisInfo = new BlockAddress((byte)10, 1, 0);

      // Output 1 uses COK/alert/danger slots 3/2/1 in block 8 and LEDs 1/3 in block 9. Output 2
      // uses slots 6/5/4 and LEDs 2/4.
      switch (_digitalOutNumber)
      {
        case 1:
          tag = 0x41;

          // Output Signals
          ba_digitalOutCOK = new BlockAddress((byte)8, 3, 0);
          ba_digitalOutAlert = new BlockAddress((byte)8, 2, 0);
          ba_digitalOutDanger = new BlockAddress((byte)8, 1, 0);
          // LEDs
          ba_ledGreen = new BlockAddress((byte)9, 1, 0);
          ba_ledRed = new BlockAddress((byte)9, 3, 0);
          break;

        case 2:
          tag = 0x42;

          // Output Signals
          ba_digitalOutCOK = new BlockAddress((byte)8, 6, 0);
          ba_digitalOutAlert = new BlockAddress((byte)8, 5, 0);
          ba_digitalOutDanger = new BlockAddress((byte)8, 4, 0);
          // LEDs
          ba_ledGreen = new BlockAddress((byte)9, 2, 0);
          ba_ledRed = new BlockAddress((byte)9, 4, 0);
          break;

        default:
          break;
      }

      // CircuitMode needs some translation
      AvailableCircuitMode.Add(new CircuitModeI18NWrapper(CircuitMode.CLOSED, @"CommonProfileModule"));
      AvailableCircuitMode.Add(new CircuitModeI18NWrapper(CircuitMode.OPEN, @"CommonProfileModule"));
      // Preselects CLOSED, the first entry added.
      SelectedCircuitMode = AvailableCircuitMode.FirstOrDefault();

      // Must come last. SetOriginals takes a snapshot of the current circuit mode and feeder, so
      // these starting values do not count as changes.
      this.InitChangeDetector();
    }

    /// <summary>
    /// check if external bypass is activated for this DI
    /// </summary>
    protected virtual void FeederDI_OnExternalBlockingChanged(object sender = null, EventArgs e = null)
    {
      // When the DI has no external blocking function, BypassAffectsCokAvailable keeps its
      // previous value, which starts as true.
      if (feederDI.ExternBlockingFct != null)
      {
        this.BypassAffectsCokAvailable = feederDI.IsExternalBlockingSelected(-1);
      }
    }

    /// <summary>
    /// Get Address of external bypass - from parent
    /// ogranic change for backward compatibility config read - do not re-read configuration on config change
    /// </summary>
    /// <returns></returns>
    protected virtual BlockAddress GetExternalBlockingAddressFixed()
    {
      // Returns the same address as GetExternalBlockingAddress in this class.
      // ReadAlertLogicOrBlocks chooses between the two by profile version, so derived classes can
      // make them differ.
      return ProfileFunctions.Ba_ExternBlockingFct;
    }

    /// <summary>
    /// Get Address of external bypass - from parent (Always reads the current configuration, if some address has changed).
    /// </summary>
    /// <returns></returns>
    protected virtual BlockAddress GetExternalBlockingAddress()
    {
      return ProfileFunctions.Ba_ExternBlockingFct;
    }

    /// <summary>
    /// Fills _digitalOutputSubpartsDictionary with the ViewModels for each available feeder. 
    /// </summary>
    protected virtual void InitSubpartViewModels()
    {
      // Clearing first means that calling this again rebuilds every feeder's list from scratch.
      _digitalOutputSubpartsDictionary.Clear();

      //create all Subparts for every feeder
      foreach (IMeasurement feeder in _availableFeeder)
      {
        // The order of this list is the input slot order. Write and read both assign OR input
        // slots in this sequence, so reordering it makes containers written earlier fail
        // verification. Only the simple threshold subpart is enabled here.
        _digitalOutputSubpartsDictionary[feeder] = new List<AbstractDigitalOutputSubpartViewModel>() { 
        new SimpleThresholdDigitalOutputSubpartViewModel(feeder, _digitalOutNumber){FunctionEnabled = true},
        new PeakPhaseDigitalOutputSubpartViewModel(feeder, _digitalOutNumber),
        new BandLimitsDigitalOutputSubpartViewModel(feeder, _digitalOutNumber),
        new PeakVueLimitsDigitalOutputSubpartViewModel(feeder, _digitalOutNumber),

        new EnergyInBandLimitsDigitalOutputSubpartViewModel(feeder, _digitalOutNumber)
      };

        //track changes
        foreach (AbstractDigitalOutputSubpartViewModel subpart in _digitalOutputSubpartsDictionary[feeder])
        {
          // Any property change of a subpart, for any feeder, runs HasChanges_PropertyChanged.
          subpart.PropertyChanged += new PropertyChangedEventHandler(HasChanges_PropertyChanged);
        }
      }
    }

    #endregion constructor

    #region properties
    /// <summary>
    /// If FeederSelectionAvailable is true, the group of config items which needs to be reloaded if another feeder is selected
    /// have to add the feeder selection. If the groups for each subpart have a changed event, it can be automatically reloaded.
    /// </summary>
    public IEnumerable<ProfileConfigGroup> ConfigGroups
    {
      get
      {
        // Built once, on first access. _cfgGroup stays null until then, so check levels are not
        // pushed and report items cannot be built before this getter runs.
        if (_configGroups == null)
        {
          _configGroups = CreateConfigGroups();
        }

        return _configGroups;
      }
    }

    /// <summary>
    /// factory method for UIFramewrork element creator
    /// </summary>
    /// <returns></returns>
    protected virtual Func<object, FrameworkElement> GetUICreationFunc()
    {
      // A derived class can override this to supply a different view. The group calls the function
      // with its data context.
      return (x) =>
        {
          return new DigitalOutputConfigGroupView() { DataContext = x };
        };
    }

    protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
    {
      var list = new List<ProfileConfigGroup>();

      //select UI element
      var uiCreationFunc = GetUICreationFunc();

      // GetReportItems is passed as a delegate, and it depends on _cfgGroup, which is assigned on
      // this same line.
      _cfgGroup = new I18nProfileConfigGroup(@"CommonProfileModule", ResKeyGroupName, uiCreationFunc, this, new DavGroupSummary(this, ".*") { Column = OverviewColumn.Output, Channel = MeasureChannel, Type = GroupType.DigitalOutput }, GetReportItems);
      // The starting check level is the worst level among the selected feeder's subparts that are
      // available. This requires a selected feeder.
      _cfgGroup.CheckLevel = CheckResult.GetWorst(DigitalOutputSubparts.Where(x => x.FunctionAvailable).Select(x => x.CheckLevel));

      list.Add(_cfgGroup);

      return list;
    }

    public string Name
    {
      get
      {
        // For example, output 2 gives the localized lblDigitalOutputs text followed by " 2".
        return i18nManager.GetResourceDictionary(@"CommonProfileModule")[@"lblDigitalOutputs"] + " " + _digitalOutNumber.ToString();
      }
    }

    /// <summary>
    /// Only a "HasChanges" notification recomputes the subpart flag, and it looks only at the
    /// selected feeder's available subparts. Every notification refreshes the check level once a
    /// group exists, and it also re-raises Danger, Alarm and Unit because those are derived from
    /// the threshold subpart.
    /// </summary>
    protected void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == @"HasChanges")
      {
        _hasChangesOutputParts = DigitalOutputSubparts.Any(x => x.FunctionAvailable && x.HasChanges);
        RaisePropertyChanged(@"HasChanges");
      }

      if (_cfgGroup != null)
      {
        _cfgGroup.CheckLevel = CheckResult.GetWorst(DigitalOutputSubparts.Where(x => x.FunctionAvailable).Select(x => x.CheckLevel));
      }

      RaisePropertyChanged(@"Danger");
      RaisePropertyChanged(@"Alarm");
      RaisePropertyChanged(@"Unit");
    }

    private void InitChangeDetector()
    {
      _changeDetector = new ChangeDetector<DigitalOutputViewModel>(this);
      // ChangeDetector reports its result through this callback, and the callback goes through the
      // HasChanges setter so that bindings are notified.
      _changeDetector.SetHasChanges = (x) => { this.HasChanges = x; };

      _changeDetector.Add(x => x.SelectedCircuitMode);
      _changeDetector.Add(x => x.SelectedFeeder);

      _changeDetector.SetOriginals();
    }

    /// <summary>
    /// True if either the tracked own properties or the subparts have changes. The setter changes
    /// only the own part and raises a notification only on a real change.
    /// </summary>
    public bool HasChanges
    {
      get
      {
        return _hasChanges || _hasChangesOutputParts;
      }
      protected set
      {
        if (_hasChanges != value)
        {
          _hasChanges = value;
          RaisePropertyChanged(@"HasChanges");
        }
      }
    }


    /// <summary>
    /// property for setting if bypass is affecting cok for the selected feeder or not:
    /// if not selectable its always true for some feeders with suport cok bypasseffecting shows false
    /// </summary>
    public bool BypassAffectsCokAvailable
    {
      get
      {
        return _bypassAffectsCokAvailable;
      }
      set
      {
        // Raises a notification on every set, even when the value is the same.
        _bypassAffectsCokAvailable = value;

        RaisePropertyChanged(@"BypassAffectsCokAvailable");
      }
    }

    /// <summary>
    /// property for setting if bypass is affecting cok for the selected feeder or not:
    /// if not selectable its always true for some feeders with suport cok bypasseffecting shows false
    /// </summary>
    public bool BypassAffectsCok
    {
      // A feeder implementing IBypassCokCombined keeps one flag per output: output 1 uses
      // BypassAffectsCok and any other number uses BypassAffectsCok2. A feeder with neither
      // interface counts as true.
      get
      {
        IBypassCokCombined bypass2a = SelectedFeeder as IBypassCokCombined;
        if (bypass2a != null)
        {
          if (_digitalOutNumber == 1)
          {
            return bypass2a.BypassAffectsCok;
          }
          else
          {
            return bypass2a.BypassAffectsCok2;
          }
        }
        else
        {
          IBypassCok bypass2b = SelectedFeeder as IBypassCok;
          return bypass2b == null || bypass2b.BypassAffectsCok;
        }
      }
      set
      {
        // The setter mirrors the getter. When the feeder has neither interface, the value is
        // dropped but the notification is still raised.
        IBypassCokCombined bypass2a = SelectedFeeder as IBypassCokCombined;
        if (bypass2a != null)
        {
          if (_digitalOutNumber == 1)
          {
            bypass2a.BypassAffectsCok = value;
          }
          else
          {
            bypass2a.BypassAffectsCok2 = value;
          }
        }
        else
        {
          IBypassCok bypass2b = SelectedFeeder as IBypassCok;
          if (bypass2b != null)
          {
            bypass2b.BypassAffectsCok = value;
          }
        }

        RaisePropertyChanged(@"BypassAffectsCok");
      }
    }
    #endregion properties

    #region methods
    /// <summary>
    /// The allocation order here is what ReadFromContainer relies on. The two tag-marked logic
    /// blocks come first, and any extra per-subpart blocks follow, allocated in subpart order.
    /// </summary>
    public void WriteToContainer(AtgContainer container)
    {
      BasisInfo basisInfo = container.GetBlock<BasisInfo>(ba_basisInfo);

      // Alert-Logic-Or-Calc
      var ret = ProfileHelper.AllocBlocks<LogicBlock>(container, (byte)13, 2, x => x.Tag = tag);
      // The first allocated block becomes the alert block and the second the danger block,
      // matching AlertOr and DangerOr.
      var logicOrAlert = ret[AlertOr];
      var logicOrDanger = ret[DangerOr];

      // Outputs
      DigitalOut digitalOutAlert = container.GetBlock<DigitalOut>(ba_digitalOutAlert);
      DigitalOut digitalOutDanger = container.GetBlock<DigitalOut>(ba_digitalOutDanger);

      // LEDs
      Display displayRed = container.GetBlock<Display>(ba_ledRed);
      
      // Stores the position of the selected feeder. For example, with feeders [A, B] and B
      // selected, the stored value is 1. A feeder that is not in the list gives -1.
      basisInfo.SetValue(@"DOut" + _digitalOutNumber + @".SelectedFeeder", AvailableFeeder.ToList().IndexOf(SelectedFeeder));

      // COK
      WriteCOKToContainer(container);

      // Alert Logic-Or-Calcs
      logicOrAlert.Type = (ushort)1;
      // Both blocks get Type 1, which ReadFromContainer requires of each.
      logicOrDanger.Type = (ushort)1;

      // This is the next free input slot. For example, a subpart list of [threshold enabled, peak
      // phase disabled, band enabled] puts threshold in slot 0 and band in slot 1, and sets
      // Nofusedinputs to 2.
      ushort noOfUsedInputs = 0;
      foreach (AbstractDigitalOutputSubpartViewModel subPart in _digitalOutputSubpartsDictionary[SelectedFeeder])
      {
        // The current count is passed before it is incremented. The condition below must match the
        // early returns in WriteAlertLogicOrBlocks, or slots would be skipped or overwritten.
        WriteAlertLogicOrBlocks(container, subPart, noOfUsedInputs, logicOrAlert, logicOrDanger);
        if (subPart.FunctionAvailable && subPart.FunctionEnabled)
        {
          noOfUsedInputs++;
        }
      }
      logicOrAlert.Nofusedinputs = noOfUsedInputs;
      logicOrDanger.Nofusedinputs = noOfUsedInputs;


      // Outputs
      digitalOutAlert.Datasource = logicOrAlert.Address.GetValueAddr(1);
      digitalOutAlert.Circuitmode = SelectedCircuitMode.EnumEntry;
      // Alert and danger outputs get the external blocking function with bypass enabled. The COK
      // output, by contrast, has its bypass disabled.
      digitalOutAlert.Bypassfct = GetExternalBlockingAddressFixed();
      digitalOutAlert.Enablebypass = true;

      digitalOutDanger.Datasource = logicOrDanger.Address.GetValueAddr(1);
      digitalOutDanger.Circuitmode = SelectedCircuitMode.EnumEntry;
      digitalOutDanger.Bypassfct = GetExternalBlockingAddressFixed();
      digitalOutDanger.Enablebypass = true;

      // LEDs      
      displayRed.Defaultledpattern = ledstateConst._LED_CHAN_OFF;
      // On the red LED, the mid-priority slot follows the alert block with a slow blink and the
      // high-priority slot follows the danger block with a steady light.
      displayRed.Ledout[ProfileHelper.LED_PRIORITY_MID].Datasource = logicOrAlert.Address.GetValueAddr(1);
      displayRed.Ledout[ProfileHelper.LED_PRIORITY_MID].Ledpattern = ledstateConst.LED_CHAN_BLINK_SLOW;

      displayRed.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Datasource = logicOrDanger.Address.GetValueAddr(1);
      displayRed.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Ledpattern = ledstateConst.LED_CHAN_ON;

      // Status meta data
      BlockAddress ba_systemStatus = new BlockAddress((byte)25, 1, 0);
      // The block index is 1-based while _LogicStatus is 0-based. For example, an alert block at
      // index 3 is read from _LogicStatus[2].
      var alertBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_systemStatus, s => s._LogicStatus[logicOrAlert.Address.Index - 1]);
      var dangerBDS = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(ba_systemStatus, s => s._LogicStatus[logicOrDanger.Address.Index - 1]);
      // The metadata also uses SelectedFeeder, so a feeder must be selected at this point.
      WriteStatusMetaDataToContainer(container, alertBDS, dangerBDS);
    }

    /// <summary>
    /// Unavailable subparts write nothing and take no slot. Available but disabled subparts write
    /// their own configuration and take no slot. Enabled subparts fill slot noOfUsedInputs on both
    /// blocks.
    /// </summary>
    protected void WriteAlertLogicOrBlocks(AtgContainer container, AbstractDigitalOutputSubpartViewModel subpart, ushort noOfUsedInputs,
     LogicBlock logicOrAlert, LogicBlock logicOrDanger)
    {
      if (!subpart.FunctionAvailable)
      {
        return;
      }

      // The subpart writes its own blocks before its AlertSource and DangerSource are wired in.
      subpart.WriteToContainer(container);

      if (!subpart.FunctionEnabled)
      {
        return;
      }

      // When bypass affects COK, the subpart sources feed the slots directly. Otherwise each
      // source first goes through its own two-input block together with the external blocking
      // address.
      if (BypassAffectsCok)
      {
        logicOrAlert.Input[noOfUsedInputs] = subpart.AlertSource;
        logicOrDanger.Input[noOfUsedInputs] = subpart.DangerSource;
      }
      else
      {
        //Alert
        LogicBlock logicAndAlert_Alert_Or_ExtBypass = ProfileHelper.AllocBlocks<LogicBlock>(container, (byte)13, 1, x => { x.Tag = tag; }).First();
        // This adds a Type 0, two-input block with the same tag: input 0 is the subpart's alert
        // source and input 1 is the external blocking address. Its value address then fills the
        // alert slot.
        logicAndAlert_Alert_Or_ExtBypass.Input[0] = subpart.AlertSource;
        logicAndAlert_Alert_Or_ExtBypass.Input[1] = GetExternalBlockingAddressFixed();
        logicAndAlert_Alert_Or_ExtBypass.Type = 0;
        logicAndAlert_Alert_Or_ExtBypass.Nofusedinputs = 2;
        logicOrAlert.Input[noOfUsedInputs] = logicAndAlert_Alert_Or_ExtBypass.Address.GetValueAddr(1);

        //Danger
        LogicBlock logicAndAlert_Danger_Or_ExtBypass = ProfileHelper.AllocBlocks<LogicBlock>(container, (byte)13, 1, x => { x.Tag = tag; }).First();
        // The danger block is allocated right after the alert block. ReadAlertLogicOrBlocks
        // depends on this alert-then-danger order.
        logicAndAlert_Danger_Or_ExtBypass.Input[0] = subpart.DangerSource;
        logicAndAlert_Danger_Or_ExtBypass.Input[1] = GetExternalBlockingAddressFixed();
        logicAndAlert_Danger_Or_ExtBypass.Type = 0;
        logicAndAlert_Danger_Or_ExtBypass.Nofusedinputs = 2;
        logicOrDanger.Input[noOfUsedInputs] = logicAndAlert_Danger_Or_ExtBypass.Address.GetValueAddr(1);

      }
    }

    /// <summary>
    /// Mirrors WriteAlertLogicOrBlocks step by step. An unavailable subpart gets default limits
    /// instead of being read, and any wiring mismatch throws ProfileConstandException.
    /// </summary>
    protected void ReadAlertLogicOrBlocks(AtgContainer container, AbstractDigitalOutputSubpartViewModel subpart, ushort noOfUsedInputs, LogicBlock logicOrAlert, LogicBlock logicOrDanger)
    {
      if (!subpart.FunctionAvailable)
      {
        subpart.SetDefaultLimits();
        return;
      }

      subpart.ReadFromContainer(container);

      // Disabled subparts take no slot. When ProfileHelper.checkInactive() is true, the wiring is
      // not verified.
      if (!subpart.FunctionEnabled || ProfileHelper.checkInactive())
      {
        return;
      }

      if (BypassAffectsCok)
      {
        if (logicOrAlert.Input[noOfUsedInputs] != subpart.AlertSource) { throw new ProfileConstandException(@"LogicOrAlert.Input[" + noOfUsedInputs.ToString() + @"]"); }
        if (logicOrDanger.Input[noOfUsedInputs] != subpart.DangerSource) { throw new ProfileConstandException(@"LogicOrDanger.Input[" + noOfUsedInputs.ToString() + @"]"); }
      }
      else
      {
        // Collects every tag-marked logic block with exactly two used inputs, in container order.
        var allBlocks = ProfileHelper.GetAllocBlocks<LogicBlock>(container, (byte)13, x => x.Tag == tag && x.Nofusedinputs == 2).ToArray();
        int idx1;
        int idx2 = 0;

        // Example: with six matching blocks and slot 1, idx1 is 2 and idx2 is 2, so alert is
        // allBlocks[4] and danger (after idx2++) is allBlocks[5]. With exactly two blocks and slot
        // 0, they are allBlocks[0] and allBlocks[1].
        if (allBlocks.Count() == 2)
        {
          idx1 = noOfUsedInputs;
        }
        else
        {
          idx1 = noOfUsedInputs * 2;
          idx2 = 2;
        }

        // The slot must point at this block's value address, and the block's input 0 must be the
        // subpart's alert source.
        LogicBlock logicAndAlert_Alert_And_Ch_NOK = allBlocks[idx1 + idx2];
        if (logicOrAlert.Input[noOfUsedInputs] != logicAndAlert_Alert_And_Ch_NOK.Address.GetValueAddr(1))
        {
          throw new ProfileConstandException(@"logicOrAlert.Input[" + noOfUsedInputs.ToString() + @"]");
        }

        if (subpart.AlertSource != logicAndAlert_Alert_And_Ch_NOK.Input[0])
        {
          throw new ProfileConstandException(@"logicAndAlert_Alert_And_Ch_NOK.Input[0]");
        }

        // The danger block sits directly after the alert block, as allocated by
        // WriteAlertLogicOrBlocks.
        idx2++;
        LogicBlock logicAndAlert_Danger_And_Ch_NOK = allBlocks[idx1 + idx2];
        if (logicOrDanger.Input[noOfUsedInputs] != logicAndAlert_Danger_And_Ch_NOK.Address.GetValueAddr(1))
        {
          throw new ProfileConstandException(@"logicOrAlert.Input[" + noOfUsedInputs.ToString() + @"]");
        }

        if (subpart.DangerSource != logicAndAlert_Danger_And_Ch_NOK.Input[0])
        {
          throw new ProfileConstandException(@"logicAndAlert_Alert_And_Ch_NOK.Input[0]");
        }

        BlockAddress ba_Block;
        // Profile.Version "0.1" is checked against the fixed address. Every other value, including
        // "0.0" and the "failed" fallback for a missing key, is checked against
        // GetExternalBlockingAddress.
        switch (container.GetBlock<BasisInfo>((byte)10, 1).GetValueOrFallback<string>(@"Profile.Version", @"failed"))
        {
          case @"0.1": ba_Block = GetExternalBlockingAddressFixed(); break;
          case @"0.0": ba_Block = GetExternalBlockingAddress(); break;
          default: ba_Block = GetExternalBlockingAddress(); break;
        }

        // Input 1 of both blocks must match the chosen external blocking address.
        if (ba_Block != logicAndAlert_Alert_And_Ch_NOK.Input[1])
        {
          throw new ProfileConstandException(@"logicAndAlert_Alert_And_Ch_NOK.Input[1]");
        }

        if (ba_Block != logicAndAlert_Danger_And_Ch_NOK.Input[1])
        {
          throw new ProfileConstandException(@"logicAndAlert_Alert_And_Ch_NOK.Input[1]");
        }
      }
    }

    /// <summary>
    /// Order matters. SelectedFeeder is set before the subpart loop, because the loop uses that
    /// feeder's list. The first failed check throws and leaves the earlier properties already
    /// updated.
    /// </summary>
    public void ReadFromContainer(AtgContainer container)
    {
      BasisInfo basisInfo = container.GetBlock<BasisInfo>(ba_basisInfo);

      // Alert-Logic-Blocks
      LogicBlock[] logicBlocksAlert = ProfileHelper.GetAllocBlocks<LogicBlock>(container, (byte)13, x => x.Tag == tag);

      var logicOrAlert = logicBlocksAlert[AlertOr];
      var logicOrDanger = logicBlocksAlert[DangerOr];

      DigitalOut digitalOutAlert = container.GetBlock<DigitalOut>(ba_digitalOutAlert);
      // The circuit mode is read from the alert output only. If no entry matches, the selection
      // becomes null.
      SelectedCircuitMode = AvailableCircuitMode.FirstOrDefault(c => c.EnumEntry == digitalOutAlert.Circuitmode);

      // The stored value indexes the feeder list directly. A value of -1 or past the end makes the
      // list indexer throw ArgumentOutOfRangeException.
      SelectedFeeder = AvailableFeeder.ToList()[basisInfo.GetValue<int>(@"DOut" + _digitalOutNumber + @".SelectedFeeder")];

      // COK
      ReadCOKFromContainer(container);

      // Read configuration from container
      // Alert Logic-Or-Calc
      if (logicOrAlert.Type != (ushort)1) { throw new ProfileConstandException(@"LogicOrAlert.Type"); }
      if (logicOrDanger.Type != (ushort)1) { throw new ProfileConstandException(@"LogicOrAlert.Type"); }

      ushort noOfUsedInputs = 0;
      // Uses the same slot counting as WriteToContainer, so each subpart is checked at the slot it
      // was written to.
      foreach (AbstractDigitalOutputSubpartViewModel subPart in _digitalOutputSubpartsDictionary[SelectedFeeder])
      {
        ReadAlertLogicOrBlocks(container, subPart, noOfUsedInputs, logicOrAlert, logicOrDanger);

        if (subPart.FunctionAvailable && subPart.FunctionEnabled)
        {
          noOfUsedInputs++;
        }
      }

      // After the loop, both blocks must report exactly the number of slots that the enabled
      // subparts took.
      if (logicOrAlert.Nofusedinputs != noOfUsedInputs) { throw new ProfileConstandException(@"LogicOrAlert.Nofusedinputs"); }
      if (logicOrDanger.Nofusedinputs != noOfUsedInputs) { throw new ProfileConstandException(@"LogicOrAlert.Nofusedinputs"); }

      // Reached only if every check passed. The values just read become the baseline for
      // HasChanges.
      _changeDetector.SetOriginals();
    }

    /// <summary>
    /// A null container leaves everything untouched. The COK output follows the channel-OK source
    /// in CLOSED circuit mode.
    /// </summary>
    private void WriteCOKToContainer(AtgContainer container)
    {
      if (container == null)
      {
        return;
      }

      DigitalOut digitalOut_COK = container.GetBlock<DigitalOut>(ba_digitalOutCOK);
      Display displayGreenFullOk = container.GetBlock<Display>(ba_ledGreen);

      // do not set bypass settings - in case of COK this has to go through always
      digitalOut_COK.Enablebypass = false;

      digitalOut_COK.Datasource = _channelOkFeeder.ChannelOkSource;
      digitalOut_COK.Circuitmode = CircuitMode.CLOSED;

      // The green LED is on by default. Low priority shows the global warning (fast blink) only
      // when one exists, mid priority turns the LED off on not-OK, and high priority blinks slowly
      // on delayed not-OK.
      displayGreenFullOk.Defaultledpattern = ledstateConst.LED_CHAN_ON;

      if (_channelOkFeeder.GlobalCardWarning != null)
      {
        // If no global warning block set, we can leave it empty
        displayGreenFullOk.Ledout[ProfileHelper.LED_PRIORITY_LOW].Datasource = _channelOkFeeder.GlobalCardWarning;
        displayGreenFullOk.Ledout[ProfileHelper.LED_PRIORITY_LOW].Ledpattern = ledstateConst.LED_CHAN_BLINK_FAST;
      }

      displayGreenFullOk.Ledout[ProfileHelper.LED_PRIORITY_MID].Datasource = _channelOkFeeder.ChannelNotOkSource;
      displayGreenFullOk.Ledout[ProfileHelper.LED_PRIORITY_MID].Ledpattern = ledstateConst.LED_CHAN_OFF;

      displayGreenFullOk.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Datasource = _channelOkFeeder.ChannelDelayedNotOkSource;
      displayGreenFullOk.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Ledpattern = ledstateConst._LED_CHAN_BLINK_SLOW;
    }

    /// <summary>
    /// Checks the same values that WriteCOKToContainer sets. checkInactive is consulted twice,
    /// before any check and again after the default-pattern check, and a true result at either
    /// point skips the rest.
    /// </summary>
    private void ReadCOKFromContainer(AtgContainer container)
    {
      if (container == null)
      {
        return;
      }

      DigitalOut digitalOut_COK = container.GetBlock<DigitalOut>(ba_digitalOutCOK);
      Display displayGreenFullOk = container.GetBlock<Display>(ba_ledGreen);

      //if some block contains inactive values
      if (ProfileHelper.checkInactive())
      {
        return;
      }

      if (digitalOut_COK.Enablebypass) { throw new ProfileConstandException(@"DigitalOut.Cok.Enablebypass"); }
      if (digitalOut_COK.Circuitmode != CircuitMode.CLOSED) { throw new ProfileConstandException(@"DigitalOut.Cok.Circuitmode"); }

      if (digitalOut_COK.Datasource != _channelOkFeeder.ChannelOkSource) { throw new ProfileConstandException(@"DigitalOut.Cok.Datasource"); }

      if (displayGreenFullOk.Defaultledpattern != ledstateConst.LED_CHAN_ON) { throw new ProfileConstandException(@"Display.LedGreen.Defaultledpattern"); }
      if (ProfileHelper.checkInactive())
      {
        return;
      }

      if (_channelOkFeeder.GlobalCardWarning != null)
      {
        if (displayGreenFullOk.Ledout[ProfileHelper.LED_PRIORITY_LOW].Datasource != _channelOkFeeder.GlobalCardWarning) { throw new ProfileConstandException(@"Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW].Datasource"); }
        if (displayGreenFullOk.Ledout[ProfileHelper.LED_PRIORITY_LOW].Ledpattern != ledstateConst.LED_CHAN_BLINK_FAST) { throw new ProfileConstandException(@"Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW]Ledpattern"); }
      }

      if (displayGreenFullOk.Ledout[ProfileHelper.LED_PRIORITY_MID].Datasource != _channelOkFeeder.ChannelNotOkSource) { throw new ProfileConstandException(@"Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_MID].Datasource"); }
      if (displayGreenFullOk.Ledout[ProfileHelper.LED_PRIORITY_MID].Ledpattern != ledstateConst.LED_CHAN_OFF) { throw new ProfileConstandException(@"Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_MID]Ledpattern"); }

      if (displayGreenFullOk.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Datasource != _channelOkFeeder.ChannelDelayedNotOkSource) { throw new ProfileConstandException(@"Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Datasource"); }
      if (displayGreenFullOk.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Ledpattern != ledstateConst._LED_CHAN_BLINK_SLOW) { throw new ProfileConstandException(@"Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Ledpattern"); }
    }

    /// <summary>
    /// Reads the status metadata, sets the alarm-state entries under "C1" or "C2" and writes the
    /// metadata back. Output numbers other than 1 or 2 keep "C1".
    /// </summary>
    private void WriteStatusMetaDataToContainer(AtgContainer configContainer, BlockDataSource AlertBDS, BlockDataSource DangerBDS)
    {
      var statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);

      string outputNumberStr = @"C1";
      switch (_digitalOutNumber)
      {
        case 1: outputNumberStr = @"C1"; break;
        case 2: outputNumberStr = @"C2"; break;
      };

      statusMetaData.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_NAME(outputNumberStr, @"AlarmState") + @".TT", @"lblAlarmState");

      // State 1 is danger, 2 is alert, 3 is channel not OK (taken from the selected feeder's
      // MeasurementNotOkBlockDataSource) and 4 is OK. Each state gets a color key, a data source
      // and a label key.
      statusMetaData.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(1, outputNumberStr, @"AlarmState") + @".C", @"Danger");
      statusMetaData.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(1, outputNumberStr, @"AlarmState") + @".DS", DangerBDS);
      statusMetaData.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(1, outputNumberStr, @"AlarmState") + @".TT", @"lblDanger");

      statusMetaData.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(2, outputNumberStr, @"AlarmState") + @".C", @"Warning");
      statusMetaData.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(2, outputNumberStr, @"AlarmState") + @".DS", AlertBDS);
      statusMetaData.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(2, outputNumberStr, @"AlarmState") + @".TT", @"lblAlert");

      statusMetaData.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(3, outputNumberStr, @"AlarmState") + @".C", @"ChNotOk");
      statusMetaData.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(3, outputNumberStr, @"AlarmState") + @".DS", SelectedFeeder.MeasurementNotOkBlockDataSource);
      statusMetaData.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(3, outputNumberStr, @"AlarmState") + @".TT", @"lblChNotOK");

      // State 4 has no block data source. It is given the constant true instead.
      statusMetaData.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(4, outputNumberStr, @"AlarmState") + @".C", @"Ok");
      statusMetaData.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(4, outputNumberStr, @"AlarmState") + @".C", true);
      statusMetaData.SetElement(GenericUIModule.WidgetDescription.UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(4, outputNumberStr, @"AlarmState") + @".TT", @"lblOk");

      ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
    }

    #region viewmodel properties

    /// <summary>
    /// Looks up the dictionary by SelectedFeeder. A null or unknown feeder makes the dictionary
    /// indexer throw.
    /// </summary>
    public IEnumerable<AbstractDigitalOutputSubpartViewModel> DigitalOutputSubparts
    {
      get
      {
        return _digitalOutputSubpartsDictionary[SelectedFeeder];
      }
    }

    /// <summary>
    /// Resets only the selected feeder's subparts. The other feeders' lists keep their limits.
    /// </summary>
    public void SetDefaultLimits()
    {
      foreach (AbstractDigitalOutputSubpartViewModel subpart in DigitalOutputSubparts)
      {
        subpart.SetDefaultLimits();
      }
    }

    public IMeasurement[] AvailableFeeder
    {
      get
      {
        return _availableFeeder;
      }
    }

    /// <summary>
    /// True only when there are two or more feeders.
    /// </summary>
    public bool FeederSelectionAvailable
    {
      get
      {
        return _availableFeeder.Count() > 1;
      }
    }

    /// <summary>
    /// Selected IMeasurement from dropdownbox
    /// </summary>
    public IMeasurement SelectedFeeder
    {
      get
      {
        return _selectedFeeder;
      }
      // No check that the value is in AvailableFeeder. The notifications make the view rebind to
      // the new subpart list, but _hasChangesOutputParts and MeasureChannel are not recomputed
      // here.
      set
      {
        _selectedFeeder = value;
        RaisePropertyChanged(@"SelectedFeeder");
        RaisePropertyChanged(@"DigitalOutputSubparts");
        RaisePropertyChanged(@"HasChanges");
      }
    }

    #region getter proxies
    /// <summary>
    /// Empty unless the selected feeder's simple threshold subpart exists and is enabled.
    /// </summary>
    public virtual string Unit
    {
      get
      {
        //return empty string if no unit is defined.
        string Unit = "";

        var ThreshHolAlarmVM = getSimpleThresholdViewModel();
        if (ThreshHolAlarmVM != null && ThreshHolAlarmVM.FunctionEnabled)
        {
          Unit = ThreshHolAlarmVM.Unit;
        }
        return Unit;
      }
    }

    /// <summary>
    /// Referenced by name in the Active attributes on Danger and Alarm.
    /// </summary>
    public virtual bool SimpleThresholdActive
    {
      get
      {
        var ThreshHolAlarmVM = getSimpleThresholdViewModel();
        return ThreshHolAlarmVM != null && ThreshHolAlarmVM.FunctionEnabled;
      }
    }

    [Important(true)]
    [DisplayName("lblDangerAlarm")]
    [Description("ttDangerAlarm")]
    [Active("!SimpleThresholdActive")]
    [Order(20)]
    [Unit("!Unit", @"false")]
    public virtual string Danger
    {
      get
      {
        var disabledText = i18nManager.GetResourceDictionary("CommonProfileModule")["lblDisabled"] as string;

        var ThreshHolAlarmVM = getSimpleThresholdViewModel();
        if (ThreshHolAlarmVM != null && ThreshHolAlarmVM.FunctionEnabled)
        {
          return InnerDanger.ToString();
        }
        else
        {
          return disabledText;
        }
      }
      set
      { }
    }

    /// <summary>
    /// please inherit me with the active attribute, if my bypass fct does not affect
    /// </summary>
    [DisplayName("lblDangerAlarm")]
    [Description("ttDangerAlarm")]
    [Unit("!Unit", @"false")]
    public virtual double InnerDanger
    {
      // Returns the threshold even when the subpart is disabled. It returns 0.0 only when no
      // simple threshold subpart exists.
      get
      {
        var ThreshHolAlarmVM = getSimpleThresholdViewModel();
        if (ThreshHolAlarmVM != null)
        {
          return ThreshHolAlarmVM.DangerAlarmThreshold;
        }
        else
        {
          return 0.0;
        }
      }
    }

    [Important(true)]
    [DisplayName("lblAlertAlarm")]
    [Description("ttAlertAlarm")]
    [Active("!SimpleThresholdActive")]
    [Order(10)]
    [Unit("!Unit", @"false")]
    public virtual string Alarm
    {
      get
      {
        var disabledText = i18nManager.GetResourceDictionary("CommonProfileModule")["lblDisabled"] as string;

        var ThreshHolAlarmVM = getSimpleThresholdViewModel();
        if (ThreshHolAlarmVM != null && ThreshHolAlarmVM.FunctionEnabled)
        {
          return InnerAlarm.ToString();
        }
        else
        {
          return disabledText;
        }
      }
    }

    /// <summary>
    /// please inherit me with the active attribute, if my bypass fct does not affect
    /// </summary>
    [DisplayName("lblAlertAlarm")]
    [Description("ttAlertAlarm")]
    [Unit("!Unit", @"false")]
    public virtual double InnerAlarm
    {
      // Alert counterpart of InnerDanger, with the same 0.0 fallback.
      get
      {
        var ThreshHolAlarmVM = getSimpleThresholdViewModel();
        if (ThreshHolAlarmVM != null)
        {
          return ThreshHolAlarmVM.AlertAlarmThreshold;
        }
        else
        {
          return 0.0;
        }
      }
    }
    #endregion getter proxies

    /// <summary>
    /// Returns the first subpart of this type in the selected feeder's list. Any exception, such as
    /// a failed feeder lookup, is logged as a warning and null is returned.
    /// </summary>
    public virtual SimpleThresholdDigitalOutputSubpartViewModel getSimpleThresholdViewModel()
    {
      try
      {
        foreach (AbstractDigitalOutputSubpartViewModel subpart in DigitalOutputSubparts)
        {
          SimpleThresholdDigitalOutputSubpartViewModel result = subpart as SimpleThresholdDigitalOutputSubpartViewModel;
          if (result != null)
          {
            return result;
          }
        }
      }
      catch (Exception e)
      {
        if (log.IsWarnEnabled)
        {
          log.Warn("Error while getSimpleThresholdViewModel()", e);
        }
      }

      return null;
    }

    /// <summary>
    /// Uses the same first-match and log-and-return-null pattern as getSimpleThresholdViewModel.
    /// </summary>
    public PeakVueLimitsDigitalOutputSubpartViewModel getPeakVueLimitsViewModel()
    {
      try
      {
        foreach (AbstractDigitalOutputSubpartViewModel subpart in DigitalOutputSubparts)
        {
          PeakVueLimitsDigitalOutputSubpartViewModel result = subpart as PeakVueLimitsDigitalOutputSubpartViewModel;
          if (result != null)
          {
            return result;
          }
        }
      }
      catch (Exception e)
      {
        if (log.IsWarnEnabled)
        {
          log.Warn("Error while getPeakVueLimitsViewModel()", e);
        }
      }

      return null;
    }

    /// <summary>
    /// Uses the same first-match and log-and-return-null pattern, for the band limits subpart.
    /// </summary>
    public BandLimitsDigitalOutputSubpartViewModel getBandLimitsViewModel()
    {
      try
      {
        foreach (AbstractDigitalOutputSubpartViewModel subpart in DigitalOutputSubparts)
        {
          BandLimitsDigitalOutputSubpartViewModel result = subpart as BandLimitsDigitalOutputSubpartViewModel;
          if (result != null)
          {
            return result;
          }
        }
      }
      catch (Exception e)
      {
        if (log.IsWarnEnabled)
        {
          log.Warn("Error while getBandLimitsViewModel()", e);
        }
      }

      return null;
    }

    /// <summary>
    /// Uses the same first-match and log-and-return-null pattern, for the energy-in-band subpart.
    /// </summary>
    public EnergyInBandLimitsDigitalOutputSubpartViewModel getEnergyInBandLimitsViewModel()
    {
      try
      {
        foreach (AbstractDigitalOutputSubpartViewModel subpart in DigitalOutputSubparts)
        {
          EnergyInBandLimitsDigitalOutputSubpartViewModel result = subpart as EnergyInBandLimitsDigitalOutputSubpartViewModel;
          if (result != null)
          {
            return result;
          }
        }
      }
      catch (Exception e)
      {
        if (log.IsWarnEnabled)
        {
          log.Warn("Error while getEnergyInBandLimitsViewModel()", e);
        }
      }

      return null;
    }

    /// <summary>
    /// Uses the same first-match and log-and-return-null pattern, for the peak phase subpart.
    /// </summary>
    public PeakPhaseDigitalOutputSubpartViewModel getPeakPhaseViewModel()
    {
      try
      {
        foreach (AbstractDigitalOutputSubpartViewModel subpart in DigitalOutputSubparts)
        {
          PeakPhaseDigitalOutputSubpartViewModel result = subpart as PeakPhaseDigitalOutputSubpartViewModel;
          if (result != null)
          {
            return result;
          }
        }
      }
      catch (Exception e)
      {
        if (log.IsWarnEnabled)
        {
          log.Warn("Error while getPeakPhaseViewModel()", e);
        }
      }

      return null;
    }

    /// <summary>
    /// Setting or Getting SelctedCircuitMode (ViewModel property)
    /// </summary>
    [DisplayName("lblCircuitMode")]
    [Description("ttCircuitMode")]
    [Group("Output")]
    [Order(140)]
    [Selection("AvailableCircuitMode", "DisplayName")]
    public CircuitModeI18NWrapper SelectedCircuitMode
    {
      get
      {
        return _selectedcircuitMode;
      }
      set
      {
        // Watched by the change detector. ReadFromContainer sets it from the alert output's
        // circuit mode.
        _selectedcircuitMode = value;
        RaisePropertyChanged(@"SelectedCircuitMode");
      }
    }

    /// <summary>
    /// Getting AvailableCircuitMode (ViewModel property)
    /// </summary>
    public ObservableCollection<CircuitModeI18NWrapper> AvailableCircuitMode
    {
      get
      {
        return _availableCircuitMode;
      }
      private set
      {
        _availableCircuitMode = value;
        RaisePropertyChanged(@"AvailableCircuitMode");
      }
    }

    public virtual CommonDeviceInterfaces.Device.IConfigurableDevice EditorDeviceContext
    {
      get
      {
        return _editorDeviceContext;
      }
      // The context is passed to the subparts of every feeder, not only the selected one, so
      // switching feeders keeps them consistent.
      set
      {
        _editorDeviceContext = value;

        foreach (var subpartsPerFeeder in _digitalOutputSubpartsDictionary)
        {
          foreach (var subpart in subpartsPerFeeder.Value)
          {
            subpart.EditorDeviceContext = EditorDeviceContext;
          }
        }

        RaisePropertyChanged("EditorDeviceContext");
      }
    }


    public AbstractConfigProfile Profile
    {
      get
      {
        return _profile;
      }
      // Only stored. Nothing shown here reads it.
      set
      {
        _profile = value;
      }
    }

    public ChannelEnum MeasureChannel
    {
      get { return _measureChannel; }
    }

    #endregion viewmodel properties
    #endregion methods

    /// <summary>
    /// The report level is _cfgGroup.UiOrder plus the output number. For example, UiOrder 40 on
    /// output 2 gives 42 for this output and 43 for each enabled, available subpart. _cfgGroup must
    /// exist, which it does when this runs as the group's delegate.
    /// </summary>
    protected virtual List<ReportItem> GetReportItems(int hierarchie)
    {
      List<ReportItem> reportItemList = new List<ReportItem>();

      int hier = _cfgGroup.UiOrder + _digitalOutNumber;
      reportItemList.AddRange(ReportItemCreator.GetReportItemList(this, this.Name, @"(Output)|(Output_O)", ResKeyGroupName, hier, 100));

      foreach (var part in DigitalOutputSubparts.Where(d => d.FunctionAvailable && d.FunctionEnabled))
      {
        reportItemList.AddRange(ReportItemCreator.GetReportItemList(part, string.Format("{0} - {1}", Name, part.DisplayName), part.Group, ResKeyGroupName + part.DisplayName, hier + 1, 100));
      }

      return reportItemList;
    }

    #region Other Properties
    /// <summary>
    /// Recomputed on every get. Output 1 or 2 gives its own key, and any other number falls back to
    /// "lblDigitalOutpus".
    /// </summary>
    public string ResKeyGroupName
    {
      get
      {
        switch (_digitalOutNumber)
        {
          case 1:
            _resKeyGroupName = "lblDigitalOut1";
            break;
          case 2:
            _resKeyGroupName = "lblDigitalOut2";
            break;
          default:
            _resKeyGroupName = "lblDigitalOutpus";
            break;
        }
        return _resKeyGroupName;
      }
    }
    #endregion Other Properties
  }
}
