/*
 * Exports the class to MEF as a Prism module. On initialization it adds the
 * "SharedDictionaries_Gobal" dictionary under moduleKey through the imported i18n manager, and it
 * registers no container types.
 */
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;
using System.ComponentModel.Composition;

namespace GenericUIModule
{
    [Export(typeof(IModule))]
    [Export(typeof(GenericUIModule))]
    public class GenericUIModule : IModule
    {
        public const string moduleKey = "GenericUIModule";
        [Import]
        private Ii18nManager _i18nManager;

        public void OnInitialized(IContainerProvider containerProvider)
        {
            _i18nManager.AddSharedDictionary(moduleKey, "SharedDictionaries_Gobal");
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
