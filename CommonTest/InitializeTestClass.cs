/*
 * Builds one dependency-injection container for the test assembly, points the CommonServiceLocator
 * at it, and then registers the localization dictionaries. InitTest installs GetServiceLocator as
 * the locator provider. Its first ServiceLocator.Current call makes GetServiceLocator build the
 * container lazily. The locator sits in a static field, so every test in the process resolves from
 * the same container and the same i18n manager. The dictionary registrations must come after the
 * provider setup because the manager itself is taken from that container.
 */
using CommonServiceLocator;
using System;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Windows;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using DryIoc;
using DryIoc.MefAttributedModel;
using Prism.Events;

namespace CommonTest
{
    /// <summary>
    /// Holds only static members; MSTest requires the AssemblyInitialize method to sit on a class
    /// marked TestClass.
    /// </summary>
    [TestClass]
    public class InitializeTestClass
    {
        [AssemblyInitialize]
        public static void InitTest(TestContext context)
        {
            // this method is run once before any tests get executed
            ServiceLocator.SetLocatorProvider(GetServiceLocator);
            // Reading ServiceLocator.Current calls GetServiceLocator, so the module assembly scan
            // and the container build happen here, before any test runs. The i18n manager must be
            // exported by a scanned module assembly or by the shell assembly for this resolve to
            // succeed.
            CommonUIInterfaces.I18n.Ii18nManager I18n = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();
            // The URIs use the WPF component form "/AssemblyName;component/path" and resolve
            // against resources compiled into that assembly.
            I18n.RegisterUnitResourceDictionary(new System.Uri("/I18NModule;component/Units.xaml", System.UriKind.RelativeOrAbsolute));

            // A dictionary key pairs one default file with per-language files for de, en and
            // zh-Hans. The key string must match exactly, spelling included, across these calls
            // and the AddSharedDictionary calls below.
            I18n.RegisterDefaultResourceDictionary("SharedDictionaries_Gobal", new System.Uri("/StringsModule;component/Global/GlobalStrings.xaml", System.UriKind.RelativeOrAbsolute));
            I18n.RegisterLanguageResourceDictionary("SharedDictionaries_Gobal", "de", new System.Uri("/StringsModule;component/Global/GlobalStrings.de.xaml", System.UriKind.RelativeOrAbsolute));
            I18n.RegisterLanguageResourceDictionary("SharedDictionaries_Gobal", "en", new System.Uri("/StringsModule;component/Global/GlobalStrings.en.xaml", System.UriKind.RelativeOrAbsolute));
            I18n.RegisterLanguageResourceDictionary("SharedDictionaries_Gobal", "zh-Hans", new System.Uri("/StringsModule;component/Global/GlobalStrings.zh-Hans.xaml", System.UriKind.RelativeOrAbsolute));

            // A second key groups the widget strings the same way, with one default file plus the
            // same three languages.
            I18n.RegisterDefaultResourceDictionary("SharedDictionaries_Widgets", new System.Uri("/StringsModule;component/Widgets/WidgetsStrings.xaml", System.UriKind.RelativeOrAbsolute));
            I18n.RegisterLanguageResourceDictionary("SharedDictionaries_Widgets", "de", new System.Uri("/StringsModule;component/Widgets/WidgetsStrings.de.xaml", System.UriKind.RelativeOrAbsolute));
            I18n.RegisterLanguageResourceDictionary("SharedDictionaries_Widgets", "en", new System.Uri("/StringsModule;component/Widgets/WidgetsStrings.en.xaml", System.UriKind.RelativeOrAbsolute));
            I18n.RegisterLanguageResourceDictionary("SharedDictionaries_Widgets", "zh-Hans", new System.Uri("/StringsModule;component/Widgets/WidgetsStrings.zh-Hans.xaml", System.UriKind.RelativeOrAbsolute));

            // Each call associates a module name with the "SharedDictionaries_Gobal" key. The
            // names are plain strings, and nothing here checks them against the assemblies the
            // container loaded.
            I18n.AddSharedDictionary("ZalneTia", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("ZalmevanComCardModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("ZalmevanMonitorModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("Zalmevan2MonitorModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("PelraVia", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("BobComCardModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("CommonProfileModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("ComponentsDatabaseModule", "SharedDictionaries_Gobal"); ;
            I18n.AddSharedDictionary("DeviceFunctionsModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("DeviceManagerModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("ValdeVia", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("FenbeRio", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("DixonProfileModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("DixonProtocolModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("TalraRa", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("GalveTo", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("FTDIDetectorModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("GenericUIModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("I18NManager", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("L10NModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("LogsModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("ModuleInfoModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("NavigationModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("ProjectModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("RibbonModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("SettingsModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("SpeedyConverterModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("SystemBootLoaderModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("UIMessageModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("IxveRa", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("WendyMonitorModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("WendyProfileModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("LanviVia", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("WendyRackModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("JalbeVex", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("SeldaRen", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("LanviVia", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("Dixon2MonitorModule", "SharedDictionaries_Gobal");
            I18n.AddSharedDictionary("QuariLix", "SharedDictionaries_Gobal");
        }

        /// <summary>
        /// Stays null until the first ServiceLocator.Current access, and is then returned by every
        /// later call.
        /// </summary>
        private static IServiceLocator locator;
        private static readonly object locatorMutex = new object();
        public static IServiceLocator GetServiceLocator()
        {
            // Fast path: once the locator is set, calls return without taking the lock.
            if (locator == null)
            {
                lock (locatorMutex)
                {
                    // Re-checked inside the lock so that when two threads pass the outer check
                    // together, only the first builds a container and the second gets the same
                    // locator.
                    if (locator == null)
                    {
                        // The property is static on DryIoc's Scope, so the longer wait applies
                        // process-wide, and it is set before the container exists.
                        Scope.WaitForScopedServiceIsCreatedTimeoutTicks = 30000; // To avoid InvalidOperationException in shared container tests
                        // WithMefAttributedModel lets the container read MEF Export attributes,
                        // which the RegisterExports calls below depend on.
                        var container = new Container().WithMefAttributedModel();

                        // nameof(Module) yields the literal "Module", so only files matching
                        // "*Module.dll" in the working directory are scanned. For example,
                        // SettingsModule.dll matches but SettingsModule.Tests.dll does not.
                        var assemblies = Directory.EnumerateFiles(Path.GetFullPath("."), $"./*{nameof(Module)}.dll", SearchOption.TopDirectoryOnly)
                                                  .ToArray()
                                                  .Select(fileName => Path.GetFullPath(fileName))
                                                  .ToArray()
                                                  .Select(filePath =>
                                                  {
                                                      try
                                                      {
                                                          // Assembly.LoadFile needs an absolute path, which is
                                                          // why each name went through Path.GetFullPath first.
                                                          return Assembly.LoadFile(filePath);
                                                      }
                                                      catch
                                                      {
                                                          // A matching file that cannot be loaded, such as a
                                                          // native DLL, is dropped instead of failing the
                                                          // whole assembly setup.
                                                          return null;
                                                      }
                                                  })
                                                  .Where(assembly => assembly != null)
                                                  .ToArray(); // force evaluation

                        // An empty array here still leaves the shell exports and the event
                        // aggregator registered.
                        container.RegisterExports(assemblies);
                        // The shell assembly is reached by type reference, so its exports are
                        // registered whatever its file name is.
                        container.RegisterExports(new Assembly[] { typeof(DeviceUtility.Shell).Assembly });
                        // Registered directly rather than through MEF attributes, so
                        // IEventAggregator resolves to Prism's EventAggregator.
                        container.Register<IEventAggregator, EventAggregator>();

                        // Assigned only after every registration, so the field stays null while
                        // the container is still being filled.
                        locator = new DeviceUtility.MefServiceLocatorAdapter2(container);
                    }
                }
            }

            return locator;
        }
    }
}
