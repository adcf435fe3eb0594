/*
 * Registers the module with Prism and MEF. It adds nothing to the container, and on initialization
 * it loads the shared resource dictionary under the module key so this module's views and
 * descriptors can look up text by that key.
 */
using System.ComponentModel.Composition;
using Prism.Ioc;
using Prism.Modularity;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using CommonDeviceInterface.Service;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using BraroTo;
using Dixon4BaseInterface;
using ObriVex;
using DixonProfileModule.ProfileDixon;
using log4net;


namespace BrinoLia
{
    [Export(typeof(IModule))]
    [Export(typeof(BrinoLia))]
    public class BrinoLia : IModule
    {
        public const string ModuleKey = "BrinoLia";

        [Import] private Ii18nManager _i18nManager;
        [Import] private INavigationManager navigationManager;

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // The imported manager must be set by composition before Prism initializes the module,
            // or this call fails with a null reference.
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
        }
    }
}
