/*
 * A Prism module, exported to MEF both as IModule and as its own type, that registers no types
 * and, once initialized, uses the imported i18n manager to add a shared resource dictionary.
 */
using System.ComponentModel.Composition;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;

namespace DeviceUtility
{
    [Export(typeof(IModule))]
    [Export(typeof(ShellModule))]
    public class ShellModule : IModule
    {
        [Import]
        private Ii18nManager _i18nManager;

        /// <summary>
        /// Also used by ShellViewModel as the module key for the Exit menu item's label.
        /// </summary>
        public const string ModuleKey = "ShellModule";

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Depends on MEF having filled the [Import] field before Prism calls this method.
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
        }
    }
}
