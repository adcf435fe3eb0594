/*
 * Settings page that edits the project manager settings and the reporting settings stored under
 * 'ReportingSettingsKey'. It is shown through a view created on first access, with this page as
 * its DataContext. Edits stay in memory until AcceptChanges saves both settings objects, while
 * RejectChanges reloads both from the settings manager and raises change notifications. The
 * constructor registers Name for localised updates, loads both settings objects and makes sure
 * both report logos exist.
 */
using CommonAdministrativeInterface.Reporting;
using CommonAdministrativeInterface.Settings;
using CommonUIInterfaces.I18n;
using Microsoft.Win32;
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ProjectModule
{
	[Export(typeof(ISettingsPage))]
	public class ProjectManagerSettingsPage : BindableBase, ISettingsPage
	{
		private Ii18nManager _i18nManager;

		private ISettingsManager _settingsManager;

		private ProjectManagerSettings _settings;
		private ReportingSettings _reportingSettings;
		private ProjectManagerSettingsView _view;
		private string _name;
		private DelegateCommand<string> _browseIconCmd;

		[ImportingConstructor]
		public ProjectManagerSettingsPage(Ii18nManager i18nManager, ISettingsManager settingsManager)
		{
			_settingsManager = settingsManager;
			_i18nManager = i18nManager;
			_i18nManager.RegisterPropertyUpdate<ProjectManagerSettingsPage>(this, ProjectModule.ModuleKey, "lblProjectManagerSettings", x => x.Name);
			_settings = _settingsManager.GetSettings<ProjectManagerSettings>(ProjectModule.ModuleKey);
			initReportingSettings();
		}

		private void initReportingSettings()
		{
			_reportingSettings = _settingsManager.GetSettings<ReportingSettings>("ReportingSettingsKey");

			if (ReportingSettings.PathLeft == null)
			{
				// A missing logo is created with its position and saved at once, so BrowseIcon can
				// read PathLeft and PathRight without null checks.
				ReportingSettings.PathLeft = new ReportLogo();
				ReportingSettings.PathLeft.Position = ReportLogo.REPORTLOGO_LEFT;
				_settingsManager.SaveSettings<ReportingSettings>("ReportingSettingsKey", ReportingSettings);
			}

			if (ReportingSettings.PathRight == null)
			{
				ReportingSettings.PathRight = new ReportLogo();
				ReportingSettings.PathRight.Position = ReportLogo.REPORTLOGO_RIGHT;
				_settingsManager.SaveSettings<ReportingSettings>("ReportingSettingsKey", ReportingSettings);
			}
		}

		public ProjectManagerSettings Settings
		{
			get { return _settings; }
			set
			{
				_settings = value;
				RaisePropertyChanged(nameof(Settings));
			}
		}

		public ReportingSettings ReportingSettings
		{
			get {

				return _reportingSettings;
			}
			set
			{
				_reportingSettings = value;
				RaisePropertyChanged("ReportingSettings");
			}
		}

		public FrameworkElement View
		{
			get
			{
				if (_view == null)
				{
					_view = new ProjectManagerSettingsView ();
					_view.DataContext = this;
				}
				return _view;
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				RaisePropertyChanged(nameof(Name));
			}
		}

		public BitmapImage Icon
		{
			get { return null; }
		}

		public void AcceptChanges()
		{
			_settingsManager.SaveSettings<ProjectManagerSettings>(ProjectModule.ModuleKey, Settings);
			_settingsManager.SaveSettings<ReportingSettings>("ReportingSettingsKey", ReportingSettings);
		}

		public void RejectChanges()
		{
			Settings = _settingsManager.GetSettings<ProjectManagerSettings>(ProjectModule.ModuleKey);
			ReportingSettings = _settingsManager.GetSettings<ReportingSettings>("ReportingSettingsKey");
		}

		public int Order
		{
			get { return 40; }
		}

		public string ConfigPageID
		{
			get { return nameof(ProjectManagerSettingsPage); }
		}

		public ICommand BrowseIconCmd
		{
			get
			{
				if (_browseIconCmd == null)
				{
					_browseIconCmd = new DelegateCommand<string>(BrowseIcon);
				}
				return _browseIconCmd;
			}
		}

		private void BrowseIcon(string iconPos)
		{
			// Only 'Left' selects the left logo; any other value, including null, targets the
			// right one. The folder of the last custom path seeds the dialog.
			string oldFileName = (iconPos == "Left") ? ReportingSettings.PathLeft.CustomPath : ReportingSettings.PathRight.CustomPath;
			oldFileName = oldFileName?.Trim();
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = String.Format("Images (*.png, *.jpg)|*.png;*.jpg;*.jpeg");
			dlg.InitialDirectory = String.IsNullOrEmpty(oldFileName) ? "" : Path.GetDirectoryName(oldFileName);
			
			bool? result = dlg.ShowDialog();
			string filePath = "";
			if (result == true)
			{
				filePath = dlg.FileName;
			}

			// A cancelled dialog leaves filePath empty, which File.Exists rejects, so the logo
			// stays unchanged. A pick replaces the whole ReportLogo, which is kept in memory until
			// AcceptChanges saves it.
			if (File.Exists(filePath))
			{
				if (iconPos == "Left") ReportingSettings.PathLeft = new ReportLogo(filePath, ReportLogo.REPORTLOGO_LEFT);
				else ReportingSettings.PathRight = new ReportLogo(filePath, ReportLogo.REPORTLOGO_RIGHT);
			}
		}
	}
}
