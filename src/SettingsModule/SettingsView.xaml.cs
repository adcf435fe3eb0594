/*
 * Shows the settings dialog and stores settings as XML files. SettingsManagerImpl builds one
 * SettingsView and reuses it for every opening; its view model collects every ISettingsPage from
 * the service locator, sorted by Order. ShowSettings selects the requested page and shows the view
 * in a modal OK/Cancel message, then each page accepts or rejects its changes according to the
 * button pressed. GetSettings and SaveSettings read and write per-user files in the settings
 * plugin folder, GetGlobalSettings and SaveGlobalSettings do the same in the machine-wide folder,
 * and the readers fall back to a new T when a file is missing or unreadable.
 */
using CommonAdministrativeInterface.Settings;
using CommonServiceLocator;
using CommonUIInterface.Ribbon;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using Prism.Events;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Prism.Mvvm;
using System.ComponentModel.Composition;

namespace SettingsModule
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl, IRibbonApplicationMenuItemContent, IMsgResultInterface
    {
        private bool _resultReady = true;

        public SettingsView()
        {
            InitializeComponent();
        }
        public SettingsViewModel ViewModel
        {
            get
            {
                return this.DataContext as SettingsViewModel;
            }
        }

        /// <summary>
        /// Forwarded to the DataContext, so reading or setting it needs a DataContext that
        /// implements IRibbonApplicationMenuItemContent.
        /// </summary>
        public Action CloseMenu
        {
            get { return (this.DataContext as IRibbonApplicationMenuItemContent).CloseMenu; }
            set { (this.DataContext as IRibbonApplicationMenuItemContent).CloseMenu = value; }
        }

        public object Result
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Ok and Yes commit every page's edits; Cancel, No and any other result discard them. The
        /// foreach casts each item, so every item must be an ISettingsPage.
        /// </summary>
        public void OnCloseDialog(ResultEnum result)
        {
            foreach (ISettingsPage page in this.itemsControl.Items)
            {
                switch (result)
                {
                    case ResultEnum.Ok:
                    case ResultEnum.Yes:
                        page.AcceptChanges();
                        break;
                    default:
                        page.RejectChanges();
                        break;
                }
            }
        }

        private Action<ResultEnum> _closeCallback;
        public Action<ResultEnum> CloseCallback
        {
            get
            {
                return _closeCallback;
            }

            set
            {
                _closeCallback = value;
            }
        }

        public bool ResultReady
        {
            get
            {
                return _resultReady;
            }
            // OnResultReadyChanged is raised on every assignment, even when the value does not
            // change.
            set
            {
                _resultReady = value;

                if (OnResultReadyChanged != null)
                    OnResultReadyChanged(this, _resultReady);
            }
        }
        public event EventHandler<bool> OnResultReadyChanged;
    }
    /// <summary>
    /// Gathers the settings pages and tracks which one is shown, resolving its services from the
    /// service locator.
    /// </summary>
    public class SettingsViewModel : BindableBase, IRibbonApplicationMenuItemContent
    {
        private I18NResourceDictionary _dict;
        private Ii18nManager _i18nManager;

        private IEventAggregator _eventAggregator;
        private CommonUIInterface.GlobalResources.IGlobalResourceManager _globalResourceManager;

        public SettingsViewModel()
        {
            // Any resolution failure is swallowed and leaves the later fields null; a missing
            // theme manager, for example, leaves SelectionCommand null and no page selected.
            try
            {
                // Pages keeps the deferred OrderBy query, so the Count and First calls below and
                // later lookups in ShowSettings each run the sort again over the source.
                Pages = ServiceLocator.Current.GetAllInstances<ISettingsPage>().OrderBy(s => s.Order);

                _dict = new I18NResourceDictionary() { ModuleId = SettingsModule.ModuleKey };

                _i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
                _eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                // This must be resolved before SelectedPage is set below, because the SelectedPage
                // setter uses it to apply the theme.
                _globalResourceManager = ServiceLocator.Current.GetInstance<CommonUIInterface.GlobalResources.IGlobalResourceManager>();
                // Always executable; executing it with a page makes that page the selection.
                _selectionCommand = new DelegateCommand<ISettingsPage>(s => { this.SelectedPage = s; }, s => true);

                if (Pages.Count() > 0)
                    SelectedPage = Pages.First();
            }
            catch
            {
            }
        }

        private IEnumerable<ISettingsPage> _pages;
        public IEnumerable<ISettingsPage> Pages
        {
            get
            {
                return _pages;
            }

            set
            {
                _pages = value;
                RaisePropertyChanged("Pages");
            }
        }

        private ISettingsPage _selectedPage;
        public ISettingsPage SelectedPage
        {
            get
            {
                return _selectedPage;
            }

            set
            {
                _selectedPage = value;

                // The theme is applied to the page's view each time the page is selected; a page
                // without a view is selected unthemed.
                if(_selectedPage != null && _selectedPage.View != null)
                _globalResourceManager.SetTheme(_selectedPage.View);

                RaisePropertyChanged("SelectedPage");
            }
        }

        private System.Windows.Input.ICommand _selectionCommand;
        public System.Windows.Input.ICommand SelectionCommand
        {
            get
            {
                return _selectionCommand;
            }
            set
            {
                _selectionCommand = value;
                RaisePropertyChanged("SelectionCommand");
            }
        }

        public Action CloseMenu
        {
            get;set;
        }

        public void GetsActiveView(bool active)
        {
        }
    }
    [Export(typeof(ISettingsManager))]
    public class SettingsManagerImpl : ISettingsManager
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        [Import]
        private IAppFolder _appFolder;
        [Import]
        private Lazy<CommonUIInterfaces.I18n.Ii18nManager> i18nManager;

        [Import]
        private Lazy<CommonUIInterfaces.UiMessages.IMsgProvider> _msgProvider;

        private SettingsView _view;
        private System.Windows.Input.ICommand _showSettingView;

        /// <summary>
        /// Name of the subfolder used under both the per-user plugins folder and the global data
        /// folder.
        /// </summary>
        const string SettingsPluginName = "settings";
        public SettingsManagerImpl()
        {
            // The command passes its parameter to ShowSettings as the config page id.
            _showSettingView = new DelegateCommand<string>(ShowSettings);
        }

        /// <remarks>This method does not throw exceptions, if any error
        /// happends it returns an empty instance</remarks>
        public T GetSettings<T>(string key) where T : new()
        {
            var pluginDataFolder = _appFolder.GetPluginDataFolder(SettingsPluginName);
            // The key is used directly as the file name inside the settings folder.
            var path = pluginDataFolder + @"\" + key;

            System.IO.StreamReader r = null;
            try
            {
                if (System.IO.File.Exists(path))
                {
                    r = new System.IO.StreamReader(path);
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

                    var result = (T)serializer.Deserialize(r);
                    // A null deserialization result is replaced with a fresh T, so this method
                    // never returns null.
                    if (result == null)
                    {
                        result = new T();
                    }
                    return result;
                }
                return new T();
            }
            catch (Exception ex)
            {
                // Failures are logged and answered with a fresh T, so an unreadable file yields
                // default settings.
                Log.Error(ex, ex);
                return new T();
            }
            finally
            {
                if (r != null)
                    r.Close();
            }

        }
        /// <summary>
        /// Makes up to four attempts: failures one to three raise failedAttempt to 1, 2 and 3 and
        /// loop again, and the fourth failure (4) ends the loop. Each failure logs and sleeps 100
        /// to 499 ms, and after the last failure the method returns without throwing.
        /// </summary>
        public void SaveSettings<T>(string key, T settings) where T : new()
        {
            var failedAttempt = 0;
            do
            {
                try
                {
                    // Each attempt resolves the folder again, so a folder that could not be
                    // prepared earlier may be created on a retry.
                    System.IO.StreamWriter w = new System.IO.StreamWriter(_appFolder.GetPluginDataFolder(SettingsPluginName) + @"\" + key);

                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
                    serializer.Serialize(w, settings);
                    w.Close();

                    break;
                }
                catch (Exception ex)
                {
                    failedAttempt++;
                    if (Log.IsErrorEnabled)
                        Log.Error(string.Format("Error while save setting {0} (attempt {1})", key, failedAttempt), ex);

                    System.Threading.Thread.Sleep(new Random().Next(100, 500));
                }

            } while (failedAttempt <= 3);
        }

        private string GetGlobalDataFolderPath(string key)
        {
            return _appFolder.GetPluginGlobalDataFolder(SettingsPluginName) + @"\" + key;
        }
        /// <summary>
        /// Unlike GetSettings, failures here are not logged, and a null deserialization result is
        /// returned as is.
        /// </summary>
        public T GetGlobalSettings<T>(string key) where T : new()
        {
            var path = GetGlobalDataFolderPath(key);
            System.IO.StreamReader r = null;
            try
            {
                if (System.IO.File.Exists(path))
                {
                    r = new System.IO.StreamReader(path);
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

                    return (T)serializer.Deserialize(r);
                }
                else
                {
                    return new T();
                }
            }
            catch (Exception)
            {
                return new T();
            }
            finally
            {
                if (r != null)
                    r.Close();
            }
        }
        /// <summary>
        /// There is no retry or catch here: any exception from opening the file or serializing
        /// reaches the caller.
        /// </summary>
        public void SaveGlobalSettings<T>(string key, T settings) where T : new()
        {
            System.IO.StreamWriter w = new System.IO.StreamWriter(GetGlobalDataFolderPath(key));

            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            serializer.Serialize(w, settings);
            w.Close();
        }

        public void ShowSettings(string configPageID)
        {
            // The view is built once and kept, so its view model and page instances persist
            // between openings.
            if (_view == null)
            {
                _view = new SettingsView();
                _view.Width = 1100;
                _view.Height = 576;
            }
            var availablePages = _view.ViewModel.Pages;
            // Falls back to the first page when no page has the given id.
            _view.ViewModel.SelectedPage = availablePages.FirstOrDefault(x => x.ConfigPageID == configPageID) ?? availablePages.FirstOrDefault();

            // Item1 of the returned tuple carries the pressed button, which decides below whether
            // the pages accept or reject their changes.
            var showModalMsg = _msgProvider.Value.ShowModalMsg<ResultEnum>(i18nManager.Value.GetResourceDictionary(SettingsModule.ModuleKey)["lblSettings"] as string, _view, ButtonSetEnum.OkCancel, ErrorLevelEnum.Info, null);
            _view.OnCloseDialog(showModalMsg.Item1);
        }

        public System.Windows.Input.ICommand ShowSettingCommand
        {
            get
            {
                return _showSettingView;
            }
        }
    }
}
