/*
 * Web server service of a CP system. It builds on the shared service base and reads and writes its
 * configuration as container 1 through the enhanced data exchange. Its state machine starts in
 * InitialState and falls to OfflineState on error. Sending a config merges it into the container
 * currently on the device, writes it back and raises OnConfigSendEvent, which makes NormalState
 * reload the config.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;
using GenericUIModule.ViewModels;
using WendyBaseInterface.MetaDataHelper;
using WendyBaseInterface.StatusParser;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using RalveZo;
using CommonDeviceInterfaces.Device;
using DravaRia.TunableParameters;
using SyvaTec.Services.WebServerService.StateMachine;
using CommonUIInterface.MainViewLayout;
using GenericUIModule.Views;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyServices;

namespace SyvaTec.Services.WebServerService
{
    public class WebServerServiceImpl : AbstractCPServiceBase<AbstractServiceConfig>, ITunableComCardParameter, ITabView
    {
        public const string ServiceName = "TelterenWebServerService";
        public const ushort WebServerServiceContainer = 1;


        /// <summary>
        /// Built once on first access; the second tab is flagged as requiring developer mode.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public virtual TabViewModel Tabs => _tabs ??= new TabViewModel
        {
            new LazyTabItem<GenericStatusView>(this, "lblOverview"),
            new LazyTabItem<GenericDeveloperStatusView>(this, "lblDeveloperStatusView") { DeveloperModeRequired = true },
        };

        [System.Xml.Serialization.XmlIgnore]
        public bool ShowDebugStatus
        {
            get { return _showDebugStatus; }
            set
            {
                _showDebugStatus = value;
                RaisePropertyChanged("ShowDebugStatus");
            }
        }
        private bool _showDebugStatus = true;

        private TabViewModel _tabs;


        public WebServerServiceImpl(WendyBaseInterface.WendySystem.IWendySystem system) : base(system)
        {
            I18nMgr.RegisterPropertyUpdate(this, "SharedDictionaries_Gobal", "lblWebServer", (Expression<Func<WebServerServiceImpl, object>>)(x => x.DisplayName));
        }

        /// <summary>
        /// The key combines the system's key with the fixed name "WebServerService".
        /// </summary>
        protected override IDeviceKey CreateKey(WendyBaseInterface.WendySystem.IWendySystem system) => new PseudoKey(system.Key, "WebServerService");

        protected override FrameworkElement CreateView() => new WebServerServiceView() { DataContext = this };

        protected override AbstractState CreateInitialState() => new InitialState();

        protected override AbstractState CreateErrorState(Exception ex) => new OfflineState();

        /// <summary>
        /// A config is accepted only if it is an AbstractServiceConfig that the profile manager
        /// finds compatible with this service.
        /// </summary>
        public override bool AcceptsConfig(IDeviceConfig config) => config is AbstractServiceConfig cfg && ConfigProfileManager.DevicenIsCompatibleToConfig(cfg, this);

        //>>> <service specific>
        public override IDeviceConfig RecvConfig() => AbstractServiceConfig.CreateServiceConfig(EnhancedDataExechange.GetContainer(WebServerServiceContainer), ServiceName);

        /// <summary>
        /// Tuning never reports changes for this service.
        /// </summary>
        public TunableCheckResult CheckTunableChanges(IDeviceConfig config) => TunableCheckResult.NoChanges;

        public void SendTuningConfig(IDeviceConfig config, bool rebootAfterSending)
        {
            if (config is AbstractServiceConfig cfg)
            {
                // The container currently on the device is read first, and the new config is built
                // as a revision of it; other config types are ignored.
                var revisedConfig = EnhancedDataExechange.GetContainer(WebServerServiceContainer);
                var newConfig = cfg.CreateRevisedContainer(revisedConfig);
                EnhancedDataExechange.SetContainer(newConfig);
                OnStateMachineEvent(new OnConfigSendEvent());
            }
        }

        protected override void InnerSendConfig(IDeviceConfig config) => SendTuningConfig(config, false);

        public override void DeleteConfiguration()
        {
            // Deleting sends an empty config carrying the service name through the normal send
            // path, then waits one second.
            SendTuningConfig(new AbstractServiceConfig(ServiceName), false);
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Explicit interface member that exposes the base class's active card name.
        /// </summary>
        string ITunableComCardParameter.ActiveComCardName => base.ActiveComCardName;

        //<<< <service specific>

    }
}
