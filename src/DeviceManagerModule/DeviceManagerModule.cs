/*
 * Prism module for device management; once initialized, it registers the shared dictionary for its
 * key with the i18n manager.
 */
using System.ComponentModel.Composition;
using Prism.Ioc;
using Prism.Modularity;
using CommonProjectInterface.Project;
using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.UiMessages;
using CommonUIInterfaces.I18n;
using CommonUIInterface.I18n;

namespace DeviceManagerModule
{
	[Export(typeof(IModule))]
	[Export(typeof(DeviceManagerModule))]
	public class DeviceManagerModule : IModule
	{
		[Import] IProjectManager _prjMgr;
		[Import] IDeviceManager _deviceMgr;
		[Import] IMsgProvider _msgProvider;
		[Import] private Ii18nManager _i18nManager;

		/// <summary>
		/// The ribbon buttons also pass this key to their base class, so their labels are looked up
		/// under the same key.
		/// </summary>
		public const string ModuleKey = "DeviceManagerModule";


		public void RegisterTypes(IContainerRegistry containerRegistry)
		{
			
		}


		public void OnInitialized(IContainerProvider containerProvider)
		{
			_i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
		}
	}
}
