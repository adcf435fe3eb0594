/*
 * Prism module exported through MEF that registers no container types and, once initialized,
 * registers its own assembly's blocks with the imported block manager, unless that assembly also
 * holds BasisInfo. It then adds the shared dictionary "SharedDictionaries_Gobal" to the i18n
 * manager under ModuleKey.
 */
using System.ComponentModel.Composition;
using DravaRia;
using CommonUIInterface.GlobalApplicationSettings;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;

namespace SystemBootLoaderModule
{
    [Export(typeof(IModule))]
    [Export(typeof(SystemBootLoaderModule))]
    public class SystemBootLoaderModule : IModule
    {
        /// <summary>
        /// Used as the module id under which the shared dictionary is added in OnInitialized.
        /// </summary>
        public const string ModuleKey = "SystemBootLoaderModule";

        /// <summary>
        /// Both imported fields are filled by MEF composition and must be set before OnInitialized
        /// runs, since it uses them without null checks.
        /// </summary>
        [Import]
        private IBlockManager _blockManager;

        [Import] 
        private Ii18nManager _i18nManager;


        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(Prism.Ioc.IContainerProvider containerProvider)
        {
            //Register Blocks; where this module is in the program's assembly, PelraVia's start has registered them
            if (typeof(SystemBootLoaderModule).Assembly != typeof(DravaRia.AtgCommunication.BasisInfo).Assembly)
                _blockManager.RegisterBlocks(typeof(SystemBootLoaderModule).Assembly);
            //Add SharedDictionary
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");

        }
    }
}
