/*
 * Prism module exported through MEF. Its only startup work is registering the
 * "SharedDictionaries_Gobal" shared dictionary with the i18n manager under ModuleKey, and
 * RegisterTypes adds nothing to the container.
 */
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using Prism.Ioc;
using Prism.Modularity;
using System.ComponentModel.Composition;

namespace UIMessageModule
{
    [Export(typeof(IModule)), Export(typeof(UIMessageModule))]
    public class UIMessageModule : IModule
    {
        [Import]
        private IMsgProvider _msgProvider;

        [Import]
        Ii18nManager _i18nManager;

        public const string ModuleKey = "UIMessageModule";

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
        }
    }
}
