using CommonDeviceInterface.Device;
using System;
using System.Collections.Generic;

namespace CommonUIInterface.WebBrowser
{
    public interface IBaseWebBrowser
    {
        void LoadUrl(string url);

        /// <summary>
        /// EvalJavaScript
        /// calls JavaScript code in the fvrame.
        /// CefSharp.ChromiumWebBrowser.AddressChanged is needed.
        /// Callback: CefSharp.Web.IJavascriptCompletedCallback.GetScriptResult
        /// </summary>
        /// <param name="jsCode"> string that contains the call to the JavaScript method </param>
        /// <returns></returns>
        IJavaScriptResult EvalJavaScript(string jsCode = null);

        /// <summary>
        /// Blocking variant of EvalJavaScript; both default jsCode to null.
        /// </summary>
        IJavaScriptResult EvalJavaScriptSync(string jsCode = null);

        event EventHandler<JavaScriptEventArgs> JavaScriptCall;
        event EventHandler MyBrowserInitialized;
        event EventHandler MyFrameLoadEnd;
        /// <summary>
        /// Lets callers check the state instead of waiting for MyBrowserInitialized.
        /// </summary>
        bool IsMyBrowserInitialized { get; }
        void RegisterJSonObjects(IDictionary<string, object> objectsToRegister);
        /// <summary>
        /// Raises JavaScriptCall from managed code with the given type and message.
        /// </summary>
        void RaiseOnJavaScriptCall(int eventType, string message);
        string JScript { get; set; }
    }
    /// <summary>
    /// Onscreen browsers get their objects at creation; offscreen ones add them later through
    /// AddRegisterObjects.
    /// </summary>
    public interface IBaseWebBrowserFactory
    {

        IOnscreenWebBrowser CreateOnscreenBrowser(IDictionary<string, object> objectsToRegister);
        IOffscreenWebBrowser CreateOffScreenBrowser();

        void ShutdownCefSharp();

    }

}
