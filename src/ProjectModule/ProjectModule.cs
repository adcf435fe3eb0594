/*
 * The module registers its menu entries and chooses the startup project. When the module is
 * initialized it loads its string resources, builds six application-menu items (five bound to
 * project-manager commands and one opening a report), and subscribes to PostModuleInitEvent. When
 * that event fires, it loads either the project named on the command line or the most recent
 * project. Dependencies arrive through MEF field imports, so they are set only after composition;
 * the constructor cannot use them, but OnInitialized can.
 */
using CommonAdministrativeInterface.Settings;
using CommonDeviceInterface.IPConnect;
using CommonProjectInterface.Project;
using CommonUIInterface.AppHandling;
using CommonUIInterface.Parameter;
using CommonUIInterface.Ribbon;
using CommonUIInterface.UiTimer;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using System.Windows.Markup;


namespace ProjectModule
{
	[Export(typeof(IModule))]
	[Export(typeof(ProjectModule))]

	public partial class ProjectModule : BindableBase, IModule
	{
		[Import(typeof(IRibbonManager))]
		private IRibbonManager _ribbonManager;

		[Import(typeof(Ii18nManager))]
		private Ii18nManager _i18nManager;

		[Import(typeof(IProjectManager))]
		private IProjectManager _projectManager;

		[Import(typeof(IEventAggregator))]
		private IEventAggregator _eventAggregator;

		[Import(typeof(ISettingsManager))]
		private ISettingsManager _settingsManager;

		[Import(typeof(IUiTimer))]
		private IUiTimer _uiTimer;

		[Import]
		private IEnumerable<CommonDeviceInterface.IPConnect.IPDeviceConnector> connectors;

		private I18nRibbonApplicationMenuItem _newProjectMI;
		private I18nRibbonApplicationMenuItem _openProjectMI;
		private I18nRibbonApplicationMenuItem _openReportMI;
		private I18nRibbonApplicationMenuItem _recentProjectsMI;
		private I18nRibbonApplicationMenuItem _saveProjectMI;
		private I18nRibbonApplicationMenuItem _saveProjectAsMI;
		private ResourceDictionary stringsRD;

		/// <summary>
		/// The same key names this module's i18n dictionary and the stored ProjectManagerSettings,
		/// which the settings page also reads and writes; changing it points both at different
		/// entries.
		/// </summary>
		public const string ModuleKey = "ProjectModule";

		private ICommand _openReportCmd;
		/// <summary>
		/// The setter raises PropertyChanged so bindings see the command assigned in
		/// CreateRibbonEntries.
		/// </summary>
		public ICommand OpenReportCmd {
			set {
				_openReportCmd= value;
				RaisePropertyChanged(nameof(OpenReportCmd));
			}
			get { return _openReportCmd; }
		}
		public void RegisterTypes(IContainerRegistry containerRegistry)
		{
			
		}

		/// <summary>
		/// Ribbon entries need the string dictionary loaded first; project loading waits for
		/// PostModuleInitEvent so other modules are initialized.
		/// </summary>
		public void OnInitialized(IContainerProvider containerProvider)
		{
			_i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");
			stringsRD = _i18nManager.GetResourceDictionary(ModuleKey); 
			CreateRibbonEntries();

			// The handler runs each time the event is published, not at subscription.
			_eventAggregator.GetEvent<PostModuleInitEvent>().Subscribe(OnPostModuleInitEvent);
		}

		/// <summary>
		/// A "MainParameter" command line argument takes precedence over auto-loading the most
		/// recent project.
		/// </summary>
		private void OnPostModuleInitEvent(object o)
		{
			if (ParameterParser.FlagEnabled("MainParameter"))
			{
				// The parameter value is passed straight to Load as a path, with no existence
				// check like the one the auto-load branch makes.
				_projectManager.Load(ParameterParser.GetParam<string>("MainParameter"));
			}
			else
			{
				// Settings are read when the event fires, so a saved AutoLoadLastProject value
				// applies at the next start.
				ProjectManagerSettings settings = _settingsManager.GetSettings<ProjectManagerSettings>(ProjectModule.ModuleKey);
				// With the flag off and no MainParameter, no project is loaded at startup.
				if (settings.AutoLoadLastProject)
				{
					// Index 0 is the most recently used project; a vanished file is skipped
					// silently instead of raising the not-found warning.
					if (_projectManager.RecentProjects.Count > 0 && File.Exists(_projectManager.RecentProjects[0]))
					{
						_projectManager.Load(_projectManager.RecentProjects[0]);
					}
				}
			}
		}

		/// <summary>
		/// Order values fix the menu position: new, open, recent, save, save as, report.
		/// </summary>
		private void CreateRibbonEntries()
		{ 
			_newProjectMI = new I18nRibbonApplicationMenuItem("ProjectModule", "lblNewProject"){ Command = _projectManager.CreateNewCmd, Order = 10};
			_openProjectMI = new I18nRibbonApplicationMenuItem("ProjectModule", "lblOpenProject"){ Command = _projectManager.LoadCmd, Order = 20};
			// This item has no Command; its Content, a RecentProjectListView, appears in the menu
			// instead.
			_recentProjectsMI = new I18nRibbonApplicationMenuItem("ProjectModule", "lblRecentProjects") { Order = 30};
			_recentProjectsMI.Content = new RecentProjectListView();

			_saveProjectMI = new I18nRibbonApplicationMenuItem("ProjectModule", "lblSaveProject"){Command = _projectManager.SaveCmd, Order = 40};
			_saveProjectAsMI = new I18nRibbonApplicationMenuItem("ProjectModule", "lblSaveProjectAs"){ Command = _projectManager.SaveAsCmd, Order = 50};
			// The lambda calls OpenReport on each execution and has no CanExecute condition, so
			// the entry stays enabled.
			OpenReportCmd = new DelegateCommand(() => OpenReport());
			_openReportMI = new I18nRibbonApplicationMenuItem("ProjectModule", "lblOpenReport") { Command = OpenReportCmd, Order = 60 };

			// Items are added in creation order, but their Order values decide where they appear.
			_ribbonManager.AddRibbonApplicationMenuItem(_newProjectMI);
			_ribbonManager.AddRibbonApplicationMenuItem(_openProjectMI);
			_ribbonManager.AddRibbonApplicationMenuItem(_recentProjectsMI);
			_ribbonManager.AddRibbonApplicationMenuItem(_saveProjectMI);
			_ribbonManager.AddRibbonApplicationMenuItem(_saveProjectAsMI);
			_ribbonManager.AddRibbonApplicationMenuItem(_openReportMI);
		}
	}
}
