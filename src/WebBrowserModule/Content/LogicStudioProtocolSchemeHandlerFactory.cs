using log4net;
using log4net.Config;

using Prism;
using CefSharp;
using WebBrowserModule.Properties;
using CefSharp.Wpf;

namespace WebBrowserModule.Content
{
    public class LogicStudioProtocolSchemeHandlerFactory : ISchemeHandlerFactory
    {
        public const string SchemeName = "logicstudioprotocol";

        /// <summary>
        /// Each request gets a new handler instance, so handlers keep no state between requests.
        /// </summary>
        public IResourceHandler Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
        {
            return new LogicStudioProtocolSchemeHandler();
        }
    }
}
