namespace CommonUIInterface.WebBrowser
{
    /// <summary>
    /// The object a page finds under its bound name: a call of the page's script comes to the
    /// browser's JavaScriptCall with its event type and message. The browser may be set after the
    /// object, since a browser needs its bound objects when it is created.
    /// </summary>
    public class RegisterObjectForJs
    {
        public RegisterObjectForJs(IBaseWebBrowser browser)
        {
            Browser = browser;
        }

        public IBaseWebBrowser Browser { get; set; }

        public void RaiseOnJavaScriptCall(int eventType, string message)
        {
            Browser?.RaiseOnJavaScriptCall(eventType, message);
        }
    }
}
