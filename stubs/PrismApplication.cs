// Stand-in for Prism.DryIoc.PrismApplication (Prism library, not served here): a WPF Application whose
// start builds the container, registers Prism's services, fills the module catalog, creates the shell
// with its regions and initializes the modules, in this order:
//   OnStartup -> Initialize: CreateContainerExtension, RegisterRequiredTypes (IModuleCatalog, IEventAggregator,
//   IRegionManager, IModuleInitializer, IModuleManager as singletons), RegisterTypes, FinalizeExtension,
//   ConfigureModuleCatalog, CreateShell (region manager set on it, regions created, it becomes MainWindow),
//   InitializeModules. The shell is shown by the application (App shows it once the start is done).
using System.Windows;
using DryIoc;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace Prism.DryIoc
{
    public abstract class PrismApplication : Application
    {
        private IContainerExtension _containerExtension;
        private IModuleCatalog _moduleCatalog;

        /// <summary>The container of the application, there once Initialize has created it.</summary>
        public IContainerProvider Container => _containerExtension;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Initialize();
        }

        protected virtual void Initialize()
        {
            _containerExtension = CreateContainerExtension();
            _moduleCatalog = new ModuleCatalog();
            RegisterRequiredTypes(_containerExtension);
            RegisterTypes(_containerExtension);
            _containerExtension.FinalizeExtension();

            ConfigureModuleCatalog(_moduleCatalog);

            var shell = CreateShell();
            if (shell != null)
            {
                RegionManager.SetRegionManager(shell, _containerExtension.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
                MainWindow = shell;
            }

            InitializeModules();
        }

        protected virtual Rules CreateContainerRules()
        {
            return DryIocContainerExtension.DefaultRules;
        }

        protected virtual IContainerExtension CreateContainerExtension()
        {
            return new DryIocContainerExtension(new Container(CreateContainerRules()));
        }

        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(_moduleCatalog);
            containerRegistry.RegisterSingleton<IEventAggregator, EventAggregator>();
            containerRegistry.RegisterSingleton<IRegionManager, RegionManager>();
            containerRegistry.RegisterSingleton<IModuleInitializer, ModuleInitializer>();
            containerRegistry.RegisterSingleton<IModuleManager, ModuleManager>();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }

        protected abstract Window CreateShell();

        protected virtual void InitializeModules()
        {
            _containerExtension.Resolve<IModuleManager>().Run();
        }
    }
}
