/*
 * Backs the main shell: exposes commands that flip developer, service, emergency and telnet modes,
 * open help and close the main window, plus the busy indicator, title and current user's name.
 * Services are fetched from ServiceLocator in the constructor, except the factory mode manager and
 * the current user, which are resolved on first use. The ribbon background is recomputed from the
 * developer and factory mode flags, and an Exit entry is added to the ribbon application menu only
 * once PostModuleInitEvent is published.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using CommonAdministrativeInterface.UserAuthorisation;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterface.Help;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTitle;
using Prism.Commands;
using Prism.Mvvm;

namespace DeviceUtility
{
    public class ShellViewModel : BindableBase
    {
        /// <summary>
        /// Opaque colour used alone for developer mode and as the start stop of the combined
        /// gradient.
        /// </summary>
        static readonly Color _devModeColor = Color.FromArgb(255, 252, 224, 182);



        static readonly Color _factoryModeColor = Color.FromArgb(255, 194, 174, 193);

        /// <summary>
        /// Deferred so the lookup happens on the first background update in the constructor rather
        /// than in the field initializer.
        /// </summary>
        readonly Lazy<IFactoryModeManager> _factoryModeManager = new Lazy<IFactoryModeManager>(() => ServiceLocator.Current.GetInstance<IFactoryModeManager>());

        readonly Brush _devModeActiveBackgroundColor = new SolidColorBrush(_devModeColor);
        /// <summary>
        /// WPF's LinearGradientBrush constructor takes the angle in degrees, so the two mode
        /// colours blend diagonally.
        /// </summary>
        readonly Brush _devAndFactoryActiveBackgroundColor = new LinearGradientBrush(_devModeColor, _factoryModeColor, 45);
        readonly Brush _factoryModeActiveBackgroundColor = new SolidColorBrush(_factoryModeColor);
        readonly ICommand _toggleDeveloperModeCmd;
        readonly IDeveloperModeManager _developerModeManager;

        readonly ICommand _toggleServiceModeCmd;
        readonly ICommand _toggleEmergencyModeCmd;
        readonly IServiceModeManager _serviceModeManager;

        readonly ICommand _helpCmd;
        readonly IHelpManager _helpManager;

        readonly IUiTitle _uiTitle;
        readonly ICommand _exitCmd;
        readonly IRibbonManager _ribbonManager;

        readonly ICommand _toggleTelnetCmd;
        Brush _ribbonControlBackground;
        ICurrentUser _currentUserService;

        public IUiTitle UiTitle => _uiTitle;

        /// <summary>
        /// Each service lookup runs inside one try block; if a lookup throws, the rest of the block
        /// is skipped, the fields it would have set stay null, and construction still completes.
        /// </summary>
        public ShellViewModel()
        {
            try
            {
                BusyIndicator = ServiceLocator.Current.GetInstance<BusyIndicator.BusyIndicatorImpl>();

                _toggleDeveloperModeCmd = new DelegateCommand(ToggleDeveloperMode);
                _developerModeManager = ServiceLocator.Current.GetInstance<IDeveloperModeManager>();

                _toggleTelnetCmd = new DelegateCommand(ToggleTelnet);

                _toggleServiceModeCmd = new DelegateCommand(ToggleServiceMode);
                _toggleEmergencyModeCmd = new DelegateCommand(ToggleEmergencyMode);
                _serviceModeManager = ServiceLocator.Current.GetInstance<IServiceModeManager>();

                _helpCmd = new DelegateCommand(CallHelp);
                _helpManager = ServiceLocator.Current.GetInstance<IHelpManager>();

                _uiTitle = ServiceLocator.Current.GetInstance<IUiTitle>();

                _exitCmd = new DelegateCommand(CallExit);
                _ribbonManager = ServiceLocator.Current.GetInstance<IRibbonManager>();

                // Deferring the Exit item to this event keeps it out of the ribbon until module
                // initialization has been announced.
                ServiceLocator.Current.GetInstance<Prism.Events.IEventAggregator>().GetEvent<PostModuleInitEvent>().Subscribe(OnPostModuleInit);

                UpdateRibbonBackgroundColor();
            }
            catch
            {
            }
        }

        void OnPostModuleInit(object obj)
        {
            AddExit();
        }

        void AddExit()
        {
            // The label is looked up by key lblExit under the shell module's key; Order 1010 is
            // passed to the ribbon manager with the item.
            I18nRibbonApplicationMenuItem item = new I18nRibbonApplicationMenuItem(ShellModule.ModuleKey, "lblExit") { Order = 1010, Command = _exitCmd };
            _ribbonManager.AddRibbonApplicationMenuItem(item);
        }

        #region Property Brush RibbonControlBackground

        public Brush RibbonControlBackground
        {
            get { return _ribbonControlBackground; }
            set { _ribbonControlBackground = value; RaisePropertyChanged(); }
        }

        #endregion

        void ToggleDeveloperMode()
        {
            _developerModeManager.DeveloperModeActive = !_developerModeManager.DeveloperModeActive;
            UpdateRibbonBackgroundColor();
        }

        /// <summary>
        /// Both flags on gives the gradient, one flag its solid brush, neither null; e.g. developer
        /// on and factory off gives the solid developer brush. Every call reads the factory
        /// manager, in the first or third test. This runs only from the constructor and the
        /// developer toggle, so a factory mode change shows only after the next developer toggle.
        /// </summary>
        void UpdateRibbonBackgroundColor()
        {
            if (_developerModeManager.DeveloperModeActive && _factoryModeManager.Value.FactoryModeActive) RibbonControlBackground = _devAndFactoryActiveBackgroundColor;
            else if (_developerModeManager.DeveloperModeActive) RibbonControlBackground = _devModeActiveBackgroundColor;
            else if (_factoryModeManager.Value.FactoryModeActive) RibbonControlBackground = _factoryModeActiveBackgroundColor;
            else RibbonControlBackground = null;
        }

        public ICommand ToggleDeveloperModeCmd => _toggleDeveloperModeCmd;

        void ToggleServiceMode()
        {
            _serviceModeManager.ServiceModeActive = !_serviceModeManager.ServiceModeActive;
        }

        public ICommand ToggleServiceModeCmd => _toggleServiceModeCmd;

        /// <summary>
        /// Does nothing unless service mode is active; turning service mode off here does not reset
        /// the emergency flag.
        /// </summary>
        void ToggleEmergencyMode()
        {
            if (_serviceModeManager.ServiceModeActive)
                _serviceModeManager.EmergencyModeActive = !_serviceModeManager.EmergencyModeActive;
        }

        public ICommand ToggleEmergencyModeCmd => _toggleEmergencyModeCmd;

        public BusyIndicator.BusyIndicatorImpl BusyIndicator { get; set; }

        public ICommand CallHelpCmd => _helpCmd;

        void CallHelp()
        {
            // Help is always requested with an empty string.
            _helpManager.CallHelp("");
        }

        /// <summary>
        /// The first read resolves the service and subscribes to its change event, so the
        /// subscription happens only once per view model; UserName's binding usually triggers this.
        /// </summary>
        public ICurrentUser CurrentUserService
        {
            get
            {
                if (_currentUserService == null)
                {
                    _currentUserService = ServiceLocator.Current.GetInstance<ICurrentUser>();
                    _currentUserService.OnUserChanged += CurrentUser_OnUserChanged;
                }
                return _currentUserService;
            }
        }

        /// <summary>
        /// Tells bindings to re-read UserName, which reads NamesAndRole again.
        /// </summary>
        void CurrentUser_OnUserChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(UserName));
        }

        public string UserName
        {
            get { return CurrentUserService.NamesAndRole; }
        }

        /// <summary>
        /// Closes whatever window is Application.Current.MainWindow at the time of the call.
        /// </summary>
        static void CallExit()
        {
            Application.Current.MainWindow.Close();
        }

        void ToggleTelnet()
        {
            _serviceModeManager.TelnetModeActive = !_serviceModeManager.TelnetModeActive;
        }

        public ICommand ToggleTelnetCmd => _toggleTelnetCmd;
    }
}
