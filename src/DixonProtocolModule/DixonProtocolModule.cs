/*
 * A Prism module found through its MEF exports. When initialized, it registers a shared dictionary
 * under its module key with the imported i18n manager, and it registers no container types.
 */
using System.ComponentModel.Composition;
using Prism.Ioc;
using Prism.Modularity;

// ReSharper disable once CheckNamespace

namespace DixonProtocolModule {
    [Export(typeof(IModule))]
    [Export(typeof(DixonProtocolModule))]
    // ReSharper disable once InconsistentNaming
    public class DixonProtocolModule : IModule {
        [Import] private CommonUIInterfaces.I18n.Ii18nManager _i18nManager;
        [Import] private CommonUIInterface.Navigation.INavigationManager navigationManager;


        /// <summary>
        /// The key that OnInitialized uses to register the shared dictionary.
        /// </summary>
        public const string ModuleKey = "DixonProtocolModule";

        /// <inheritdoc />
        public void RegisterTypes(IContainerRegistry containerRegistry) {}

     
        /// <inheritdoc />
        public void OnInitialized(IContainerProvider containerProvider) {
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
        }
    }
}
