// Stand-in for CefSharp (CefSharp.Common, CefSharp.Wpf, CefSharp.OffScreen: the Chromium browser engine,
// not served here): the members the web browser module (WebBrowserModule) calls. No engine runs: a browser loads
// nothing (an address gives an empty page at once), runs no script and answers every script with an
// empty result, and the page never calls the objects bound for it.
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using CefSharp.Event;

namespace CefSharp
{
    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Starts no Chromium process and always returns true, unlike CefSharp, whose Initialize
        /// starts the engine with these settings.
        /// </summary>
        public static bool Initialize(CefSettingsBase settings)
        {
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }
    }

    public abstract class CefSettingsBase
    {
        public string RootCachePath { get; set; }

        /// <summary>
        /// Ignored here, so no scheme handler factory is ever asked for a resource; CefSharp
        /// registers the scheme with the settings.
        /// </summary>
        public void RegisterScheme(CefCustomScheme scheme)
        {
        }

        public void SetOffScreenRenderingBestPerformanceArgs()
        {
        }
    }

    public class CefCustomScheme
    {
        public string SchemeName { get; set; }

        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }

    public interface ISchemeHandlerFactory
    {
        IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request);
    }

    public interface IResourceHandler
    {
    }

    /// <summary>A resource answered from a stream with its mime type.</summary>
    public class ResourceHandler : IResourceHandler
    {
        public string MimeType { get; set; } = "text/html";

        public Stream Stream { get; set; }
    }

    public interface IBrowser
    {
    }

    public interface IRequest
    {
    }

    public interface IFrame
    {
        bool IsMain { get; }
        bool IsFocused { get; }
        bool IsDisposed { get; }
        bool IsValid { get; }
        string Name { get; }
    }

    public enum CefState
    {
        Default,
        Enabled
    }

    public class BrowserSettings
    {
        public BrowserSettings(bool autoDispose = false)
        {
        }

        public int WindowlessFrameRate { get; set; }

        public CefState ImageShrinkStandaloneToFit { get; set; }
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }

        public object Result { get; set; }

        public string Message { get; set; }
    }

    public class LoadingStateChangedEventArgs : EventArgs
    {
        public LoadingStateChangedEventArgs(bool isLoading)
        {
            IsLoading = isLoading;
        }

        public bool IsLoading { get; }
    }

    public class FrameLoadStartEventArgs : EventArgs
    {
        public FrameLoadStartEventArgs(IFrame frame)
        {
            Frame = frame;
        }

        public IFrame Frame { get; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IFrame frame)
        {
            Frame = frame;
        }

        public IFrame Frame { get; }
    }

    public class ConsoleMessageEventArgs : EventArgs
    {
        public string Source { get; }

        public int Line { get; }

        public string Message { get; }
    }

    public interface IJavascriptObjectRepository
    {
        event EventHandler<JavascriptBindingEventArgs> ResolveObject;

        void Register(string name, object objectToBind, bool isAsync = true);
    }

    /// <summary>No page asks for an object, so none is resolved or bound.</summary>
    public class JavascriptObjectRepository : IJavascriptObjectRepository
    {
        public event EventHandler<JavascriptBindingEventArgs> ResolveObject;

        /// <summary>
        /// The object is dropped and ResolveObject is never raised, unlike CefSharp, which exposes
        /// the registered object to the page's script.
        /// </summary>
        public void Register(string name, object objectToBind, bool isAsync = true)
        {
        }
    }

    public interface IWebBrowser : IDisposable
    {
        IJavascriptObjectRepository JavascriptObjectRepository { get; }

        bool CanExecuteJavascriptInMainFrame { get; }

        event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        void Load(string url);
    }

    public static class WebBrowserExtensions
    {
        /// <summary>
        /// Opens nothing, unlike CefSharp, which shows the developer tools window.
        /// </summary>
        public static void ShowDevTools(this IWebBrowser browser)
        {
        }

        public static void ExecuteScriptAsync(this IWebBrowser browser, string script)
        {
        }

        /// <summary>
        /// Answers at once with Success true and a null Result without running the script, unlike
        /// CefSharp, which evaluates it in the main frame.
        /// </summary>
        public static Task<JavascriptResponse> EvaluateScriptAsync(this IWebBrowser browser, string script)
        {
            return Task.FromResult(new JavascriptResponse { Success = true });
        }
    }

    /// <summary>The one frame of the empty page.</summary>
    internal class EmptyFrame : IFrame
    {
        public bool IsMain => true;
        public bool IsFocused => false;
        public bool IsDisposed => false;
        public bool IsValid => true;
        public string Name => "";
    }
}

namespace CefSharp.Event
{
    public class JavascriptBindingEventArgs : EventArgs
    {
        public IJavascriptObjectRepository ObjectRepository { get; }

        public string ObjectName { get; }
    }
}

namespace CefSharp.Wpf
{
    public class CefSettings : CefSettingsBase
    {
    }

    /// <summary>
    /// The WPF browser control: it is initialized once it is loaded, and an address it is given
    /// ends loading at once with an empty page.
    /// </summary>
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private string _address;

        public ChromiumWebBrowser()
        {
            Loaded += (s, e) =>
            {
                if (!IsBrowserInitialized)
                {
                    IsBrowserInitialized = true;
                    IsBrowserInitializedChanged?.Invoke(this, new DependencyPropertyChangedEventArgs());
                    if (!string.IsNullOrEmpty(_address))
                    {
                        Load(_address);
                    }
                }
            };
        }

        public event DependencyPropertyChangedEventHandler IsBrowserInitializedChanged;
        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        public IJavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        public bool IsBrowserInitialized { get; private set; }

        public bool CanExecuteJavascriptInMainFrame => IsBrowserInitialized;

        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                if (IsBrowserInitialized)
                {
                    Load(value);
                }
            }
        }

        /// <summary>
        /// Events are raised synchronously on the caller's thread and no page is fetched, unlike
        /// CefSharp, which loads the address asynchronously.
        /// </summary>
        public void Load(string url)
        {
            _address = url;
            var frame = new EmptyFrame();
            FrameLoadStart?.Invoke(this, new FrameLoadStartEventArgs(frame));
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(frame));
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(false));
        }

        /// <summary>
        /// Releases nothing here; CefSharp closes the browser on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace CefSharp.OffScreen
{
    /// <summary>
    /// The browser without a window: created at once (or by CreateBrowser), and an address it is
    /// given ends loading at once with an empty page.
    /// </summary>
    public class ChromiumWebBrowser : IWebBrowser
    {
        private string _address;

        public ChromiumWebBrowser(string address = "", BrowserSettings browserSettings = null, bool automaticallyCreateBrowser = true)
        {
            _address = address;
            if (automaticallyCreateBrowser)
            {
                CreateBrowser();
            }
        }

        public event EventHandler BrowserInitialized;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;

        public IJavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        public bool IsBrowserInitialized { get; private set; }

        public bool CanExecuteJavascriptInMainFrame => IsBrowserInitialized;

        /// <summary>
        /// Always false, since Load finishes before it returns.
        /// </summary>
        public bool IsLoading => false;

        public void CreateBrowser()
        {
            IsBrowserInitialized = true;
            BrowserInitialized?.Invoke(this, EventArgs.Empty);
            Load(_address);
        }

        public void Load(string url)
        {
            _address = url;
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs(new EmptyFrame()));
            LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs(false));
        }

        public void Dispose()
        {
            IsBrowserInitialized = false;
        }
    }
}
