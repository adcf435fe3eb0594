/*
 * Registers the settings feature once Prism initializes this MEF-exported module. It loads the
 * module's shared translation dictionaries, then adds a separator and a translated Settings entry
 * to the ribbon application menu. The entry runs the settings manager's ShowSettingCommand.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Prism.Modularity;
using Prism.Ioc;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.I18n;
using Prism.Regions;
using CommonServiceLocator;
using CommonUIInterfaces.UiMessages;
using CommonAdministrativeInterface.UserAuthorisation;

namespace SettingsModule
{
    [Export(typeof(IModule))]
    [Export(typeof(SettingsModule))]
    public class SettingsModule : IModule
    {
        [Import]
        private CommonAdministrativeInterface.Settings.ISettingsManager settingsManager;
        [Import]
        private Ii18nManager i18nManager;

        [Import]
        private IRibbonManager _ribbonManager;

        [Import]
        private IMsgProvider _msgProvider;

        [Import]
        private ICurrentUser _CurrentUser;
        /// <summary>
        /// Also serves as the module id for translation lookups in the settings view model and the
        /// settings manager.
        /// </summary>
        public const string ModuleKey = "SettingsModule";

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            // register module shared dictionaries
            i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");

            // Order 100 places the separator just before the Settings item at 110.
            _ribbonManager.AddRibbonApplicationMenuItem(new RibbonApplicationSeparatorMenuItem() { Order = 100 });
            _ribbonManager.AddRibbonApplicationMenuItem(new I18nRibbonApplicationMenuItem(SettingsModule.ModuleKey, "lblSettings") { Order = 110, Command = settingsManager.ShowSettingCommand });
        }
    }
}
