/*
 * Renders network pages in a windowless Chromium browser and turns them into images. InitBrowser
 * blocks the calling thread until the browser is initialized and its first frame has loaded, using
 * ManualResetEvents that the CefSharp callbacks set. PrepareScreenshots stores the network JSON
 * and loads it into the page. Each CreateBitmapImageScreenshot then runs a script that shows one
 * network and calls getPNGBase64, and it waits until a JavaScriptCall of type 5 sets Base64Png,
 * which releases the wait.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CefSharp;
using CefSharp.Event;
using CefSharp.OffScreen;
using CommonUIInterface.WebBrowser;
using log4net;
using Newtonsoft.Json;
using WendyProfileModule;

namespace WebBrowserModule
{
    public class CefSharpOffscreenBrowser : CefSharpAbstractBrowser, IOffscreenWebBrowser
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// autoDispose false keeps the settings object alive when a browser is disposed, so the
        /// same instance can be passed to every browser that InitBrowser recreates.
        /// </summary>
        private readonly BrowserSettings browserSettings =
            new BrowserSettings(autoDispose: false)
            {
                WindowlessFrameRate = 2,
                ImageShrinkStandaloneToFit = CefState.Enabled,
            };
        private readonly ManualResetEvent BrowserInitializedEvent = new ManualResetEvent(false);

        private readonly ManualResetEvent FrameLoadEndEvent = new ManualResetEvent(false);

        /// <summary>
        /// Set by the Base64Png setter when a non-null image string arrives, and reset before each
        /// screenshot request.
        /// </summary>
        private readonly ManualResetEvent ScreenshotReadyEvent = new ManualResetEvent(false);
        /// <summary>
        /// Per instance, so each browser sends its page the last JSON passed to its own LoadNetwork.
        /// </summary>
        private string NetworkJson;
        private string _address;
        private string _base64Png;

        /// <summary>
        /// A typed view of the base _browser field. Assigning here is what stops the WebBrowser
        /// getter from calling InitBrowser again.
        /// </summary>
        private ChromiumWebBrowser _webBrowser
        {
            get { return (ChromiumWebBrowser)_browser; }
            set { _browser = value; }
        }

        private void CleanBrowser()
        {
            _webBrowser.BrowserInitialized -= OffscreenBrowser_BrowserInitialized;
            _webBrowser.FrameLoadEnd -= WebBrowser_FrameLoadEnd;
            // JavaScriptCall is an event on this object, not on the control, so it is removed here
            // to keep re-initialization from adding another copy of the PNG handler.
            JavaScriptCall -= CefSharpOffscreenBrowser_JavaScriptCall;
            _webBrowser.Dispose();
            _webBrowser = null;
        }

        public override void InitBrowser()
        {
            if (_webBrowser != null)
            {
                CleanBrowser();
            }

            // Without these resets, signals left by a previous browser would let the waits below
            // return immediately.
            BrowserInitializedEvent.Reset();
            FrameLoadEndEvent.Reset();
            ScreenshotReadyEvent.Reset();

            // automaticallyCreateBrowser false delays creation until CreateBrowser, so the event
            // handlers and the object resolver are attached before any callback can fire.
            _webBrowser = new ChromiumWebBrowser(
                Address,
                browserSettings: browserSettings,
                automaticallyCreateBrowser: false
            );

            _webBrowser.BrowserInitialized += OffscreenBrowser_BrowserInitialized;
            _webBrowser.FrameLoadEnd += WebBrowser_FrameLoadEnd;
            JavaScriptCall += CefSharpOffscreenBrowser_JavaScriptCall;

            RegisterJSonObjects(RegisterObjects);


            _webBrowser.CreateBrowser();

            // This wait has no limit: it only logs every second until BrowserInitialized fires,
            // and the next loop does the same for the first FrameLoadEnd.
            while (!BrowserInitializedEvent.WaitOne(1000))
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("Still waiting for browser...(initialized: {0})",
                     _webBrowser.IsBrowserInitialized);
                }
            }

            while (!FrameLoadEndEvent.WaitOne(1000))
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("Still waiting for frameload end...(isLoading: {0})",
                     _webBrowser.IsLoading );
                }
            }

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("Browser initialized: {0}",
                 _webBrowser.IsBrowserInitialized);
            }
        }

        private void CefSharpOffscreenBrowser_JavaScriptCall(object sender, JavaScriptEventArgs e)
        {
            // Only event type 5 is handled. Its message becomes Base64Png, which releases a
            // waiting CreateBitmapImageScreenshot.
            if (e.EventType == 5)
            {
                Base64Png = e.Message;
            }

        }

        private void WebBrowser_FrameLoadEnd(object sender, FrameLoadEndEventArgs args)
        {

            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(
                    "CefSharpOffscreenBrowser: FrameLoadEnd args: frame: {4}, isMain: {0}, isFocused: {1}, isDisposed: {2}, isValid: {3}",
                args.Frame.IsMain,
                args.Frame.IsFocused,
                args.Frame.IsDisposed,
                args.Frame.IsValid,
                args.Frame.Name);
            }

            // Raised for every frame, subframes included, so the first frame to finish releases
            // InitBrowser.
            FrameLoadEndEvent.Set();

            OnMyFrameLoadEnd();

            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

        private void OffscreenBrowser_BrowserInitialized(object sender, EventArgs e)
        {
            IsMyBrowserInitialized = _webBrowser.IsBrowserInitialized;

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(this._webBrowser.IsBrowserInitialized: {1})", MethodBase.GetCurrentMethod().Name,
                 _webBrowser.IsBrowserInitialized);
            }

            OnMyBrowserInitialized();

            // Set last, so InitBrowser resumes only after the flag has been updated and the
            // MyBrowserInitialized subscribers have run.
            BrowserInitializedEvent.Set();

            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

        public override string Address
        {
            get
            {
                return _address;
            }
            set
            {
                // _address is stored before WebBrowser is read. If no control exists yet,
                // InitBrowser builds it at this new address through the Address getter, and Load
                // then requests the same page again.
                _address = value;
                ((ChromiumWebBrowser)WebBrowser).Load(value);
                RaisePropertyChanged("Address");
            }
        }

        public void LoadNetwork(string json)
        {
            NetworkJson = json;
        }

        public static Task LoadPageAsync(IWebBrowser browser, string address = null)
        {
            // RunContinuationsAsynchronously keeps code that awaits the task from running inline
            // inside the CefSharp event callback.
            var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            EventHandler<LoadingStateChangedEventArgs> handler = null;
            // The handler is subscribed before Load is called, so a fast load cannot finish
            // unseen. It removes itself on the first not-loading change and completes the task;
            // with no address, it waits for the browser's next finished load.
            handler = (sender, args) =>
            {
                //Wait for while page to finish loading not just the first frame
                if (!args.IsLoading)
                {
                    browser.LoadingStateChanged -= handler;
                    tcs.TrySetResult(true);
                }
            };
            browser.LoadingStateChanged += handler;

            var task = tcs.Task;

            if (!string.IsNullOrEmpty(address))
            {
                browser.Load(address);
            }

            return task;
        }
        public override IJavaScriptResult EvalJavaScript(string jsCode = null)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(jsCode: {1}, this.JScript: {3}, IsBrowserInitialized: {2})", MethodBase.GetCurrentMethod().Name, jsCode,
                  IsMyBrowserInitialized, JScript);
            }
            // Polls up to 10 times at 100 ms, about one second in all, for the main frame to
            // accept scripts, then runs the script even if it still cannot.
            int count = 10;

            try
            {
                while (!WebBrowser.CanExecuteJavascriptInMainFrame && count > 0)
                {
                    count--;
                    Thread.Sleep(100);
                }

                // The call returns without waiting for the script, and failures are only logged;
                // the method always returns null.
                WebBrowser.ExecuteScriptAsync((jsCode ?? JScript));
            }
            catch (Exception eE)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("Error during javascript execution", eE);
                }
            }

            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);

            return null;
        }

        private static object EvaluateScript(IWebBrowser b, string script)
        {
            var task = b.EvaluateScriptAsync(script);
            task.Wait();
            var response = task.Result;
            // Blocks until evaluation completes. Success yields the result, or an empty string
            // when the result is null; failure yields the error message.
            return response.Success ? (response.Result ?? "") : response.Message;
        }

        /// <summary>
        /// Loads the given network content into the browser so that screenshots can be created afterwards
        /// </summary>
        /// <param name="configBlockJson">network JSON to load</param>
        public void PrepareScreenshots(String configBlockJson)
        {
            LoadNetwork(configBlockJson);
            // A local event, set by the MyFrameLoadEnd that WebBrowser_FrameLoadEnd raises.
            // Because InitBrowser itself waits for the first frame load, this event is normally
            // already set when the loop starts.
            ManualResetEvent frameLoadEndEvent = new ManualResetEvent(false);
            MyFrameLoadEnd += (s, a) =>
            {
                frameLoadEndEvent.Set();
            };

            InitBrowser();

            // Counts down from 5 to 0 with a one-second wait on each pass, so it gives up after
            // six failed waits, about six seconds, and returns without loading the network.
            int timeout = 5;
            while (!frameLoadEndEvent.WaitOne(1000))
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("i: {0}, frameLoadEnd: {1}",
                     timeout,
                     frameLoadEndEvent.WaitOne(0)
                    );
                }

                if (timeout <= 0)
                {
                    return;
                }

                timeout--;
            }

            // JsonConvert.ToString turns the JSON text into a quoted, escaped JavaScript string
            // literal, so loadNetwork receives a string rather than an object.
            string js = "(async () => {" +
                    "await loadNetwork(" + JsonConvert.ToString(NetworkJson) + "); " +
                    "await showNetwork(-1); " +
                    "})()";
            EvalJavaScript(js);
            // The script runs asynchronously and nothing reports its completion, so a fixed
            // one-second pause gives it time before screenshots are taken.
            Thread.Sleep(1000);
        }

        public Image CreateBitmapImageScreenshot(ushort networkID)
        {
            // This overload passes isFirstGate true, so the network JSON is loaded again before
            // the screenshot.
            return CreateBitmapImageScreenshot(networkID, true);
        }


        /// <summary>
        /// Synchronously creates the screenshot for the gate with the given networkID.
        /// 
        /// The browser needs to be prepared by calling PrepareScreenshots before first use
        /// </summary>
        /// <param name="networkID">the networkID for which the screenshot should be created</param>
        /// <returns>the generated screenshot as Bitmap</returns>
        public Image CreateBitmapImageScreenshot(ushort networkID, bool isFirstGate = false)
        {
            // A call with only networkID binds to the one-argument overload, so isFirstGate is
            // false here only when it is passed explicitly.
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(networkID: {1})", MethodBase.GetCurrentMethod().Name,
                 networkID);
            }
            // Reset before the script runs, so a signal left by the previous screenshot cannot be
            // mistaken for this one.
            ScreenshotReadyEvent.Reset();

            // Doubled braces become literal braces in string.Format; for example, networkID 3
            // gives (async () => { await showNetwork(3); getPNGBase64(); })().
            string js = string.Format(
                "(async () => {{" +
                    "await showNetwork({0}); getPNGBase64(); }})()",
                  networkID
                );
            if (isFirstGate)
            {
                js = string.Format(
                    "(async () => {{" +
                        "await loadNetwork({0}); await showNetwork({1}); getPNGBase64(); }})()",
                     JsonConvert.ToString(NetworkJson), networkID
                );
            }

            EvalJavaScript(js);

            // Allows six waits of 6 s each while timeout counts down from 5 to 0, about 36 seconds
            // in all, before giving up with null.
            int timeout = 5;
            while (!ScreenshotReadyEvent.WaitOne(6000))
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("i: {0}, screenshotReady: {1}",
                     timeout,
                     ScreenshotReadyEvent.WaitOne(0)
                     );
                }

                if (timeout <= 0)
                {
                    return null;
                }

                timeout--;
            }


            // Strips the data-URL prefix, so only the base64 payload reaches
            // Convert.FromBase64String.
            string base64Data = Base64Png.Replace("data:image/png;base64,", "");
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("Got an PNG Base64 from JS: {0}",
                base64Data);
            }


            byte[] imageBytes = Convert.FromBase64String(base64Data);
            Image bitmapImage = null;
            using (var stream = new MemoryStream(imageBytes))
            {
                // Image.FromStream needs its stream for the image's whole lifetime, so copying
                // into a new Bitmap keeps the result usable after the stream is disposed.
                bitmapImage = new Bitmap(Image.FromStream(stream));
            }
            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            return bitmapImage;
        }


        public string Base64Png
        {
            get { return _base64Png; }
            set
            {
                _base64Png = value;
                RaisePropertyChanged("Base64Png");
                // Only a non-null value releases the screenshot wait.
                if (value != null)
                {
                    ScreenshotReadyEvent.Set();
                }
            }
        }
    }
}
