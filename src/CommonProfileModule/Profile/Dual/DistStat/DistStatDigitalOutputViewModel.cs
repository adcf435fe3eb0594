/*
 * Links one numbered digital output (1 or 2) between its editable view-model state and the blocks
 * of a device configuration container. The constructor builds one subpart per feeder, picks block
 * addresses and a logic-block tag from the output number, fills the circuit-mode list and takes a
 * change-detection baseline. WriteToContainer allocates two tagged OR logic blocks, feeds them
 * from the enabled subparts of the selected feeder, and wires the alert and danger outputs, the
 * red and green LEDs, the COK output and the status metadata. ReadFromContainer restores the
 * circuit mode and feeder, checks every fixed setting by throwing ProfileConstandException on any
 * mismatch, and then resets the change baseline. Subpart PropertyChanged events drive HasChanges,
 * the group check level and the Danger, Alarm and Unit summary strings.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile.DigitalOutputSubparts;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using GenericUIModule.WidgetDescription;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;

namespace CommonProfileModule.Profile.Dual.DistStat
{
  /// <summary>
  /// Exposes one digital output as a profile part with a COK bypass setting, which it forwards to
  /// the selected feeder.
  /// </summary>
  [I18N("CommonProfileModule")]
  public class DistStatDigitalOutputViewModel : BindableBase, IProfilePart, IBypassCokOutput, IBypassCok
  {
    /// <summary>
    /// Used only by getSimpleThresholdViewModel, to log at warn level any exception raised while it
    /// enumerates subparts.
    /// </summary>
    private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof (DistStatDigitalOutputViewModel));
    private const int AlertOr = 0;
    private const int DangerOr = 1;
    /// <summary>
    /// Holds the per-output key "DOut{n}.SelectedFeeder", which stores the index of the selected
    /// feeder in AvailableFeeder.
    /// </summary>
    private BlockAddress ba_basisInfo;
    /// <summary>
    /// Written into both allocated logic blocks so that ReadFromContainer can find them again by
    /// predicate. It is 65 for output 1, 66 for output 2, and stays 0 for any other number.
    /// </summary>
    private ushort tag;
    /// <summary>
    /// This address and the four after it are set only in the constructor switch, so they stay null
    /// for output numbers other than 1 and 2.
    /// </summary>
    private BlockAddress ba_digitalOutCOK;
    private BlockAddress ba_digitalOutAlert;
    private BlockAddress ba_digitalOutDanger;
    private BlockAddress ba_ledRed;
    private BlockAddress ba_ledGreen;
    /// <summary>
    /// Taken from ProfileFunctions and used as the bypass function of both the alert and the danger
    /// outputs, never of the COK output.
    /// </summary>
    private BlockAddress ba_externBlocking;
    private BlockAddress ba_SystemState = new BlockAddress((byte) 25, (byte) 1, (short) 0);
    /// <summary>
    /// Optional. When null, the green LED's low-priority slot is neither written nor checked.
    /// </summary>
    private BlockAddress ba_globalCardWarning;
    /// <summary>
    /// These three sources are derived from the output number: n, n+16 and n+19. For output 2 that
    /// gives indices 2, 18 and 21.
    /// </summary>
    private BlockAddress ba_channelOkSource;
    private BlockAddress ba_channelNotOkSource;
    private BlockAddress ba_channelDelayedNotOkSource;
    private IMeasurement[] _availableFeeder;
    private IMeasurement _selectedFeeder;
    private int _digitalOutNumber;
    private LEDStateConst ledstateConst = new LEDStateConst();
    /// <summary>
    /// Maps each feeder to its own subpart list. The constructor puts exactly one subpart in each
    /// list, and writing, reading, checking and change tracking use only the list of
    /// SelectedFeeder.
    /// </summary>
    private Dictionary<IMeasurement, IEnumerable<DistStatDigitalOutputSubpartViewModel>> _digitalOutputSubpartsDictionary = new Dictionary<IMeasurement, IEnumerable<DistStatDigitalOutputSubpartViewModel>>();
    /// <summary>
    /// May be null. When set, its external-blocking event keeps BypassAffectsCokAvailable up to
    /// date.
    /// </summary>
    private AbstractDigitalInViewModel feederDi;
    private ChangeDetector<DistStatDigitalOutputViewModel> _changeDetector;
    /// <summary>
    /// Assigned inside CreateConfigGroups, so it stays null until ConfigGroups is first read;
    /// HasChanges_PropertyChanged checks for that.
    /// </summary>
    private ProfileConfigGroup _cfgGroup;
    private IEnumerable<ProfileConfigGroup> _configGroups;
    private bool _bypassAffectsCokAvailable;
    private CircuitModeI18NWrapper _selectedcircuitMode;
    private ObservableCollection<CircuitModeI18NWrapper> _availableCircuitMode = new ObservableCollection<CircuitModeI18NWrapper>();
    /// <summary>
    /// Resolved from ServiceLocator while the field initializers run, so the locator must be
    /// configured before any instance is created.
    /// </summary>
    private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
    /// <summary>
    /// Own-property change flag set by the change detector. The next field holds the subpart flag,
    /// and HasChanges ORs the two.
    /// </summary>
    private bool _hasChanges;
    private bool _hasChangesOutputParts;
    private AbstractConfigProfile _profile;
    private ChannelEnum _measureChannel;
    /// <summary>
    /// Overwritten on every ResKeyGroupName read, so it acts only as scratch storage.
    /// </summary>
    private string _resKeyGroupName;

    /// <summary>
    /// Creates output 1 with no card warning, no feeder input and no feeders. SelectedFeeder is
    /// then null, and members that index the dictionary with it get the ArgumentNullException a
    /// Dictionary raises for a null key.
    /// </summary>
    public DistStatDigitalOutputViewModel()
      : this(1, (BlockAddress) null, (AbstractDigitalInViewModel) null, Array.Empty<IMeasurement>())
    {
    }

    /// <summary>
    /// Derives every address and the tag from digitalOutNumber, and takes the first element of
    /// availableFeeder as the initial selection.
    /// </summary>
    public DistStatDigitalOutputViewModel(
      int digitalOutNumber,
      BlockAddress globalCardWarning,
      AbstractDigitalInViewModel _feederDi,
      params IMeasurement[] availableFeeder)
    {
      this.feederDi = _feederDi;
      this._digitalOutNumber = digitalOutNumber;
      if (this.feederDi != null)
      {
        // Subscribes first and then runs the handler once, so BypassAffectsCokAvailable reflects
        // the current blocking state immediately, not only after the next event.
        this.feederDi.OnExternalBlockingChanged += new EventHandler(this.FeederDi_OnExternalBlockingChanged);
        this.FeederDi_OnExternalBlockingChanged();
      }
      this.ba_globalCardWarning = globalCardWarning;
      this._availableFeeder = availableFeeder;
      // FirstOrDefault yields null for an empty array, which leaves no feeder selected.
      this._selectedFeeder = ((IEnumerable<IMeasurement>) availableFeeder).FirstOrDefault<IMeasurement>();
      // The channel is read from the first feeder; without feeders it keeps its default.
      if (this._selectedFeeder != null)
        this._measureChannel = ((IEnumerable<IMeasurement>) availableFeeder).FirstOrDefault<IMeasurement>().MeasureChannel;
      this._digitalOutputSubpartsDictionary.Clear();
      this.ba_channelOkSource = new BlockAddress((byte) 4, (byte) 1, (short) this._digitalOutNumber);
      this.ba_channelNotOkSource = new BlockAddress((byte) 4, (byte) 1, (short) (this._digitalOutNumber + 16));
      this.ba_channelDelayedNotOkSource = new BlockAddress((byte) 4, (byte) 1, (short) (this._digitalOutNumber + 19));
      // Each feeder gets a fresh list with one enabled subpart. A feeder listed twice has its list
      // replaced on the second pass, while the first subpart stays subscribed.
      foreach (IMeasurement key in availableFeeder)
      {
        this._digitalOutputSubpartsDictionary[key] = (IEnumerable<DistStatDigitalOutputSubpartViewModel>) new List<DistStatDigitalOutputSubpartViewModel>()
        {
          new DistStatDigitalOutputSubpartViewModel(key, digitalOutNumber)
          {
            FunctionEnabled = true
          }
        };
        // Subscribing every subpart lets edits inside a subpart reach HasChanges, the group check
        // level and the summary strings.
        foreach (DistStatDigitalOutputSubpartViewModel digitalOutputSubpart in this._digitalOutputSubpartsDictionary[key])
          digitalOutputSubpart.PropertyChanged += new PropertyChangedEventHandler(this.HasChanges_PropertyChanged);
      }
      this.ba_basisInfo = new BlockAddress((byte) 10, (byte) 1, (short) 0);
      this.ba_externBlocking = ProfileFunctions.Ba_ExternBlockingFct;
      // Outputs 1 and 2 use separate DigitalOut and Display indices in the same block groups. The
      // COK output has the highest index of each trio.
      switch (this._digitalOutNumber)
      {
        case 1:
          this.tag = (ushort) 65;
          this.ba_digitalOutCOK = new BlockAddress((byte) 8, (byte) 3, (short) 0);
          this.ba_digitalOutAlert = new BlockAddress((byte) 8, (byte) 2, (short) 0);
          this.ba_digitalOutDanger = new BlockAddress((byte) 8, (byte) 1, (short) 0);
          this.ba_ledGreen = new BlockAddress((byte) 9, (byte) 1, (short) 0);
          this.ba_ledRed = new BlockAddress((byte) 9, (byte) 3, (short) 0);
          break;
        case 2:
          this.tag = (ushort) 66;
          this.ba_digitalOutCOK = new BlockAddress((byte) 8, (byte) 6, (short) 0);
          this.ba_digitalOutAlert = new BlockAddress((byte) 8, (byte) 5, (short) 0);
          this.ba_digitalOutDanger = new BlockAddress((byte) 8, (byte) 4, (short) 0);
          this.ba_ledGreen = new BlockAddress((byte) 9, (byte) 2, (short) 0);
          this.ba_ledRed = new BlockAddress((byte) 9, (byte) 4, (short) 0);
          break;
      }
      // Circuit mode 1 is added first, so it becomes the default selection on the next line and
      // the baseline for change detection.
      this.AvailableCircuitMode.Add(new CircuitModeI18NWrapper((CircuitMode) 1, "CommonProfileModule"));
      this.AvailableCircuitMode.Add(new CircuitModeI18NWrapper((CircuitMode) 0, "CommonProfileModule"));
      this.SelectedCircuitMode = this.AvailableCircuitMode.FirstOrDefault<CircuitModeI18NWrapper>();
      // Runs last so that the original snapshot already contains the default circuit mode and the
      // first feeder.
      this.InitChangeDetector();
    }

    /// <summary>
    /// The optional parameters let the constructor call this handler directly. The result is true
    /// when external blocking is selected either for -1 or for this output's number.
    /// </summary>
    private void FeederDi_OnExternalBlockingChanged(object sender = null, EventArgs e = null)
    {
      this.BypassAffectsCokAvailable = this.feederDi.IsExternalBlockingSelected(-1) || this.feederDi.IsExternalBlockingSelected(this._digitalOutNumber);
    }

    /// <summary>
    /// Builds a single I18n group whose view gets this object as DataContext. Its summary covers
    /// all properties (pattern ".*") for this output's channel, and GetReportItems supplies its
    /// report entries. The group is also stored in _cfgGroup as a side effect.
    /// </summary>
    protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
    {
      return (IEnumerable<ProfileConfigGroup>) new List<ProfileConfigGroup>()
      {
        (this._cfgGroup = (ProfileConfigGroup) new I18nProfileConfigGroup("CommonProfileModule", this.ResKeyGroupName, (Func<object, FrameworkElement>) (x => (FrameworkElement) new DigitalOutputConfigGroupView()
        {
          DataContext = x
        }), (object) this, (GroupSummary) new DavGroupSummary((object) this, ".*")
        {
          Column = OverviewColumn.Output,
          Channel = this.MeasureChannel,
          Type = GroupType.DigitalOutput
        }, new Func<int, List<ReportItem>>(this.GetReportItems), (Func<IEnumerable<ProfileConfigGroup>>) null)
        {
          // Starting check level: the worst CheckLevel among the available subparts of the feeder
          // selected at creation time. After that, HasChanges_PropertyChanged recomputes it.
          CheckLevel = CheckResult.GetWorst(this._digitalOutputSubpartsDictionary[this.SelectedFeeder].Where<DistStatDigitalOutputSubpartViewModel>((Func<DistStatDigitalOutputSubpartViewModel, bool>) (x => x.FunctionAvailable)).Select<DistStatDigitalOutputSubpartViewModel, CheckLevel>((Func<DistStatDigitalOutputSubpartViewModel, CheckLevel>) (x => x.CheckLevel)))
        })
      };
    }

    /// <summary>
    /// Created lazily once and cached. Later feeder changes don't rebuild the group; only its
    /// CheckLevel is refreshed.
    /// </summary>
    public IEnumerable<ProfileConfigGroup> ConfigGroups
    {
      get
      {
        if (this._configGroups == null)
          this._configGroups = this.CreateConfigGroups();
        return this._configGroups;
      }
    }

    /// <summary>
    /// Joins the localized label, a space and the output number, for example the label followed by
    /// " 2". If the lookup yields null, the null-conditional gives null, which concatenates as
    /// empty, leaving just " 2".
    /// </summary>
    public string Name => this.i18nManager.GetResourceDictionary("CommonProfileModule")["lblDigitalOutputs"]?.ToString() + " " + this._digitalOutNumber.ToString();

    /// <summary>
    /// Order matters: the logic blocks are allocated and tagged before the subparts add their
    /// inputs, and the LEDs and metadata are wired to the logic block addresses only after those
    /// blocks exist. The COK output and green LED are written between these steps.
    /// </summary>
    public void WriteToContainer(AtgContainer container)
    {
      BasisInfo basisInfo = container.GetBlock<BasisInfo>(this.ba_basisInfo);
      // Allocates two blocks of group 13 and stamps each with this output's tag. The first becomes
      // the alert OR and the second the danger OR, and ReadFromContainer assumes the same order.
      LogicBlock[] allocatedBlocks = ProfileHelper.AllocBlocks<LogicBlock>(container, (byte) 13, 2, (Action<LogicBlock>) (x => x.Tag = this.tag));
      LogicBlock logicOrAlert = allocatedBlocks[0];
      LogicBlock logicOrDanger = allocatedBlocks[1];
      DigitalOut digitalOutAlert = container.GetBlock<DigitalOut>(this.ba_digitalOutAlert);
      DigitalOut digitalOutDanger = container.GetBlock<DigitalOut>(this.ba_digitalOutDanger);
      Display ledRed = container.GetBlock<Display>(this.ba_ledRed);
      // Stores the position of SelectedFeeder in AvailableFeeder, so with feeders [A, B] and B
      // selected the stored value is 1. A feeder missing from the array would store -1.
      basisInfo.SetValue("DOut" + this._digitalOutNumber.ToString() + ".SelectedFeeder", ((IEnumerable<IMeasurement>) this.AvailableFeeder).ToList<IMeasurement>().IndexOf(this.SelectedFeeder));
      this.WriteCOKToContainer(container);
      // ReadFromContainer insists on exactly this Type value for both logic blocks.
      logicOrAlert.Type = (ushort) 1;
      logicOrDanger.Type = (ushort) 1;
      // Counts only subparts that are both available and enabled, so inputs are packed without
      // gaps. If a list held a disabled subpart followed by an enabled one, the enabled one would
      // land in Input[0] with a count of 1.
      ushort usedInputCount = 0;
      foreach (DistStatDigitalOutputSubpartViewModel digitalOutputSubpart in this._digitalOutputSubpartsDictionary[this.SelectedFeeder])
      {
        if (digitalOutputSubpart.FunctionAvailable)
        {
          // Available subparts write their own blocks even when disabled; only enabled ones are
          // connected to the OR inputs.
          digitalOutputSubpart.WriteToContainer(container);
          if (digitalOutputSubpart.FunctionEnabled)
          {
            logicOrAlert.Input[usedInputCount] = digitalOutputSubpart.AlertSource;
            logicOrDanger.Input[usedInputCount] = digitalOutputSubpart.DangerSource;
            ++usedInputCount;
          }
        }
      }
      logicOrAlert.Nofusedinputs = usedInputCount;
      logicOrDanger.Nofusedinputs = usedInputCount;
      // Each output reads the DIAG value of its own OR block, shares the selected circuit mode,
      // and unlike the COK output has bypass enabled through the external-blocking function.
      digitalOutAlert.Datasource = logicOrAlert.Address.GetValueAddr(ProfileHelper.DIAG);
      digitalOutAlert.Circuitmode = this.SelectedCircuitMode.EnumEntry;
      digitalOutAlert.Bypassfct = this.ba_externBlocking;
      digitalOutAlert.Enablebypass = true;
      digitalOutDanger.Datasource = logicOrDanger.Address.GetValueAddr(ProfileHelper.DIAG);
      digitalOutDanger.Circuitmode = this.SelectedCircuitMode.EnumEntry;
      digitalOutDanger.Bypassfct = this.ba_externBlocking;
      digitalOutDanger.Enablebypass = true;
      // Red LED: default pattern _LED_CHAN_OFF, slow blink at mid priority from the alert OR, and
      // steady on at high priority from the danger OR.
      ledRed.Defaultledpattern = this.ledstateConst._LED_CHAN_OFF;
      ledRed.Ledout[ProfileHelper.LED_PRIORITY_MID].Datasource = logicOrAlert.Address.GetValueAddr(ProfileHelper.DIAG);
      ledRed.Ledout[ProfileHelper.LED_PRIORITY_MID].Ledpattern = this.ledstateConst.LED_CHAN_BLINK_SLOW;
      ledRed.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Datasource = logicOrDanger.Address.GetValueAddr(ProfileHelper.DIAG);
      ledRed.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Ledpattern = this.ledstateConst.LED_CHAN_ON;
      // Both status sources read the SystemStatus block at (25,1,0), in the _LogicStatus element
      // at the logic block's Index minus 1. A logic block with Index 3 therefore reads element 2.
      this.WriteStatusMetaDataToContainer(container, BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(new BlockAddress((byte) 25, (byte) 1, (short) 0), (Expression<Func<SystemStatus, ushort>>) (s => s._LogicStatus[logicOrAlert.Address.Index - 1]), (ushort) 2, new uint?(1U)), BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>(new BlockAddress((byte) 25, (byte) 1, (short) 0), (Expression<Func<SystemStatus, ushort>>) (s => s._LogicStatus[logicOrDanger.Address.Index - 1]), (ushort) 2, new uint?(1U)));
    }

    /// <summary>
    /// Mirrors WriteToContainer and validates it. Circuit mode and feeder are restored first,
    /// because the subpart loop uses the selected feeder's list. Any mismatch throws, and
    /// properties already assigned before the throw keep their new values.
    /// </summary>
    public void ReadFromContainer(AtgContainer container)
    {
      BasisInfo basisInfo = container.GetBlock<BasisInfo>(this.ba_basisInfo);
      // Finds the blocks by tag and relies on the alert block coming before the danger block,
      // matching the allocation order in WriteToContainer.
      LogicBlock[] allocBlocks = ProfileHelper.GetAllocBlocks<LogicBlock>(container, (byte) 13, (Predicate<LogicBlock>) (x => x.Tag == this.tag));
      LogicBlock logicOrAlert = allocBlocks[0];
      LogicBlock logicOrDanger = allocBlocks[1];
      DigitalOut digitalOutAlert = container.GetBlock<DigitalOut>(this.ba_digitalOutAlert);
      // FirstOrDefault gives null when the stored circuit mode matches neither of the two entries.
      this.SelectedCircuitMode = this.AvailableCircuitMode.FirstOrDefault<CircuitModeI18NWrapper>((Func<CircuitModeI18NWrapper, bool>) (c => c.EnumEntry == digitalOutAlert.Circuitmode));
      // The stored index goes straight into a list indexer, so an index of -1 or past the end
      // throws ArgumentOutOfRangeException.
      this.SelectedFeeder = this.AvailableFeeder.ToList<IMeasurement>()[basisInfo.GetValue<int>("DOut" + this._digitalOutNumber.ToString() + ".SelectedFeeder")];
      this.ReadCOKFromContainer(container);
      if (logicOrAlert.Type != (ushort) 1)
        throw new ProfileConstandException("LogicOrAlert.Type", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadFromContainer), 270);
      if (logicOrDanger.Type != (ushort) 1)
        throw new ProfileConstandException("LogicOrDanger.Type", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadFromContainer), 272);
      // Repeats the packing count from WriteToContainer, requiring each enabled subpart's alert
      // and danger sources to sit in the same slot position they were written to.
      ushort usedInputCount = 0;
      foreach (DistStatDigitalOutputSubpartViewModel digitalOutputSubpart in this._digitalOutputSubpartsDictionary[this.SelectedFeeder])
      {
        if (digitalOutputSubpart.FunctionAvailable)
        {
          digitalOutputSubpart.ReadFromContainer(container);
          if (digitalOutputSubpart.FunctionEnabled)
          {
            if (logicOrAlert.Input[usedInputCount] != digitalOutputSubpart.AlertSource)
              throw new ProfileConstandException("LogicOrAlert.Input[0]", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadFromContainer), 284);
            if (logicOrDanger.Input[usedInputCount] != digitalOutputSubpart.DangerSource)
              throw new ProfileConstandException("LogicOrDanger.Input[0]", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadFromContainer), 286);
            ++usedInputCount;
          }
        }
      }
      // The stored input counts must equal the number of enabled, available subparts of the
      // selected feeder.
      if (logicOrAlert.Nofusedinputs != usedInputCount)
        throw new ProfileConstandException("LogicOrAlert.Nofusedinputs", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadFromContainer), 293);
      if (logicOrDanger.Nofusedinputs != usedInputCount)
        throw new ProfileConstandException("LogicOrDanger.Nofusedinputs", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadFromContainer), 295);
      // Takes the values just loaded as the new baseline, so a freshly read profile reports no
      // changes.
      this._changeDetector.SetOriginals();
    }

    /// <summary>
    /// Returns silently for a null container. The COK output is fixed: bypass off, circuit mode 1,
    /// driven by the channel OK source of this output.
    /// </summary>
    private void WriteCOKToContainer(AtgContainer container)
    {
      if (container == null)
        return;
      DigitalOut digitalOutCOKBlock = container.GetBlock<DigitalOut>(this.ba_digitalOutCOK);
      Display ledGreen = container.GetBlock<Display>(this.ba_ledGreen);
      digitalOutCOKBlock.Enablebypass = false;
      digitalOutCOKBlock.Circuitmode = (CircuitMode) 1;
      digitalOutCOKBlock.Datasource = this.ba_channelOkSource;
      // Green LED: steady on by default. The low-priority slot fast-blinks on the card warning
      // when one is given, the mid-priority slot turns the LED off on channel-not-OK, and the
      // high-priority slot slow-blinks on delayed not-OK.
      ledGreen.Defaultledpattern = this.ledstateConst.LED_CHAN_ON;
      if (this.ba_globalCardWarning != (BlockAddress) null)
      {
        ledGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW].Datasource = this.ba_globalCardWarning;
        ledGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW].Ledpattern = this.ledstateConst.LED_CHAN_BLINK_FAST;
      }
      ledGreen.Ledout[ProfileHelper.LED_PRIORITY_MID].Datasource = this.ba_channelNotOkSource;
      ledGreen.Ledout[ProfileHelper.LED_PRIORITY_MID].Ledpattern = this.ledstateConst.LED_CHAN_OFF;
      ledGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Datasource = this.ba_channelDelayedNotOkSource;
      ledGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Ledpattern = this.ledstateConst._LED_CHAN_BLINK_SLOW;
    }

    /// <summary>
    /// Checks the same fixed COK values that WriteCOKToContainer writes, throwing on the first
    /// mismatch, and returns silently for a null container.
    /// </summary>
    private void ReadCOKFromContainer(AtgContainer container)
    {
      if (container == null)
        return;
      DigitalOut digitalOutCOKBlock = container.GetBlock<DigitalOut>(this.ba_digitalOutCOK);
      Display ledGreen = container.GetBlock<Display>(this.ba_ledGreen);
      if (digitalOutCOKBlock.Enablebypass)
        throw new ProfileConstandException("DigitalOut.Cok.Enablebypass", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadCOKFromContainer), 349);
      if ((int) digitalOutCOKBlock.Circuitmode != 1)
        throw new ProfileConstandException("DigitalOut.Cok.Circuitmode", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadCOKFromContainer), 351);
      if (digitalOutCOKBlock.Datasource != this.ba_channelOkSource)
        throw new ProfileConstandException("DigitalOut.Cok.Datasource", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadCOKFromContainer), 354);
      if ((int) ledGreen.Defaultledpattern != (int) this.ledstateConst.LED_CHAN_ON)
        throw new ProfileConstandException("Display.LedGreen.Defaultledpattern", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadCOKFromContainer), 357);
      // When ProfileHelper.checkInactive() returns true, the green LED slot checks below are
      // skipped and only the output and default pattern are verified.
      if (ProfileHelper.checkInactive())
        return;
      if (this.ba_globalCardWarning != (BlockAddress) null)
      {
        if (ledGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW].Datasource != this.ba_globalCardWarning)
          throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW].Datasource", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadCOKFromContainer), 363);
        if ((int) ledGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW].Ledpattern != (int) this.ledstateConst.LED_CHAN_BLINK_FAST)
          throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_LOW]Ledpattern", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadCOKFromContainer), 364);
      }
      if (ledGreen.Ledout[ProfileHelper.LED_PRIORITY_MID].Datasource != this.ba_channelNotOkSource)
        throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_MID].Datasource", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadCOKFromContainer), 367);
      if ((int) ledGreen.Ledout[ProfileHelper.LED_PRIORITY_MID].Ledpattern != (int) this.ledstateConst.LED_CHAN_OFF)
        throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_MID]Ledpattern", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadCOKFromContainer), 368);
      if (ledGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Datasource != this.ba_channelDelayedNotOkSource)
        throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Datasource", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadCOKFromContainer), 370);
      if ((int) ledGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Ledpattern != (int) this.ledstateConst._LED_CHAN_BLINK_SLOW)
        throw new ProfileConstandException("Display.LedGreen.Ledout[ProfileHelper.LED_PRIORITY_HIGH].Ledpattern", "d:\\AzureAgent\\1\\s\\src\\CommonProfileModule\\Profile\\Dual\\DistStat\\DistStatDigitalOutputViewModel.cs", nameof (ReadCOKFromContainer), 371);
    }

    /// <summary>
    /// Fills the AlarmState card field for label C1 or C2. Output numbers other than 1 and 2 fall
    /// back to C1 through the initial value.
    /// </summary>
    private void WriteStatusMetaDataToContainer(
      AtgContainer configContainer,
      BlockDataSource AlertBDS,
      BlockDataSource DangerBDS)
    {
      BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(configContainer);
      string str = "C1";
      switch (this._digitalOutNumber)
      {
        case 1:
          str = "C1";
          break;
        case 2:
          str = "C2";
          break;
      }
      // Four states are set: 1 uses the danger data source, 2 the alert data source, 3 the
      // selected feeder's not-OK source, and 4 is set to the literal true. Each state has a color
      // key and a text resource key.
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME(str, "AlarmState") + ".TT", "lblAlarmState");
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(1, str, "AlarmState") + ".C", "Danger");
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(1, str, "AlarmState") + ".DS", DangerBDS);
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(1, str, "AlarmState") + ".TT", "lblDanger");
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(2, str, "AlarmState") + ".C", "Warning");
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(2, str, "AlarmState") + ".DS", AlertBDS);
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(2, str, "AlarmState") + ".TT", "lblAlert");
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(3, str, "AlarmState") + ".C", "ChNotOk");
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(3, str, "AlarmState") + ".DS", this.SelectedFeeder.MeasurementNotOkBlockDataSource);
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(3, str, "AlarmState") + ".TT", "lblChNotOK");
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_COLOR(4, str, "AlarmState") + ".C", "Ok");
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_DSRC(4, str, "AlarmState") + ".C", true);
      statusMetaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_STATE_TEXT(4, str, "AlarmState") + ".TT", "lblOk");
      // The modified document is written back, so it must be fetched and stored in the same call
      // sequence.
      ProfileHelper.SetStatusMetaData(configContainer, statusMetaData);
    }

    /// <summary>
    /// Always the selected feeder's list. The SelectedFeeder setter raises this property's change
    /// so that bindings switch lists.
    /// </summary>
    public IEnumerable<DistStatDigitalOutputSubpartViewModel> DigitalOutputSubparts => (IEnumerable<DistStatDigitalOutputSubpartViewModel>) this._digitalOutputSubpartsDictionary[this.SelectedFeeder];

    public IMeasurement[] AvailableFeeder => this._availableFeeder;

    /// <summary>
    /// True only with two or more feeders; a single feeder or none hides the selection.
    /// </summary>
    public bool FeederSelectionAvailable => this._availableFeeder.Count<IMeasurement>() > 1;

    public IMeasurement SelectedFeeder
    {
      get => this._selectedFeeder;
      // Raises on every assignment without an equality check, and also raises
      // DigitalOutputSubparts, since that property depends on this value.
      set
      {
        this._selectedFeeder = value;
        this.RaisePropertyChanged(nameof (SelectedFeeder));
        this.RaisePropertyChanged("DigitalOutputSubparts");
      }
    }

    public bool BypassAffectsCokAvailable
    {
      get => this._bypassAffectsCokAvailable;
      set
      {
        this._bypassAffectsCokAvailable = value;
        this.RaisePropertyChanged(nameof (BypassAffectsCokAvailable));
      }
    }

    /// <summary>
    /// For a combined feeder, output 1 maps to BypassAffectsCok and every other output number to
    /// BypassAffectsCok2. A plain IBypassCok feeder uses its own value. Any other feeder, including
    /// null, reads as true, and the setter then stores nothing but still raises the change.
    /// </summary>
    public bool BypassAffectsCok
    {
      get
      {
        if (this.SelectedFeeder is IBypassCokCombined combinedFeeder)
          return this._digitalOutNumber != 1 ? combinedFeeder.BypassAffectsCok2 : combinedFeeder.BypassAffectsCok;
        return !(this.SelectedFeeder is IBypassCok bypassFeeder) || bypassFeeder.BypassAffectsCok;
      }
      set
      {
        if (this.SelectedFeeder is IBypassCokCombined combinedFeeder)
        {
          if (this._digitalOutNumber == 1)
            combinedFeeder.BypassAffectsCok = value;
          else
            combinedFeeder.BypassAffectsCok2 = value;
        }
        else if (this.SelectedFeeder is IBypassCok bypassFeeder)
          bypassFeeder.BypassAffectsCok = value;
        this.RaisePropertyChanged(nameof (BypassAffectsCok));
      }
    }

    /// <summary>
    /// Summary text for the danger band: the localized "lblDisabled" unless the first subpart
    /// exists and is enabled.
    /// </summary>
    [Important(true)]
    [DisplayName("lblDangerAlarm")]
    [Order(20)]
    public string Danger
    {
      get
      {
        string format = this.i18nManager.GetResourceDictionary("CommonProfileModule")["lblDisabled"] as string;
        DistStatDigitalOutputSubpartViewModel simpleThresholdViewModel = this.getSimpleThresholdViewModel();
        if (simpleThresholdViewModel != null && simpleThresholdViewModel.FunctionEnabled)
        {
          // Each threshold goes through Convert.ToSingle with InvariantCulture and is then
          // converted for the millimeter unit. Converted values -0.5 and 1.25 produce "-0.5 ...
          // 1.25" followed by the unit name, since "0.###" drops trailing zeros.
          float negativeThreshold = (float) this.i18nManager.ConvertValue(Convert.ToSingle((object) simpleThresholdViewModel.NegDangerAlarmThreshold, (IFormatProvider) CultureInfo.InvariantCulture), "unit_millimeter");
          float positiveThreshold = (float) this.i18nManager.ConvertValue(Convert.ToSingle((object) simpleThresholdViewModel.PosDangerAlarmThreshold, (IFormatProvider) CultureInfo.InvariantCulture), "unit_millimeter");
          format = string.Format("{0:0.###} ... {1:0.###} {2}", negativeThreshold, positiveThreshold, this.i18nManager.GetUnitName("unit_millimeter"));
        }
        return format;
      }
      set
      {
      }
    }

    /// <summary>
    /// Same construction as Danger, built from the negative and positive alert thresholds.
    /// </summary>
    [Important(true)]
    [DisplayName("lblAlertAlarm")]
    [Order(10)]
    public string Alarm
    {
      get
      {
        string format = this.i18nManager.GetResourceDictionary("CommonProfileModule")["lblDisabled"] as string;
        DistStatDigitalOutputSubpartViewModel simpleThresholdViewModel = this.getSimpleThresholdViewModel();
        if (simpleThresholdViewModel != null && simpleThresholdViewModel.FunctionEnabled)
        {
          float negativeThreshold = (float) this.i18nManager.ConvertValue(Convert.ToSingle((object) simpleThresholdViewModel.NegAlertAlarmThreshold, (IFormatProvider) CultureInfo.InvariantCulture), "unit_millimeter");
          float positiveThreshold = (float) this.i18nManager.ConvertValue(Convert.ToSingle((object) simpleThresholdViewModel.PosAlertAlarmThreshold, (IFormatProvider) CultureInfo.InvariantCulture), "unit_millimeter");
          format = string.Format("{0:0.###} ... {1:0.###} {2}", negativeThreshold, positiveThreshold, this.i18nManager.GetUnitName("unit_millimeter"));
        }
        return format;
      }
    }

    /// <summary>
    /// Returns the first non-null subpart of the selected feeder. Any exception while enumerating,
    /// for example a null SelectedFeeder key, is logged and turns into null, which the callers
    /// treat as disabled.
    /// </summary>
    public DistStatDigitalOutputSubpartViewModel getSimpleThresholdViewModel()
    {
      try
      {
        foreach (DistStatDigitalOutputSubpartViewModel digitalOutputSubpart in this.DigitalOutputSubparts)
        {
          if (digitalOutputSubpart != null)
            return digitalOutputSubpart;
        }
      }
      catch (Exception ex)
      {
        if (DistStatDigitalOutputViewModel.log.IsWarnEnabled)
          DistStatDigitalOutputViewModel.log.Warn("Error while getSimpleThresholdViewModel()", ex);
      }
      return (DistStatDigitalOutputSubpartViewModel) null;
    }

    /// <summary>
    /// Empty string unless the first subpart exists and is enabled; then the subpart's own Unit is
    /// used.
    /// </summary>
    public string Unit
    {
      get
      {
        string unit = "";
        DistStatDigitalOutputSubpartViewModel simpleThresholdViewModel = this.getSimpleThresholdViewModel();
        if (simpleThresholdViewModel != null && simpleThresholdViewModel.FunctionEnabled)
          unit = simpleThresholdViewModel.Unit;
        return unit;
      }
    }

    /// <summary>
    /// Applied to both the alert and the danger outputs, and tracked by the change detector.
    /// </summary>
    [DisplayName("lblCircuitMode")]
    [Description("ttCircuitMode")]
    [Group("Output")]
    [Order(140)]
    [Selection("AvailableCircuitMode", "DisplayName")]
    public CircuitModeI18NWrapper SelectedCircuitMode
    {
      get => this._selectedcircuitMode;
      set
      {
        this._selectedcircuitMode = value;
        this.RaisePropertyChanged(nameof (SelectedCircuitMode));
      }
    }

    /// <summary>
    /// Holds the two circuit modes added in the constructor; ReadFromContainer only ever selects
    /// from this list.
    /// </summary>
    public ObservableCollection<CircuitModeI18NWrapper> AvailableCircuitMode
    {
      get => this._availableCircuitMode;
      private set
      {
        this._availableCircuitMode = value;
        this.RaisePropertyChanged(nameof (AvailableCircuitMode));
      }
    }

    /// <summary>
    /// Resets limits only on the selected feeder's subparts; other feeders' subparts keep their
    /// values.
    /// </summary>
    public void SetDefaultLimits()
    {
      foreach (DistStatDigitalOutputSubpartViewModel digitalOutputSubpart in this.DigitalOutputSubparts)
        digitalOutputSubpart.SetDefaultLimits();
    }

    /// <summary>
    /// Runs for every property change of every subpart. HasChanges is recomputed only from the
    /// selected feeder's list, so a subpart of an unselected feeder cannot set it. The check level
    /// and summary strings are refreshed on every event.
    /// </summary>
    private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "HasChanges")
      {
        this._hasChangesOutputParts = this._digitalOutputSubpartsDictionary[this.SelectedFeeder].Any<DistStatDigitalOutputSubpartViewModel>((Func<DistStatDigitalOutputSubpartViewModel, bool>) (x => x.HasChanges));
        this.RaisePropertyChanged(nameof (HasChanges));
      }
      if (this._cfgGroup != null)
        this._cfgGroup.CheckLevel = CheckResult.GetWorst(this._digitalOutputSubpartsDictionary[this.SelectedFeeder].Where<DistStatDigitalOutputSubpartViewModel>((Func<DistStatDigitalOutputSubpartViewModel, bool>) (x => x.FunctionAvailable)).Select<DistStatDigitalOutputSubpartViewModel, CheckLevel>((Func<DistStatDigitalOutputSubpartViewModel, CheckLevel>) (x => x.CheckLevel)));
      this.RaisePropertyChanged("Danger");
      this.RaisePropertyChanged("Alarm");
      this.RaisePropertyChanged("Unit");
    }

    /// <summary>
    /// Watches only SelectedCircuitMode and SelectedFeeder. Changes to them reach HasChanges
    /// through the SetHasChanges callback, and SetOriginals fixes the current values as the
    /// baseline.
    /// </summary>
    private void InitChangeDetector()
    {
      this._changeDetector = new ChangeDetector<DistStatDigitalOutputViewModel>((DistStatDigitalOutputViewModel) this);
      this._changeDetector.SetHasChanges = (Action<bool>) (x => this.HasChanges = x);
      this._changeDetector.Add((Expression<Func<DistStatDigitalOutputViewModel, object>>) (x => x.SelectedCircuitMode));
      this._changeDetector.Add((Expression<Func<DistStatDigitalOutputViewModel, object>>) (x => x.SelectedFeeder));
      this._changeDetector.SetOriginals();
    }

    /// <summary>
    /// True when either this object's tracked properties or any subpart of the selected feeder
    /// reports changes.
    /// </summary>
    public bool HasChanges
    {
      get => this._hasChanges || this._hasChangesOutputParts;
      // Raises only when the own flag flips. Subpart changes raise HasChanges separately in
      // HasChanges_PropertyChanged.
      protected set
      {
        if (this._hasChanges == value)
          return;
        this._hasChanges = value;
        this.RaisePropertyChanged(nameof (HasChanges));
      }
    }

    public AbstractConfigProfile Profile
    {
      get => this._profile;
      set => this._profile = value;
    }

    public ChannelEnum MeasureChannel => this._measureChannel;

    /// <summary>
    /// Lists this object's output properties first, then those of each subpart that is both
    /// available and enabled, all under the same name, group key and the group's UiOrder. It reads
    /// _cfgGroup, which exists once ConfigGroups has been created.
    /// </summary>
    private List<ReportItem> GetReportItems(int hierarchie)
    {
      List<ReportItem> reportItems = new List<ReportItem>();
      reportItems.AddRange(ReportItemCreator.GetReportItemList(this, this.Name, "(Output)|(Output_O)", this.ResKeyGroupName, this._cfgGroup.UiOrder, 100));
      foreach (DistStatDigitalOutputSubpartViewModel digitalOutputSubpart in this.DigitalOutputSubparts.Where<DistStatDigitalOutputSubpartViewModel>((Func<DistStatDigitalOutputSubpartViewModel, bool>) (d => d.FunctionAvailable && d.FunctionEnabled)))
        reportItems.AddRange(ReportItemCreator.GetReportItemList(digitalOutputSubpart, this.Name, "(Output)|(Output_O)", this.ResKeyGroupName, this._cfgGroup.UiOrder, 100));
      return reportItems;
    }

    /// <summary>
    /// Recomputed on each read: "lblDigitalOut1" for output 1, "lblDigitalOut2" for output 2, and
    /// the shared fallback key for any other number.
    /// </summary>
    public string ResKeyGroupName
    {
      get
      {
        switch (this._digitalOutNumber)
        {
          case 1:
            this._resKeyGroupName = "lblDigitalOut1";
            break;
          case 2:
            this._resKeyGroupName = "lblDigitalOut2";
            break;
          default:
            this._resKeyGroupName = "lblDigitalOutpus";
            break;
        }
        return this._resKeyGroupName;
      }
    }
  }
}
