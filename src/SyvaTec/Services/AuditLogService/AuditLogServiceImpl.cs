/*
 * Exposes an audit-log service of a WendySystem as a configurable device with its own view, tabs
 * and two ribbon commands. Configuration is read from and written to the config container through
 * EnhancedDataExechange, with this service's part kept under SERVICE_NAME. A state machine drives
 * the lifecycle, starting in InitialState and falling back to OfflineState on errors; its states
 * set OnlineState, RunningConfig and StatusRoot. Each new StatusRoot is parsed by a
 * UiStateAggregator whose State becomes InnerState, and OnlineState changes re-evaluate both
 * commands. Export collects audit logs from every matching device on a busy task and writes them
 * into one zip file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using CommonAdministrativeInterface.Settings;
using CommonDeviceInterface.Device;
using CommonServiceLocator;
using DeviceUtilityConfigureModule.Helper;
using SyvaTec.Commands.TelterenCmds;
using SyvaTec.Services.AuditLogService.Profile;
using SyvaTec.Services.AuditLogService.StateMachine;
using SyvaTec.Services.SystemLog;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using DravaRia.TunableParameters;
using GarnoTor;
using WendyBaseInterface;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.MainViewLayout;
using CommonUIInterface.Properties;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using GenericUIModule;
using GenericUIModule.Views;
using Prism.Commands;
using log4net;
using Microsoft.Win32;
using AtgContainer = DravaRia.AtgCommunication.AtgContainer;
using BsonDocument = BsonParser.BsonDocument;
using BsonNode = BsonParser.BsonNode;
using System.IO;
using FileStream = System.IO.FileStream;
using System.IO.Compression;

using WendyBaseInterface.Config;
using WendyBaseInterface.MetaDataHelper;
using WendyBaseInterface.StatusParser;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;

namespace SyvaTec.Services.AuditLogService
{
  public class AuditLogServiceImpl : AbstractCPServiceBase<AbstractServiceConfig>, ITunableComCardParameter, ITabView
  {
    private static readonly ILog _log = LogManager.GetLogger(global::System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    public const string SERVICE_NAME = "AuditLogService";

    private const string EXPORT_AUDIT_LOG_PATH_SETTING = "ExportAuditLogPathSetting";

    /// <summary>
    /// Resolved from the service locator on first use rather than at construction.
    /// </summary>
    private readonly Lazy<ISettingsManager> _settingsManager = new Lazy<ISettingsManager>(() => ServiceLocator.Current.GetInstance<ISettingsManager>());

    private readonly Lazy<I18NResourceDictionary> _i18nResources = new Lazy<I18NResourceDictionary>(() => new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" });
    protected I18NResourceDictionary I18nResources => _i18nResources.Value;

    /// <summary>
    /// Fed in OnStatusRootChanged; its State changes drive InnerState through
    /// StateAggregator_PropertyChanged.
    /// </summary>
    private readonly UiStateAggregator _stateAggregator = new UiStateAggregator();

    private IAdminMetaDataHelper _adminMetaDataHelper;

    private TabViewModel _tabs;

    private DelegateCommand _exportAuditLogsCmd;
    private DelegateCommand _sendSyslogTestMessageCmd;

    public AuditLogServiceImpl(IWendySystem system) : base(system)
    {
      // Keeps DisplayName in step with the "lblAuditLog" entry of the shared dictionary.
      I18nMgr.RegisterPropertyUpdate<AuditLogServiceImpl>(this,
        "SharedDictionaries_Gobal", "lblAuditLog", x => x.DisplayName);

      // The commands must exist before CreateAdditionalRibbonItems and UpdateEnabledStateOfButtons
      // use them.
      InitRibbonCommands();

      OnlineStateChanged += OnlineState_PropertyChanged;

      // Weak subscription limited to the "State" property, so other aggregator property changes
      // leave InnerState alone.
      PropertyChangedEventManager.AddHandler(_stateAggregator, StateAggregator_PropertyChanged,
        "State");
    }

    public IAdminMetaDataHelper AdminMetaDataHelper {
      get {
        // Resolved on first access and cached; while the locator yields null, the lookup is
        // repeated on each access.
        if (_adminMetaDataHelper == null) {
          _adminMetaDataHelper = ServiceLocator.Current.GetInstance<IAdminMetaDataHelper>();
        }
        return _adminMetaDataHelper;
      }
    }

    private void OnlineState_PropertyChanged(object sender, EventArgs e)
    {
      UpdateEnabledStateOfButtons();
    }

    protected override void OnStatusRootChanged()
    {
      base.OnStatusRootChanged();
      // Every new status tree is aggregated again, which can change InnerState.
      _stateAggregator.Parse(StatusRoot);
    }

    private void StateAggregator_PropertyChanged(object sender, EventArgs e)
    {
      // An aggregate without a state (NA) is never passed on; the service reports Invalid in that case.
      if (_stateAggregator.State == StateEnum.NA) {
        InnerState = StateEnum.Invalid;
      }
      else {
        InnerState = _stateAggregator.State;
      }
    }

    public override bool AcceptsConfig(IDeviceConfig config)
    {
      // The && means a config of another type is rejected before the profile compatibility check
      // runs.
      return config is AbstractServiceConfig && ConfigProfileManager.DevicenIsCompatibleToConfig(config, this);
    }

    public override IDeviceConfig RecvConfig()
    {
      // Synchronous read of the whole config container; only the section for SERVICE_NAME becomes
      // the returned config.
      return AbstractServiceConfig.CreateServiceConfig(
        EnhancedDataExechange.GetContainer(ComCardProContainerIDs.ConfigContainer), SERVICE_NAME, AdminMetaDataHelper);
    }

    public override void DeleteConfiguration()
    {
      var cont = EnhancedDataExechange.GetContainer(ComCardProContainerIDs.ConfigContainer);
      // Replaces this service's section with an empty config of the same name, then writes the
      // whole container back.
      var emptyCfg = new AbstractServiceConfig(SERVICE_NAME);
      AbstractServiceConfig.EmbedServiceConfig(cont, emptyCfg, AdminMetaDataHelper);
      EnhancedDataExechange.SetContainer(cont);

      // Blocks the calling thread for one second after the write before returning.
      global::System.Threading.Thread.Sleep(1000);
    }

    public override bool IsUserAllowedToConfigure()
    {
      // Returns false rather than throwing when no system is attached.
      return System != null && System.HasUserRight(UserRights.AdminWrite);
    }

    protected override AbstractState CreateErrorState(Exception ex)
    {
      // Every state-machine error leads to OfflineState, which waits for a connection event before
      // loading the config again.
      return new OfflineState();
    }

    protected override AbstractState CreateInitialState()
    {
      return new InitialState();
    }

    protected override IDeviceKey CreateKey(IWendySystem system)
    {
      // The key combines the system's key with SERVICE_NAME.
      return new PseudoKey(system.Key, SERVICE_NAME);
    }

    protected override FrameworkElement CreateView()
    {
      return new AuditLogServiceView { DataContext = this };
    }

    protected override void InnerSendConfig(IDeviceConfig config)
    {
      if (config is AbstractServiceConfig cfg) {
        var actContainer = EnhancedDataExechange.GetContainer(ComCardProContainerIDs.ConfigContainer);
        // The new config is embedded into the clone, not into the container just read.
        var newContainer = actContainer.Clone() as AtgContainer;
        AbstractServiceConfig.EmbedServiceConfig(newContainer, cfg, AdminMetaDataHelper);
        // Send block changed events
        actContainer.MergeBlockRevision(newContainer);
        // Raised revisions make the service config block differ from the one held by
        // RunningConfig, which NormalState.OnBlockChanged treats as a reason to reload through
        // GetConfigState.
        newContainer.IncrementAllBlockRevision();
        EnhancedDataExechange.SetContainer(newContainer);
      }
    }

    /// <summary>
    /// Kept out of XML serialization; the tab set is built once, on first access.
    /// </summary>
    [XmlIgnore]
    public TabViewModel Tabs {
      get {
        if (_tabs == null) {
          // The developer status tab is flagged as requiring developer mode.
          _tabs = new TabViewModel {
            new LazyTabItem<GenericStatusView>(this, "lblOverview"),
            new LazyTabItem<GenericDeveloperStatusView>(this, "lblDeveloperStatusView") { DeveloperModeRequired = true }
          };
        }

        return _tabs;
      }
    }

    private void InitRibbonCommands()
    {
      _exportAuditLogsCmd = new DelegateCommand(OnExportAuditLog, CanExportAuditLog);
      _sendSyslogTestMessageCmd = new DelegateCommand(OnSyslogTestMessage, CanSyslogTestMessage);
    }

    protected override IEnumerable<RibbonItem> CreateAdditionalRibbonItems()
    {
      var additionalRibbonItems = new List<RibbonItem>();

      const string TELTEREN_MODULE = "SyvaTec";
      
      var exportAuditLogsIcon = GlobalResources["ico_update_firmware"] as global::System.Windows.Media.ImageSource;
      // Order 2450 against 2455 places export ahead of the syslog test; captions are looked up in
      // the "SyvaTec" module.
      var exportAuditLogsRibbonItem = new I18nRibbonItem(TELTEREN_MODULE, "lblExport",
          _exportAuditLogsCmd, exportAuditLogsIcon)
      { Order = 2450 };
      additionalRibbonItems.Add(exportAuditLogsRibbonItem);

      var syslogTestIcon = GlobalResources["syslog_test"] as global::System.Windows.Media.ImageSource;
      var syslogTestRibbonItem = new I18nRibbonItem(TELTEREN_MODULE,
          "lblSendSyslogTestMessage",
          _sendSyslogTestMessageCmd, syslogTestIcon)
      { Order = 2455 };
      additionalRibbonItems.Add(syslogTestRibbonItem);

      return additionalRibbonItems;
    }

    private bool CanExportAuditLog()
    {
      // Needs an online device and the AdminWrite right; re-evaluated through
      // UpdateEnabledStateOfButtons.
      return OnlineState == OnlineStateEnum.Online && System.HasUserRight(UserRights.AdminWrite);
    }

    private void OnExportAuditLog()
    {
      // The default name follows audit_logs_yyyy-MM-dd_HH-mm with the current local time.
      var sfd = new SaveFileDialog {
        Filter = I18nResources["lblZipArchive"] + "|*.zip",
        FileName = "audit_logs_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm")
      };
      var settings = _settingsManager.Value.GetSettings<global::SyvaTec.Services.SystemLog.SystemLogExtensionExtended.ExportEventListSettings>(EXPORT_AUDIT_LOG_PATH_SETTING);
      // The last export folder is reused only if it is set and still exists; otherwise the dialog
      // opens at its own default.
      if (settings != null && !String.IsNullOrEmpty(settings.LastExportPath) && Directory.Exists(settings.LastExportPath)) {
        sfd.InitialDirectory = settings.LastExportPath;
      }

      // Cancelling returns before the folder is saved and before any device is queried.
      if (!sfd.ShowDialog().GetValueOrDefault()) {
        return;
      }

      var newSettings = new global::SyvaTec.Services.SystemLog.SystemLogExtensionExtended.ExportEventListSettings {
        LastExportPath = Path.GetDirectoryName(sfd.FileName)
      };
      // Saved before the export runs, so the folder is remembered even if the export then fails.
      _settingsManager.Value.SaveSettings(EXPORT_AUDIT_LOG_PATH_SETTING, newSettings);

      // GetAuditLogsTask runs under the busy indicator; the callback receives its exception or
      // result together with the file name chosen here.
      BusyIndicator.QueueBusyTask<IEnumerable<Tuple<byte[], byte, byte>>>(
        GetAuditLogsTask,
        (ex, response) => { GetAuditLogsCallback(ex, response, sfd.FileName); },
        I18nResources["lblExport"]);
    }

    private IEnumerable<Tuple<byte[], byte, byte>> GetAuditLogsTask(ITaskInfo t)
    {
      // Queries every device of the system that is a WendyBaseDevice<AbstractServiceConfig>, not
      // only this service's own device.
      var devices = System.GetAllDevice().OfType<WendyBaseDevice<AbstractServiceConfig>>();
      var results = new List<Tuple<byte[], byte, byte>>();
      foreach (var device in devices) {
        // Devices are asked one after another with a timeout argument of 10000; an exception from
        // any device ends the loop, so no partial list is returned.
        var response = device.CommandExecution.ExcuteCmd(
          new GetAuditLogsCmd() as WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol.IWendyCommandWithResponseData<byte[]>, null, 10000);
        // Each result is tagged with rack and slot, which later name its zip entry.
        results.Add(Tuple.Create(response, device.RackNo, device.SlotNo));
      }

      return results;
    }

    private void GetAuditLogsCallback(Exception ex, IEnumerable<Tuple<byte[], byte, byte>> result, string filePath)
    {
      if (ex != null) {
        ShowExportAuditLogFailed(ex, ex);
      }
      else if (result == null) {
        ShowExportAuditLogFailed("GetAuditLogsCmd result was null!");
      }
      else {
        // leaveOpen true keeps the memory stream usable after the archive is disposed, and
        // disposing the archive completes the zip data before it is copied out.
        using (var ms = new MemoryStream()) {
          using (var za = new ZipArchive(ms, ZipArchiveMode.Create, true)) {
            foreach (var deviceResult in result) {
              // Devices that returned no data get no entry; if none did, the file still holds an
              // empty archive.
              if (deviceResult != null && deviceResult.Item1 != null) {
                // An entry is named like yyyy-MM-dd_HH-mm_rack_1_slot_3.txt for rack 1, slot 3;
                // the time is taken again for each entry.
                using (var bw = new BinaryWriter(za.CreateEntry(String.Format("{0}_rack_{1}_slot_{2}.txt", DateTime.Now.ToString("yyyy-MM-dd_HH-mm"), deviceResult.Item2, deviceResult.Item3)).Open())) {
                  bw.Write(deviceResult.Item1);
                }
              }
            }
          }

          try {
            using (FileStream fs = new FileStream(filePath, FileMode.Create)) {
              // After writing, the stream position is at its end, so it is rewound before copying.
              ms.Seek(0, SeekOrigin.Begin);
              ms.CopyTo(fs);
            }

            var successHint = I18nResources["msgAuditLogsExportedToX"] as String;
            successHint = String.Format(successHint, filePath);
            MsgProvider.ShowMsg(successHint, ErrorLevelEnum.Info, 0);
          }
          catch (Exception saveException) {
            ShowExportAuditLogFailed(saveException, saveException);
          }
        }
      }
    }

    /// <summary>
    /// message may be an exception or text; it and ex go to the log, while the user only sees the
    /// generic localized failure text.
    /// </summary>
    private void ShowExportAuditLogFailed(object message, Exception ex = null)
    {
      _log.Error(message, ex);

      var errorMessage = I18nResources["msgFailedToLoadAuditLogs"] as String;
      MsgProvider.ShowMsg(DisplayName, errorMessage, ErrorLevelEnum.Error);
    }

    private void OnSyslogTestMessage()
    {
      try {
        // The device answers with the syslog server address, which is placed into the confirmation
        // text.
        var serverAddress = CommandExecution.ExcuteCmd(new SendSyslogTestMessageCmd() as WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol.IWendyCommandWithResponseData<string>, null, 0);
        var message = String.Format((I18nResources["lblSentFollowingSyslogX"]) as String, serverAddress);
        MsgProvider.ShowMsg(DisplayName, message, ErrorLevelEnum.Info, 0);
      }
      catch (Exception ex) {
        // Any failure is logged and shown as a generic message; nothing is rethrown.
        _log.Error(ex, ex);
        MsgProvider.ShowMsg(DisplayName, I18nResources["lblSendSyslogTestMessageFailed"] as String, ErrorLevelEnum.Error);
      }
    }
    public bool CanSyslogTestMessage()
    {
      // Besides online state and AdminWrite, this needs a running config whose SyslogCfg block at
      // 0xB/0x2D, the same address the states watch as the service config block, has Enabled set.
      return OnlineState == OnlineStateEnum.Online && System.HasUserRight(UserRights.AdminWrite) && RunningConfig != null && (RunningConfig.ConfigContainer.GetBlock<PelraVia.GeneratedCode.SyslogCfg>(0xB, 0x2D)).Enabled == true;
    }

    protected override void UpdateEnabledStateOfButtons()
    {
      // CanExecute is re-queried on the GUI thread, and the caller waits until that has run.
      UiTaskHandler.DoInGUISync(delegate {
        _exportAuditLogsCmd.RaiseCanExecuteChanged();
        _sendSyslogTestMessageCmd.RaiseCanExecuteChanged();
      });
    }

    public TunableCheckResult CheckTunableChanges(IDeviceConfig config)
    {
      // Every config is reported as tunable only, so changes go through SendTuningConfig.
      return TunableCheckResult.TunableChangesOnly;
    }

    public void SendTuningConfig(IDeviceConfig config, bool rebootAfterSending)
    {
      InnerSendConfig(config);
      // In NormalState this event leads to GetConfigState, which reads back the config just
      // written.
      OnStateMachineEvent(new OnConfigSendEvent());
    }

    string ITunableComCardParameter.ActiveComCardName => ActiveComCardName;
  }
}
