/*
 * Drives a browser control embedded in a WPF view that switches a network page between editor,
 * read-only and online modes. The view is created on the first read of View, with this object as
 * its DataContext. InitBrowser looks up the view's CefWebBrowser control and hooks its load and
 * console events. The selected profile, and the online-viewable device that comes through its
 * EditorDeviceContext, feed state flags that decide whether online view may be entered. View
 * changes reach the page only as setViewMode calls, and live status JSON is pushed with
 * updateOnlineData while online view is shown.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using CefSharp;
using CefSharp.Wpf;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.AppHandling;
using CommonUIInterface.CommandHelper;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterface.WebBrowser;
using log4net;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Events;
using WendyProfileModule;

namespace WebBrowserModule
{
    public class CefsharpOnscreenBrowser : CefSharpAbstractBrowser, IOnscreenWebBrowser
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger
        (System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private DelegateCommand _startNewDevToolCmd;
        private ChromiumWebBrowser _webBrowser
        {
            get { return (ChromiumWebBrowser)_browser; }
            set { _browser = value; }
        }


        // #################### Constructor ####################################

        public CefsharpOnscreenBrowser()
        {
            // Developer mode is announced through the event aggregator. The handler refreshes
            // DevMode bindings and the dev-tools command, which depends on it.
            IEventAggregator eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            eventAggregator.GetEvent<DeveloperModeChangedEvent>().Subscribe(OnDeveloperModeChanged);

            _startNewDevToolCmd = new DelegateCommand(StartNewDevTool, CanStartNewDevToolCmd);

            ShowEditorViewCmd = new ToggleDelegateCommand(OnEditorViewClicked, CanShowEditorView);
            ShowOnlineViewCmd = new ToggleDelegateCommand(OnOnlineViewClicked, CanShowOnlineView);
        }

        private void OnDeveloperModeChanged(bool active)
        {
            RaisePropertyChanged("DevMode");
            _startNewDevToolCmd.RaiseCanExecuteChanged();
        }


        // ############################## DevTool #################################
        public bool DevMode => ProfileHelper.DeveloperModeActive();

        public ICommand StartNewDevToolCmd
        {
            get { return _startNewDevToolCmd; }
        }

        private bool CanStartNewDevToolCmd()
        {
            return IsMyBrowserInitialized && DevMode;
        }

        public void StartNewDevTool()
        {
            if (DevMode)
            {
                WebBrowser.ShowDevTools();
            }
        }


        private FrameworkElement _view;
        public override void InitBrowser()
        {
            UiTaskHandler.DoInGUISync(() =>
            {
                // Reading View creates the view if it is not built yet. The control must be named
                // CefWebBrowser in it, and the lookup and event hooks run inside DoInGUISync.
                _webBrowser = View.FindName("CefWebBrowser") as ChromiumWebBrowser;

                _webBrowser.IsBrowserInitializedChanged += WebBrowser_IsBrowserInitializedChanged;
                _webBrowser.FrameLoadStart += WebBrowser_FrameLoadStart;
                _webBrowser.FrameLoadEnd += WebBrowser_FrameLoadEnd;
                _webBrowser.ConsoleMessage += WebBrowser_ConsoleMessage;

            });
        }

        private void WebBrowser_ConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("Console: source: {0}, line: {1}, message: {2}",
             e.Source, e.Line, e.Message);
            }
        }

        private void WebBrowser_IsBrowserInitializedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The base setter already refreshes SendJScriptCmd; the dev-tools command needs its
            // own refresh because it also depends on this flag.
            IsMyBrowserInitialized = _webBrowser.IsBrowserInitialized;
            ((DelegateCommand)StartNewDevToolCmd).RaiseCanExecuteChanged();
        }

        private void WebBrowser_FrameLoadStart(object sender, FrameLoadStartEventArgs args)
        {
            // The wait cursor stays set until WebBrowser_FrameLoadEnd clears it in its finally
            // block.
            void ShowWaitcursor() { Mouse.OverrideCursor = Cursors.Wait; };
            UiTaskHandler.DoInGUISync(ShowWaitcursor);
        }

        private void WebBrowser_FrameLoadEnd(object sender, FrameLoadEndEventArgs args)
        {
            try
            {
                // BeginInvoke queues the focus change on the dispatcher without blocking this
                // callback.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => _webBrowser.Focus()));
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat(
                      "CefsharpWpfBrowser: FrameLoadEnd args: frame: {4}, isMain: {0}, isFocused: {1}, isDisposed: {2}, isValid: {3}",
                      args.Frame.IsMain,
                      args.Frame.IsFocused,
                      args.Frame.IsDisposed,
                      args.Frame.IsValid,
                      args.Frame.Name);
                }

                // With developer mode on, dev tools are opened again on every frame load.
                StartNewDevTool();

                // Both events are raised on each frame load after initialization, so
                // MyBrowserInitialized subscribers are notified repeatedly, not once.
                if (IsMyBrowserInitialized)
                {
                    OnMyBrowserInitialized();
                    OnMyFrameLoadEnd();
                }
            }
            finally
            {
                // Placed in finally, so the wait cursor set at frame-load start is cleared even if
                // anything above throws.
                void ResetCursor() { Mouse.OverrideCursor = null; };
                UiTaskHandler.DoInGUISync(ResetCursor);
            }
        }

        // wpf 
        public FrameworkElement View
        {
            get
            {
                // Built once and reused. With this object as DataContext, bindings in the view
                // resolve against its properties and commands.
                if (_view == null)
                {
                    _view = new NetworkEditorWebView()
                    {
                        DataContext = this
                    };
                }
                return _view;
            }
        }


        //web 

        private string _address;
        public override string Address
        {
            get
            {
                return _address;
            }
            set
            {
                // Reading WebBrowser may run InitBrowser first; assigning the WPF control's
                // Address then starts the navigation.
                _address = value;
                ((ChromiumWebBrowser)WebBrowser).Address = value;
                RaisePropertyChanged("Address");
            }
        }


        public override IJavaScriptResult EvalJavaScript(string jsCode = null)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(jsCode: {1}, this.JScript: {3}, IsBrowserInitialized: {2})", System.Reflection.MethodBase.GetCurrentMethod().Name, jsCode,
                 IsMyBrowserInitialized, JScript);
            }
            // Unlike the offscreen browser, there is no wait: before initialization the script is
            // dropped. Errors are only logged, and null is always returned.
            if (IsMyBrowserInitialized)
            {
                try
                {
                    WebBrowser.ExecuteScriptAsync((jsCode ?? JScript));
                }
                catch (Exception eE)
                {
                    if (Log.IsErrorEnabled)
                    {
                        Log.Error("Error during javascript execution", eE);
                    }
                }
            }

            if (Log.IsDebugEnabled) Log.Debug("<" + System.Reflection.MethodBase.GetCurrentMethod().Name);

            return null;
        }


        /// <summary>
        /// Switches the editor to the given profile and follows its property changes
        /// </summary>
        /// <param name="newProfileToShow">The profile which should be shown in the editor.</param>
        public void UpdateSelectedProfile(IChangableBrowserContentProfile newProfileToShow)
        {
            // Resetting online view updates both toggles and their enabled state, but sends no
            // setViewMode to the page.
            ShowOnlineView = false;

            if (CurrentProfile != null)
            {
                // The old profile's browser and property hooks are released before switching, so
                // it no longer drives this view.
                CurrentProfile.UnregisterBrowserEvents();
                CurrentProfile.PropertyChanged -= CurrentProfile_PropertyChanged;
            }

            CurrentProfile = newProfileToShow;

            if (CurrentProfile != null)
            {
                // The device is not set here; it arrives when the profile raises an
                // EditorDeviceContext change.
                CurrentProfile.PropertyChanged += CurrentProfile_PropertyChanged;
            }

        }

        private void CurrentProfile_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "HasLogicRelevantChanges":
                    // CanShowOnlineView reads HasLogicRelevantChanges, so the online toggle must
                    // be re-queried.
                    ShowOnlineViewCmd.RaiseCanExecuteChanged();
                    break;
                case "EditorDeviceContext":
                    AbstractConfigProfile abstractConfigProfile = CurrentProfile as AbstractConfigProfile;
                    // A context that is not an IOnlineViewableDevice yields null, which detaches
                    // the current device's handlers and leaves the flags unchanged.
                    RelayCardDevice = abstractConfigProfile.EditorDeviceContext as IOnlineViewableDevice;
                    break;
            }
        }

        private IChangableBrowserContentProfile CurrentProfile;
        private IOnlineViewableDevice relayCardDevice;
        public IOnlineViewableDevice RelayCardDevice
        {
            get { return relayCardDevice; }
            set
            {
                // Handlers move from the old device to the new one, so only one device at a time
                // feeds this view.
                if (relayCardDevice != null)
                {
                    relayCardDevice.PropertyChanged -= RelayCardDevice_PropertyChanged;
                    relayCardDevice.ConfigurationChanged -= RelayCardDevice_ConfigurationChanged;
                }

                relayCardDevice = value;

                if (relayCardDevice != null)
                {
                    relayCardDevice.PropertyChanged += RelayCardDevice_PropertyChanged;
                    relayCardDevice.ConfigurationChanged += RelayCardDevice_ConfigurationChanged;

                    // These flags are cleared only when a non-null device is set; this is the only
                    // place the sticky ConfigChangedWhileInEditOrOnlineView is reset.
                    ConfigChangedWhileInEditOrOnlineView = false;
                    ConfigChangedWhileInOnlineView = false;
                    ShowCardNotConnectedNotification = false;

                    UpdateToggleButtonCheckedState();
                }
            }
        }

        private void RelayCardDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OnlineState")
            {
                ShowOnlineViewCmd.RaiseCanExecuteChanged();

                // ShowOnlineView stays true while the page shows read-only; only the mode sent to
                // the page changes. For example, if the card goes Offline, READ_ONLY_VIEW is sent
                // and the notification appears. When it is Online again with no config change,
                // ONLINE_VIEW is sent and the notification clears.
                if (ShowOnlineView)
                {
                    //switch to read-only view or hide online data if now not connected, or if a config change occured before while we were not connected, hide online data and show the read-only view
                    if (RelayCardDevice.OnlineState == OnlineStateEnum.Offline || ConfigChangedWhileInEditOrOnlineView)
                    {
                        SetViewMode(RelayCardEditorViewMode.READ_ONLY_VIEW);
                    }
                    else
                    {
                        SetViewMode(RelayCardEditorViewMode.ONLINE_VIEW);
                    }

                    ShowCardNotConnectedNotification = RelayCardDevice.OnlineState == OnlineStateEnum.Offline;
                }
            }
            else if (e.PropertyName == "LatestLogicStatusJson")
            {
                if (ShowOnlineView)
                {
                    // The second argument makes JsonConvert quote the status JSON as a
                    // single-quoted, escaped JavaScript string literal for updateOnlineData.
                    EvalJavaScript("updateOnlineData(" + JsonConvert.ToString(RelayCardDevice.LatestLogicStatusJson, '\'') + ");");
                }
            }
        }

        private void RelayCardDevice_ConfigurationChanged(object sender, EventArgs e)
        {
            // Once set, CanShowOnlineView stays false until a device is assigned again through
            // RelayCardDevice.
            ConfigChangedWhileInEditOrOnlineView = true;
            ShowOnlineViewCmd.RaiseCanExecuteChanged();

            //change view to read-only
            if (ShowOnlineView)
            {
                // Records that the change happened during online view. The toggle stays on online
                // view while the page is switched to read-only.
                ConfigChangedWhileInOnlineView = true;

                SetViewMode(RelayCardEditorViewMode.READ_ONLY_VIEW);
            }
        }

        public ToggleDelegateCommand ShowEditorViewCmd { get; private set; }

        public ToggleDelegateCommand ShowOnlineViewCmd { get; private set; }

        private bool CanShowEditorView()
        {
            return true;
        }

        private bool CanShowOnlineView()
        {
            // All four conditions must hold. A null profile or device makes its ?. comparison
            // fail, since null == false and null == Online are both false, so online view is
            // disabled; the NotInSync test alone passes on a null device.
            return ConfigChangedWhileInEditOrOnlineView == false && //always allow switching from view mode to online view until the config has changed once in edit or online view
                   CurrentProfile?.HasLogicRelevantChanges == false && //only allow switching from view mode to online view if there have been no changes made to the profile's device config so far
                       RelayCardDevice?.ConfigState != ConfigStateEnum.NotInSync && //an ODG can only be in online view if the start block is correct
                       RelayCardDevice?.OnlineState == OnlineStateEnum.Online; //only show online data if card is connected
        }

        private bool _showOnlineView;
        public bool ShowOnlineView
        {
            get { return _showOnlineView; }
            private set
            {
                // No PropertyChanged is raised for ShowOnlineView itself; the toggle commands'
                // IsChecked and CanExecute carry the change to the UI.
                _showOnlineView = value;

                UpdateToggleButtonCheckedState();

                ShowOnlineViewCmd.RaiseCanExecuteChanged();
                ShowEditorViewCmd.RaiseCanExecuteChanged();
            }
        }

        private void OnEditorViewClicked()
        {
            // Clicking the editor toggle while it is already active only keeps it checked; a real
            // switch happens only from online view.
            if (ShowOnlineView == false)
            {
                ((ToggleDelegateCommand)ShowEditorViewCmd).IsChecked = true;
            }
            else
            {
                ToggleView();
            }
        }

        private void OnOnlineViewClicked()
        {
            // The reverse of OnEditorViewClicked: the online toggle is re-checked when already
            // active; otherwise the view flips.
            if (ShowOnlineView == true)
            {
                ((ToggleDelegateCommand)ShowOnlineViewCmd).IsChecked = true;
            }
            else
            {
                ToggleView();
            }
        }

        private void ToggleView()
        {
            // Flipping first lets UpdateToggleButtonCheckedState and the commands see the new mode
            // before the page is told to change.
            ShowOnlineView = !ShowOnlineView;

            if (ShowOnlineView)
            {
                SetViewMode(RelayCardEditorViewMode.ONLINE_VIEW);
            }
            else
            {
                ShowCardNotConnectedNotification = false; //hide in case the card was not connected when the online view was shown

                SetViewMode(RelayCardEditorViewMode.EDITOR_VIEW);
            }
        }

        private void UpdateToggleButtonCheckedState()
        {
            ShowEditorViewCmd.IsChecked = !ShowOnlineView;
            ShowOnlineViewCmd.IsChecked = ShowOnlineView;
        }

        private void SetViewMode(RelayCardEditorViewMode newView)
        {
            // The page's setViewMode receives the enum's integer value.
            EvalJavaScript(string.Format("setViewMode({0});", (int)newView));
        }


        private bool _showCardNotConnectedNotification;
        public bool ShowCardNotConnectedNotification
        {
            get { return _showCardNotConnectedNotification; }
            private set
            {
                // Raises PropertyChanged only on a real change, unlike the two config-change flags
                // below, which raise on every assignment.
                if (value != _showCardNotConnectedNotification)
                {
                    _showCardNotConnectedNotification = value;

                    RaisePropertyChanged("ShowCardNotConnectedNotification");
                }
            }
        }

        private bool _configChangedWhileInEditOrOnline;
        public bool ConfigChangedWhileInEditOrOnlineView
        {
            get { return _configChangedWhileInEditOrOnline; }
            private set
            {
                _configChangedWhileInEditOrOnline = value;

                RaisePropertyChanged("ConfigChangedWhileInEditOrOnlineView");
            }
        }

        private bool _configChangedWhileInOnlineView;
        public bool ConfigChangedWhileInOnlineView
        {
            get { return _configChangedWhileInOnlineView; }
            private set
            {
                _configChangedWhileInOnlineView = value;

                RaisePropertyChanged("ConfigChangedWhileInOnlineView");
            }
        }
    }
}
