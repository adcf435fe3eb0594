using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Diagnostics;
using System.ComponentModel.Composition;

using CommonUIInterface.WebBrowser;
using CommonServiceLocator;
using Prism.Events;
using CommonUIInterface.AppHandling;
using log4net;
using CommonUIInterface.UiTaskHandler;
using CefSharp;
using CommonAdministrativeInterface.Settings;

namespace WebBrowserModule
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IBaseWebBrowserFactory))]
    public class WebBrowserFactory : IBaseWebBrowserFactory
    {
        private readonly string CefSharpBinPath;
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly IAppFolder _appFolder = ServiceLocator.Current.GetInstance<IAppFolder>();

        [ImportingConstructor]
        public WebBrowserFactory(IEventAggregator eventAggregator)
        {
            // The plugins folder under the application base is where CefSharp assemblies are
            // probed; the resolve handler must be attached before InitCefSharp touches any
            // CefSharp type.
            CefSharpBinPath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "plugins");
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            // Closing the main window shuts Cef down and then wipes its cache, so the factory must
            // live as long as the main window.
            eventAggregator.GetEvent<MainWindowsClosedEvent>().Subscribe(OnMainWindowsClosed);

            InitCefSharp();
        }

        /// <summary>
        /// Shutdown runs before deletion because Cef holds cache files open while initialized.
        /// </summary>
        private void OnMainWindowsClosed(object obj)
		{
            ShutdownCefSharp();
            DeleteBrowsersCacheFiles();
        }

		/// <summary>
		/// Files are deleted recursively first, then top-level folders; any file or folder still
		/// locked is skipped silently rather than aborting the cleanup.
		/// </summary>
		private static void DeleteBrowsersCacheFiles()
		{
            var cacheDir = new DirectoryInfo(CacheDirectory);
            DeleteAllFilesIn(cacheDir);
			foreach (var dir in cacheDir.GetDirectories())
			{
                try
                {
                    dir.Delete(true);
                }
                catch { }
            }
        }

        private static void DeleteAllFilesIn(DirectoryInfo directory)
		{
			foreach (var fileInfo in directory.GetFiles())
			{
                try
                {
                    fileInfo.Delete();
                }
                catch { }
            }

			foreach (var dir in directory.GetDirectories())
			{
                DeleteAllFilesIn(dir);
            }
        }

		/// <summary>
		/// Kept out of line so CefSharp types are resolved only when this method runs, after the
		/// resolve handler is attached.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        public void ShutdownCefSharp()
        {
            Action shutdown = () =>
            {
                if (Cef.IsInitialized == true)
                {
                    Cef.Shutdown();
                }
            };
            // Cef.Shutdown is run synchronously on the GUI thread; the IsInitialized check makes a
            // second call a no-op.
            UiTaskHandler.DoInGUISync(shutdown);
        }
       
        /// <summary>
        /// Only names starting with "CefSharp" are served, from the plugins folder; anything else,
        /// or a missing file, returns null so normal resolution continues.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            //loading CefSharp dlls by AssemblyResolve-Event
            string name = args.Name.Split(',')[0] + ".dll";

            var cef_dll_path = Path.Combine(CefSharpBinPath, name);

            if(args.Name.StartsWith("CefSharp"))
			{
                if (File.Exists(cef_dll_path) == false)
                    return null;

                return Assembly.LoadFile(cef_dll_path);
            }

            return null;
        }

        private static string CacheDirectory
		{
			get
			{
                return Path.Combine(_appFolder.TemporaryFolder, "CefSharpCache");
			}
		}

		/// <summary>
		/// Not inlined so the constructor can attach the resolve handler before CefSharp assemblies
		/// are needed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
        private static void InitCefSharp()
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(Cef.IsInitialized: {1})", MethodBase.GetCurrentMethod().Name, Cef.IsInitialized);

            // Cef can be initialized only once per process, so a second factory instance skips
            // setup.
            if (Cef.IsInitialized != true)
            {
                CefSharp.Wpf.CefSettings settings = new CefSharp.Wpf.CefSettings();

                // The cache lives under the app's temporary folder, which is the same path
                // DeleteBrowsersCacheFiles clears on close.
                settings.RootCachePath = CacheDirectory;

                settings.SetOffScreenRenderingBestPerformanceArgs();

                // The custom scheme must be registered before Cef.Initialize; later registration
                // has no effect.
                InitLogicStudioLoadingStrategy(settings);

                Cef.Initialize(settings);
            } 

            if (Log.IsDebugEnabled)
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

		private static void InitLogicStudioLoadingStrategy(CefSharp.Wpf.CefSettings settings)
		{
            var logicStudio = ServiceLocator.Current.GetInstance<CommonUIInterface.WebContent.ILogicStudio>();

            // The start URL uses the custom scheme, so its prefix must match
            // LogicStudioProtocolSchemeHandlerFactory.SchemeName.
            logicStudio.StartUrl = "logicstudioprotocol:///local-pc/index.html";

            settings.RegisterScheme(new CefCustomScheme()
            {
                SchemeName = Content.LogicStudioProtocolSchemeHandlerFactory.SchemeName,
                SchemeHandlerFactory = new Content.LogicStudioProtocolSchemeHandlerFactory()
            });
        }

        CefsharpOnscreenBrowser onscreenBrowser = null;
        /// <summary>
        /// Returns a single shared instance; objectsToRegister is used only on the first call and
        /// ignored afterwards.
        /// </summary>
        public IOnscreenWebBrowser CreateOnscreenBrowser(IDictionary<string, object> objectsToRegister)
        {
            if (onscreenBrowser == null)
            {
                onscreenBrowser = new CefsharpOnscreenBrowser();
                onscreenBrowser.RegisterJSonObjects(objectsToRegister);
            }
            return onscreenBrowser;
        }

        CefSharpOffscreenBrowser offscreenBrowser = null;
        /// <summary>
        /// Returns a single shared off-screen browser, created on first call.
        /// </summary>
        public IOffscreenWebBrowser CreateOffScreenBrowser()
        {
            if (offscreenBrowser == null)
            {
                offscreenBrowser = new CefSharpOffscreenBrowser();
            }
            return offscreenBrowser;
        }
    }
}
