/*
 * Holds a relay card's editable configuration and moves it between device containers, a JavaScript
 * network editor page and report output. The configuration is a basic-settings model, user-defined
 * names and a block of 32 logic networks kept in _configBlock. The onscreen browser page receives
 * the networks through loadNetwork and answers through JavaScriptCall events, which
 * Browser_JavaScriptCall routes to handlers for the config, the dirty flag, validation text,
 * per-network error marks and busy state. WriteToContainer asks the page for its current networks
 * and waits on ConfigBlockReceived, which SetConfigBlock sets, before it serialises the block into
 * the container. ReadFromContainer checks the header and profile identity and parses the stored
 * block back. WriteMetaDataToContainer describes the card's status view as input, relay output,
 * LED and health flags bound to bits of the status block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonDeviceInterface.Profile;
using CommonUIInterface.WebContent;
using CommonUIInterface.WebBrowser;
using CommonUIInterface.I18n;
using CommonUIInterface.Properties;
using CommonDeviceInterfaces.Device;
using System.Drawing;
using System.Windows;
using Newtonsoft.Json;
using CommonUIInterface.DateAndTime;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using DravaRia;
using DravaRia.AtgCommunication;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyRack;
using WendyProfileModule;
using GenericUIModule.WidgetDescription;
using log4net;
using System.Threading;
using System.Reflection;
using CommonAdministrativeInterface.Reporting;
using Newtonsoft.Json.Linq;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using JalbeVex.Blocks;
using WendyRackModule.Racks.BaseRack;
using BsonParser;
using JalbeVex.View;
using CommonDAVFramework.Helper;
using JalbeVex.Profile.OPCData;

namespace JalbeVex.Profile
{
    /// <summary>
    /// Model class which contains all configuration data from relay card.
    /// </summary>
    public class WendyRelayCardProfile : AbstractWendyConfigProfile
    {
        #region private fields

        /// <summary>
        /// Shared logger; every method guards its entry and exit traces with IsDebugEnabled, so
        /// building those strings costs nothing when debug logging is off.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Filled by CreateConfigGroups; nevm_PropertyChanged walks it to refresh each editor's
        /// logic node library.
        /// </summary>
        private List<NetworkEditorViewModel> NetworkEditorViewModelList = new List<NetworkEditorViewModel>();

        /// <summary>
        /// Number of network slots; the constructor, SetConfigBlock and the report loop all assume
        /// IDs 1000 to 1000 + MAX_NETWORKS - 1, that is 1000 to 1031.
        /// </summary>
        private static readonly ushort MAX_NETWORKS = 32;

        /// <summary>
        /// The PROFILE_NAME is read from DeviceTypeManager.xml.
        /// </summary>
        public const string PROFILE_NAME = "WendyRelayCardProfile";

        /// <summary>
        /// Written into the basis info block on save and compared on load; a stored version that
        /// differs makes ReadBasisMetaDataFromContainer throw.
        /// </summary>
        public const string PROFILE_VERSION = "0.0";

        /// <summary>
        /// Editor page address built in the constructor from the logic studio start URL; the
        /// offscreen browser loads it once it reports initialisation.
        /// </summary>
        private Uri WebPageUri;

        /// <summary>
        /// Static, and assigned by the constructor; it renders the editor page that the user works
        /// on and receives all EvalJavaScript calls of this class.
        /// </summary>
        private static IOnscreenWebBrowser WpfBrowser = null;

        /// <summary>
        /// Static, and assigned by the constructor; used only to produce report screenshots of the
        /// networks.
        /// </summary>
        private static IOffscreenWebBrowser OffscreenBrowser = null;

        /// <summary>
        /// Starts unsignalled; WriteToContainer resets it before requesting the networks and
        /// SetConfigBlock sets it when the page's answer arrives.
        /// </summary>
        private ManualResetEvent ConfigBlockReceived;

        CommonUIInterfaces.I18n.I18NResourceDictionary i18nString = new CommonUIInterfaces.I18n.I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" };

        /// <summary>
        /// Runs the waiting task that SetBusy queues while the page reports itself busy.
        /// </summary>
        IBusyIndicator _busyIndicator;

        /// <summary>
        /// Created on the first busy message; while unsignalled, the queued busy task keeps polling
        /// it.
        /// </summary>
        private ManualResetEvent reset;

        /// <summary>
        /// Set only when a network editor reports a HasChanges change; HasChanges combines it with
        /// the flags of the two child models.
        /// </summary>
        private bool _hasChanges;

        #endregion

        #region Blocks

        /// <summary>
        /// List of all descriptions of profile configuration groups which contain the dynamically generated Ui.
        /// </summary>
        private List<ProfileConfigGroup> _profileConfigGroups;

        /// <summary>
        /// Address of the command/response block "appDefinition".
        /// </summary>
        BlockAddress _ba_appDefinition = new BlockAddress(0x11, 0x01, 0);

        /// <summary>
        /// Address of the command/response block "basisInfo".
        /// </summary>
        BlockAddress _ba_BasisInfo = new BlockAddress(0x0A, 0x01, 0);

        /// <summary>
        /// Address of the setting block "config Relay List".
        /// </summary>
        BlockAddress _ba_configScript = new BlockAddress(0x03, 0x02, 0);

        /// <summary>
        /// Address of the setting block "BasicCfg".
        /// </summary>
        BlockAddress _ba_basicConfig = new BlockAddress(0x03, 0x03, 0);

        /// <summary>
        /// Address of the setting block "System Status".
        /// </summary>
        BlockAddress _ba_systemState = new BlockAddress(0x04, 0x01, 0);

        /// <summary>
        /// Data model of the network.
        /// </summary>
        ConfigBlock _configBlock;

        /// <summary>
        /// Data model of the user defined names.
        /// </summary>
        UserDefinedNamesModel _userDefinedNamesModel = new UserDefinedNamesModel();

        /// <summary>
        /// Data model of basic settings.
        /// </summary>
        WendyMonitorBasicViewModel _basicModel;
        #endregion

        #region Construction and Initializtion

        /// <summary>
        /// Initializes a new instance of the WendyRelayCardProfile class.
        /// </summary>
        public WendyRelayCardProfile()
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(Disposed: {1})",
                                MethodInfo.GetCurrentMethod().Name, Disposed);
            }

            // Pre-creates every slot with IDs 1000 to 1031, so the editor groups and report
            // entries exist even before any configuration has been read.
            List<NetworkGate> networks = new List<NetworkGate>();
            for (int i = 0; i < MAX_NETWORKS; ++i)
            {
                networks.Add(new NetworkGate()
                {
                    ID = (ushort)(1000 + i)
                });
            }
            _configBlock = new ConfigBlock();
            _configBlock.Networks = networks;

            // The basic-settings model takes the device type's display name plus a fixed system
            // description string.
            _basicModel = new WendyMonitorBasicViewModel(new WendyRelayCardDeviceType().DisplayName, "ATG-System for A6500-CC");

            // Weak handlers relay the child models' HasChanges notifications without keeping this
            // profile alive through the child models.
            PropertyChangedEventManager.AddHandler(_basicModel, HasChanges_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(_userDefinedNamesModel, HasChanges_PropertyChanged, string.Empty);
            // Listens only to SelectedGroup, so a group switch tells the page which network to
            // show.
            PropertyChangedEventManager.AddHandler(this, SelectedGroup_PropertyChanged, "SelectedGroup");
            ILogicStudio studioWebContent = ServiceLocator.Current.GetInstance<ILogicStudio>();
            // The start URL gets the query parameter currentVersion=wendy appended; the offscreen
            // browser later loads this same address for screenshots.
            WebPageUri = new Uri(studioWebContent.StartUrl + "?currentVersion=wendy");
            IBaseWebBrowserFactory factory = ServiceLocator.Current.GetInstance<IBaseWebBrowserFactory>();
            OffscreenBrowser = factory.CreateOffScreenBrowser();

            // The offscreen page gets its own bound object tied to the offscreen browser, under
            // the same name "BoundObjectMain" that the onscreen page uses.
            OffscreenBrowser.AddRegisterObjects(new Dictionary<string, object>()
            {
                { "BoundObjectMain", new RegisterObjectForJs(OffscreenBrowser) },
            });
            // Loading the page must wait for browser initialisation, so the URL is loaded in
            // OffscreenBrowser_BrowserInitialized rather than here.
            WeakEventManager<IBaseWebBrowser, EventArgs>.AddHandler(OffscreenBrowser, "MyBrowserInitialized", OffscreenBrowser_BrowserInitialized);
            // The bound object has to be handed to the factory before the browser exists, so it
            // starts with a null browser and is linked right after creation.
            RegisterObjectForJs registerObject = new RegisterObjectForJs(null);
            WpfBrowser = factory.CreateOnscreenBrowser(new Dictionary<string, object>()
            {
                { "BoundObjectMain", registerObject },
            });
            registerObject.Browser = WpfBrowser;
            // Three weak subscriptions: page messages, browser initialisation (to push the
            // networks) and frame load end (to show the selected network); Dispose removes all
            // three.
            WeakEventManager<IBaseWebBrowser, JavaScriptEventArgs>.AddHandler(WpfBrowser, "JavaScriptCall", Browser_JavaScriptCall);
            WeakEventManager<IBaseWebBrowser, EventArgs>.AddHandler(WpfBrowser, "MyBrowserInitialized", WpfBrowser_MyBrowserInitialized);
            WeakEventManager<IBaseWebBrowser, EventArgs>.AddHandler(WpfBrowser, "MyFrameLoadEnd", WpfBrowser_MyFrameLoadEnd);

            // Unsignalled at start, so WriteToContainer's wait can only end through SetConfigBlock
            // or its own timeout.
            ConfigBlockReceived = new ManualResetEvent(false);
            _busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the name of the profile. The name is read from DeviceTypeManager.xml.
        /// </summary>
        public override string ProfileName
        {
            get { return PROFILE_NAME; }
        }

        /// <summary>
        /// Returns the version of the profile. The version is read from DeviceTypeManager.xml.
        /// </summary>
        public override string ProfileVersion
        {
            get { return PROFILE_VERSION; }
        }

        /// <summary>
        /// Exposes the live block; SetConfigBlock and ReadFromContainer replace the instance, so
        /// callers should not hold on to an old reference.
        /// </summary>
        public ConfigBlock ConfigBlock { get { return _configBlock; } }

        #endregion   

        /// <summary>
        /// A new config gets two empty containers whose indices come from ConfigBsonHelper, one for
        /// configuration blocks and one for metadata; WriteToContainer later fills both.
        /// </summary>
        public override IDeviceConfig CreateNewDefaultConfig()
        {
            WendyRelayConfig WendyRelayCfg = new WendyRelayConfig();
            WendyRelayCfg.ConfigContainer = new AtgContainer() { Index = ConfigBsonHelper.ConfigContainerIndex };
            WendyRelayCfg.MetaContainer = new AtgContainer() { Index = ConfigBsonHelper.MetadataContainerIndex };
            return WendyRelayCfg;
        }

        /// <summary>
        /// Gets the basic model.
        /// </summary>
        public WendyMonitorBasicViewModel BasicSetting
        {
            get { return _basicModel; }
        }

        /// <summary>
        /// Gets the base model which contains the user defined names.
        /// </summary>
        public UserDefinedNamesModel UserDefinedNamesModel
        {
            get { return _userDefinedNamesModel; }
        }

        #region C# Event Handling

        /// <summary>
        /// Called when onscreen browser is initialized.
        /// </summary>
        private void WpfBrowser_MyBrowserInitialized(object sender, EventArgs e)
        {
            // Both the null check and the initialised flag are needed, because EvalJavaScript only
            // works on a browser that has finished initialising.
            if (WpfBrowser != null && WpfBrowser.IsMyBrowserInitialized)
            {
                // Names are attached to the block just before serialising, so the page gets the
                // current user names along with the gates.
                _configBlock.UserDefinedNames = _userDefinedNamesModel.UserDefinedNames;
                String networkJson = _configBlock.ToJson();
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("WpfBrowser_MyBrowserInitialized: {0}", networkJson);
                // JsonConvert.ToString wraps the JSON in quotes and escapes it, so the page gets
                // one string argument; for example {"a":1} becomes "{\"a\":1}" inside
                // loadNetwork(...).
                WpfBrowser.EvalJavaScript(string.Format("loadNetwork({0});", JsonConvert.ToString(networkJson)));
            }
        }

        private void WpfBrowser_MyFrameLoadEnd(object sender, EventArgs e)
        {
            if (WpfBrowser != null && WpfBrowser.IsMyBrowserInitialized)
            {
                // Turns the selected group's UiOrder into the page's network index: UiOrder 1001
                // (network 1000) gives 0, and 1032 gives 31; with no selection network 0 is shown.
                String call = string.Format("showNetwork({0});", (SelectedGroup == null) ? 0 : (SelectedGroup.UiOrder - 1001));

                // Index -1 hides every network; it runs first, then after a 100 ms pause the
                // selected one is shown, so only one network is visible after a reload.
                String hideAllCall = string.Format("showNetwork({0});", -1);
                WpfBrowser.EvalJavaScript(hideAllCall);
                Thread.Sleep(100);
                WpfBrowser.EvalJavaScript(call);
            }
        }

        private void Browser_JavaScriptCall(object sender, JavaScriptEventArgs e)
        {
            // Routes each page message by its type; the message body is a JSON string that the
            // handlers parse themselves, and unknown types are ignored.
            switch (e.EventType)
            {
                case JavaScriptEventTypeEnum.SET_CONFIG_BLOCK: // SetConfig
                    SetConfigBlock(e.Message);
                    break;
                case JavaScriptEventTypeEnum.SET_DIRTY_FLAG:
                    // The page only signals that something changed, so the flag is always passed
                    // as true here.
                    SetDirtyFlag(true);
                    break;
                case JavaScriptEventTypeEnum.SET_VALIDATION_ERROR:
                    SetValidationError(e.Message);
                    break;
                case JavaScriptEventTypeEnum.RESET_VALIDATION_ERROR:
                    ResetValidationError(e.Message);
                    break;
                case JavaScriptEventTypeEnum.SET_NETWORK_HAS_ERRORS:
                    SetNetworkHasErrors(e.Message);
                    break;
                case JavaScriptEventTypeEnum.SET_BUSY:
                    SetBusy(e.Message);
                    break;
                default:
                    break;
            }
        }

        private void SetConfigBlock(string message)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(this.DisplayName: {1}, message: {2})", MethodInfo.GetCurrentMethod().Name, DisplayName, message);
            // FromJson fills the current instance and returns it. Only the networks of that block
            // are used below.
            ConfigBlock configBlock = _configBlock.FromJson(message);

            // Rebuilds the block from scratch with exactly 32 slots in ID order: the slots the
            // page sent are reused, missing ones get empty gates, and IDs outside 1000 to 1031 are
            // dropped. For example, a message with networks 1000 and 1005 yields 32 slots in which
            // only those two carry the page's data.
            _configBlock = new ConfigBlock();
            // make sure that all networks are avaible before add the configuration
            for (int i = 0; i < MAX_NETWORKS; ++i)
            {
                NetworkGate network = configBlock.Networks.FirstOrDefault(n => n.ID == 1000 + i);
                if (network == null)
                {
                    _configBlock.Networks.Add(new NetworkGate()
                    {
                        ID = (ushort)(1000 + i)
                    });
                }
                else
                {
                    _configBlock.Networks.Add(network);
                }
            }

            // Marks the profile changed first and only then releases a waiting WriteToContainer,
            // so the save works from the rebuilt block.
            SetHasChanges();
            ConfigBlockReceived.Set();

            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
            }

        }

        /// <summary>
        /// Only true leads to SetHasChanges; false, as ReadFromContainer passes it, just writes the
        /// trace lines.
        /// </summary>
        private void SetDirtyFlag(bool isDirty)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(isDirty: {1})", MethodInfo.GetCurrentMethod().Name, isDirty);
            if (isDirty)
            {
                SetHasChanges();
            }
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Active validation messages keyed by MessageID; a repeated ID keeps the parameters of its
        /// first report, and ResetValidationError clears them all.
        /// </summary>
        private Dictionary<string, WebStringObject> msgKeys = new Dictionary<string, CommonUIInterface.I18n.WebStringObject>();
        private void SetValidationError(string message)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(message: {1})", MethodInfo.GetCurrentMethod().Name, message);
            // The body is a JSON object with ID, MessageID and Params; a body that is not a JSON
            // object is ignored.
            JObject msg = JsonConvert.DeserializeObject(message) as JObject;
            if (msg == null)
                return;
            int id = (int)msg["ID"];
            string messageId = (string)msg["MessageID"];
            var parameters = msg["Params"] as JArray;

            if (!msgKeys.ContainsKey(messageId))
                msgKeys.Add(messageId, new WebStringObject() { Key = messageId, Params = parameters.ToObject<List<string>>() });

            // Builds one HTML text from all collected messages: the first as "A<br>", each later
            // one as an indented span plus "<br>". For A and B the result is "A<br><span
            // style=\'padding-left:55px\'>B" once the trailing 4-character "<br>" is cut off.
            string s = "";
            foreach (var wso in msgKeys.Values)
            {
                if (String.IsNullOrEmpty(s))
                {
                    s += String.Format("{0}<br>", wso.ToString());
                }
                else
                {
                    // The doubled backslash in the C# literal leaves \' in the string, which keeps
                    // the quotes inside the single-quoted JavaScript argument of setText.
                    s += String.Format("<span style=\\'padding-left:55px\\'>{0}<br>", wso.ToString());
                }
            }
            if (!String.IsNullOrEmpty(s) && s.Length > 4)
                s = s.Substring(0, s.Length - 4);
            // The first argument of setText is the fixed string "?"; the second is the combined
            // message text.
            WpfBrowser.EvalJavaScript(String.Format("setText('{0}','{1}');", "?", s));
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
            }
        }

        private void ResetValidationError(string message)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(message: {1})", MethodInfo.GetCurrentMethod().Name, message);
            // The body only has to parse as a JSON object; its content is not read, and every
            // collected message is cleared.
            JObject msg = JsonConvert.DeserializeObject(message) as JObject;
            if (msg == null)
                return;
            msgKeys.Clear();
            WpfBrowser.EvalJavaScript("stopText();");
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
            }
        }

        private void SetNetworkHasErrors(string message)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(message: {1})", MethodInfo.GetCurrentMethod().Name, message);
            JObject msg = JsonConvert.DeserializeObject(message) as JObject;
            if (msg == null)
                return;
            // The page's ID is a network index: a negative ID applies the mark to every config
            // group, including the basic ones, and otherwise index + 1001 finds the matching
            // UiOrder. For example, ID 2 gives UiOrder 1003, which is network 1002.
            int ID = (int)msg["ID"];
            bool hasError = (bool)msg["HasError"];
            if (ID < 0)
            {
                foreach (ProfileConfigGroup pcg in ConfigGroups)
                {
                    pcg.CheckLevel = hasError ? CheckLevel.Error : CheckLevel.Ok;
                }
            }
            else
            {
                ID = ID + 1001;
                ProfileConfigGroup pcg = ConfigGroups.FirstOrDefault(cg => cg.UiOrder == ID);
                if (pcg != null)
                {
                    pcg.CheckLevel = hasError ? CheckLevel.Error : CheckLevel.Ok;
                }
            }
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
            }
        }

        private void SetBusy(string message)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(message: {1})", MethodInfo.GetCurrentMethod().Name, message);
            JObject busy = JsonConvert.DeserializeObject(message) as JObject;
            if (busy == null)
                return;
            // SetBusy true shows the busy indicator and SetBusy false ends it; both use the same
            // ManualResetEvent.
            bool isBusy = (bool)busy["SetBusy"];

            if (reset == null)
                reset = new ManualResetEvent(false);

            if (isBusy)
            {
                // The event must be reset before queueing; otherwise a Set left over from the last
                // busy phase would end the new task at once.
                reset.Reset();
                _busyIndicator.QueueBusyTask((ITaskInfo t) =>
                {
                    int cnt = 0;
                    // Polls every 100 ms; after 300 polls, about 30 s, the task sets the event
                    // itself, so the indicator stops even if the page never sends false.
                    while (!reset.WaitOne(100))
                    {
                        cnt++;
                        if (cnt >= 300) // 30s
                        {
                            reset.Set();
                        }
                    }
                    return "";
                }, (e, x) =>
                {
                }, (i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblBusy"] as string), false, false);
            }
            else
            {
                reset.Set();
            }


            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Abstract method, should dispose managed and unmanaged resources if Disposed is false.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources
        /// If disposing is false, only the following code is executed:
        /// <code>
        ///    // Note there is no return statement
        ///    DisposeUnmanagedResources();
        /// </code> 
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(Disposed: {2}, disposing: {1})",
                                MethodInfo.GetCurrentMethod().Name, disposing, Disposed);
            }

            // Runs once: later calls only log. The weak handlers registered in the constructor are
            // removed from both browsers before Disposed is set.
            if (!Disposed)
            {
                if (WpfBrowser != null)
                {
                    WeakEventManager<IBaseWebBrowser, JavaScriptEventArgs>.RemoveHandler(WpfBrowser, "JavaScriptCall", Browser_JavaScriptCall);
                    WeakEventManager<IBaseWebBrowser, EventArgs>.RemoveHandler(WpfBrowser, "MyBrowserInitialized", WpfBrowser_MyBrowserInitialized);
                    WeakEventManager<IBaseWebBrowser, EventArgs>.RemoveHandler(WpfBrowser, "MyFrameLoadEnd", WpfBrowser_MyFrameLoadEnd);
                }
                if (OffscreenBrowser != null)
                {
                    WeakEventManager<IBaseWebBrowser, EventArgs>.RemoveHandler(OffscreenBrowser, "MyBrowserInitialized", OffscreenBrowser_BrowserInitialized);
                }

                Disposed = true;
            }

            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("<{0}(Disposed: {2}, disposing: {1})",
                                MethodInfo.GetCurrentMethod().Name, disposing, Disposed);
            }
        }

        /// <summary>
        /// Listens to the <c>IBaseWebBrowserFactory.OffscreenWebBrowserInitialized</c> event of the IBaseWebBrowserFactory 
        /// and loads the arg url in the browser.
        /// </summary>
        /// <param name="sender">The offscreen browser</param>
        ///<param name="e">not used</param>
        void OffscreenBrowser_BrowserInitialized(object sender, EventArgs e)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(OffscreenBrowser.IsMyBrowserInitialized: {1})",
                                MethodInfo.GetCurrentMethod().Name, OffscreenBrowser.IsMyBrowserInitialized);
            }

            // Loads the editor page only once the browser reports itself initialised, since
            // loading earlier is not possible on this browser object.
            if (OffscreenBrowser.IsMyBrowserInitialized)
            {
                OffscreenBrowser.LoadUrl(WebPageUri.AbsoluteUri);
            }
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
            }
        }
        private void SelectedGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Acts only when the new group's UI has an initialised browser as its DataContext; the
            // show call itself always goes to WpfBrowser.
            FrameworkElement groupUi = (SelectedGroup != null) ? SelectedGroup.Ui : null;
            if (groupUi != null)
            {
                var browser = groupUi.DataContext as IBaseWebBrowser;
                if (browser != null && browser.IsMyBrowserInitialized)
                {
                    // Same index rule as in WpfBrowser_MyFrameLoadEnd: UiOrder - 1001, with 0 when
                    // nothing is selected.
                    String call = string.Format("showNetwork({0});", (SelectedGroup != null) ? (SelectedGroup.UiOrder - 1001) : 0);
                    if (Log.IsDebugEnabled)
                        Log.DebugFormat("SelectedGroup_PropertyChanged: {0}", call);
                    WpfBrowser.EvalJavaScript(call);
                }
            }
        }
        private void network_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Registered only for HasError, so it runs when a network's error state changes; the
            // group whose editor holds that same network instance gets the matching CheckLevel.
            var network = sender as NetworkGate;
            if (network != null)
            {
                foreach (ProfileConfigGroup cg in _profileConfigGroups)
                {
                    NetworkEditorViewModel nevm = cg.Ui.DataContext as NetworkEditorViewModel;
                    if (nevm != null && nevm.Network != null && nevm.Network == network)
                    {
                        cg.CheckLevel = network.HasError ? CheckLevel.Error : CheckLevel.Ok;
                    }
                }
            }
        }
        private void nevm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a HasChanges notification from an editor sets the profile's own change flag and
            // is passed on.
            if (e.PropertyName == "HasChanges")
            {
                _hasChanges = true;
                RaisePropertyChanged("HasChanges");
            }
            // Any property change of any editor refreshes the logic node library of all editors,
            // so a change made in one network shows up in the others.
            foreach (NetworkEditorViewModel nevm in this.NetworkEditorViewModelList)
            {
                nevm.UpdateLogicNodeLibrary();
            }
        }

        #endregion
        public override List<ReportItem> GetReportItems(int hierarchie)
        {
            List<ReportItem> items = new List<ReportItem>();

            // Wendy basic model always at first group!
            items = _basicModel.ConfigGroups.First().GetReportItems(hierarchie);

            ResourceDictionary i18n = i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");
            // Serial number, hardware and firmware lines are added only when the editor context
            // has an AtgDeviceKey; they share GroupOrder 150 and are ordered 80, 90 and 91.
            if (this.EditorDeviceContext != null && this.EditorDeviceContext.Key != null && this.EditorDeviceContext.Key is AtgDeviceKey)
            {
                AtgDeviceKey key = (AtgDeviceKey)this.EditorDeviceContext.Key;
                items.Add(new ReportItem()
                {
                    Description = i18n["lblSerialnumber"] as string,
                    StringValue = key == null ? "" : key.SerialNumber,
                    Group = "Administration",
                    GroupKey = "aaaFirstGroup",
                    GroupOrder = 150,
                    PropsOrder = 80
                });
                // Hardware and firmware versions are read only when the device's status tree is a
                // StatusNodeElement.
                if (((WendyBaseDevice)this.EditorDeviceContext).StatusRoot is GenericUIModule.ViewModels.StatusNodeElement)
                {
                    var root = (GenericUIModule.ViewModels.StatusNodeElement)((WendyBaseDevice)this.EditorDeviceContext).StatusRoot;
                    items.Add(new ReportItem()
                    {
                        Description = i18n["lblHardware"] as string,
                        StringValue = GetVersion(root, "GUI.CardInfo.HardwareVersion"),
                        Group = "Administration",
                        GroupKey = "aaaFirstGroup",
                        GroupOrder = 150,
                        PropsOrder = 90
                    });
                    items.Add(new ReportItem()
                    {
                        Description = i18n["lblFirmware"] as string,
                        StringValue = GetVersion(root, "GUI.CardInfo.FirmwareVersion"),
                        Group = "Administration",
                        GroupKey = "aaaFirstGroup",
                        GroupOrder = 150,
                        PropsOrder = 91
                    });
                }
            }

            // The offscreen page gets the current block, names included, before any screenshot is
            // taken; CreateBitmapFromVisual then picks networks out of that prepared state.
            _configBlock.UserDefinedNames = _userDefinedNamesModel.UserDefinedNames;
            OffscreenBrowser.PrepareScreenshots(_configBlock.ToJson());
            // networkNumber counts every slot, empty ones included, so the label "Module n" always
            // matches the slot's position from 1 to 32.
            int networkNumber = 0;
            bool isFirstGate = true;
            foreach (var network in _configBlock.Networks)
            {
                networkNumber++;
                var groupName = string.Format(PropertyHelper.GetLocalizedString("lblModule_P0", "JalbeVex"), networkNumber);
                // A network with a root gate gets its own group (order 200) with a screenshot;
                // empty networks share one "empty network" group (order 300), and each keeps its
                // label.
                if (network.Root != null)
                {
                    // Clears selection marks across the whole gate tree before the screenshot.
                    DeselectAllGates(network);
                    Image networkImgSource = CreateBitmapFromVisual(network, isFirstGate);
                    items.Add(new ReportItem()
                    {
                        Group = groupName,
                        GroupKey = groupName,
                        StringValue = groupName,
                        Image = networkImgSource == null ? null : new CustomImageSource() { CustomImage = networkImgSource },
                        GroupOrder = 200,
                        PropsOrder = 200 + networkNumber
                    });
                    // Only the first non-empty network is rendered with isFirstGate true.
                    isFirstGate = false;
                }
                else
                {
                    var titleI18n = i18n["lblNetworkEmpty"] as string;
                    items.Add(new ReportItem()
                    {
                        Group = titleI18n,
                        GroupKey = titleI18n,
                        StringValue = groupName,
                        Image = null,
                        GroupOrder = 300,
                        PropsOrder = 200 + networkNumber
                    });
                }
            }

            return items;
        }

        /// <summary>
        /// Walks the gate tree depth-first through each input's child; leaf nodes that are not
        /// AbstractGate and null children end the recursion.
        /// </summary>
        private void DeselectAllGates(LogicNode gate)
        {
            if (gate == null)
                return;
            gate.IsSelected = false;
            if (Log.IsDebugEnabled)
                Log.Debug(gate.ID);
            if (gate is AbstractGate)
            {
                foreach (var child in ((AbstractGate)gate).LogicInputsNodes.Select(x => x.Child))
                {
                    DeselectAllGates(child);
                }
            }
        }

        /// <summary>
        /// Creates a bitmap from a mesh.
        /// </summary>
        /// <param name="network">The mesh.</param>
        /// <returns>An image which contains the image of the mesh.</returns>
        private Image CreateBitmapFromVisual(NetworkGate network, bool isFirstGate = false)
        {
            if (network == null)
                return null;
            if (Log.IsDebugEnabled)
                Log.Debug(">" + MethodInfo.GetCurrentMethod().Name);

            Image image = null;
            try
            {
                // The screenshot index is the slot number, ID - 1000; for example, network 1003 is
                // index 3.
                image = OffscreenBrowser.CreateBitmapImageScreenshot((ushort)(network.ID - 1000), isFirstGate);
            }
            catch (Exception e)
            {
                // A failed screenshot is logged and null is returned, so the report still gets the
                // network's entry, just without an image.
                Log.Error(e, e);
            }
            if (Log.IsDebugEnabled)
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
            return image;
        }

        /// <summary>
        /// The basic settings first, then one group per network slot with its editor: UiOrder 1001
        /// for network 1000, so UiOrder - 1001 is the network's index as the editor page counts it.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            _profileConfigGroups = new List<ProfileConfigGroup>();
            _profileConfigGroups.AddRange(_basicModel.ConfigGroups);
            // Emptied so that rebuilding the groups does not leave editors from an earlier build
            // in the list that nevm_PropertyChanged walks.
            NetworkEditorViewModelList.Clear();
            for (int i = 0; i < _configBlock.Networks.Count; ++i)
            {
                NetworkGate network = _configBlock.Networks[i];
                NetworkEditorViewModel nevm = new NetworkEditorViewModel(network, _configBlock, _userDefinedNamesModel);
                NetworkEditorViewModelList.Add(nevm);
                // The editor handler takes every property change, while the network handler is
                // limited to HasError.
                PropertyChangedEventManager.AddHandler(nevm, nevm_PropertyChanged, string.Empty);
                PropertyChangedEventManager.AddHandler(network, network_PropertyChanged, "HasError");

                var group = new UserNamedProfileConfigGroup(x => new NetworkEditorView { DataContext = x }, nevm,
                    new WendyProfilModule.Groups.WendyGroupSummary() { Type = GroupType.RelayCardNetwork })
                {
                    UiOrder = network.ID + 1
                };
                // Display names count from 1 ("Module 1" for network 1000), while UiOrder counts
                // from 1001.
                group.SetDisplayName(string.Format(PropertyHelper.GetLocalizedString("lblModule_P0", "JalbeVex"), i + 1));
                // The starting mark mirrors the network's current error state;
                // network_PropertyChanged and SetNetworkHasErrors update it later.
                group.CheckLevel = network.HasError ? CheckLevel.Error : CheckLevel.Ok;
                _profileConfigGroups.Add(group);
            }
            return _profileConfigGroups;
        }

        protected override string GetReportProfileNames()
        {
            // The report title is looked up in the shared dictionary under lblRelayCardProfile.
            return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblRelayCardProfile"] as string;
        }
        protected override string GetReportProfileId()
        {
            return "lblRptProfile";
        }

        /// <summary>
        /// Reads the Values of the container into the UI.
        /// </summary>
        /// <param name="config">
        /// The configuration of the device, which is to be loaded to the editors
        /// This method does not check the reference for null. The caller has to check the reference before 
        /// calling this method.
        /// Actually, the <see cref="ProfileManager"/> checks this reference
        /// </param>
        public override void ReadFromContainer(IDeviceConfig config)
        {
            // Names are read from the whole config and basic settings from its config container.
            // The header and basis checks run before the network block is parsed and throw
            // ProfileConstandException on a mismatch, which stops the load at that point.
            var WendyRelayCfg = config as WendyRelayConfig;
            AtgContainer configContainer = null;
            if (WendyRelayCfg != null)
                configContainer = WendyRelayCfg.ConfigContainer;
            _basicModel.ReadFromContainer(configContainer);
            _userDefinedNamesModel.ReadFromContainer(config);
            ReadHeaderFromContainer(configContainer);
            ReadBasisMetaDataFromContainer(configContainer);
            // Parses the stored bytes of the config script block and keeps the first result only
            // if it is a ConfigBlock; otherwise the current block stays.
            ConfigBlock readConfigBlock = GateFactory.ParseBytes(configContainer.GetBlock<BobRelayData>(_ba_configScript).Data).FirstOrDefault() as ConfigBlock;
            if (readConfigBlock != null)
            {
                _configBlock = readConfigBlock;
                // load network configuration into javascript
                if (_configBlock != null && WpfBrowser.IsMyBrowserInitialized)
                {
                    var networkJson = _configBlock.ToJson();
                    if (Log.IsDebugEnabled)
                        Log.DebugFormat("{0}", networkJson);
                    WpfBrowser.EvalJavaScript(string.Format("loadNetwork({0});", JsonConvert.ToString(networkJson)));
                    // Passes false, so loading the stored block does not mark the profile as
                    // changed.
                    SetDirtyFlag(false);
                }
            }
        }

        /// <summary>
        /// Reads the meta data into the meta fields, which the card has.
        /// </summary>
        /// <param name="configContainer">Container which contains the relay card configuration.</param>
        private void ReadBasisMetaDataFromContainer(AtgContainer configContainer)
        {
            // When ProfileHelper.checkInactive() returns true, the name and version check is
            // skipped entirely.
            if (ProfileHelper.checkInactive())
                return;

            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(0x0A, 0x01);
            // The stored values must equal the constants written by WriteBasisMetaDataToContainer,
            // "WendyRelayCardProfile" and "0.0"; any other value throws.
            if (basisInfo.GetValue<string>("Profile.Name") != this.ProfileName)
                throw new ProfileConstandException("Profile.Name");
            if (basisInfo.GetValue<string>("Profile.Version") != this.ProfileVersion)
                throw new ProfileConstandException("Profile.Version");
        }

        /// <summary>
        /// Reads the meta data into the header fields, which the card has.
        /// </summary>
        /// <param name="configContainer">Container which contains the relay card configuration.</param>
        private void ReadHeaderFromContainer(AtgContainer configContainer)
        {
            Header parameters = configContainer.GetBlock<Header>(_ba_appDefinition);

            // Both header values must equal the ones WriteHeaderToContainer writes (1 and 12); any
            // other value throws.
            if (parameters.Selectedapplicationtype != 1) throw new ProfileConstandException("Header.Applicationtype");

            if (parameters.Outputvalidtime_Sec != 12) throw new ProfileConstandException("Header.Outputvalidtime_Sec");
        }

        /// <summary>
        /// Synchronizes all accesory data of the Editor with the meta container.
        /// It is not synchronized via events because simple types in the container do not 
        /// trigger events and merging Editor and container looks to me as very waste of resources.
        /// </summary>  
        /// <param name="config">The configuration of the device, which is to be saved.
        /// This method does not check the reference for null. The caller has to check the reference before 
        /// calling this method.
        /// Actually, the client checks this for null.
        /// </param>
        public override void WriteToContainer(IDeviceConfig config)
        {
            // Nothing is written unless the config is an AbstractWendyConfig; the meta container
            // is taken after a further cast to WendyRelayConfig.
            AbstractWendyConfig WendyCfg = config as AbstractWendyConfig;
            AtgContainer configContainer = null;
            AtgContainer metaContainer = null;
            if (WendyCfg != null)
                configContainer = WendyCfg.ConfigContainer;
            if (WendyCfg != null)
            {
                int timeout = 5;
                // Resets before the request, so only an answer to this getNetworkJson call ends
                // the wait and an older Set does not count.
                ConfigBlockReceived.Reset();
                WpfBrowser.EvalJavaScript("getNetworkJson();");
                // Waits one second at a time for at most five tries. On timeout the error is
                // logged and the block held at that moment is written instead.
                while (!ConfigBlockReceived.WaitOne(TimeSpan.FromSeconds(1.0))) // wait for receiviing config
                {
                    timeout--;
                    if (timeout <= 0)
                    {
                        Log.Error("No new configuration received from view, write the old one!");
                        break;
                    }
                }

                // The block is serialized to bytes. The result of parsing it back is not used
                // further.
                byte[] data = GateFactory.GetBlockBytes(new List<AbstractGate>() { _configBlock });
                List<AbstractGate> gates = GateFactory.ParseBytes(data);
                WriteHeaderToContainer(configContainer);
                WriteBasisMetaDataToContainer(configContainer);
                BobRelayData configDataBlock = configContainer.GetBlock<BobRelayData>(_ba_configScript);
                BobRelayBasicCfg basicConfigBlock = configContainer.GetBlock<BobRelayBasicCfg>(_ba_basicConfig);
                basicConfigBlock.Temp_Alarm = 70d;
                // Zeroes the whole data array first, so a shorter serialisation leaves no old
                // bytes behind it.
                for (int i = 0; i < configDataBlock.Data.Length; ++i)
                    configDataBlock.Data[i] = 0;

                // Copies at most the block's capacity: if the serialised bytes are longer, the
                // rest is not stored. For example, 5000 bytes into a 4096-byte block keep only the
                // first 4096.
                Array.Copy(data, configDataBlock.Data, Math.Min(data.Length, configDataBlock.Data.Length));
                metaContainer = (WendyCfg as WendyRelayConfig).MetaContainer;
                // The status UI metadata is rebuilt on every save from the current rack slot
                // assignment.
                WriteMetaDataToContainer(metaContainer);

                _basicModel.WriteToContainer(config, configContainer, metaContainer);
                _userDefinedNamesModel.WriteToContainer(config);

                // Called last, after every part has written its metadata.
                ProfileHelper.UpdateDataMetaData16KUid(metaContainer);
            }
        }

        private void WriteHeaderToContainer(AtgContainer configContainer)
        {
            Header parameters = configContainer.GetBlock<Header>(_ba_appDefinition);
            // These fixed values are the ones ReadHeaderFromContainer demands on load.
            parameters.Selectedapplicationtype = 1;
            parameters.Outputvalidtime_Sec = 12;
        }

        /// <summary>
        /// Write meta data from the relay card profile into the meta fields, which the card has.
        /// </summary>
        /// <param name="configContainer">Container which contains the relay card configuration.</param>
        private void WriteBasisMetaDataToContainer(AtgContainer configContainer)
        {
            // Basis Info
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(0x0A, 0x01);
            basisInfo.SetValue("Profile.Name", this.ProfileName);
            basisInfo.SetValue("Profile.Version", this.ProfileVersion);
            var assemblyInfo = new MyAssemblyInfo();
            // Only name and version are checked on load; the configuration version records the
            // informational version of this assembly.
            basisInfo.SetValue("Profile.ConfigurationVersion", assemblyInfo.InformationalVersion);
        }

        /// <summary>
        /// Maps an input index to a connector pin label: the remainder of a division by 3 picks row
        /// a, b or c. Indices below 60 start at pin 13, so 0 gives "a13" and 10 gives "b16". From
        /// 60 on, counting restarts at pin 9, so 60 gives "a09" and 65 gives "c10".
        /// </summary>
        private string GetPinName(int inputNo)
        {
            string pinName = "n.a.";
            if (inputNo < 60)
            {
                switch (inputNo % 3)
                {
                    case 0:
                        pinName = string.Format("a{0:00}", inputNo / 3 + 13);
                        break;
                    case 1:
                        pinName = string.Format("b{0:00}", inputNo / 3 + 13);
                        break;
                    case 2:
                        pinName = string.Format("c{0:00}", inputNo / 3 + 13);
                        break;
                }
            }
            else
            {
                switch (inputNo % 3)
                {
                    case 0:
                        pinName = string.Format("a{0:00}", (inputNo - 60) / 3 + 9);
                        break;
                    case 1:
                        pinName = string.Format("b{0:00}", (inputNo - 60) / 3 + 9);
                        break;
                    case 2:
                        pinName = string.Format("c{0:00}", (inputNo - 60) / 3 + 9);
                        break;
                }
            }
            return pinName;
        }

        /// <summary>
        /// Write meta data into the meta fields, which the relay card has.
        /// </summary>
        /// <param name="metaContainer">Container which contains the relay card configuration.</param>
        private void WriteMetaDataToContainer(AtgContainer metaContainer)
        {
            // Loads the existing status metadata document and fills it in; SetStatusMetaData16k
            // stores it back at the end.
            BsonDocument bson = ProfileHelper.GetStatusMetaData(metaContainer);

            WendyProfileModule.BasicMetaData.CardInfoMetaData.WriteToContainer(bson);

            WendyRelayCardDevice device = EditorDeviceContext as WendyRelayCardDevice;
            // Input flags are written only when the device sits in an AbstractBaseRack, because
            // the used pins come from that rack's slot information.
            AbstractBaseRack rack = (device == null) ? null : device.Parent as AbstractBaseRack;

            if (rack != null)
            {
                var slotInfo = rack.GetSlotInfo(device.SlotNo);
                List<Tuple<string, int, BlockDataSource, string>> usedPins = new List<Tuple<string, int, BlockDataSource, string>>();
                // Goes through the 66 inputs. The mask (uint)1 << (i % 8) picks the input's bit in
                // a status byte; for example, input 10 gives mask 4 and the selector names byte 10
                // / 8 = 1.
                for (int i = 0; i < 66; i++)
                {
                    var dataSrc = BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(_ba_systemState, blk => blk._di_state[i / 8], 0x01, (uint)1 << (i % 8));
                    string pinName = GetPinName(i);
                    IPinInfo pinInfo = slotInfo == null ? null : slotInfo.FirstOrDefault(x => x.Pin == pinName);
                    // Only pins the slot marks as Used get a flag, each with its group label,
                    // input index, data source and pin name.
                    if (pinInfo != null && pinInfo.PinState == PinStateEnum.Used)
                    {
                        usedPins.Add(Tuple.Create(pinInfo.GroupLabelId, i, dataSrc, pinName));
                    }
                }

                // Set old GUI HINT to destroy old GUI
                bson.SetElement("GUI.Channels.1.Name.TT", "lblInputStates");
                int groupIndex = 0;
                // Groups are sorted by label and split between channels 1 and 2, with channel 1
                // taking the extra group when the count is odd. For example, 4 groups go 2 and 2,
                // and 5 groups go 3 to channel 1 and 2 to channel 2.
                var groups = usedPins.GroupBy(x => x.Item1).OrderBy(x => x.Key).ToList();
                foreach (var g in groups)
                {
                    string groupPath = null;
                    if (groups.Count % 2 == 0)
                    {
                        if (groupIndex < (groups.Count / 2))
                        {
                            groupPath = "GUI.Channels.1.Widgets." + g.Key;
                        }
                        else
                        {
                            groupPath = "GUI.Channels.2.Widgets." + g.Key;
                        }
                    }
                    else
                    {
                        if (groupIndex <= (groups.Count / 2))
                        {
                            groupPath = "GUI.Channels.1.Widgets." + g.Key;
                        }
                        else
                        {
                            groupPath = "GUI.Channels.2.Widgets." + g.Key;
                        }
                    }

                    groupIndex++;
                    // Each group becomes one flags widget named by its label; its flags are keyed
                    // by pin name.
                    UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, groupPath, (int)GuiWidgetType.FlagsExt, GuiWidgetOrder.RELAY_INPUT_FLAGS, g.Key);

                    foreach (var pinItem in g)
                    {
                        bson.SetElement(groupPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(pinItem.Item4) + ".TT", "lblDigitalInput_0");
                        // The TTP0 parameter shows the input number counted from 1, so input index
                        // 0 is labelled 1.
                        bson.SetElement(groupPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(pinItem.Item4) + ".TTP0", (pinItem.Item2 + 1).ToString());
                        bson.SetElement(groupPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(pinItem.Item4) + ".C", "Blue");
                        bson.SetElement(groupPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(pinItem.Item4) + ".C", "Gray");
                        bson.SetElement(groupPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(pinItem.Item4) + ".DS", pinItem.Item3);
                    }
                }
            }

            // Relay outputs are split into two widgets, relays 1 to 8 in channel 3 and relays 9 to
            // 16 in channel 4, both bound to the relay state bytes.
            bson.SetElement("GUI.Channels.3.Name.TT", "lblOutputStates2");
            string path = "GUI.Channels.3.Widgets.OutputFlags";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, path, (int)GuiWidgetType.FlagsExt, GuiWidgetOrder.RELAY_OUTPUT_FLAGS, "lblOutputStates");

            /// OPC:<#TT> pin300 OutputState_1 Relay 1
            /// OPC:<#TT> pin301 OutputState_2 Relay 2
            /// OPC:<#TT> pin302 OutputState_3 Relay 3
            /// OPC:<#TT> pin303 OutputState_4 Relay 4
            /// OPC:<#TT> pin304 OutputState_5 Relay 5
            /// OPC:<#TT> pin305 OutputState_6 Relay 6
            /// OPC:<#TT> pin306 OutputState_7 Relay 7
            /// OPC:<#TT> pin307 OutputState_8 Relay 8

            {
            // The mask (uint)1 << (iLoop % 8) picks the relay's bit; for example, relay 4 (iLoop
            // 3) gives mask 8.
            ushort count = 8;
            for (int iLoop = 0; iLoop < count; iLoop++)
            {
                var dataSrc = BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(_ba_systemState, blk => blk._ro_state[iLoop / 8], 0x01, (uint)1 << (iLoop % 8));
                OutputEnum relay = (OutputEnum)iLoop;
                path = string.Format(path, relay.ToString());
                // Flag keys are "out1" to "out8" here and "out9" to "out16" in channel 4, matching
                // the one-based relay number in TTP0.
                String portName = string.Format("out{0}", iLoop + 1);
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(portName) + ".TT", "lblRelaisOutput_0");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(portName) + ".TTP0", (iLoop + 1).ToString());
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(portName) + ".C", "Blue");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(portName) + ".C", "Gray");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(portName) + ".DS", dataSrc);
            }

            path = "GUI.Channels.4.Widgets.OutputFlags";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(bson, path, (int)GuiWidgetType.FlagsExt, GuiWidgetOrder.RELAY_OUTPUT_FLAGS, "lblOutputStates");

            // The second output widget covers iLoop 8 to 15, the relays numbered 9 to 16.
            int from = 8, to = 16;

            // OPC:<#TT> pin308 OutputState_9 Relay 9
            // OPC:<#TT> pin309 OutputState_10 Relay 10
            // OPC:<#TT> pin310 OutputState_11 Relay 11
            // OPC:<#TT> pin311 OutputState_12 Relay 12
            // OPC:<#TT> pin312 OutputState_13 Relay 13
            // OPC:<#TT> pin313 OutputState_14 Relay 14
            // OPC:<#TT> pin314 OutputState_15 Relay 15
            // OPC:<#TT> pin315 OutputState_16 Relay 16
            for (int iLoop = from; iLoop < to; iLoop++)
            {
                var dataSrc = BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(_ba_systemState, blk => blk._ro_state[iLoop / 8], 0x01, (uint)1 << (iLoop % 8));
                OutputEnum relay = (OutputEnum)iLoop;
                path = string.Format(path, relay.ToString());
                String portName = string.Format("out{0}", iLoop + 1);
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(portName) + ".TT", "lblRelaisOutput_0");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(portName) + ".TTP0", (iLoop + 1).ToString());
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(portName) + ".C", "Blue");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(portName) + ".C", "Gray");
                bson.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(portName) + ".DS", dataSrc);
            }
            }

            // Adds the identify command to the enhanced card command section of the metadata.
            DixonProfileModule.SwFunctions.SwFunctionsDescriptions.AddIdentify(bson,
                "GUI.EnhancedCardCommmands");

            // LED 1 is fixed on; LEDs 2 to 17 follow relay bits 0 to 15. For example, LED 2 uses
            // mask 1 in the first relay byte, and LED 17 uses mask 128 in the second.
            bson.SetElement("GUI.Leds.1.C", true);
            for (int n = 2; n <= 17; ++n)
            {
                var dataSrc = BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(_ba_systemState, blk => blk._ro_state[(n - 2) / 8], 0x01, (uint)1 << ((n - 2) % 8));
                bson.SetElement("GUI.Leds." + n + ".DS", dataSrc);
            }
            WriteCardHealthWidget(bson);

            // The hardware info and hardware state fields go under the "Data" path.
            OPCData.HardwareState.AddCardInfo(bson, "Data");
            OPCData.HardwareState.AddHWStateFields(bson, "Data");

            // Config-Header
            WriteConfigurationVersion(bson);
            // The service data section is written with the value 50 under GUI.Global.Service.
            WendyProfileModule.Common.StatusHelper.WriteServiceData(bson, "GUI.Global.Service", 50);
            // The finished document is written back into the meta container; WriteToContainer then
            // calls UpdateDataMetaData16KUid on it.
            ProfileHelper.SetStatusMetaData16k(metaContainer, bson);
        }

        /// <summary>
        /// Virtual, so a derived profile can replace the health widget. The only flag,
        /// lblTemperature, takes state 1 from bit 0x40 of the first byte of the status block's
        /// _sf_state and colours it Warning; state 2 is fixed true and coloured Ok.
        /// </summary>
        protected virtual void WriteCardHealthWidget(BsonDocument bson)
        {
            uint tempBit = 0x00000040;
            var dataSrc = BlockDataSourceHelper.CreateBlockDataSource<BobRelayStatusData, byte>(_ba_systemState, blk => blk._sf_state[0], 0x01, tempBit);

            var path = "GUI.Global.CardHealth";
            bson.SetElement(path + ".UIType.Name.C", "FlagsExt");
            bson.SetElement(path + ".UIType.Version.C", 1);
            bson.SetElement(path + ".UIPriority.C", 1);
            bson.SetElement(path + ".UIOrder.C", 10);
            bson.SetElement(path + ".Name.TT", "lblCardHealth");

            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_NAME("1") + ".TT", "lblTemperature");
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 1) + ".DS", dataSrc);
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 1) + ".C", "Warning");
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 2) + ".C", true);
            bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 2) + ".C", "Ok");
        }
        /// <summary>
        /// Relays a child model's HasChanges notification as this profile's own, because HasChanges
        /// reads those models.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                RaisePropertyChanged("HasChanges");
            }
        }
        /// <summary>
        /// Checks whether any child profile has changes or any other changes have been done since last save
        /// </summary>
        public override bool HasChanges
        {
            get
            {
                // True if an editor reported changes or either child model reports changes.
                return _hasChanges || _basicModel.HasChanges || _userDefinedNamesModel.HasChanges;
            }
        }

        public override void SetHasChanges()
        {
            // Marks a change only by stamping the basic model's LastChange with the current
            // display date and time; the profile's own _hasChanges flag is left as it is.
            _basicModel.LastChange = DateAndTimeFormater.CurrentDisplayDateTime(DateTimeFormatEnum.DateAndTime);
        }
    }
}
