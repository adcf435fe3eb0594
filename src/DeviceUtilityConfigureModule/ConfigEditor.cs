/*
 * Opens, sends, pastes and classifies device configurations for the UI. EditConfig builds an
 * editor view, loads the given config into its view model and shows it in the second main view.
 * PastConfig asks the user how to apply a dropped config and routes to SendConfig,
 * SetAsNewestDraftConfig, or that plus EditConfig. GetConfigState compares the device's running
 * config with the project's named configs to derive a status. ReloadConfig only reaches the editor
 * while it is the current view.
 */
using System.ComponentModel.Composition;

using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using DeviceUtilityConfigureModule.Helper;
using System;

using log4net;

using System.Reflection;

using CommonProjectInterface.Project;

using CommonUIInterface.Regions;
using CommonUIInterfaces.UiMessages;
using CommonUIInterface.BusyIndicator;
using CommonUIInterfaces.I18n;

using CommonDeviceInterface.Profile;

namespace DeviceUtilityConfigureModule
{
	[Export(typeof(IConfigEditor))]
	public class ConfigEditor : IConfigEditor
	{
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		[Import]
		private ISecondMainViewManager secondMainViewManager;

		[Import]
		private IBusyIndicator busyIndicator;

		[Import]
		private Ii18nManager i18nMgr;

		[Import]
		private IMsgProvider msgProvider;

		[Import]
		private IProjectManager projectMgr;

		[Import]
		private IConfigProfileManager _configProfileManager;

		[Import]
		private CommonAdministrativeInterface.UserAuthorisation.ICurrentUser _CurrentUser;

		public void EditConfig(IDeviceConfig config, IConfigurableDevice deviceContext, ConfigTypeEnum configType)
		{
			var editorView = new EditorView();
			editorView.ViewModel.DeviceContext = deviceContext;
			editorView.ViewModel.CurrentConfig = config;
			editorView.ViewModel.ConfigType = configType;
			// Runs only after DeviceContext, CurrentConfig and ConfigType are assigned, so the
			// reset works on the values just set.
			editorView.ViewModel.ResetChangesCmd.Execute(null);
			secondMainViewManager.ShowView(editorView);

			// If the view model still has no profile after being shown, the new-config command is
			// run so the user starts by creating one.
			if (editorView.ViewModel.Profile == null)
			{
				editorView.ViewModel.NewCmd.Execute(null);
			}
		}

		public void SendConfig(IConfigurableDevice targetDevice, IDeviceConfig config, bool calledFromEditor)
		{
			// A config the device does not accept is ignored without any message.
			if (targetDevice.AcceptsConfig(config))
			{
				// The running-config callback is empty, so nothing here reacts to the new running
				// config.
				SendConfigHelper.SendToDevice(targetDevice, config, newRunningConfig => { }, calledFromEditor);
			}
		}

		public void SetAsNewestDraftConfig(IConfigurableDevice targetDevice, IDeviceConfig config)
		{
			// The UTC stamp makes this config newer than the running one, which GetConfigState
			// then reports as DraftConfig.
			config.LastChangeDate = DateTime.UtcNow;

			// Virtual devices take the config directly as their running config; real devices get
			// it stored in the current project under the name "Draft".
			if (targetDevice.Key.IsVirtual)
				targetDevice.RunningConfigGen = config;
			else
				projectMgr.CurrentProject.SetNamedConfig(targetDevice.Key, config, "Draft");
		}

		public void PastConfig(IConfigurableDevice targetDevice, IDeviceConfig config)
		{
			if(targetDevice.AcceptsConfig(config))
			{
				var target = targetDevice as IConfigurableDeviceInteraction;

				// Devices that provide their own interaction use it; all others fall back to the
				// shared standard one. Item1 is the user's answer, Item2 the chosen drop option.
				var ret = (target?.GetInteraction() ?? StdUserInteraction.Instance).SendConfiguration(targetDevice);
				
				if (ret.Item1 == ResultEnum.Yes)
				{
					switch (ret.Item2)
					{
						case ConfigDropOption.Send:
							SendConfig(targetDevice, config, false);
							break;
						case ConfigDropOption.Paste:
							SetAsNewestDraftConfig(targetDevice, config);
							break;
						// The draft is stored before the editor opens, so the editor shows the
						// config already saved as Draft.
						case ConfigDropOption.PasteAndEdit:
							SetAsNewestDraftConfig(targetDevice, config);
							EditConfig(config, targetDevice, ConfigTypeEnum.Draft);
							break;
						default:
							break;
					}
				}

			}
		}

		/// <summary>
		/// Idle by default; a configured running config gives RuningConfig, or NeedsMaintenance if
		/// flagged. Any named config newer than the running one, or any named config at all when
		/// none is configured, overrides with DraftConfig. Example: running changed 10:00, draft
		/// 10:05 gives DraftConfig.
		/// </summary>
		public ConfigStateEnum GetConfigState(IConfigurableDevice targetDevice)
		{
			var state = ConfigStateEnum.Idle;

			var project = projectMgr.CurrentProject;

			var runningConfig = targetDevice.RunningConfigGen;

			if (runningConfig != null && !runningConfig.IsUnconfigured)
			{
				state = ConfigStateEnum.RuningConfig;

				if (runningConfig.NeedsMaintenance)
					state = ConfigStateEnum.NeedsMaintenance;
			}

			var configNames = project.GetConfigNames(targetDevice.Key);

			foreach (var name in configNames)
			{
				try
				{
					var namedConfig = project.GetNamedConfig(targetDevice.Key, name);

					if (runningConfig == null || runningConfig.IsUnconfigured || runningConfig.LastChangeDate < namedConfig.LastChangeDate)
					{
						state = ConfigStateEnum.DraftConfig;

						break;
					}
				}
				catch (Exception e)
				{
					// A config that fails to load is logged and skipped, and the loop continues
					// with the next name.
					log.Warn("Unable to get the config", e);
				}
			}

			return state;
		}

		public void SetLastChange(IDeviceConfig config)
		{
			// Stamps the config with the current user's names and the UTC time.
			var user = _CurrentUser.NamesOnly;

			config.LastChangeDate = DateTime.UtcNow;
			config.LastChangeBy = user;
		}

		public void ReloadConfig()
		{
			// The cast yields null when another view is shown, so the reload runs only while an
			// editor is on screen.
			var editorView = secondMainViewManager.CurrentView as EditorView;
			if (editorView != null && editorView.ViewModel != null)
			{
				editorView.ViewModel.ReloadCmd.Execute(null);
			}
		}
	}
}
