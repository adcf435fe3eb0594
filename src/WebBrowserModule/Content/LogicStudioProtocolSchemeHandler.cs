using System.IO;
using System.Text;
using CefSharp;

namespace WebBrowserModule.Content
{
    /// <summary>
    /// Answers a request of the logicstudioprotocol scheme. The logic editor's web content is not
    /// part of this source, so every request gets a plain placeholder page.
    /// </summary>
    public class LogicStudioProtocolSchemeHandler : ResourceHandler
    {
        private const string PlaceholderPage =
            "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Logic Studio</title></head>" +
            "<body><p>The logic editor's web content is not installed.</p></body></html>";

        public LogicStudioProtocolSchemeHandler()
        {
            MimeType = "text/html";
            Stream = new MemoryStream(Encoding.UTF8.GetBytes(PlaceholderPage));
        }
    }
}
