/*
 * Keeps the single open project for the application and creates, opens and saves it through bound
 * commands, file dialogs and user prompts; it also reads and writes device configurations as XML.
 * Commands go through private helpers, which for new and open first ask about unsaved changes
 * (CheckChanges) and then call the public CreateNew or Load. Replacing CurrentProject cleans up
 * the previous project under prjMutex. Each successful load or save-as moves its path to the front
 * of a five-entry recent list, which is written back to settings at once. When the main window
 * closes, active simulations and then unsaved changes are checked, and either check can cancel the
 * close.
 */
using CommonAdministrativeInterface.Settings;
using CommonDeviceInterface;
using CommonDeviceInterface.Device; 
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonUIInterface.AppHandling;
using CommonUIInterface.UiTitle;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Serialization;
using log4net;
using System.Reflection;
using CommonDeviceInterface.IPConnect;

namespace ProjectModule
{
	[Export(typeof(IProjectManager))]
	public class ProjectManager : BindableBase, IProjectManager
	{
		//Constants
		private const string ProjectFileExtension = ".mprj";
		private const string ConfigFileExtension = ".mcfg";
		private const int MaxRecentProjects = 5;

		private static readonly ILog log                                     = LogManager.GetLogger(typeof (ProjectManager));
		private readonly        ObservableCollection<string> _recentProjects;
		private readonly        ProjectManagerSettings       _settings;
		private readonly        ISettingsManager             _settingManager;
		private readonly        IMsgProvider                 _msgProvider;
		private readonly        IUiTitle                     _uiTitle;
		/// <summary>
		/// Holds only Project instances or null, because the setter converts through 'as Project'
		/// and any other IProject becomes null.
		/// </summary>
		private                 Project                      _currentProject;

		private ICommand _createNewCmd;
		private ICommand _loadCmd;
		private ICommand _saveAsCmd;
		private ICommand _saveCmd;
		/// <summary>
		/// Guards _currentProject. Load holds it while building and initialising a project, and
		/// because Monitor locks are reentrant, the CurrentProject setter can take it again on the
		/// same thread.
		/// </summary>
		private readonly object prjMutex = new object();
		/// <summary>
		/// One serializer for DeviceConfigWrapper, shared by all the configuration read and write
		/// methods below.
		/// </summary>
		readonly XmlSerializer _xmlSerializer = new XmlSerializer(typeof(DeviceConfigWrapper));

		readonly ResourceDictionary stringsRD;
		readonly Ii18nManager i18nManager;

		/// <summary>
		/// Injected Ctor.
		/// </summary>
		/// <param name="settingManager">Instance of the SettingManager through Dependency Injection</param>
		/// <param name="ea">Instance of the EventAggregator through Dependency Injection</param>
		[ImportingConstructor]
		public ProjectManager(ISettingsManager settingManager, Ii18nManager _i18nManager, IEventAggregator ea,
			IMsgProvider msgProvider, IUiTitle uiTitle)
		{
			_settingManager = settingManager;
			_settings = _settingManager.GetSettings<ProjectManagerSettings>(ProjectModule.ModuleKey);
			_recentProjects = new ObservableCollection<string>();
			_uiTitle = uiTitle;
			_msgProvider = msgProvider;

			i18nManager = _i18nManager;
			
			stringsRD = i18nManager.GetResourceDictionary(ProjectModule.ModuleKey); 

			// Copies the persisted recent list so UpdateRecentProject and RemoveRecentProject can
			// edit this observable copy and write it back.
			foreach (string recentProject in _settings.RecentProjects)
			{
				_recentProjects.Add(recentProject);
			}

			// The setter skips CleanUp here because no earlier project exists.
			CurrentProject = new Project();
			CreateCommands();

			// Lets CheckForClose veto the main window closing through the event's Cancel flag.
			ea.GetEvent<MainWindowsClosingEvent>().Subscribe(CheckForClose);
		}

		private void CheckForClose(System.ComponentModel.CancelEventArgs e)
		{
			// Simulations are checked first; if the user keeps them running, the close is
			// cancelled without asking about unsaved changes.
			if (!CheckSimulations())
			{
				e.Cancel = true;
				return;
			}

			e.Cancel = !CheckChanges();
		}

		public void CreateNew()
		{
			CurrentProject = new Project();
			_uiTitle.ProjectPath = "";
		}

		public void Load(string path)
		{
			// A null or missing path only shows a warning and returns, leaving the current project
			// and the recent list untouched.
			if (path == null || !File.Exists(path))
			{
				_msgProvider.ShowMsg(stringsRD["msgFileNotFound"] as string ?? "File not found", ErrorLevelEnum.Warning, 5);
				return;
			}

			lock (prjMutex)
			{
				try
				{
					// The title path and CurrentProject are set before Init runs. So if Init
					// throws, the previous project is already cleaned up and replaced and the
					// title shows the new path, but the recent list is not updated; the catch only
					// reports the error.
					Project prj = new Project(path);

					_uiTitle.ProjectPath = path;

					CurrentProject = prj;
					prj.Init();

					UpdateRecentProject(path);
				}
				catch (Exception ex)
				{
					_msgProvider.ShowMsg(
						stringsRD["msgUnableToLoadProject"] as string ?? "Unable to load project",
						ErrorLevelEnum.Warning, 5);

					if (log.IsErrorEnabled)
					{
						log.Error("Error while loading project", ex);
					}
				}
			}
		}

		public void SaveAs(string path)
		{
			// _currentProject only ever holds a Project or null, so the ArgumentException is
			// reached only when no project is set.
			var prj = CurrentProject as Project;
			if (prj != null)
			{
				prj.SaveAs(path);
				_uiTitle.ProjectPath = path;
				// Raised although the same object stays current, so listeners of CurrentProject
				// are notified after the save.
				RaisePropertyChanged("CurrentProject");
				UpdateRecentProject(path);
			}
			else throw new ArgumentException();
		}

		public void Save()
		{
			var prj = CurrentProject as Project;
			if (prj != null) prj.Save();
			else throw new ArgumentException();
		}


		public ObservableCollection<string> RecentProjects
		{
			get { return _recentProjects; }
		}

		public IProject CurrentProject
		{
			get
			{
				lock (prjMutex)
				{
					return _currentProject;
				}
			}
			private set
			{
				lock (prjMutex)
				{
					// The outgoing project is cleaned up before the replacement is stored, even
					// when the same instance is assigned again.
					if (_currentProject != null)
					{
						_currentProject.CleanUp();
					}
					
					_currentProject = value as Project;
					RaisePropertyChanged("CurrentProject");
				}
			}
		}

		#region Commands
		public ICommand CreateNewCmd
		{
			get { return _createNewCmd; }
			private set
			{
				_createNewCmd = value;
				RaisePropertyChanged("CreateNewCmd");
			}
		}

		public ICommand LoadCmd
		{
			get { return _loadCmd; }
			private set
			{
				_loadCmd = value;
				RaisePropertyChanged("LoadCmd");
			}
		}

		public ICommand SaveAsCmd
		{
			get { return _saveAsCmd; }
			private set
			{
				_saveAsCmd = value;
				RaisePropertyChanged("SaveAsCmd");
			}
		}

		public ICommand SaveCmd
		{
			get { return _saveCmd; }
			private set
			{
				_saveCmd = value;
				RaisePropertyChanged("SaveCmd");
			}
		}

		private void CreateCommands()
		{
			// CreateNewCmd and LoadCmd ask about unsaved changes first. LoadCmd's string parameter
			// is a path, and a null or nonexistent path opens a file dialog instead.
			CreateNewCmd = new DelegateCommand(() => CreateNewProject());
			LoadCmd      = new DelegateCommand<string>(s => OpenProject(s));
			SaveAsCmd    = new DelegateCommand(()=>SaveProjectAs());
			SaveCmd      = new DelegateCommand(()=>SaveProject());
		}

		#endregion

		#region "Private/Helpers"
		private void UpdateRecentProject(string path)
		{
			// Example with A, B, C, D, E listed: opening C moves it from index 2 to give C, A, B,
			// D, E. Opening a new path F inserts it to give F, C, A, B, D, E, and the loop then
			// drops E so that MaxRecentProjects entries remain.
			if (_recentProjects.Contains(path))
			{
				int index = _recentProjects.IndexOf(path);
				_recentProjects.Move(index, 0);
			}
			else
			{
				_recentProjects.Insert(0, path);
			}

			while (_recentProjects.Count > MaxRecentProjects)
			{
				_recentProjects.RemoveAt(_recentProjects.Count - 1);
			}
			// Each change is written to settings immediately through the settings manager.
			_settings.RecentProjects = _recentProjects.ToList();  
			_settingManager.SaveSettings<ProjectManagerSettings>(ProjectModule.ModuleKey, _settings); 

		}

		/// <summary>
		/// Removing a path that is not in the list does nothing and saves nothing.
		/// </summary>
		public void RemoveRecentProject(string filePath)
		{
			if (_recentProjects.Contains(filePath))
			{
				_recentProjects.Remove(filePath);
				_settings.RecentProjects = _recentProjects.ToList();
				_settingManager.SaveSettings<ProjectManagerSettings>(ProjectModule.ModuleKey, _settings);
			}
		}


		private bool CheckChanges()
		{
			// Returns true when the current project may be replaced or discarded: it has no
			// changes, the user chose not to save, or the save succeeded. Any other dialog result
			// gives false, and so does a Save As dialog cancelled from the Yes branch.
			if (CurrentProject.HasChanges)
			{
				var res =_msgProvider.ShowModalMsg(stringsRD["capUnsavedChanges"] as string,
					stringsRD["msgUnsavedChanges"] as string,
					ButtonSetEnum.YesNo,
					ErrorLevelEnum.Warning, new ButtonStrings("lblSaveBtn", "lblDontSaveBtn", null, null, i18nManager));

				if (res == ResultEnum.Yes)
				{
					return SaveProject();
				}
				else if (res == ResultEnum.No)
				{
					return true;
				}
				else return false;
			}
			return true;
		}

		private bool CheckSimulations()
		{ 
			try
			{
				// Collects the current project's simulated devices for which
				// IsSimulationActiveByThisMachineStudio is true.
				List<ISimulatedDevice> cardsInSimulation = CurrentProject.GetAllDevices<IDevice>(x => x is ISimulatedDevice).OfType<ISimulatedDevice>().Where(y => y.IsSimulationActiveByThisMachineStudio()).ToList();

				if (cardsInSimulation.Count() > 0)
				{
					if (_msgProvider.ShowModalMsg(stringsRD["capExitSimulation"] as string,
							stringsRD["msgExitSimulation"] as string,
							ButtonSetEnum.OkCancel,
							ErrorLevelEnum.Warning, new ButtonStrings(null, null, "lblExit", "lblDontExit", i18nManager)) == ResultEnum.Ok)
					{
						// On Ok, every collected simulation is closed before the window is allowed
						// to close.
						cardsInSimulation.ForEach(ci => ci.CloseSimulation());
						return true;
					}
					else return false;
				}
				else return true;
			}
			catch
			{ 
			} 
			// Any exception while collecting or closing simulations is ignored, and true lets
			// closing continue to the unsaved-changes check.
			return true;
		}

		private void CreateNewProject()
		{
			if (CheckChanges()) CreateNew();
		}

		private void OpenProject(string path)
		{
			if (CheckChanges())
			{
				// A valid path is loaded directly; otherwise the user picks a .mprj file, or any
				// file, in a dialog.
				if (path != null && File.Exists(path))
				{
					Load(path);
				}
				else
				{
					var dlg = new OpenFileDialog();
					dlg.Filter = (stringsRD["lblProjectFiles"] as string) + "|*" + ProjectFileExtension + "|" +
					             stringsRD["lblAllFiles"]?.ToString() + "|*.*";
					if (dlg.ShowDialog() == true)
					{
						Load(dlg.FileName);
					}
				}
			}
		}

		private bool SaveProject()
		{
			// A project that was never saved has no ProjectPath, so saving falls back to Save As
			// and its dialog.
			if (CurrentProject.ProjectPath != null)
			{
				Save();
				return true;
			}
			else return SaveProjectAs();
		}

		private bool SaveProjectAs()
		{
			var dlg = new SaveFileDialog();
			dlg.Filter = (stringsRD["lblProjectFiles"] as string) + "|*" + ProjectFileExtension;
			if (dlg.ShowDialog() == true)
			{
				string filePath = dlg.FileName;
				// The extension is appended when missing, so a name 'plant' is saved as
				// 'plant.mprj'.
				if (!filePath.EndsWith(ProjectFileExtension))
				{
					filePath += ProjectFileExtension;
				}
				SaveAs(filePath);
				return true;
			}
			return false;
		}

		#endregion

		/// <summary>
		/// Writes an Xml File representing a DeviceConfiguration.
		/// </summary>
		/// <param name="filePath">The path where the xml file will be saved.</param>
		/// <param name="config">The DeviceConfiguration.</param>
		public void WriteConfigToFile(string filePath, IDeviceConfig config)
		{ 
			DeviceConfigWrapper wrapper = new DeviceConfigWrapper(); 
			wrapper.Config = config;
			// StreamWriter replaces any existing file at filePath and writes UTF-8.
			StreamWriter streamWriter = new StreamWriter(filePath);
			_xmlSerializer.Serialize(streamWriter, wrapper);
			streamWriter.Close();
		}
		/// <summary>
		/// Gets one continuously string representing a DeviceConfiguration.
		/// </summary>
		/// <param name="config">The DeviceConfiguration.</param>
		public string GetSerializedConfigString(IDeviceConfig config)
		{
			DeviceConfigWrapper wrapper = new DeviceConfigWrapper();
			wrapper.Config = config;
			// StringWriter reports UTF-16, and XmlSerializer writes that into the XML declaration
			// of the returned string.
			StringWriter stringWriter = new StringWriter();
			_xmlSerializer.Serialize(stringWriter, wrapper);
			stringWriter.Close();
			return stringWriter.ToString();
		}
		/// <summary>
		/// Gets one continuously UTF8 string representing a DeviceConfiguration.
		/// </summary>
		/// <param name="config">The DeviceConfiguration.</param>
		public string GetUtf8SerializedConfigString(IDeviceConfig config)
		{
			DeviceConfigWrapper wrapper = new DeviceConfigWrapper();
			wrapper.Config = config;
			// Differs from GetSerializedConfigString only in the encoding given to the writer,
			// Encoding.UTF8.
			var stringWriter = new StringWriterWithEncoding(Encoding.UTF8);
			_xmlSerializer.Serialize(stringWriter, wrapper); 
			stringWriter.Close();
			return stringWriter.ToString();
		}
		/// <summary>
		/// Reads an Xml string representing a DeviceConfiguration.
		/// </summary>
		/// <param name="filePath">The path of the file, which should the config be returned from.</param>
		public IDeviceConfig ReadConfigFromFile(string filePath)
		{
			StreamReader reader = new StreamReader(filePath);
			// The cast expects a DeviceConfigWrapper root; the configuration comes back through
			// its Config property.
			var wrapper = (DeviceConfigWrapper)_xmlSerializer.Deserialize(reader);
			reader.Close();
			return wrapper.Config;
		}

		/// <summary>
		/// Writes an Xml string representing a DeviceConfiguration.
		/// </summary>
		/// <param name="config">The DeviceConfiguration.</param>
		public void WriteConfigToFile(IDeviceConfig config)
		{ 
			var dlg = new SaveFileDialog();
			dlg.Filter = (stringsRD["lblConfigFiles"] as string) + "|*" + ConfigFileExtension;
			if (dlg.ShowDialog() == true)
			{
				string filePath = dlg.FileName;
				// Cancelling the dialog writes nothing; a name without .mcfg gets the extension
				// appended.
				if (!filePath.EndsWith(ConfigFileExtension))
				{
					filePath += ConfigFileExtension;
				}
				WriteConfigToFile(filePath, config);
				return;
			}
		}

		/// <summary>
		///Reads an Xml string representing a DeviceConfiguration.
		/// </summary>
		/// <param name="config">The DeviceConfiguration.</param>
		/// <returns>True if the user pressed okay and a filename was entered, false if the user clicks cancel or does not enter a file name.</returns>
		public bool ReadConfigFromFile(out IDeviceConfig config, ref string path)
		{
			var dlg = new OpenFileDialog();
			// path is both input and output. It seeds the dialog's folder, and after a pick such
			// as D:\cfg\pump.mcfg it becomes D:\cfg\ with a trailing separator. On cancel, config
			// is null, path is unchanged and false is returned.
			dlg.InitialDirectory = path;
			dlg.Filter = (stringsRD["lblConfigFiles"] as string) + "|*" + ConfigFileExtension + "|" + stringsRD["lblAllFiles"]?.ToString() + "|*.*";
			config = null;
			if (dlg.ShowDialog() == true)
			{
				path = Path.GetDirectoryName(dlg.FileName) + Path.DirectorySeparatorChar;
				config = ReadConfigFromFile(dlg.FileName);
				return true;
			}
			return false;
		}

		
	}
}
