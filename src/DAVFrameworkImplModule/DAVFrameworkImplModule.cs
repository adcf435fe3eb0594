using Prism.Ioc;
using Prism.Modularity;
using System.ComponentModel.Composition;

namespace DAVFrameworkImplModule
{
    /// <summary>
    /// Exported under both IModule and its own type, so MEF can load it as a Prism module and hand
    /// it out directly.
    /// </summary>
    [Export(typeof(IModule))]
    [Export(typeof(DAVFrameworkImplModule))]
    public class DAVFrameworkImplModule:IModule
    {
        [Import]
        private CommonUIInterfaces.I18n.Ii18nManager _i18nManager;

        public const string ModuleKey = "DAVFrameworkImplModule";

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // No need to implement this method in this module
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Registers shared texts under ModuleKey; the editors look up their messages in this
            // dictionary.
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
        }
    }
}
