using System.ComponentModel.Composition;
using log4net;

using Prism.Ioc;
using Prism.Modularity;

using CommonUIInterface.WebBrowser;

namespace WebBrowserModule
{
    [Export(typeof(IModule))]
    [Export(typeof(WebBrowserModuleImpl))]//! to make sure the assembly is loaded...
    public class WebBrowserModuleImpl : IModule
    {
        [Import]
        private IBaseWebBrowserFactory fac; //! to make sure the module is loaded...

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
