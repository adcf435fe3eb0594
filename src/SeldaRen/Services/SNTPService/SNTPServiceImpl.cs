/*
 * Exposes the SNTP client of a system as a service. Its config lives in container 1 and is read
 * and written through EnhancedDataExechange. The StateMaschine states drive its lifecycle,
 * starting in InitialState and falling back to OfflineState on errors. Those states fill
 * RunningConfig and StatusRoot and set OnlineState, and each change of OnlineState re-evaluates
 * the force-update ribbon command. That command runs ForceSNTPUpdate as a busy task. Sending a
 * tuning config writes the merged container and then posts OnConfigSendEvent so the states read
 * the config again.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using DravaRia.TunableParameters;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.MainViewLayout;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using GenericUIModule.Views;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using WendyBaseInterface.Config;
using WendyBaseInterface.MetaDataHelper;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;
using SeldaRen.Commands;
using SeldaRen.Services.SNTPService.StateMaschine;

namespace SeldaRen.Services.SNTPService
{
  /// <summary>
  /// Service class for a <see cref="IWendyService">IWendyService</see> SNTPService.
  /// </summary>
  public class SNTPServiceImpl : AbstractCCServiceBase<AbstractServiceConfig>, ITunableComCardParameter, ITabView
  {
    /// <summary>
    /// Name of the service impl.
    /// </summary>
    public const string ServiceName = "SNTPServiceImpl";

    /// <summary>
    /// Constructor, registers the display name and the online state handler.
    /// </summary>
    public SNTPServiceImpl(IWendySystem system) : base(system)
    {
      // Binds DisplayName to the resource lblSNTPClient in SharedDictionaries_Gobal, the same key
      // GetConfigState and VirtualState use to label a generated status tree.
      I18nMgr.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal", "lblSNTPClient", x => x.DisplayName);

      // The states set OnlineState in their EnterState, so this keeps the force-update button's
      // enabled state in step with every state change.
      OnlineStateChanged += OnlineState_PropertyChanged;
    }

    private void OnlineState_PropertyChanged(object sender, EventArgs e)
    {
      UpdateEnabledStateOfButtons();
    }

    protected override AbstractState CreateInitialState()
    {
      // The state machine starts here, and InitialState then moves to VirtualState or OfflineState
      // once a key is assigned.
      return new StateMaschine.InitialState(); //start with init state;
    }

    protected override AbstractState CreateErrorState(Exception ex)
    {
      // Whatever the exception, the machine drops to OfflineState and waits there for the next
      // connection event.
      return new StateMaschine.OfflineState();
    }

    protected override IDeviceKey CreateKey(IWendySystem system)
    {
      // The key pairs the system's own key with ServiceName.
      return new PseudoKey(system.Key, ServiceName);
    }

    protected override FrameworkElement CreateView()
    {
      // The view binds directly to this service, so its tabs and status come from the properties
      // below.
      SNTPServiceView r = new SNTPServiceView();
      r.DataContext = this;
      return r;
    }

    public TunableCheckResult CheckTunableChanges(IDeviceConfig config)
    {
      // The answer does not depend on the passed config.
      return TunableCheckResult.TunableChangesOnly;
    }

    public void SendTuningConfig(IDeviceConfig config, bool rebootAfterSending)
    {
      // rebootAfterSending is ignored, should be always false
      InnerSendConfig(config);
      // Posted after the write so that NormalState or RegisterForBlockChangesState move to
      // GetConfigState and reload the config that was just sent.
      OnStateMachineEvent(new OnConfigSendEvent());
    }

    protected override void InnerSendConfig(IDeviceConfig config)
    {
      AbstractServiceConfig cfg = config as AbstractServiceConfig;
      if (cfg != null)
      {
        AtgContainer origContainer = EnhancedDataExechange.GetContainer(1);
        // The config is embedded into this container, rebuilt from the bytes of the one just read.
        // The container as read is then passed to MergeBlockRevision before every block revision
        // is raised and the result is written back. A config that is not an AbstractServiceConfig
        // is skipped silently.
        AtgContainer mergedContainer = AtgContainer.FromBytes(origContainer.GetBytes());
        AbstractServiceConfig.EmbedServiceConfig(mergedContainer, cfg);
        origContainer.MergeBlockRevision(mergedContainer);
        mergedContainer.IncrementAllBlockRevision();
        EnhancedDataExechange.SetContainer(mergedContainer);
      }
    }

    /// <summary>
    /// Recieve config of service
    /// </summary>
    /// <returns>Config</returns>
    public override IDeviceConfig RecvConfig()
    {
      AtgContainer container = EnhancedDataExechange.GetContainer(1);
      // Synchronous counterpart of the asynchronous read GetConfigState does on entry. It uses the
      // same container index and service name.
      return AbstractServiceConfig.CreateServiceConfig(container, ServiceName);
    }

    /// <summary>
    /// Check the type and the requirement.
    /// </summary>
    public override bool AcceptsConfig(IDeviceConfig config)
    {
      // The type test runs first, so the compatibility check only ever sees an
      // AbstractServiceConfig.
      return config is AbstractServiceConfig && ConfigProfileManager.DevicenIsCompatibleToConfig(config, this);
    }

    /// <summary>
    /// Delete the configuration.
    /// </summary>
    public override void DeleteConfiguration()
    {
      AtgContainer origContainer = EnhancedDataExechange.GetContainer(1);
      // A fresh config carrying only the service name is embedded in place of the current one.
      // Unlike InnerSendConfig, the container is written back as read, without merging or raising
      // revisions.
      AbstractServiceConfig sc = new AbstractServiceConfig(ServiceName);
      AbstractServiceConfig.EmbedServiceConfig(origContainer, sc);
      EnhancedDataExechange.SetContainer(origContainer);
      // Blocks the calling thread for one second after the write.
      global::System.Threading.Thread.Sleep(1000);
    }

    /// <summary>
    /// The testcard tab is only shown if this is true.
    /// Backing field is <see cref="_showDebugStatus">_showDebugStatus</see>.
    /// </summary>
    [XmlIgnore]
    public bool ShowDebugStatus
    {
      set
      {
        // Starts as true through its field initializer, and each set raises PropertyChanged even
        // if the value is unchanged.
        _showDebugStatus = value;
        RaisePropertyChanged("ShowDebugStatus");
      }
      get
      {
        return _showDebugStatus;
      }
    }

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
          // Built once on first access and reused afterwards. The third tab is marked
          // DeveloperModeRequired.
          _tabs = new TabViewModel()
                {
                    new LazyTabItem<GenericStatusView>(this, "lblOverview"),
                    new LazyTabItem<GenericDetailsView>(this, "lblDetails"),
                    new LazyTabItem<GenericDeveloperStatusView>                    (this, "lblDeveloperStatusView") { DeveloperModeRequired = true }
                };
        }
        return _tabs;
      }
    }

    # region ribbon
    protected override IEnumerable<RibbonItem> CreateAdditionalRibbonItems()
    {
      List<RibbonItem> items = new List<RibbonItem>();
      // The button and its command are created only on the first call and reused later, though
      // each call returns a new list.
      if (forceUpdateBtn == null)
      {
        ImageSource forceUpdate = GlobalResources["ico_sntpUpdate"] as ImageSource;
        _forceUpdateTimeCmd = new DelegateCommand(ForceUpdate, CanForceUpdate);
        forceUpdateBtn = new I18nRibbonItem("SeldaRen", "lblForceUpdateSNTP", _forceUpdateTimeCmd, forceUpdate);
      }
      items.Add(forceUpdateBtn);
      return items;
    }

    private void ForceUpdate()
    {
      // The work runs as a queued busy task, and its outcome is reported in
      // ForceUpdateTaskCallback.
      BusyIndicator.QueueBusyTask<object>(ForceUpdateTask, ForceUpdateTaskCallback, "lblForceUpdateSNTP", false, false);
    }

    /// <summary>
    /// The checks run in order: not offline, a running config exists, the user has AdminWrite, and
    /// finally the SNTP block at component 11, index 17 is present and enabled. A missing block
    /// yields false.
    /// </summary>
    private bool CanForceUpdate()
    {
      //we can't send in offline mode
      if (System.State == CommonDeviceInterface.Device.StateEnum.Offline)
        return false;

      //no config? => cant send one...
      if (RunningConfig == null)
        return false;

      if (!System.HasUserRight(CommonDeviceInterface.Device.UserRights.AdminWrite))
        return false;

      SNTPCfg running = RunningConfig.ConfigContainer.GetBlock<SNTPCfg>(11, 17);
      return running?.Enabled ?? false;
    }

    private object ForceUpdateTask(ITaskInfo t)
    {
      // The return value is unused; only an exception reaches the callback as a failure.
      CommandExecution.ExcuteCmd(new ForceSNTPUpdate());

      return null;
    }

    /// <summary>
    /// An exception shows msgForceUpdateFailed as an error; success shows msgForceUpdateOK as info.
    /// </summary>
    private void ForceUpdateTaskCallback(Exception ex, object result)
    {
      if (ex != null)
      {
        //failed to send...
        MsgProvider.ShowMsg(DisplayName, I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal")["msgForceUpdateFailed"] as string, ErrorLevelEnum.Error, 5);
      }
      else
      {
        //send ok, but it will take some time...
        MsgProvider.ShowMsg(DisplayName, I18nMgr.GetResourceDictionary("SharedDictionaries_Gobal")["msgForceUpdateOK"] as string, ErrorLevelEnum.Info);
      }
    }

    protected override void UpdateEnabledStateOfButtons()
    {
      // Runs on the GUI thread because the online state can change from state-machine callbacks.
      // The command stays null until the ribbon items have been created.
      UiTaskHandler.DoInGUISync(() =>
      {
        _forceUpdateTimeCmd?.RaiseCanExecuteChanged();
      });
    }
    #endregion

    /// <summary>
    /// Explicit interface member that forwards to the base class value.
    /// </summary>
    string ITunableComCardParameter.ActiveComCardName => base.ActiveComCardName;

    #region private variables
    protected TabViewModel _tabs;
    private bool _showDebugStatus = true;

    private I18nRibbonItem forceUpdateBtn;
    private DelegateCommand _forceUpdateTimeCmd;
    #endregion
  }
}
