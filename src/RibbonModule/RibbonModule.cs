/*
 * Prism module that, once initialized, has the imported manager build the ribbon for the current
 * context and registers the module's shared resource dictionary under its key.
 */
namespace RibbonModule {
    using CommonUIInterface.Ribbon;
    using CommonUIInterfaces.I18n;
    using Prism.Ioc;
    using Prism.Modularity;
    using System.ComponentModel.Composition;

    [Export(typeof(IModule))]
    [Export(typeof(RibbonModule))]
    public class RibbonModule : IModule {

        [Import]
        private IRibbonManager _ribbonManager;

        [Import]
        private Ii18nManager _i18nManager;

        public const string moduleKey = "RibbonModule";

        public void RegisterTypes(IContainerRegistry containerRegistry) {
        }

        public void OnInitialized(IContainerProvider containerProvider) {
            // Init runs here, after MEF has filled the manager's imports, not in the manager's
            // constructor.
            _ribbonManager.Init();
            _i18nManager.AddSharedDictionary(moduleKey, "SharedDictionaries_Gobal");
        }

    }
}
