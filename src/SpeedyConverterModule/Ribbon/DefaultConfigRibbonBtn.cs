/*
 * Builds two C header files, one from a default and one from a test speedy configuration, both
 * created from a single fixed configuration key, and offers this as a ribbon button in the
 * developer configuration group. The button follows the device that has focus or is shown in the
 * first active main-region view through CurrentDevice, and each such change makes the command
 * re-query whether it can run. Pressing the button queues the work on the busy indicator.
 * GetHeaderFile wraps each configuration's BSON as a tree dump ordered by Sort, an optional
 * linearization table from GetLinTable, and a byte array, all inside an include guard.
 */
using BsonParser;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.GlobalResources;
using CommonUIInterface.Regions;
using CommonUIInterface.Ribbon;
using log4net;
using Prism.Commands;
using Prism.Events;
using SpeedyBaseInterface.Linearization;
using SpeedyConverterModule.Profile;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using CommonDeviceInterface.Device;
using CommonUIInterfaces.UiMessages;
using CommonServiceLocator;

namespace SpeedyConverterModule.Ribbon
{
    [RibbonExport(typeof(RibbonItem), "RibbonDeveloperConfigGROUP", 200)]
    public class DefaultConfigRibbonBtn : I18nRibbonItem
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [Import]
        private IMsgProvider _msgProvider;
        [Import]
        private IBusyIndicator _busyIndicator;
        [Import]
        private IDatabase _componentDatabase;
        /// <summary>
        /// Supplies the ico_tree image used as the button's large icon.
        /// </summary>
        private readonly GlobalResourceDictionary grd = new GlobalResourceDictionary();
        private readonly IMainRegionWrapper mainRegionWrapper;
        private DelegateCommand cmd;
        private IDevice _currentDevice = null;
        private IObjectFocusManager _objectFocusManager = null;

        [ImportingConstructor]
        public DefaultConfigRibbonBtn(IMainRegionWrapper mainRegionWrapper) : base("SpeedyConverterModule", "lblDefaultCfg")
        {
            _objectFocusManager = ServiceLocator.Current.GetInstance<IObjectFocusManager>();
            // PropertyChangedEventManager holds this handler weakly, so the focus manager does not
            // keep the button alive; only changes of FocusedObject are delivered.
            PropertyChangedEventManager.AddHandler(_objectFocusManager, OnFocusDeviceChanged, nameof(_objectFocusManager.FocusedObject));

            this.mainRegionWrapper = mainRegionWrapper;
            // Both this event and the focus change write CurrentDevice, so whichever fires last
            // decides the current device.
            this.mainRegionWrapper.ActiveViewsCollectionChanged += ActiveViews_CollectionChanged;

            LargeImage = grd["ico_tree"] as ImageSource;

            // CanGetDefaultConfig is passed here so that the RaiseCanExecuteChanged calls in the
            // handlers below make the ribbon re-evaluate the button.
            cmd = new DelegateCommand(GetDefaultConfig, CanGetDefaultConfig);
            Command = cmd;
        }

        /// <summary>
        /// The setter moves the property-change subscription from the previous device to the new
        /// one, so only one device is watched at a time.
        /// </summary>
        public IDevice CurrentDevice
        {
            get
            {
                return _currentDevice;
            }
            set
            {
                if (_currentDevice != null)
                {
                    // Detaching first keeps the old device from still calling
                    // CurrentDevice_PropertyChanged after it is replaced; assigning the same
                    // device detaches and then reattaches it.
                    PropertyChangedEventManager.RemoveHandler(_currentDevice, CurrentDevice_PropertyChanged, string.Empty);
                }

                _currentDevice = value;

                if (_currentDevice != null)
                {
                    // An empty property name subscribes to every property of the device, and the
                    // handler filters them.
                    PropertyChangedEventManager.AddHandler(_currentDevice, CurrentDevice_PropertyChanged, string.Empty);
                }

            }
        }

        private void CurrentDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of OnlineState re-queries the command; other device properties are
            // ignored.
            if (e.PropertyName == nameof(IDevice.OnlineState))
            {
                cmd.RaiseCanExecuteChanged();
            }
        }

        private void OnFocusDeviceChanged(object sender, PropertyChangedEventArgs evt)
        {
            // A focused object that is not an IDevice sets the current device to null.
            CurrentDevice = _objectFocusManager.FocusedObject as IDevice;
            cmd.RaiseCanExecuteChanged();
        }

        private void ActiveViews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first active view counts and its DataContext is taken as the device; no
            // view, or a view that is not a FrameworkElement, gives null.
            FrameworkElement fe = mainRegionWrapper.ActiveViews?.FirstOrDefault() as FrameworkElement;
            if (fe != null)
            {
                CurrentDevice = fe.DataContext as IDevice;
            }
            else
            {
                CurrentDevice = null;
            }
            cmd.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns true unconditionally, so the button stays enabled whatever the device or its
        /// online state.
        /// </summary>
        private bool CanGetDefaultConfig()
        {
            return true;
        }

        private void GetDefaultConfig()
        {
            // Runs on the busy indicator; its result is always null and exceptions are only
            // logged, so the caller never sees a failure.
            Func<ITaskInfo, object> workTask = (t) =>
            {
                try
                {
                    // Both configurations come from this fixed key, not from CurrentDevice;
                    // CfgVersion is the only value read at run time.
                    SpeedyCfgDataKey key = new SpeedyCfgDataKey()
                    {
                        SensorId = Guid.Parse("0D4A1F97-BAE0-467C-8175-A7716F3DCAB1"),
                        MRange = 10,
                        OutputType = (int)OuputSensitivitySelect.ISO,
                        Material = Guid.Parse("cbfc33ca-f74d-4305-89d8-cec5a62da519"),
                        SystemCableLength = 5f,
                        Detune = 1,
                        Variant = "A",
                        CfgVersion = AbstractSpeedyConfigProfile.GetLatestConfigVersion()
                    };
                    AbstractSpeedyConfig cfgDefault = AbstractSpeedyConfig.GetDefaultConfig(key);
                    string interfix = "Default";
                    // The name ConfigFactoryDefaultBson.h is a relative path, so the file is
                    // written to the process's current working directory and replaces any earlier
                    // file of that name.
                    string filename = "ConfigFactory" + interfix + "Bson.h";
                    string define = "__CFG_FACTORY_DEFAULT_BSON_H__";
                    string fileContent = GetHeaderFile(interfix, define, cfgDefault.BSon);
                    File.WriteAllText(filename, fileContent, Encoding.Default);
                    // Only the default header is opened in Notepad; the test header written below
                    // is not shown.
                    Process.Start("notepad.exe", filename);


                    // Both files share one try block, so an exception while producing the default
                    // header also skips the test header.
                    AbstractSpeedyConfig cfgTest = AbstractSpeedyConfig.GetTestConfig(key);
                    interfix = "Test";
                    filename = "ConfigFactory" + interfix + "Bson.h";
                    define = "__CFG_FACTORY_TEST_BSON_H__";
                    // Passing true adds the Linearization.h include and the linearization table
                    // read from the test configuration.
                    fileContent = GetHeaderFile(interfix, define, cfgTest.BSon, true);
                    File.WriteAllText(filename, fileContent, Encoding.Default);
                }
                catch (Exception e)
                {
                    Log.Error(e, e);
                }

                return null;
            };
            // The completion callback is empty, so nothing on the UI reacts once the files are
            // written.
            _busyIndicator.QueueBusyTask(workTask, (e, o) =>
            {

            }, "Get Default Config");
        }

        /// <summary>
        /// Assembles the header text in a fixed order: documentation block, opening include guard
        /// from define, includes, empty section markers, the BSON tree inside a block comment, the
        /// optional linearization table, the byte array named after interfix, and the closing
        /// #endif. For interfix Test the array is named m_cFactoryTestBSONConfig.
        /// </summary>
        private string GetHeaderFile(string interfix, string define, BsonDocument bson, bool additionalTestValues = false)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("/*****************************************************************************/");
            // AppendFormat lines end with an explicit \r\n, while AppendLine uses
            // Environment.NewLine.
            sb.AppendFormat("/**\t@ConfigFactory{0}Bson\r\n", interfix);
            sb.AppendFormat("\t@brief Defaultconfig for CONF_SetFactory{0}Config in configuration.c\r\n", interfix);
            sb.AppendLine("\tOnly include in configuration.c!");
            sb.AppendLine("\t@company Example Devices Ltd");
            sb.AppendLine("\t\tSample Street 1");
            sb.AppendLine("\t\t12345 Sampletown");
            sb.AppendLine("\t@author $Author$");
            sb.AppendLine("\t@date $Date$");
            sb.AppendLine("\t@revision $Revision$");
            sb.AppendLine("*/");
            sb.AppendLine("/*****************************************************************************/");
            sb.AppendLine("");
            sb.AppendFormat("#ifndef {0}\r\n", define);
            sb.AppendFormat("#define {0}\r\n", define);
            sb.AppendLine("");
            sb.AppendLine("/*****************************************************************************/");
            sb.AppendLine("/* Header */");
            sb.AppendLine("#include \"ctype.h\"");
            if (additionalTestValues)
            {
                sb.AppendLine("#include \"Linearization.h\"");
            }

            sb.AppendLine("");
            sb.AppendLine("");
            sb.AppendLine("/*****************************************************************************/");
            sb.AppendLine("/* Defines */");
            sb.AppendLine("");
            sb.AppendLine("");
            sb.AppendLine("/*****************************************************************************/");
            sb.AppendLine("/* Datentypen */");
            sb.AppendLine("");
            sb.AppendLine("");
            sb.AppendLine("/*****************************************************************************/");
            sb.AppendLine("/** Default configuration:");
            sb.AppendLine("");
            sb.Append(bson.GetContentAsTree(Sort));
            sb.AppendLine("*/");
            sb.AppendLine("/*****************************************************************************/");
            sb.AppendLine("");

            if (additionalTestValues)
            {
                sb.Append(GetLinTable(bson));
            }

            sb.AppendLine("/* Default configuration as BSON Stream created by Machine Studio. Comma separated byte values*/");
            sb.AppendFormat("static const char m_cFactory{0}BSONConfig[] =\r\n", interfix);
            sb.AppendLine("{");
            // The BSON stream itself becomes the array initializer, produced by GetConfigAsHex
            // with 16 as its second argument.
            sb.AppendFormat("\t{0}", AbstractSpeedyConfig.GetConfigAsHex(bson, 16));
            sb.AppendLine("");
            sb.AppendLine("};");
            sb.AppendLine("");
            sb.AppendLine("");
            sb.AppendFormat("#endif /* {0}*/", define);

            return sb.ToString();
        }

        private string GetLinTable(BsonDocument bson)
        {
            StringBuilder sb = new StringBuilder();
            string linTableName = "Settings.UI.Lin.Value";
            sb.AppendLine("/** supporting points corresponding to LUT Linearization_FactoryTest in flash */");
            sb.AppendLine("static const StLinValue_t m_stLinValueFactoryTest[] =");
            sb.AppendLine("{");
            BsonNode linTable = bson.GetElement(linTableName) as BsonNode;

            // Children are looked up by name, not by position, so index i finds the child named i
            // wherever it is stored; if a name or element is missing, the lookup yields null and
            // the following access throws, which the caller's try block logs.
            for (int i = 0; i < linTable.Elements.Count; i++)
            {
                BsonNode supportingPoint = linTable.Elements.Where(e => e.ElementName == $"{i}").FirstOrDefault() as BsonNode;
                BsonUInt16Element inX = supportingPoint.Elements.Where(e => e.ElementName == "I").FirstOrDefault() as BsonUInt16Element;
                BsonUInt16Element outY = supportingPoint.Elements.Where(e => e.ElementName == "O").FirstOrDefault() as BsonUInt16Element;
                sb.AppendFormat("\t{{ .u16TableIn = {0}, .u16TableOut = {1} }}{3} /* supporting point {2} */\r\n", inX.Value, outY.Value, i, i < 20 ? "," : "");
            }
            sb.AppendLine("};");
            return sb.ToString();
        }

        private void AddText(FileStream fs, string value)
        {
            byte[] info = new UTF8Encoding(true).GetBytes(value);
            fs.Write(info, 0, info.Length);
        }


        /// <summary>
        /// Keys of the form prefix.number.rest with equal prefixes are ordered by the number as an
        /// integer and then by the rest; all other pairs fall back to string.Compare. For
        /// Settings.UI.Lin.Value.3.I against Settings.UI.Lin.Value.10.I the prefixes match and 3
        /// &lt; 10 gives -1, where a plain string comparison would put 10 first.
        /// </summary>
        private System.Comparison<string> Sort = (s1, s2) =>
        {
            // Group 1 is the dotted letter prefix, group 3 the number and group 5 the remainder;
            // the pattern is not anchored, so a match may begin after leading characters that do
            // not fit it.
            string pattern = @"([a-zA-Z\.]+)([\.])([0-9]+)([\.])([a-zA-Z0-9\.]+)";
            Regex reg = new Regex(pattern);
            if (reg.IsMatch(s1) && reg.IsMatch(s2))
            {
                Match m1 = reg.Match(s1);
                Match m2 = reg.Match(s2);

                // Different prefixes skip the numeric ordering and drop to the whole-string
                // comparison at the end.
                if (m1.Groups[1].Value.Equals(m2.Groups[1].Value))
                {
                    int version1 = -1;
                    int version2 = -1;
                    int.TryParse(m1.Groups[3].Value, out version1);
                    int.TryParse(m2.Groups[3].Value, out version2);

                    if (version1 >= 0 && version2 >= 0)
                    {
                        if (version1 == version2)
                        {
                            if (m1.Groups[5] != null && m1.Groups[5].Value != null)
                            {
                                return string.Compare(m1.Groups[5].Value, m2.Groups[5].Value);
                            }
                            return 0;
                        }
                        else if (version1 > version2)
                        {
                            return 1;
                        }
                        else if (version1 < version2)
                        {
                            return -1;
                        }
                    }
                }
            }
            return string.Compare(s1, s2);
        };
	}
}
