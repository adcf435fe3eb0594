/*
 * Defines the ElroNor Prism module, exported through MEF both as IModule and as its own type, with
 * the i18n and navigation managers filled in as imports.
 */
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;

namespace ElroNor
{
    #region Modularity

    [System.ComponentModel.Composition.Export(typeof(IModule))]
    [System.ComponentModel.Composition.Export(typeof(ElroNor))]
    public class ElroNor : IModule
    {
        #region Import

        [System.ComponentModel.Composition.Import] 
        private Ii18nManager _i18nManager = null;

        [System.ComponentModel.Composition.Import]
        private INavigationManager navigationManager = null;

        #endregion // Import
        
        /// <summary>
        /// Key under which OnInitialized registers the shared dictionary.
        /// </summary>
        public const string ModuleKey = "ElroNor";

        #region IModule Members

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The main Atlas framework expects the module init method to be empty. All initalisation should be carried out in OnInitialized. 
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // _i18nManager is set by the MEF import. If it is still null when this runs, the call
            // throws NullReferenceException.
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
        }

        #endregion
    } 
    #endregion
}
