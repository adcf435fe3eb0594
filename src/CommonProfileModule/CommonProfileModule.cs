/*
 * Prism module exported through MEF both as its own type and as IModule. Its fields are filled by
 * MEF imports, RegisterTypes registers nothing, and OnInitialized adds a shared dictionary to the
 * imported i18n manager under the module key.
 */
using System.ComponentModel.Composition;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace CommonProfileModule
{
    /// <summary> CommonProfileModule </summary>
    [Export(typeof(CommonProfileModule))]
    [Export(typeof(IModule))]
    public class CommonProfileModule : IModule
    {
        #region Fields

        [Import]
        private Ii18nManager _i18nManager;

        [Import]
        private INavigationManager navigationManager;

        public const string ModuleKey = nameof(CommonProfileModule);
        #endregion

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // _i18nManager is set only by MEF composition, so it must be composed before Prism
            // calls OnInitialized.
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
        }
    }
}
