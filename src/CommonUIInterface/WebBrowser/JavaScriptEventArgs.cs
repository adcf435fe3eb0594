using System;

namespace CommonUIInterface.WebBrowser
{
    /// <summary>
    /// A call from the page's script: its event type and message.
    /// </summary>
    public class JavaScriptEventArgs : EventArgs
    {
        public int EventType { get; set; }

        public string Message { get; set; }
    }
}
