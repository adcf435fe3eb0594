/*
 * Holds the shared state and plumbing for the CefSharp browsers. The Chromium control is created
 * on the first read of WebBrowser through the subclass's InitBrowser, which must assign _browser.
 * Initialization and frame-load status are kept as bindable flags, along with events that
 * subclasses raise, and the initialization flag gates SendJScriptCmd. JavaScript objects are
 * exposed to pages on demand by a single ResolveObject handler built from a name-to-object
 * dictionary. Page callbacks come in through RaiseOnJavaScriptCall as JavaScriptCall events.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using CefSharp;
using CefSharp.Event;
using CommonServiceLocator;
using CommonUIInterface.WebBrowser;
using CommonUIInterfaces.UiMessages;
using log4net;
using Prism.Commands;
using Prism.Mvvm;

namespace WebBrowserModule
{
    /// <summary>
    /// Base for the on-screen and off-screen browsers. Subclasses create or find the Chromium
    /// control in InitBrowser and must store it in _browser.
    /// </summary>
    public abstract class CefSharpAbstractBrowser : BindableBase, IBaseWebBrowser
    {
        /// <summary>
        /// Set by AddRegisterObjects. The offscreen InitBrowser passes it to RegisterJSonObjects,
        /// so it needs to be supplied before that browser is created.
        /// </summary>
        protected IDictionary<string, object> RegisterObjects;

        public abstract string Address { get; set; }

        private bool _IsMyBrowserInitialized;
        private bool _IsFrameLoadEnd;
        private string _jScript;
        private DelegateCommand _sendJScriptCmd;
        /// <summary>
        /// The resolver currently attached, kept so a later RegisterJSonObjects call can detach it
        /// and only one dictionary answers lookups.
        /// </summary>
        private EventHandler<JavascriptBindingEventArgs> _resolveObjectHandler;

        protected CefSharpAbstractBrowser()
        {
            _sendJScriptCmd = new DelegateCommand(SendJScript, CanSendJScript);
        }

        public event EventHandler MyBrowserInitialized;

        protected void OnMyBrowserInitialized()
        {
            if (MyBrowserInitialized != null)
            {
                MyBrowserInitialized(this, new EventArgs());
            }
        }

        public bool IsMyBrowserInitialized
        {
            get { return _IsMyBrowserInitialized; }
            set
            {
                _IsMyBrowserInitialized = value;
                RaisePropertyChanged("IsMyBrowserInitialized");
                // CanSendJScript reads this flag, so the command's enabled state must be
                // re-queried whenever the flag changes.
                _sendJScriptCmd.RaiseCanExecuteChanged();
            }
        }

        public abstract void InitBrowser();

        /// <summary>
        /// Resolved from the service locator only when Value is first read, not at construction.
        /// </summary>
        protected readonly Lazy<IMsgProvider> msgProvider = new Lazy<IMsgProvider>(() => ServiceLocator.Current.GetInstance<IMsgProvider>());

        public event EventHandler<JavaScriptEventArgs> JavaScriptCall;


        public event EventHandler MyFrameLoadEnd;

        protected void OnMyFrameLoadEnd()
        {
            if (MyFrameLoadEnd != null)
            {
                MyFrameLoadEnd(this, new EventArgs());
            }
        }

        public bool IsFrameLoadEnd
        {
            get { return _IsFrameLoadEnd; }
            set
            {
                _IsFrameLoadEnd = value;
                RaisePropertyChanged("IsFrameLoadEnd");
            }
        }

        public void LoadUrl(string url)
        {
            // Going through about:blank means the second assignment is always a change of address,
            // even when url equals the current one.
            Address = "about:blank";
            Address = url;
        }

        public string JScript
        {
            get
            {
                return _jScript;
            }
            set
            {
                _jScript = value;

                RaisePropertyChanged("JScript");
            }
        }

        public ICommand SendJScriptCmd
        {
            get { return _sendJScriptCmd; }
        }

        public void SendJScript()
        {
            EvalJavaScript(JScript);
        }

        private bool CanSendJScript()
        {
            return IsMyBrowserInitialized;
        }

        public IWebBrowser WebBrowser
        {
            get
            {
                // The browser is created lazily on first access. InitBrowser must assign _browser, or
                // every read of WebBrowser calls InitBrowser again.
                if (_browser == null)
                {
                    InitBrowser();
                    RaisePropertyChanged("WebBrowser");
                }
                return _browser;
            }

        }

        protected IWebBrowser _browser;

        /// <summary>
        /// Returns null here; both shown subclasses override it to start the script without waiting
        /// for a result.
        /// </summary>
        public virtual IJavaScriptResult EvalJavaScript(String jsCode = null)
        {
            return null;
        }

        public virtual IJavaScriptResult EvalJavaScriptSync(String jsCode = null)
        {
            return null;
        }

        public void RegisterJSonObjects(IDictionary<string, object> objectsToRegister)
        {
            // Reading WebBrowser runs InitBrowser if no control exists yet. The offscreen
            // InitBrowser calls this method only after assigning _browser, so the call does not
            // re-enter InitBrowser.
            IJavascriptObjectRepository repository = WebBrowser.JavascriptObjectRepository;
            if (_resolveObjectHandler != null)
            {
                repository.ResolveObject -= _resolveObjectHandler;
            }
            // ResolveObject is raised when page script asks for a name that is not yet bound. The
            // handler looks the name up in the captured dictionary and registers a non-null match
            // with isAsync set to true.
            _resolveObjectHandler = (sender, e) =>
            {
                IJavascriptObjectRepository repo = e.ObjectRepository;
                object resolvedObject = objectsToRegister[e.ObjectName];
                if (resolvedObject != null)
                {
                    repo.Register(e.ObjectName, resolvedObject, true);
                }

            };
            repository.ResolveObject += _resolveObjectHandler;
        }

        public void AddRegisterObjects(IDictionary<string, object> objectsToRegister)
        {
            RegisterObjects = objectsToRegister;
        }

        public void RaiseOnJavaScriptCall(int eventType, string message)
        {
            if (JavaScriptCall != null)
            {
                // The caller's event type and message are passed on unchanged; the offscreen
                // subclass handles only type 5, as an incoming PNG.
                JavaScriptCall(this, new JavaScriptEventArgs() { EventType = eventType, Message = message });
            }
        }

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger
        (MethodBase.GetCurrentMethod().DeclaringType);
    }
}
