/*
 * Boots a Prism WPF application on a DryIoc container with MEF-style exports. Plugin assemblies
 * are loaded from a "plugins" folder, and every concrete IModule found in any loaded assembly is
 * added to the module catalog. While startup runs, a splash screen shows for at least two seconds
 * before the shell replaces it. Window position is restored from settings at startup and saved on
 * close. Window lifecycle, mouse-down and system time-change notifications are republished through
 * the event aggregator, and every TextBox gets select-all-on-focus behaviour.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common.Library;
using CommonAdministrativeInterface.Settings;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using CommonUIInterface.I18n;
using CommonUIInterface.Logging;
using CommonUIInterface.Parameter;
using CommonUIInterfaces.I18n;
using DeviceUtility.Verification;
using DryIoc;
using DryIoc.MefAttributedModel;
using Microsoft.Win32;
using Prism.DryIoc;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;

namespace DeviceUtility
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : PrismApplication
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Assigned in InitializeModules, so the handlers that publish through it only work once
        /// that step has run.
        /// </summary>
        private IEventAggregator _eventAggregator;

        private SplashScreen _splash;
        private Shell _shell;
        /// <summary>
        /// Started when the splash appears; the deferred shell-showing action reads it to keep the
        /// splash up for at least 2000 ms.
        /// </summary>
        private readonly Stopwatch sw = new Stopwatch();

        /// <summary>
        /// Resolution is deferred until the first time change, when the service locator is already
        /// set up.
        /// </summary>
        private readonly Lazy<Ii18nManager> _i18NManager = new Lazy<Ii18nManager>(() => ServiceLocator.Current.GetInstance<Ii18nManager>());

        public App()
        {
        }

        static App()
        {
            // Set in the static constructor so the value is in effect before any container is
            // created.
            DryIoc.Scope.WaitForScopedServiceIsCreatedTimeoutTicks = 30000;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Arguments are parsed before base.OnStartup, which starts Prism initialization, so
            // the container and modules can see the parsed parameters.
            ParameterParser.Parse(e.Args);
            base.OnStartup(e);

            // These class handlers apply to every TextBox in the application: a click on an
            // unfocused box only focuses it, and focus or a double-click selects all text.
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(SelectivelyIgnoreMouseButton));
            EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotKeyboardFocusEvent, new RoutedEventHandler(SelectAllText));
            EventManager.RegisterClassHandler(typeof(TextBox), Control.MouseDoubleClickEvent, new RoutedEventHandler(SelectAllText));
        }

        /// <summary>
        /// ServiceLocator is pointed at this same container, so ServiceLocator.Current lookups
        /// elsewhere in this class resolve from it.
        /// </summary>
        protected override IContainerExtension CreateContainerExtension()
        {
            var container = new Container(CreateContainerRules()).WithMefAttributedModel();
            container.RegisterInstance(new Log4NetLogger());

            // Load all the modules at startup.
            var moduleDirectory = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)!, "plugins");
            IEnumerable<string> moduleFileNames = new List<string>();
            try
            {
                moduleFileNames = Directory.EnumerateFiles(moduleDirectory, "./*Module.dll", SearchOption.TopDirectoryOnly).Select(x => Path.GetFullPath(x)).ToList();
            }
            catch (Exception exception)
            {
                logger.Error("Error while enumerating module files from " + moduleDirectory, exception);
                // This should have been the app crash point, no further steps
                // can be accepted. exit(-1) is called to force stop app execution 
                System.Environment.Exit(-1);
            }

            // The list is verified before any file is loaded; after an enumeration failure the
            // list stays empty.
            ModuleVerificationHelper.VerifyModuleFiles(moduleFileNames);

            LoadModuleFiles(container, moduleFileNames);

            var executionAssemblies = new Assembly[] { ReflectionTools.GetAssembly(typeof(App)) };
            // Exports of the application's own assembly are registered after the plugin exports.
            container.RegisterExports(executionAssemblies);

            var mefAdapter = new MefServiceLocatorAdapter2(container);
            ServiceLocator.SetLocatorProvider(() => mefAdapter);

            return new DryIocContainerExtension(container);
        }

        /// <summary>
        /// Each file is loaded and registered on its own, so a file that fails to load or register
        /// is logged and skipped, and the rest are still processed. The final info message is
        /// written whether or not any file failed.
        /// </summary>
        private static void LoadModuleFiles(IContainer container, IEnumerable<string> moduleFileNames)
        {
            foreach (var moduleFileName in moduleFileNames)
            {
                try
                {
                    var assembly = Assembly.LoadFile(moduleFileName);
                    container.RegisterExports(new Assembly[] { assembly });
                }
                catch (Exception exception)
                {
                    logger.Error("Error while loading module file " + moduleFileName, exception);
                }
            }

            logger.Info("All module files are loaded and registered.");
        }

        protected override Window CreateShell()
        {
            _shell = this.Container.Resolve<Shell>();
            return _shell;
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);

            // Plugin assemblies loaded earlier by LoadModuleFiles are in the AppDomain at this
            // point, so their IModule classes are picked up together with the application's own.
            // Interfaces and abstract classes are excluded.
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(assembly => assembly.GetTypes())
                .Where(x => typeof(IModule).IsAssignableFrom(x) && x.IsClass && !x.IsAbstract);
            foreach (var missingType in types)
            {
                moduleCatalog.AddModule(missingType);
            }
        }

        /// <summary>
        /// The splash is shown before base.Initialize, so it stays visible while the container is
        /// built and the modules are loaded.
        /// </summary>
        protected override void Initialize()
        {
            _splash = new SplashScreen();
            _splash.Show();

            sw.Start();

            WindowSettings.MoveToPrimaryMonitor(_splash);

            base.Initialize();
        }

        protected override void InitializeModules()
        {
            _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();

            Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // The Closing handlers run in subscription order: MainWindowsClosingEvent is published
            // first, then the window position is saved.
            Current.MainWindow.Closed += MainWindowClosedHandler;
            Current.MainWindow.Closing += (s, e) => _eventAggregator.GetEvent<MainWindowsClosingEvent>().Publish(e);

            Current.MainWindow.Closing += MainWindow_Closing;

            SystemEvents.TimeChanged += UserHasChangedTime;

            // Class handler on Window, so a mouse-down in any window of the application is
            // published as GlobalMouseDownEvent.
            EventManager.RegisterClassHandler(typeof(Window), Mouse.PreviewMouseDownEvent, new MouseButtonEventHandler(OnPreviewMouseDown));

            base.InitializeModules();

            // Published after base.InitializeModules, once module initialization has completed.
            _eventAggregator.GetEvent<PostModuleInitEvent>().Publish(null);

            ISettingsManager settingsManager = ServiceLocator.Current.GetInstance<ISettingsManager>();
            var ws = settingsManager.GetSettings<WindowSettings>("WindowSettings");

            // Queued on the shell's dispatcher, so it runs after the current startup work. If
            // loading took 1500 ms, the loop sleeps about five times 100 ms before showing the
            // shell; if it took 2500 ms, the loop is skipped. The sleeps block that dispatcher
            // thread while they last.
            _shell.Dispatcher.BeginInvoke(new Action(() =>
            {
                while (sw.ElapsedMilliseconds < 2000)
                {
                    Thread.Sleep(100);
                }

                sw.Stop();

                _shell.Show();
                // The position is restored after Show, from the settings read under the
                // "WindowSettings" key that MainWindow_Closing writes.
                ws.RestoreWindowPosition(_shell);
                _splash.Close();

                _eventAggregator.GetEvent<MainWindowsOpenedEvent>().Publish(null);
            }));
        }
        private void MainWindowClosedHandler(object s, EventArgs e)
        {
            // SystemEvents is static, so the handler is removed to stop time-change callbacks
            // after the main window has closed.
            SystemEvents.TimeChanged -= UserHasChangedTime;
            _eventAggregator.GetEvent<MainWindowsClosedEvent>().Publish(null);
        }

        private void UserHasChangedTime(object sender, EventArgs e)
        {
            // Clears cached time zone data so later local-time conversions use the system's
            // current settings.
            TimeZoneInfo.ClearCachedData();
            // Notify all interested (most notably the utilities) about the user's time change event.
            _eventAggregator.GetEvent<CurrentCultureChangedEvent>().Publish(_i18NManager.Value.CurrentCulture);
        }

        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _eventAggregator.GetEvent<GlobalMouseDownEvent>().Publish(e);
        }

        /// <summary>
        /// A fresh WindowSettings captures the current main window position and is saved under the
        /// same "WindowSettings" key that InitializeModules reads at startup.
        /// </summary>
        private static void MainWindow_Closing(object? sender, System.ComponentModel.CancelEventArgs e)
        {
            ISettingsManager settingsManager = ServiceLocator.Current.GetInstance<ISettingsManager>();

            var ws = new WindowSettings();
            ws.SaveWindowPosition(Application.Current.MainWindow);
            settingsManager.SaveSettings("WindowSettings", ws);
        }

        /// <summary>
        /// Walks up the visual tree from the clicked element to the enclosing TextBox. If that box
        /// lacks keyboard focus, it is focused and the click is marked handled, so the caret is not
        /// placed and the select-all from the focus handler remains. If the click source is not a
        /// UIElement, or no TextBox encloses it, the click passes through unchanged.
        /// </summary>
        private static void SelectivelyIgnoreMouseButton(object? sender, MouseButtonEventArgs e)
        {
            DependencyObject? dependencyObject = e.OriginalSource as UIElement;
            while (dependencyObject != null
              && ((dependencyObject is TextBox) == false))
            {
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }

            if (dependencyObject != null)
            {
                var textBox = (TextBox)dependencyObject;
                if (!textBox.IsKeyboardFocusWithin)
                {
                    textBox.Focus();
                    e.Handled = true;
                }
            }
        }

        private static void SelectAllText(object? sender, RoutedEventArgs e)
        {
            var textBox = e.OriginalSource as TextBox;
            if (textBox != null)
            {
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Logs the exception. When it is a DryIoc ContainerException and error logging is enabled,
        /// each collected inner exception is also logged with its position, starting at 0.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object? sender, UnhandledExceptionEventArgs e)
        {
            logger.Error("Unhandled Exception", e.ExceptionObject as Exception);
            if (logger.IsErrorEnabled)
            {
                var rootException = e.ExceptionObject as DryIoc.ContainerException;
                if (rootException != null)
                {
                    int index = 0;
                    foreach (var innerException in rootException.CollectedExceptions)
                    {
                        logger.Error(string.Format("CompositionException RootCauses[{0}]", index), innerException);
                        index++;
                    }
                }
            }
        }

        private static void Current_DispatcherUnhandledException(object? sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            logger.Error("Unhandled Exception", e.Exception);
            if (logger.IsErrorEnabled)
            {
                var rootException = e.Exception as DryIoc.ContainerException;
                if (rootException != null)
                {
                    int index = 0;
                    foreach (var innerException in rootException.CollectedExceptions)
                    {
                        logger.Error(string.Format("CompositionException RootCauses[{0}]", index), innerException);
                        index++;
                    }
                }
            }

            // The exception stays unhandled, so WPF's default handling continues after logging.
            e.Handled = false;
        }
    }
}
