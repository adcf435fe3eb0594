/*
 * A Prism module exported through MEF. When initialized, it registers the module's shared i18n
 * dictionary under ModuleKey and tells the navigation manager to use the global "brush_card" brush
 * as the icon for every DixonRelayCardDevice. Both managers arrive through MEF field imports, so
 * OnInitialized depends on those imports being satisfied first. RegisterTypes registers nothing.
 */
using System.ComponentModel.Composition;

using log4net;
using log4net.Config;
using WendyBaseInterface;
using CommonDeviceInterfaces.Device;

using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using CommonUIInterface.Navigation;
using CommonUIInterface.GlobalResources;
using CommonUIInterface;

using Prism.Ioc;
using Prism.Modularity;

using System.Windows;
using GenericUIModule.Views;
using Prism.Events;
using Microsoft.Xaml.Behaviors;
using System.Windows.Media;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;

namespace TalraRa
{
	[Export(typeof(IModule))]
	[Export(typeof(TalraRa))]
	public class TalraRa : IModule
	{
		public const string ModuleKey = "TalraRa";

		public TalraRa()
		{
			
		}

		#region View Registration	/Requirement
		private Brush _brush_card;
		private GlobalResourceDictionary globalResources = new GlobalResourceDictionary();

		[Import]
		private Ii18nManager _i18nManager;

		[Import]
		private INavigationManager _navigationManager;

		#endregion

		#region Implementation of IModule
		public INavigationManager NavigationManager
		{
			get { return _navigationManager; }
			set { _navigationManager = value; }
		}

		public void RegisterTypes(IContainerRegistry containerRegistry)
		{
		}

		public void OnInitialized(IContainerProvider containerProvider)
		{
			_i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");

			// The as-cast gives null when the resource is missing or is not a Brush, and the icon
			// handler then returns null.
			_brush_card = globalResources["brush_card"] as Brush;

			// The lambda reads the field each time it is called, so it returns whatever
			// _brush_card holds at that moment.
			NavigationManager.AddGetIconHandle<DixonRelayCardDevice>(x => _brush_card);
		}
		#endregion
	}
}
