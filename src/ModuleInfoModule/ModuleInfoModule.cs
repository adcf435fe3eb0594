/*
 * Registers a MEF-exported Prism module that, when initialized, registers a shared i18n dictionary
 * and adds an application-menu item to the ribbon, showing an info view as its content. The view
 * model in the same file exposes a lazily cached container version and a command that reads an
 * embedded credits text resource, writes it to a temporary file and opens it in Notepad.
 * OnInitialized uses the imported services without null checks, so they must be set by composition
 * before Prism calls it.
 */
using System.ComponentModel.Composition;
using System.Reflection;
using CommonUIInterface.Properties;
using CommonUIInterface.Ribbon;
using log4net;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.IO;
using CommonAdministrativeInterface.Settings;
using System.Diagnostics;
using CommonServiceLocator;
using System.Windows;

namespace ModuleInfoModule
{
    [Export(typeof(IModule))]
	[Export(typeof(ModuleInfoModule))]
    public class ModuleInfoModule : IModule
    {
        [Import]
		private IModuleCatalog moduleCatalog;

        [Import]
        private IRibbonManager _ribbonManager;

        [Import]
        private CommonUIInterfaces.I18n.Ii18nManager _i18nManager;

        [Import]
        private IEventAggregator _eventAggregator;

        [Import]
        private Prism.Regions.IRegionManager _regionManager;

        private NewModuleInfoView view;

        public const string ModuleKey = "ModuleInfoModule";

        public void RegisterTypes(IContainerRegistry containerRegistry)
		{
        }

        public void OnInitialized(IContainerProvider containerProvider)
		{
            // Registered under ModuleKey, the same key the menu item below is built with alongside
            // its "lblModuleInfo" label.
            _i18nManager.AddSharedDictionary(ModuleKey, "SharedDictionaries_Gobal");

            view = new NewModuleInfoView();

            // Module info dialog
            _ModuleInfoMI = new I18nRibbonApplicationMenuItem(ModuleKey, "lblModuleInfo")
            {
                Order = 70
            };
            // A single view instance is created per module initialization and kept in the view
            // field.
            _ModuleInfoMI.Content = view;

            // Add to ribbon
            _ribbonManager.AddRibbonApplicationMenuItem(_ModuleInfoMI);            
		}

        private I18nRibbonApplicationMenuItem _ModuleInfoMI;
	}

    public class NewModuleInfoViewModel : BindableBase, IRibbonApplicationMenuItemContent
    {
        #region private fields

        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private string _containerVersion;
        private DelegateCommand<object> _showCreditsCmd;

        #endregion

        public NewModuleInfoViewModel()
        {
            ShowCreditsCmd = new DelegateCommand<object>(ShowCredits);
        }

        #region public properties

        /// <summary>
        /// Bare resource file names; ShowCredits expects a name like this as its parameter and
        /// prefixes it with the namespace and ".Resources.".
        /// </summary>
        public static string MachineStudioCreditsPath { get { return "MachineStudio_Credits.txt"; } }

        public static string A6500CPCreditsPath { get { return "A6500CP_Credits.txt"; } }

        public string ContainerVersion
        {
            get
            {
                // Null means not yet computed; if InformationalVersion itself yields null, it is
                // recomputed on every get.
                if (_containerVersion == null)
                {
                    MyAssemblyInfo myAssemblyInfo = new MyAssemblyInfo();
                    _containerVersion = myAssemblyInfo.InformationalVersion;
                }

                return _containerVersion;
            }
        }
        public Action CloseMenu { get; set; }
        #endregion public properties

        #region public commands

        public DelegateCommand<object> ShowCreditsCmd
        {
            get
            {
                return _showCreditsCmd;
            }
            set
            {
                _showCreditsCmd = value;
                RaisePropertyChanged("ShowCreditsCmd");
            }
        }

        #endregion public commands

        #region private commands

        private static void ShowCredits(object parameters)
        {
            try
            {
                // Extract the credits from the resources
                string credits = "";
                // For example, the parameter "MachineStudio_Credits.txt" gives
                // "ModuleInfoModule.Resources.MachineStudio_Credits.txt", since the declaring
                // type's namespace is ModuleInfoModule.
                string resourceName = MethodBase.GetCurrentMethod().DeclaringType.Namespace + String.Format(".Resources.{0}", parameters);

                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    // When no resource has that name, credits stays empty, and an empty file is
                    // still written and opened.
                    if (stream != null)
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            credits = reader.ReadToEnd();
                        }
                    }
                }

                // Write the credits to a temporary text file
                string tempCreditsFilePath = Path.Combine(ServiceLocator.Current.GetInstance<IAppFolder>().TemporaryFolder, "credits.txt");
                // The app folder does not create its temporary folder.
                Directory.CreateDirectory(Path.GetDirectoryName(tempCreditsFilePath));
                // The same fixed file name is used on every call, so each run overwrites the
                // previous credits file.
                File.WriteAllText(tempCreditsFilePath, credits);

                // Open the credits in notepad
                Process.Start("notepad.exe", tempCreditsFilePath);
            }
            catch (Exception ex)
            {
                // Any failure in lookup, writing or launching Notepad is only logged; the user
                // gets no feedback.
                Log.Error(ex.Message, ex);
            }
        }

        #endregion private commands
    }
}
