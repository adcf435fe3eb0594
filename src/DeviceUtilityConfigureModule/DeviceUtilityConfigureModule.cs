/*
 * Prism module, exported through MEF, that registers this module's shared translation dictionary
 * when initialized and registers no container types.
 */
using System.ComponentModel.Composition;

using Prism.Ioc;
using Prism.Modularity;

using CommonDeviceInterface.Device;
using CommonUIInterfaces.I18n;
using CommonUIInterface.Ribbon;
using CommonUIInterface.Regions;

using CommonUIInterfaces.UiMessages;

using CommonAdministrativeInterface.UserAuthorisation;

namespace DeviceUtilityConfigureModule
{
	[Export(typeof(IModule))]
	[Export(typeof(DeviceUtilityConfigureModule))]
	internal class DeviceUtilityConfigureModule : IModule
	{
		/// <summary>
		/// Also serves as the translation key of every editor ribbon menu item.
		/// </summary>
		public const string moduleKey = "DeviceUtilityConfigureModule";

		[Import]
		Ii18nManager _i18nManager = null;

		[Import]
		private IRibbonManager _ribbonManager;

		/// <summary>
		/// Importing this shared part makes MEF construct it, and its constructor adds the editor's
		/// ribbon menu items.
		/// </summary>
		[Import]
		EditorRibbonApplictionMenuItemSet _editorRibbonApplictionMenuItemSet;

		public void OnInitialized(IContainerProvider containerProvider)
		{
            _i18nManager.AddSharedDictionary(moduleKey, "SharedDictionaries_Gobal");
		}

		public void RegisterTypes(IContainerRegistry containerRegistry)
		{
			
		}
	}
}
