// Stand-in for Prism.Modularity (Prism library, not served here): modules, the module catalog and the
// module manager that creates each module from the container and initializes it (RegisterTypes, then
// OnInitialized), in catalog order.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Ioc;

namespace Prism.Modularity
{
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);

        void OnInitialized(IContainerProvider containerProvider);
    }

    public enum ModuleState
    {
        NotStarted,
        Initializing,
        Initialized
    }

    public interface IModuleInfo
    {
        string ModuleName { get; }

        Type ModuleType { get; }

        ModuleState State { get; set; }
    }

    public class ModuleInfo : IModuleInfo
    {
        public ModuleInfo(Type moduleType)
        {
            ModuleType = moduleType ?? throw new ArgumentNullException(nameof(moduleType));
            ModuleName = moduleType.Name;
        }

        public string ModuleName { get; }

        public Type ModuleType { get; }

        public ModuleState State { get; set; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<IModuleInfo> Modules { get; }

        IModuleCatalog AddModule(IModuleInfo moduleInfo);
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<IModuleInfo> _modules = new List<IModuleInfo>();

        public IEnumerable<IModuleInfo> Modules => _modules.ToList();

        /// <summary>A module name stands once; a second module of that name is an error.</summary>
        public IModuleCatalog AddModule(IModuleInfo moduleInfo)
        {
            if (_modules.Any(m => m.ModuleName == moduleInfo.ModuleName))
            {
                throw new InvalidOperationException($"A module named {moduleInfo.ModuleName} is already in the catalog.");
            }

            _modules.Add(moduleInfo);
            return this;
        }
    }

    public static class ModuleCatalogExtensions
    {
        public static IModuleCatalog AddModule(this IModuleCatalog catalog, Type moduleType)
        {
            return catalog.AddModule(new ModuleInfo(moduleType));
        }
    }

    public interface IModuleInitializer
    {
        void Initialize(IModuleInfo moduleInfo);
    }

    /// <summary>Resolves the module from the container (so its imports are set) and runs RegisterTypes, then OnInitialized.</summary>
    public class ModuleInitializer : IModuleInitializer
    {
        private readonly IContainerExtension _containerExtension;

        public ModuleInitializer(IContainerExtension containerExtension)
        {
            _containerExtension = containerExtension;
        }

        public void Initialize(IModuleInfo moduleInfo)
        {
            // An exception from a module goes out unwrapped here and leaves its State at
            // Initializing; Prism wraps such errors in a ModuleInitializeException.
            var module = (IModule)_containerExtension.Resolve(moduleInfo.ModuleType);
            module.RegisterTypes(_containerExtension);
            module.OnInitialized(_containerExtension);
        }
    }

    public interface IModuleManager
    {
        /// <summary>Initializes every module of the catalog not yet initialized.</summary>
        void Run();
    }

    public class ModuleManager : IModuleManager
    {
        private readonly IModuleInitializer _moduleInitializer;
        private readonly IModuleCatalog _moduleCatalog;

        public ModuleManager(IModuleInitializer moduleInitializer, IModuleCatalog moduleCatalog)
        {
            _moduleInitializer = moduleInitializer;
            _moduleCatalog = moduleCatalog;
        }

        /// <summary>
        /// Every module still NotStarted is initialized in catalog order, with no initialization
        /// modes or dependency ordering, unlike Prism, whose Run starts only WhenAvailable modules,
        /// each after its dependencies.
        /// </summary>
        public void Run()
        {
            foreach (var moduleInfo in _moduleCatalog.Modules.Where(m => m.State == ModuleState.NotStarted))
            {
                moduleInfo.State = ModuleState.Initializing;
                _moduleInitializer.Initialize(moduleInfo);
                moduleInfo.State = ModuleState.Initialized;
            }
        }
    }
}
