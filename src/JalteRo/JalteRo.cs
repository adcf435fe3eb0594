using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;
using System.ComponentModel.Composition;


namespace JalteRo
{
    /// <summary>
    /// Dixon 5 Profile Module
    /// </summary>
    [Export(typeof(IModule))]
    [Export(typeof(JalteRo))]
    public class JalteRo : IModule
    {
        /// <summary>
        /// English: Interface for internationalisation.
        /// Deutsch: Schnittstelle für Internationalisierung.
        /// </summary>
        [Import]
        private Ii18nManager _i18nManager;
        [Import]
        private INavigationManager navigationManager;

        /// <summary>
        /// Key under which this module registers its shared dictionary with the language service.
        /// </summary>
        public const string ModuleKey = "JalteRo";


        /// <summary>
        /// Intentionally empty: this module registers no types.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {

        }

        /// <summary>
        /// see base class
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Runs after MEF has satisfied the imports, so _i18nManager is set here; the module's
            // shared dictionary is registered under ModuleKey.
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");

        }


    }
}
