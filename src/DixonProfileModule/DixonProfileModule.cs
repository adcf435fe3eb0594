/*
 * Registers the module with Prism through MEF exports and, once Prism initializes it, sets up
 * shared translation dictionaries through the imported i18n manager. RegisterTypes adds nothing,
 * so all work happens in OnInitialized, which needs the MEF imports filled first.
 */
#region Usings

using System.ComponentModel.Composition;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using DixonProfileModule.ProfileDixon;
using log4net;
using Prism.Ioc;
using Prism.Modularity;

#endregion

namespace DixonProfileModule
{

    [Export(typeof(IModule))]
    [Export(typeof(DixonProfileModule))]
    public class DixonProfileModule : IModule
    {

        #region ImportedFundtion

        [Import] private Ii18nManager _i18nManager;

        [Import] private INavigationManager navigationManager;

        #endregion


        public void RegisterTypes(IContainerRegistry containerRegistry)
        {

        }

        // This method is called by Prism after RegisterTypes
        public void OnInitialized(IContainerProvider containerProvider)
        {
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
            // The profiles of the TorvoZo half look their strings up under "TorvoZo".
            _i18nManager.AddSharedDictionary("TorvoZo", ModuleKey);

        } 

        #region ModuleKey
        /// <summary>
        /// The same text also appears as a literal in the I18N attribute of
        /// BypassAffectsCokViewModel and in SimulatedNumericScalarSource, so renaming it here
        /// leaves those unchanged.
        /// </summary>
        public const string ModuleKey = "DixonProfileModule";
         
        #endregion
    }
}
