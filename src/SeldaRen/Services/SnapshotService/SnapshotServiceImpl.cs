using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDAVFramework.Helper;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.MainViewLayout;
using GenericUIModule.ViewModels;
using GenericUIModule.Views;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;
using CommonDeviceInterface.Device;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using System.Windows.Media;
using IxveRa;
using SeldaRen.Services.SnapshotService.AdhocSnapshot;
using SeldaRen.Services.SnapshotService.Profile.Groups;
using SeldaRen.Services.SnapshotService.Profile.Groups.TriggerSettings;
using SeldaRen.Services.SnapshotService.StateMaschine;

namespace SeldaRen.Services.SnapshotService
{
  /// <summary>
  /// Service class for a <see cref="IWendyService">IWendyService</see> SnapshotService: the
  /// collection tasks of the com card, which capture the raw signals of the cards' channels to the
  /// SD card. It offers the channels, events and data points of the system's cards to the task
  /// settings, and whether the card holds a valid licence for them.
  /// </summary>
  public class SnapshotServiceImpl : AbstractCCServiceBase<AbstractServiceConfig>, ITabView
  {
    /// <summary>
    /// Name of the service impl, also the name of its config in container 1.
    /// </summary>
    public const string ServiceName = "SnapshotService";

    /// <summary>
    /// Status tree entry that the config's UI part binds to the licence block.
    /// </summary>
    private const string LicencePath = "Helper.HasValidLicense";

    public SnapshotServiceImpl(IWendySystem system) : base(system)
    {
      // The display name is re-read from the shared dictionary whenever the language changes.
      I18nMgr.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal", "lblSnapshotService", x => x.DisplayName);

      // Going online or offline changes whether an ad hoc snapshot can be started.
      OnlineStateChanged += (sender, e) => UpdateEnabledStateOfButtons();
    }

    protected override AbstractState CreateInitialState()
    {
      return new InitialState();
    }

    protected override AbstractState CreateErrorState(Exception ex)
    {
      // Any state machine error falls back to OfflineState, which waits for a connection before it
      // reads the config again.
      return new OfflineState();
    }

    protected override IDeviceKey CreateKey(IWendySystem system)
    {
      return new PseudoKey(system.Key, ServiceName);
    }

    protected override FrameworkElement CreateView()
    {
      return new SnapshotServiceView { DataContext = this };
    }

    protected override void InnerSendConfig(IDeviceConfig config)
    {
      // Configs of any other type are ignored without an error.
      if (config is AbstractServiceConfig cfg)
      {
        // The config is embedded into a copy of container 1; revisions are taken from the original
        // and raised, so the device sees every block of the written container as changed.
        AtgContainer origContainer = EnhancedDataExechange.GetContainer(1);
        AtgContainer mergedContainer = AtgContainer.FromBytes(origContainer.GetBytes());
        AbstractServiceConfig.EmbedServiceConfig(mergedContainer, cfg);
        origContainer.MergeBlockRevision(mergedContainer);
        mergedContainer.IncrementAllBlockRevision();
        EnhancedDataExechange.SetContainer(mergedContainer);
      }
    }

    public override IDeviceConfig RecvConfig()
    {
      return AbstractServiceConfig.CreateServiceConfig(EnhancedDataExechange.GetContainer(1), ServiceName);
    }

    public override bool AcceptsConfig(IDeviceConfig config)
    {
      return config is AbstractServiceConfig && ConfigProfileManager.DevicenIsCompatibleToConfig(config, this);
    }

    public override void DeleteConfiguration()
    {
      // An empty config with only the service name replaces the stored one in container 1.
      AtgContainer origContainer = EnhancedDataExechange.GetContainer(1);
      AbstractServiceConfig.EmbedServiceConfig(origContainer, new AbstractServiceConfig(ServiceName));
      EnhancedDataExechange.SetContainer(origContainer);
    }

    #region Licence
    /// <summary>
    /// True while the status tree shows the card's licence block as valid; the card checks the
    /// licence, this only reads its answer.
    /// </summary>
    [XmlIgnore]
    public bool HasValidLicence => LicenceElement?.Value ?? false;

    private BoolStatusValueElement LicenceElement => (StatusRoot as StatusNodeElement)?[LicencePath] as BoolStatusValueElement;

    private BoolStatusValueElement _watchedLicenceElement;

    protected override void OnStatusRootChanged()
    {
      // The licence entry of the new tree is watched instead of the old one's.
      if (_watchedLicenceElement != null)
      {
        _watchedLicenceElement.PropertyChanged -= LicenceElement_PropertyChanged;
      }

      _watchedLicenceElement = LicenceElement;
      if (_watchedLicenceElement != null)
      {
        _watchedLicenceElement.PropertyChanged += LicenceElement_PropertyChanged;
      }

      RaisePropertyChanged(nameof(HasValidLicence));
    }

    private void LicenceElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(BoolStatusValueElement.Value))
      {
        RaisePropertyChanged(nameof(HasValidLicence));
      }
    }
    #endregion

    #region Channels, events and data points of the cards
    /// <summary>
    /// The cards of the system with their status trees, com cards left out when only measuring
    /// cards are asked for.
    /// </summary>
    private IEnumerable<WendyBaseDevice> GetCards(bool measuringCardsOnly)
    {
      var cards = System?.GetAllDevice()?.OfType<WendyBaseDevice>() ?? Enumerable.Empty<WendyBaseDevice>();
      return cards.Where(x => x.StatusRoot is StatusNodeElement && !(measuringCardsOnly && x is WendyComCardDevice));
    }

    /// <summary>
    /// The measurement channels of the system's cards: every numbered entry under "GUI.Channels"
    /// of a card's status tree, with its point id, name and the card's machine.
    /// </summary>
    public IEnumerable<ChannelItem> GetAvailableChannels()
    {
      var result = new List<ChannelItem>();
      foreach (var card in GetCards(true))
      {
        var root = (StatusNodeElement)card.StatusRoot;
        var channels = root["GUI.Channels"] as StatusNodeElement;
        if (channels == null)
        {
          continue;
        }

        string machine = (root["GUI.CardInfo.Machine"] as TextStatusValueElement)?.Value;
        foreach (var channel in channels.Childern.OfType<StatusNodeElement>())
        {
          // Only numbered channels are measured; "Combined" and the like are not.
          if (!byte.TryParse(channel.Name, out byte channelNo))
          {
            continue;
          }

          result.Add(new ChannelItem
          {
            RackId = card.RackNo,
            SlotId = card.SlotNo,
            ChannelNo = channelNo,
            Card = card.DisplayName,
            Machine = machine,
            PointId = (channel["PointId"] as TextStatusValueElement)?.Value,
            Measurement = (channel["Name"] as TextStatusValueElement)?.Value,
            CheckLevel = CheckLevel.Ok
          });
        }
      }

      return result;
    }

    /// <summary>
    /// The events of the system's cards: every status value or command of a card's status tree
    /// that names an event id (EVT).
    /// </summary>
    public IEnumerable<EventItem> GetAvailableEvents()
    {
      var result = new List<EventItem>();
      foreach (var card in GetCards(false))
      {
        foreach (var element in GetElements(card.StatusRoot))
        {
          byte? eventId = null;
          bool invisible = false;
          if (element is BoolStatusValueElement value)
          {
            eventId = value.EvtId;
          }
          else if (element is CommandStatusValueElement command)
          {
            eventId = command.EvtId;
            invisible = command.EvtInvisible;
          }

          if (eventId.HasValue)
          {
            result.Add(new EventItem
            {
              Name = element.DisplayName,
              Rack = card.RackNo,
              Slot = card.SlotNo,
              EventId = eventId.Value,
              EventInvisible = invisible,
              Type = card.DeviceType,
              CheckLevel = CheckLevel.Ok
            });
          }
        }
      }

      return result;
    }

    /// <summary>
    /// The data points a trigger condition can test: every boolean or numeric status value of a
    /// card's status tree that has a uid.
    /// </summary>
    public IEnumerable<ConstrainItem> GetAvailableConstrainItems()
    {
      var result = new List<ConstrainItem>();
      foreach (var card in GetCards(false))
      {
        foreach (var element in GetElements(card.StatusRoot).Where(x => x.Uid.HasValue))
        {
          if (element is BoolStatusValueElement)
          {
            result.Add(new ConstrainItem { Name = element.DisplayName, Rack = card.RackNo, Slot = card.SlotNo, UId = element.Uid.Value, IsBoolean = true, Unit = string.Empty });
          }
          else if (element is NumericStatusValueElement numeric)
          {
            string unit = numeric.UnitId.HasValue ? I18nMgr.GetUnitName(numeric.UnitId.Value) : string.Empty;
            result.Add(new ConstrainItem { Name = element.DisplayName, Rack = card.RackNo, Slot = card.SlotNo, UId = element.Uid.Value, IsBoolean = false, Unit = unit });
          }
        }
      }

      return result;
    }

    private static IEnumerable<AbstractStatusElement> GetElements(AbstractStatusElement element)
    {
      yield return element;
      if (element is StatusNodeElement node)
      {
        foreach (var child in node.Childern.SelectMany(GetElements))
        {
          yield return child;
        }
      }
    }
    #endregion

    #region Ribbon
    protected override IEnumerable<RibbonItem> CreateAdditionalRibbonItems()
    {
      // The button and its command are created once; UpdateEnabledStateOfButtons refreshes it.
      if (_adhocSnapshotBtn == null)
      {
        _adhocSnapshotCmd = new DelegateCommand(StartAdhocSnapshot, CanStartAdhocSnapshot);
        _adhocSnapshotBtn = new I18nRibbonItem("SeldaRen", "lblAdhocSnapshot", _adhocSnapshotCmd, GlobalResources["ico_CaptureTask"] as ImageSource);
      }

      return new List<RibbonItem> { _adhocSnapshotBtn };
    }

    /// <summary>
    /// An ad hoc snapshot is grabbed from the card while it is online, by a user with the right to
    /// collect ad hoc.
    /// </summary>
    private bool CanStartAdhocSnapshot()
    {
      return OnlineState == OnlineStateEnum.Online && System.HasUserRight(UserRights.AdHocCollection);
    }

    /// <summary>
    /// Runs the ad hoc snapshot wizard: warning, settings and channels, preparation, capture.
    /// </summary>
    private void StartAdhocSnapshot()
    {
      WizardProvider.ShowWizard<object>(new AdhocPreSetupStep(this), DisplayName, GlobalResources["ico_CaptureTask"] as ImageSource);
    }

    protected override void UpdateEnabledStateOfButtons()
    {
      UiTaskHandler.DoInGUISync(() =>
      {
        _adhocSnapshotCmd?.RaiseCanExecuteChanged();
      });
    }

    private I18nRibbonItem _adhocSnapshotBtn;
    private DelegateCommand _adhocSnapshotCmd;
    #endregion

    /// <summary>
    /// Return the three central tab items.
    /// </summary>
    [XmlIgnore]
    public TabViewModel Tabs
    {
      get
      {
        if (_tabs == null)
        {
          // The developer tab is shown only in developer mode.
          _tabs = new TabViewModel()
                {
                    new LazyTabItem<GenericStatusView>(this, "lblOverview"),
                    new LazyTabItem<GenericDetailsView>(this, "lblDetails"),
                    new LazyTabItem<GenericDeveloperStatusView>(this, "lblDeveloperStatusView") { DeveloperModeRequired = true }
                };
        }
        return _tabs;
      }
    }

    private TabViewModel _tabs;
  }
}
