/*
 * Builds the editor's five ribbon application-menu entries and registers them with the ribbon
 * manager from the constructor. The shared creation policy gives one instance per container, so
 * the entries are added once. New and Open wrap the editor view model in a dialog view; Save As,
 * Send and Close each pick a command from IEditorCommands. ShowNew asks the ribbon manager to show
 * the already created New entry again.
 */
using System.ComponentModel.Composition;

using CommonUIInterface.Ribbon;
using CommonUIInterface.Globals;
using CommonUIInterface.GlobalResources;
using DeviceUtilityConfigureModule.DialogViews;

namespace DeviceUtilityConfigureModule
{
	[Export]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class EditorRibbonApplictionMenuItemSet
	{
		IRibbonManager _ribbonManager;

		I18nRibbonApplicationMenuItem _newConfigMI;
		I18nRibbonApplicationMenuItem _openConfigMI;
		I18nRibbonApplicationMenuItem _saveConfigMI;
		I18nRibbonApplicationMenuItem _sendConfigMI;
		I18nRibbonApplicationMenuItem _closeConfigMI;

		/// <summary>
		/// Source of the close icon looked up in CreateRibbonEntries.
		/// </summary>
		GlobalResourceDictionary grd = new GlobalResourceDictionary();

		[ImportingConstructor]
		public EditorRibbonApplictionMenuItemSet(IRibbonManager _ribbonManager)
		{
			this._ribbonManager = _ribbonManager;

			// Runs during composition, so the entries exist as soon as this part is imported.
			CreateRibbonEntries();
		}

        public void ShowNew()
        {
            _ribbonManager.ShowRibbonApplicationMenuItem(_newConfigMI);
        }


		private void CreateRibbonEntries()
		{
			// The lambda receives the editor view model x and returns a SelectNewProfileView whose
			// ViewModel.Model is x.
			_newConfigMI = new SecondMainViewRibbonApplicationMenuItem<EditorViewModel>(DeviceUtilityConfigureModule.moduleKey, "lblNewConfig",
																							x => new SelectNewProfileView { ViewModel = { Model = x } })
			{
				// Order sets the position in the menu: New 10, Open 20, Save As 30, Send 40, Close
				// 90, so Close sorts last. RibbonContext "editor" ties every entry to the editor.
				Order = 10,
				RibbonContext = "editor",
			};

			_openConfigMI = new SecondMainViewRibbonApplicationMenuItem<EditorViewModel>(DeviceUtilityConfigureModule.moduleKey, "lblOpen",
																							x => new OpenProfileView { ViewModel = { Model = x } })
			{
				Order = 20,
				RibbonContext = "editor",
			};

			// The three command entries take a selector that picks a command from IEditorCommands
			// instead of building a view.
			_saveConfigMI = new SecondMainViewRibbonApplicationMenuItem<IEditorCommands>(DeviceUtilityConfigureModule.moduleKey, "lblSaveAs",
																							x => x.ExportConfigCmd, true)
			{
				Order = 30,
				RibbonContext = "editor",
			};

			_sendConfigMI = new SecondMainViewRibbonApplicationMenuItem<IEditorCommands>(DeviceUtilityConfigureModule.moduleKey, "lblSend",
																							x => x.SendCmd, true)
			{
				Order = 40,
				RibbonContext = "editor",
			};

			_closeConfigMI = new SecondMainViewRibbonApplicationMenuItem<IEditorCommands>(DeviceUtilityConfigureModule.moduleKey, "lblCloseBtn",
																							x => x.CloseCmd, true)
			{
				Order = 90,
				RibbonContext = "editor",
			};

			// The as cast yields null if the resource is missing or not an ImageSource, leaving
			// Close without an icon.
			_closeConfigMI.Icon = grd["ico_close"] as System.Windows.Media.ImageSource;

			_ribbonManager.AddRibbonApplicationMenuItem(_newConfigMI);
			_ribbonManager.AddRibbonApplicationMenuItem(_openConfigMI);
			_ribbonManager.AddRibbonApplicationMenuItem(_saveConfigMI);
			_ribbonManager.AddRibbonApplicationMenuItem(_sendConfigMI);
			_ribbonManager.AddRibbonApplicationMenuItem(_closeConfigMI);
		}
	}
}
