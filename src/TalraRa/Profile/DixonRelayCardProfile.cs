/*
 * Keeps a relay card's logic configuration as a ConfigBlock of 32 network gates with IDs 1000 to
 * 1031, together with a basic-settings view model and a user-defined names model. The logic is
 * edited in a web page hosted by one shared onscreen browser, and that page reports back through
 * JavaScriptCall events that Browser_JavaScriptCall dispatches. A second, offscreen browser loads
 * the same page so GetReportItems can render one screenshot per network. ReadFromContainer checks
 * the container, parses the config script block and pushes it to the page with loadNetwork.
 * WriteToContainer first asks the page for its current JSON with getNetworkJson and waits on
 * ConfigBlockReceived, which SetConfigBlock sets. It then serializes the block into the container
 * with the header, basis and status metadata. Config groups map one to one onto networks with
 * UiOrder = ID + 1, and the page addresses a network by its index UiOrder - 1001.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonAdministrativeInterface.Reporting;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.BusyIndicator;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.I18n;
using CommonUIInterface.Properties;
using CommonUIInterface.WebBrowser;
using CommonUIInterface.WebContent;
using DixonProfileModule;
using DixonProfileModule.Common;
using DixonProfileModule.SwFunctions;
using JalbeVex.Blocks;
using JalbeVex.Profile;
using TalraRa.Profile.OPCData;
using GenericUIModule.ViewModels;
using GenericUIModule.WidgetDescription;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyRack;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;
using WendyProfilModule.Groups;
using WendyRackModule.Racks.BaseRack;

namespace TalraRa.Profile
{
	/// <summary>
	/// Profile for the relay card: it owns the logic block and the editing models, and keeps the
	/// web editor, the config groups and the device container in step with each other.
	/// </summary>
	public class DixonRelayCardProfile : AbstractWendyConfigProfile, ITunableParametersProfile, IChangableBrowserContentProfile, INotifyPropertyChanged
	{
		// Fields
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		public const string PROFILE_NAME = "VelneriaRelayCardProfile";
		public const string PROFILE_VERSION = "0.0";
		/// <summary>
		/// Static, so every instance shares it, but each constructor replaces it with a newly
		/// created offscreen browser.
		/// </summary>
		private static IOffscreenWebBrowser OffscreenBrowser = null;
		/// <summary>
		/// Number of network slots; slot i always has gate ID 1000 + i, so the IDs run from 1000 to
		/// 1031.
		/// </summary>
		private const ushort MAX_NETWORKS = 32;
		/// <summary>
		/// Backing field for WpfBrowser; it is created on first access and then shared by all
		/// profile instances.
		/// </summary>
		private static IOnscreenWebBrowser _wpfBrowser;
		private readonly Uri WebPageUri;
		/// <summary>
		/// Static handshake between SetConfigBlock, which sets it, and WriteToContainer, which
		/// resets it and waits on it; each constructor replaces it with a new unsignaled event.
		/// </summary>
		private static ManualResetEvent ConfigBlockReceived;
		private readonly IBusyIndicator _busyIndicator;
		private readonly List<NetworkEditorViewModel> NetworkEditorViewModelList = new List<NetworkEditorViewModel>();
		/// <summary>
		/// Signals the busy task queued by SetBusy to end; SetBusy creates it lazily on first use.
		/// </summary>
		private ManualResetEvent reset;
		/// <summary>
		/// Group list built by CreateConfigGroups; Network_PropertyChanged searches it to find the
		/// group that belongs to a gate.
		/// </summary>
		private List<ProfileConfigGroup> _profileConfigGroups;
		/// <summary>
		/// Header block: ReadHeaderFromContainer checks it and WriteHeaderToContainer fills it.
		/// </summary>
		private readonly BlockAddress _ba_appDefinition = new BlockAddress(0x11, 1, 0);
		/// <summary>
		/// Block whose Data array holds the serialized ConfigBlock bytes, both on read and on
		/// write.
		/// </summary>
		private readonly BlockAddress _ba_configScript = new BlockAddress(3, 2, 0);
		/// <summary>
		/// Basic configuration block; WriteToContainer sets its Temp_Alarm field.
		/// </summary>
		private readonly BlockAddress _ba_basicConfig = new BlockAddress(3, 3, 0);
		/// <summary>
		/// Status block whose _di_state and _ro_state bit arrays feed the input, output and LED
		/// data sources in WriteMetaDataToContainer.
		/// </summary>
		private readonly BlockAddress _ba_systemState = new BlockAddress(4, 1, 0);
		private ConfigBlock _configBlock;
		private DixonRelayBasicViewModel _basicModel;
		private UserDefinedNamesModel _userDefinedNamesModel = new UserDefinedNamesModel();
		/// <summary>
		/// UiOrder values of the groups that were not Ok when ShowInBrowser last ran; each entry is
		/// removed once showNetwork has been sent for that group, so the page gets "true" at most
		/// once per group per load.
		/// </summary>
		private readonly List<int> modulesWhichNeedRevalidation = new List<int>();
		/// <summary>
		/// False from ShowInBrowser until MyFrameLoadEnd fires; while it is false,
		/// SelectedGroup_PropertyChanged sends nothing to the page.
		/// </summary>
		private bool isFrameLoadEnd;
		private bool _hasLogicChanges;
		/// <summary>
		/// Validation messages keyed by MessageID; the first entry for a key is kept, and
		/// ResetValidationError clears them all.
		/// </summary>
		private readonly Dictionary<string, WebStringObject> msgKeys = new Dictionary<string, WebStringObject>();

		// Properties
		private static IOnscreenWebBrowser WpfBrowser
		{
			// The JS-bound object is created with a null browser and then linked to the browser
			// afterwards, because the browser needs the object at creation time.
			get
			{
				if (_wpfBrowser == null)
				{
					RegisterObjectForJs registerObject = new RegisterObjectForJs(null);
					_wpfBrowser = ServiceLocator.Current.GetInstance<IBaseWebBrowserFactory>().CreateOnscreenBrowser(new Dictionary<string, object> { { "BoundObjectMain", registerObject } });
					registerObject.Browser = _wpfBrowser;
				}
				return _wpfBrowser;
			}
		}
		public override string ProfileName => PROFILE_NAME;
		public override string ProfileVersion => PROFILE_VERSION;
		public ConfigBlock ConfigBlock => this._configBlock;
		public DixonRelayBasicViewModel BasicSetting => this._basicModel;
		public UserDefinedNamesModel UserDefinedNamesModel => this._userDefinedNamesModel;

		private bool HasLogicChanges
		{
			get => this._hasLogicChanges;
			// Raises both HasChanges and HasLogicRelevantChanges because both are derived from
			// this flag; it raises them on every assignment, even when the value does not change.
			set
			{
				this._hasLogicChanges = value;
				base.RaisePropertyChanged("HasChanges");
				base.RaisePropertyChanged("HasLogicRelevantChanges");
			}
		}

		/// <summary>
		/// HasChanges flag, used to decide if changes should be saved or discarded.
		/// </summary>
		public override bool HasChanges => this.HasLogicChanges || this._basicModel.HasChanges || this._userDefinedNamesModel.HasChanges;

		/// <summary>
		/// Same as HasChanges but without the basic-settings model, so only logic and name edits
		/// count.
		/// </summary>
		public bool HasLogicRelevantChanges => this.HasLogicChanges || this._userDefinedNamesModel.HasChanges;

		// Constructors
		public DixonRelayCardProfile()
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat(">{0}(Disposed: {1})", MethodBase.GetCurrentMethod().Name, this.Disposed);
			}

			// Prefills all 32 slots with empty gates, so the config groups and the page have every
			// network before any container has been read.
			List<NetworkGate> networks = new List<NetworkGate>();
			for (int i = 0; i < MAX_NETWORKS; i++)
			{
				networks.Add(new NetworkGate
				{
					ID = (ushort)(1000 + i)
				});
			}

			this._configBlock = new ConfigBlock
			{
				Networks = networks
			};
			// The basic model takes the relay card device type's display name.
			this._basicModel = new DixonRelayBasicViewModel(new WendyRelayCardDeviceType().DisplayName);
			// The empty property name subscribes to every property change;
			// HasChanges_PropertyChanged then filters for "HasChanges".
			PropertyChangedEventManager.AddHandler(this._basicModel, this.HasChanges_PropertyChanged, string.Empty);
			PropertyChangedEventManager.AddHandler(this._userDefinedNamesModel, this.HasChanges_PropertyChanged, string.Empty);
			// Listens to this profile's own SelectedGroup so the page can be told which network to
			// show.
			PropertyChangedEventManager.AddHandler(this, this.SelectedGroup_PropertyChanged, "SelectedGroup");
			ILogicStudio logicStudio = ServiceLocator.Current.GetInstance<ILogicStudio>();
			// Both browsers load this same URL, the start URL with a fixed query string appended.
			this.WebPageUri = new Uri(logicStudio.StartUrl + "?currentVersion=velneria");
			OffscreenBrowser = ServiceLocator.Current.GetInstance<IBaseWebBrowserFactory>().CreateOffScreenBrowser();
			// The offscreen browser gets its own JS-bound object under the same name as the
			// onscreen one.
			Dictionary<string, object> registerObjects = new Dictionary<string, object> { { "BoundObjectMain", new RegisterObjectForJs(OffscreenBrowser) } };
			OffscreenBrowser.AddRegisterObjects(registerObjects);
			// Once the offscreen browser has initialized, OffscreenBrowser_BrowserInitialized
			// loads the page so it is ready for report screenshots.
			WeakEventManager<IBaseWebBrowser, EventArgs>.AddHandler(OffscreenBrowser, "MyBrowserInitialized", this.OffscreenBrowser_BrowserInitialized);
			ConfigBlockReceived = new ManualResetEvent(initialState: false);
			this._busyIndicator = ServiceLocator.Current.GetInstance<IBusyIndicator>();
			if (Log.IsDebugEnabled)
			{
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Creates an empty relay config whose config and metadata containers carry the indices
		/// defined by ConfigBsonHelper.
		/// </summary>
		public override IDeviceConfig CreateNewDefaultConfig()
		{
			return new WendyRelayConfig
			{
				ConfigContainer = new AtgContainer { Index = JalbeVex.ConfigBsonHelper.ConfigContainerIndex },
				MetaContainer = new AtgContainer { Index = JalbeVex.ConfigBsonHelper.MetadataContainerIndex }
			};
		}

		#region WpfBrowser Events
		/// <summary>
		/// Runs when the onscreen page has initialized: it copies the current user names into the
		/// block and sends the whole block to the page.
		/// </summary>
		private void WpfBrowser_MyBrowserInitialized(object sender, EventArgs e)
		{
			if (WpfBrowser != null && WpfBrowser.IsMyBrowserInitialized)
			{
				this._configBlock.UserDefinedNames = this._userDefinedNamesModel.UserDefinedNames;

				string json = this._configBlock.ToJson();

				if (Log.IsDebugEnabled)
				{
					Log.DebugFormat("WpfBrowser_MyBrowserInitialized: {0}", json);
				}

				// JsonConvert.ToString wraps the JSON in a quoted, escaped string literal, so
				// loadNetwork receives a string rather than an object.
				WpfBrowser.EvalJavaScript($"loadNetwork({JsonConvert.ToString(json)});");
			}
		}

		/// <summary>
		/// After the page frame has loaded, the selected network is shown unless the basic-settings
		/// group is selected. For example, the group of gate 1005 has UiOrder 1006, giving
		/// showNetwork(5, ...); with no selection, index 0 is used.
		/// </summary>
		private void WpfBrowser_MyFrameLoadEnd(object sender, EventArgs e)
		{
			this.isFrameLoadEnd = true;
			if (!((this.SelectedGroup as WendyDavConfigGroup)?.Model is DixonRelayBasicViewModel)
				&& (WpfBrowser?.IsMyBrowserInitialized ?? false))
			{
				const string hideNetwork = "showNetwork(-1);";
				string showNetwork = $"showNetwork({((this.SelectedGroup != null) ? this.SelectedGroup.UiOrder - 1001 : 0)}, {this.GroupNeedsRevalidation});";

				WpfBrowser.EvalJavaScript(hideNetwork);
				// Pauses the calling thread for 100 ms between the hide call and the show call.
				System.Threading.Thread.Sleep(100);
				WpfBrowser.EvalJavaScript(showNetwork);

				// The revalidation request for this group has now been passed to the page, so it
				// is dropped.
				this.NoFurtherGroupValidationNeeded();
			}
		}

		private void NoFurtherGroupValidationNeeded()
		{
			// With no selection, -1 is passed, and Remove simply returns false when the value is
			// not in the list.
			this.modulesWhichNeedRevalidation.Remove(this.SelectedGroup?.UiOrder ?? -1);
		}

		/// <summary>
		/// Returns JavaScript literal text that is spliced into showNetwork. It is "true" only when
		/// the selected group is still not Ok and is still listed in modulesWhichNeedRevalidation.
		/// </summary>
		private string GroupNeedsRevalidation
		{
			get
			{
				if (this.SelectedGroup != null
					&& this.SelectedGroup.CheckLevel != CheckLevel.Ok
					&& this.modulesWhichNeedRevalidation.Contains(this.SelectedGroup.UiOrder))
				{
					return "true";
				}
				else
				{
					return "false";
				}
			}
		}
		#endregion

		/// <summary>
		/// Prepares a fresh page load: it resets the load state, records which groups need
		/// revalidation, hands this profile to the shared browser, wires the events and loads the
		/// page.
		/// </summary>
		public void ShowInBrowser()
		{
			this.isFrameLoadEnd = false;
			this.modulesWhichNeedRevalidation.Clear();

			// Only groups whose CheckLevel is not Ok are recorded, keyed by UiOrder.
			foreach (ProfileConfigGroup group in this.ConfigGroups.Where(x => x.CheckLevel != CheckLevel.Ok))
			{
				this.modulesWhichNeedRevalidation.Add(group.UiOrder);
			}

			// Moves the selection to the first group and then back to the current one; because
			// isFrameLoadEnd is false at this point, SelectedGroup_PropertyChanged sends no
			// showNetwork for either change.
			var selGroup = this.SelectedGroup;
			this.SelectedGroup = this.ConfigGroups.FirstOrDefault();
			this.SelectedGroup = selGroup;
			WpfBrowser.UpdateSelectedProfile(this);

			#region Browser-Event-Registration
			// The handlers are registered before LoadUrl so that the initialization and frame-load
			// events of this load reach this profile.
			WeakEventManager<IBaseWebBrowser, JavaScriptEventArgs>.AddHandler(WpfBrowser, "JavaScriptCall", this.Browser_JavaScriptCall);
			WeakEventManager<IBaseWebBrowser, EventArgs>.AddHandler(WpfBrowser, "MyBrowserInitialized", WpfBrowser_MyBrowserInitialized);
			WeakEventManager<IBaseWebBrowser, EventArgs>.AddHandler(WpfBrowser, "MyFrameLoadEnd", WpfBrowser_MyFrameLoadEnd);
			WpfBrowser.LoadUrl(WebPageUri.AbsoluteUri);
			#endregion
		}

		/// <summary>
		/// Removes the same three weak handlers that ShowInBrowser adds; Dispose does the same.
		/// </summary>
		public void UnregisterBrowserEvents()
		{
			if (WpfBrowser != null)
			{
				WeakEventManager<IBaseWebBrowser, JavaScriptEventArgs>.RemoveHandler(WpfBrowser, "JavaScriptCall", this.Browser_JavaScriptCall);
				WeakEventManager<IBaseWebBrowser, EventArgs>.RemoveHandler(WpfBrowser, "MyBrowserInitialized", WpfBrowser_MyBrowserInitialized);
				WeakEventManager<IBaseWebBrowser, EventArgs>.RemoveHandler(WpfBrowser, "MyFrameLoadEnd", WpfBrowser_MyFrameLoadEnd);
			}
		}

		/// <summary>
		/// Every message is a JSON string except for SET_DIRTY_FLAG, which ignores it; any other
		/// event type is ignored.
		/// </summary>
		private void Browser_JavaScriptCall(object sender, JavaScriptEventArgs e)
		{
			switch (e.EventType)
			{
				case JavaScriptEventTypeEnum.SET_CONFIG_BLOCK:
					{
						this.SetConfigBlock(e.Message);
						break;
					}
				case JavaScriptEventTypeEnum.SET_DIRTY_FLAG:
					{
						this.SetDirtyFlag(isDirty: true);
						break;
					}
				case JavaScriptEventTypeEnum.SET_VALIDATION_ERROR:
					{
						this.SetValidationError(e.Message);
						break;
					}
				case JavaScriptEventTypeEnum.RESET_VALIDATION_ERROR:
					{
						this.ResetValidationError(e.Message);
						break;
					}
				case JavaScriptEventTypeEnum.SET_NETWORK_HAS_ERRORS:
					{
						this.SetNetworkHasErrors(e.Message);
						break;
					}
				case JavaScriptEventTypeEnum.SET_BUSY:
					SetBusy(e.Message);
					break;
			}
		}

		/// <summary>
		/// From OnScreenWebBrowser: Sets the new Logic Map received from JS (e.message) to this._configBlock.
		/// </summary>
		/// <param name="message"></param>
		private void SetConfigBlock(string message)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat(">{0}(this.DisplayName: {1}, message: {2})", MethodBase.GetCurrentMethod().Name, this.DisplayName, message);
			}

			// Parsed through the existing instance's FromJson; only the Networks of the parsed
			// block are kept below.
			ConfigBlock newConfigBlock = this._configBlock.FromJson(message);

			// The replacement always ends up with exactly 32 gates in ID order: missing IDs become
			// empty gates, and IDs outside 1000 to 1031 are dropped. For example, if the page
			// sends only gates 1000 to 1007, the result is those 8 followed by 24 empty gates 1008
			// to 1031. UserDefinedNames is set again from the names model before each later send.
			this._configBlock = new ConfigBlock();

			// don't allow lesser networks (e.g. when newly web logic studio has just 8 NW gates)
			for (int i = 0; i < MAX_NETWORKS; i++)
			{
				NetworkGate networkGate = newConfigBlock.Networks.FirstOrDefault(n => n.ID == (1000 + i));
				if (networkGate == null)
				{
					this._configBlock.Networks.Add(new NetworkGate { ID = (ushort)(1000 + i) });
				}
				else
				{
					this._configBlock.Networks.Add(networkGate);
				}
			}

			// This only stamps LastChange on the basic model; the change flags are not set here.
			this.SetHasChanges();

			// Releases WriteToContainer if it is waiting for this block.
			ConfigBlockReceived.Set();

			if (Log.IsDebugEnabled)
			{
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Sets dirty flag to given value. If isDirty == true additionally sets profile.HasChanged == true.
		/// Called by JavaScript code of OnscreenWebBrowser.
		/// </summary>
		/// <param name="isDirty"></param>
		private void SetDirtyFlag(bool isDirty)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat(">{0}(isDirty: {1})", MethodBase.GetCurrentMethod().Name, isDirty);
			}

			if (isDirty)
			{
				this.SetHasChanges();
				// Setting the flag raises HasChanges and HasLogicRelevantChanges; when isDirty is
				// false, nothing changes.
				this.HasLogicChanges = true;
			}
			if (Log.IsDebugEnabled)
			{
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Sets message received from JS to profile.StatusMsg.
		/// Called by JavaScript code of OnscreenWebBrowser.
		/// </summary>
		/// <param name="message"></param>
		private void SetValidationError(string message)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat(">{0}(message: {1})", MethodBase.GetCurrentMethod().Name, message);
			}

			// Expects an object with ID, MessageID and a Params array; any other JSON value is
			// ignored.
			if (JsonConvert.DeserializeObject(message) is JObject jsonMsg)
			{
				var id = (int)jsonMsg["ID"];
				var messageID = (string)jsonMsg["MessageID"];
				var paramsMsg = jsonMsg["Params"] as JArray;

				// A message whose MessageID is already listed is not added again, so a repeated
				// error shows once.
				if (!this.msgKeys.ContainsKey(messageID))
				{
					this.msgKeys.Add(messageID, new WebStringObject { Key = messageID, Params = paramsMsg.ToObject<List<string>>() });
				}

				// Joins all collected messages into HTML: the first appears plainly, each later
				// one in an indented span, each followed by <br>. For messages A and B the result
				// is "A<br><span …>B" after the last "<br>" (4 characters) is cut off. The \' in
				// the span is escaped because the text is sent inside a single-quoted JavaScript
				// string.
				string statusMessage = "";
				foreach (WebStringObject webStringObject in this.msgKeys.Values)
				{
					if (string.IsNullOrEmpty(statusMessage))
					{
						statusMessage += $"{webStringObject}<br>";
					}
					else
					{
						statusMessage += $"<span style=\\'padding-left:55px\\'>{webStringObject}<br>";
					}
				}

				if (!string.IsNullOrEmpty(statusMessage) && statusMessage.Length > 4)
				{
					statusMessage = statusMessage.Substring(0, statusMessage.Length - 4);
				}
				WpfBrowser.EvalJavaScript($"setText('{"?"}','{statusMessage}');");
			}
			if (Log.IsDebugEnabled)
			{
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Resets profile.StatusMsg.
		/// Called by JavaScript code of OnscreenWebBrowser.
		/// </summary>
		/// <param name="message"></param>
		private void ResetValidationError(string message)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat(">{0}(message: {1})", MethodBase.GetCurrentMethod().Name, message);
			}

			// Any message that is a JSON object clears every collected message, whatever its
			// content, and stops the page's status text.
			if (!(JsonConvert.DeserializeObject(message) is JObject))
			{
				return;
			}

			this.msgKeys.Clear();
			WpfBrowser.EvalJavaScript("stopText();");
			if (Log.IsDebugEnabled)
			{
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
			}
		}

		private void SetNetworkHasErrors(string message)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat(">{0}(message: {1})", MethodBase.GetCurrentMethod().Name, message);
			}

			if (!(JsonConvert.DeserializeObject(message) is JObject jsonMsg))
			{
				return;
			}

			// Expects an object with an integer ID and a boolean HasError; a missing field makes
			// the cast throw.
			var id = (int)jsonMsg["ID"];
			var hasError = (bool)jsonMsg["HasError"];

			// special case, if id is smaller 0 it means that javascript would like to change the state of ALL modules
			if (id < 0)
			{
				// A negative ID sets every group, including the basic-settings groups, to Error or
				// to Ok.
				foreach (ProfileConfigGroup pcg in this.ConfigGroups)
				{
					pcg.CheckLevel = hasError ? CheckLevel.Error : CheckLevel.Ok;
				}
			}
			else
			{
				// Turns the page index into UiOrder: for example, ID 3 becomes 1004, the group of
				// gate 1003; an index with no matching group is ignored.
				id += 1001; // take a look java-script module.js 
				ProfileConfigGroup group = this.ConfigGroups.FirstOrDefault(cg => cg.UiOrder == id);
				if (group != null)
				{
					group.CheckLevel = hasError ? CheckLevel.Error : CheckLevel.Ok;
				}
			}

			if (Log.IsDebugEnabled)
			{
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Drives the busy indicator from {"SetBusy": true/false} messages: true queues a task that
		/// waits on reset, and false sets reset to end that task.
		/// </summary>
		private void SetBusy(string message)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat(">{0}(message: {1})", MethodBase.GetCurrentMethod().Name, message);
			}

			if (!(JsonConvert.DeserializeObject(message) is JObject jsonMsg))
			{
				return;
			}

			var show = (bool)jsonMsg["SetBusy"];

			if (this.reset == null)
			{
				this.reset = new ManualResetEvent(initialState: false);
			}

			if (show)
			{
				// Resetting before queueing makes sure an earlier Set does not end the new task at
				// once.
				this.reset.Reset();
				this._busyIndicator.QueueBusyTask<string>(t =>
				{
					var count = 0;

					// show busy for 30 seconds at maximum, abord task otherwise
					while (!this.reset.WaitOne(100))
					{
						count++;
						if (count >= 300)
						{
							this.reset.Set();
						}
					}
					return "";
				},
				(e, x) => { return; }, this.i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblBusy"] as string,
				false,
				false);
			}
			else
			{
				this.reset.Set();
			}
			if (Log.IsDebugEnabled)
			{
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Removes the browser event handlers once, guarded by Disposed; the shared static browsers
		/// themselves stay alive.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat(">{0}(Disposed: {2}, disposing: {1})", MethodBase.GetCurrentMethod().Name, disposing, this.Disposed);
			}

			if (!this.Disposed)
			{
				if (WpfBrowser != null)
				{
					WeakEventManager<IBaseWebBrowser, JavaScriptEventArgs>.RemoveHandler(WpfBrowser, "JavaScriptCall", this.Browser_JavaScriptCall);
					WeakEventManager<IBaseWebBrowser, EventArgs>.RemoveHandler(WpfBrowser, "MyBrowserInitialized", WpfBrowser_MyBrowserInitialized);
					WeakEventManager<IBaseWebBrowser, EventArgs>.RemoveHandler(WpfBrowser, "MyFrameLoadEnd", WpfBrowser_MyFrameLoadEnd);
				}

				if (OffscreenBrowser != null)
				{
					WeakEventManager<IBaseWebBrowser, EventArgs>.RemoveHandler(OffscreenBrowser, "MyBrowserInitialized", OffscreenBrowser_BrowserInitialized);
				}

				this.Disposed = true;
			}

			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat("<{0}(Disposed: {2}, disposing: {1})", MethodBase.GetCurrentMethod().Name, disposing, this.Disposed);
			}
		}

		/// <summary>
		/// Loads the editor page into the offscreen browser only once that browser reports that it
		/// has initialized.
		/// </summary>
		private void OffscreenBrowser_BrowserInitialized(object sender, EventArgs e)
		{
			if (Log.IsDebugEnabled)
			{
				Log.DebugFormat(">{0}(OffscreenBrowser.IsMyBrowserInitialized: {1})", MethodBase.GetCurrentMethod().Name, OffscreenBrowser.IsMyBrowserInitialized);
			}

			if (OffscreenBrowser.IsMyBrowserInitialized)
			{
				OffscreenBrowser.LoadUrl(this.WebPageUri.AbsoluteUri);
			}

			if (Log.IsDebugEnabled)
			{
				Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Sends showNetwork only when the selected group's UI is backed by a browser that has
		/// initialized and the page frame has finished loading; the script goes to the shared
		/// WpfBrowser.
		/// </summary>
		private void SelectedGroup_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			FrameworkElement element = this.SelectedGroup?.Ui;
			if (element != null)
			{
				IBaseWebBrowser browser = element.DataContext as IBaseWebBrowser;

				if (browser != null
					&& browser.IsMyBrowserInitialized
					&& this.isFrameLoadEnd)
				{
					string showNetwork = $"showNetwork({((this.SelectedGroup != null) ? this.SelectedGroup.UiOrder - 1001 : 0)}, {this.GroupNeedsRevalidation});";
					if (Log.IsDebugEnabled)
					{
						Log.DebugFormat("SelectedGroup_PropertyChanged: {0}", showNetwork);
					}

					WpfBrowser.EvalJavaScript(showNetwork);
					this.NoFurtherGroupValidationNeeded();
				}
			}
		}

		/// <summary>
		/// Copies a gate's HasError to the CheckLevel of every group whose editor view model holds
		/// that same gate instance.
		/// </summary>
		private void Network_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (sender is NetworkGate gate)
			{
				foreach (ProfileConfigGroup cg in this._profileConfigGroups)
				{
					if (cg.Ui.DataContext is NetworkEditorViewModel nevm && nevm.Network != null && nevm.Network == gate)
					{
						cg.CheckLevel = gate.HasError ? CheckLevel.Error : CheckLevel.Ok;
					}
				}
			}
		}

		/// <summary>
		/// A HasChanges notification marks the logic as changed, and every property change of any
		/// editor refreshes the logic node library of all editors.
		/// </summary>
		private void Nevm_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "HasChanges")
			{
				this.HasLogicChanges = true;
			}

			foreach (var nevm in this.NetworkEditorViewModelList)
			{
				nevm.UpdateLogicNodeLibrary();
			}
		}

		/// <summary>
		/// Builds the report from the first basic group's items, then adds the serial number,
		/// hardware and firmware version when the device key is an AtgDeviceKey, then one item per
		/// network.
		/// </summary>
		public override List<ReportItem> GetReportItems(int hierarchie)
		{
			List<ReportItem> reportItems = this._basicModel.ConfigGroups.First().GetReportItems(hierarchie);
			ResourceDictionary globalStrings = this.i18nManager.GetResourceDictionary("SharedDictionaries_Gobal");

			if (this.EditorDeviceContext != null && this.EditorDeviceContext.Key != null && this.EditorDeviceContext.Key is AtgDeviceKey)
			{
				var key = (AtgDeviceKey)this.EditorDeviceContext.Key;

				reportItems.Add(new ReportItem
				{
					Description = globalStrings["lblSerialnumber"] as string,
					StringValue = key == null ? "" : key.SerialNumber,
					Group = "Administration",
					GroupKey = "aaaFirstGroup",
					GroupOrder = 150,
					PropsOrder = 80
				});

				if (((WendyBaseDevice)this.EditorDeviceContext).StatusRoot is StatusNodeElement)
				{
					StatusNodeElement statusRelay = (StatusNodeElement)((WendyBaseDevice)this.EditorDeviceContext).StatusRoot;
					reportItems.Add(new ReportItem()
					{
						Description = globalStrings["lblHardware"] as string,
						StringValue = base.GetVersion(statusRelay, "GUI.CardInfo.HardwareVersion"),
						Group = "Administration",
						GroupKey = "aaaFirstGroup",
						GroupOrder = 150,
						PropsOrder = 90
					});
					reportItems.Add(new ReportItem()
					{
						Description = globalStrings["lblFirmware"] as string,
						StringValue = base.GetVersion(statusRelay, "GUI.CardInfo.FirmwareVersion"),
						Group = "Administration",
						GroupKey = "aaaFirstGroup",
						GroupOrder = 150,
						PropsOrder = 91
					});
				}
			}

			this._configBlock.UserDefinedNames = this._userDefinedNamesModel.UserDefinedNames;

			// The offscreen page gets the current block, including the user names, before any
			// screenshot is taken.
			OffscreenBrowser.PrepareScreenshots(this._configBlock.ToJson());
			int networkCount = 0;
			// Stays true only until the first network that has a Root, which may come after empty
			// networks.
			bool isFirstGate = true;
			foreach (NetworkGate network in this._configBlock.Networks)
			{
				networkCount++;
				// networkCount is the 1-based slot position, so the third network gets PropsOrder
				// 203.
				string networkCaption = string.Format(PropertyHelper.GetLocalizedString("lblModule_P0", "TalraRa"), networkCount);
				if (network.Root != null)
				{
					// Clears selection marks in the whole gate tree so that none show in the
					// screenshot.
					this.DeselectAllGates(network);
					Image img = this.CreateBitmapFromVisual(network, isFirstGate);
					reportItems.Add(new ReportItem()
					{
						Group = networkCaption,
						GroupKey = networkCaption,
						StringValue = networkCaption,
						Image = img != null ? new CustomImageSource { CustomImage = img } : null,
						GroupOrder = 200,
						PropsOrder = 200 + networkCount
					});
					isFirstGate = false;
				}
				else
				{
					// Empty networks are all collected under one shared "empty" group at
					// GroupOrder 300, after the drawn networks at 200.
					string groupKey = globalStrings["lblNetworkEmpty"] as string;
					reportItems.Add(new ReportItem
					{
						Group = groupKey,
						GroupKey = groupKey,
						StringValue = networkCaption,
						Image = null,
						GroupOrder = 300,
						PropsOrder = 200 + networkCount
					});
				}
			}
			return reportItems;
		}

		/// <summary>
		/// Walks the gate tree depth first through each input's child; the recursion stops at a
		/// null child or at a node that is not an AbstractGate.
		/// </summary>
		private void DeselectAllGates(LogicNode gate)
		{
			if (gate == null)
			{
				return;
			}

			gate.IsSelected = false;

			if (Log.IsDebugEnabled)
			{
				Log.Debug(gate.ID);
			}

			if (gate is AbstractGate)
			{
				foreach (LogicNode child in ((AbstractGate)gate).LogicInputsNodes.Select(x => x.Child))
				{
					this.DeselectAllGates(child);
				}
			}
		}

		private Image CreateBitmapFromVisual(NetworkGate network, bool isFirstGate = false)
		{
			if (network == null)
			{
				return null;
			}
			if (Log.IsDebugEnabled)
			{
				Log.Debug(string.Format(">{0}", MethodBase.GetCurrentMethod().Name));
			}

			Image img = null;
			try
			{
				// The screenshot is addressed by slot index, ID - 1000. Any exception is logged
				// and null is returned, so the report item gets no image.
				img = OffscreenBrowser.CreateBitmapImageScreenshot((ushort)(network.ID - 1000), isFirstGate);
			}
			catch (Exception ex)
			{
				Log.Error(ex, ex);
			}

			if (Log.IsDebugEnabled)
			{
				Log.Debug(string.Format("<{0}", MethodBase.GetCurrentMethod().Name));
			}
			return img;
		}

		/// <summary>
		/// The basic settings first, then one group per network slot with its editor: UiOrder 1001
		/// for network 1000, so UiOrder - 1001 is the network's index as the editor page counts it.
		/// </summary>
		protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
		{
			// Each call rebuilds both lists from scratch and subscribes to the new editors and
			// gates.
			this._profileConfigGroups = new List<ProfileConfigGroup>();
			this._profileConfigGroups.AddRange(this._basicModel.ConfigGroups);
			this.NetworkEditorViewModelList.Clear();
			for (int i = 0; i < this._configBlock.Networks.Count; i++)
			{
				NetworkGate network = this._configBlock.Networks[i];
				NetworkEditorViewModel nevm = new NetworkEditorViewModel(network, this._configBlock, this._userDefinedNamesModel);
				this.NetworkEditorViewModelList.Add(nevm);
				PropertyChangedEventManager.AddHandler(nevm, this.Nevm_PropertyChanged, string.Empty);
				PropertyChangedEventManager.AddHandler(network, this.Network_PropertyChanged, "HasError");
				// Each group's view is a NetworkEditorView over its own view model, with UiOrder
				// set to the gate ID plus one, for example 1001 for gate 1000.
				UserNamedProfileConfigGroup group = new UserNamedProfileConfigGroup(x => new NetworkEditorView { DataContext = x }, nevm, new WendyGroupSummary { Type = GroupType.RelayCardNetwork })
				{
					UiOrder = network.ID + 1
				};
				// The caption is lblModule_P0 formatted with the 1-based slot number.
				group.SetDisplayName(string.Format(PropertyHelper.GetLocalizedString("lblModule_P0", "TalraRa"), i + 1));
				// The group's starting CheckLevel follows the gate's HasError;
				// Network_PropertyChanged keeps it current after that.
				group.CheckLevel = network.HasError ? CheckLevel.Error : CheckLevel.Ok;
				this._profileConfigGroups.Add(group);
			}
			return this._profileConfigGroups;
		}

		protected override string GetReportProfileNames()
		{
			return this.i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblRelayCardProfile"] as string;
		}

		protected override string GetReportProfileId()
		{
			return "lblRptProfile";
		}

		/// <summary>
		/// The order of steps matters. The basic and name models read first, then the header and
		/// basis metadata checks may throw ProfileConstandException, and only then is the logic
		/// block parsed. A config that is not a WendyRelayConfig leaves configContainer null.
		/// </summary>
		public override void ReadFromContainer(IDeviceConfig config)
		{
			WendyRelayConfig wendyRelayConfig = config as WendyRelayConfig;
			AtgContainer configContainer = null;
			if (wendyRelayConfig != null)
			{
				configContainer = wendyRelayConfig.ConfigContainer;
			}
			this._basicModel.ReadFromContainer(configContainer);
			this._userDefinedNamesModel.ReadFromContainer(config);
			this.ReadHeaderFromContainer(configContainer);
			this.ReadBasisMetaDataFromContainer(configContainer);
			// Only a ConfigBlock as the first parsed gate replaces the current block; otherwise
			// the current block is kept.
			ConfigBlock configBlock = GateFactory.ParseBytes(configContainer.GetBlock<BobRelayData>(this._ba_configScript).Data).FirstOrDefault() as ConfigBlock;
			if (configBlock != null)
			{
				this._configBlock = configBlock;

				// If the page has not initialized yet, WpfBrowser_MyBrowserInitialized sends the
				// block later.
				if (this._configBlock != null && WpfBrowser.IsMyBrowserInitialized)
				{
					string jsonForWebbrowser = this._configBlock.ToJson();
					if (Log.IsDebugEnabled)
					{
						Log.DebugFormat("{0}", jsonForWebbrowser);
					}

					WpfBrowser.EvalJavaScript($"loadNetwork({JsonConvert.ToString(jsonForWebbrowser)});");
					this.SetDirtyFlag(isDirty: false);
				}
			}
		}

		/// <summary>
		/// Skipped when ProfileHelper.checkInactive() is true; otherwise the stored profile name
		/// and version must equal this profile's constants.
		/// </summary>
		private void ReadBasisMetaDataFromContainer(AtgContainer configContainer)
		{
			if (ProfileHelper.checkInactive())
			{
				return;
			}
			BasisInfo block = configContainer.GetBlock<BasisInfo>(10, 1);
			if (block.GetValue<string>("Profile.Name") != base.ProfileName)
			{
				throw new ProfileConstandException("Profile.Name");
			}
			if (block.GetValue<string>("Profile.Version") != base.ProfileVersion)
			{
				throw new ProfileConstandException("Profile.Version");
			}
		}

		/// <summary>
		/// Accepts only the two header values that WriteHeaderToContainer writes, and throws for
		/// anything else.
		/// </summary>
		private void ReadHeaderFromContainer(AtgContainer configContainer)
		{
			Header block = configContainer.GetBlock<Header>(this._ba_appDefinition);
			if (block.Selectedapplicationtype != 1)
			{
				throw new ProfileConstandException("Header.Applicationtype");
			}
			if (block.Outputvalidtime_Sec != 12)
			{
				throw new ProfileConstandException("Header.Outputvalidtime_Sec");
			}
		}

		/// <summary>
		/// Writes only into an AbstractWendyConfig, and the MetaContainer used below is taken from
		/// the config as a WendyRelayConfig.
		/// </summary>
		public override void WriteToContainer(IDeviceConfig config)
		{
			AbstractWendyConfig abstractWendyConfig = config as AbstractWendyConfig;
			if (abstractWendyConfig != null)
			{
				AtgContainer configContainer = abstractWendyConfig.ConfigContainer;
				if (WpfBrowser.IsMyBrowserInitialized)
				{
					// Asks the page for its latest block, then waits up to 5 × 4 s = 20 s for
					// SetConfigBlock; on timeout it logs the fact and writes the block it already
					// holds.
					var retries = 5;
					ConfigBlockReceived.Reset();
					WpfBrowser.EvalJavaScript("getNetworkJson();");
					while (!ConfigBlockReceived.WaitOne(4000))
					{
						retries--;
						if (retries <= 0)
						{
							Log.Error("No new configuration received from view, write the old one!");
							break;
						}
					}
				}

				// Every marker gate in the tree takes its Logging flag from the basic setting
				// before serialization.
				foreach (MarkerGate marker in GateFactory.TraversBlocks(this._configBlock).OfType<MarkerGate>())
				{
					marker.Logging = this.BasicSetting.EnableMarkerEvents;
				}

				byte[] blockBytes = GateFactory.GetBlockBytes(new List<AbstractGate> { _configBlock });

				GateFactory.ParseBytes(blockBytes);

				this.WriteHeaderToContainer(configContainer);
				this.WriteBasisMetaDataToContainer(configContainer);

				BobRelayData configBlock = configContainer.GetBlock<BobRelayData>(this._ba_configScript);
				BobRelayBasicCfg basicConfig = configContainer.GetBlock<BobRelayBasicCfg>(this._ba_basicConfig);
				basicConfig.Temp_Alarm = 70;
				// The data area is zeroed before the copy and longer byte arrays are cut to the
				// block size: 40 bytes into a 100-byte block leaves the last 60 bytes zero.
				Array.Clear(configBlock.Data, 0, configBlock.Data.Length);
				Array.Copy(blockBytes, configBlock.Data, Math.Min(blockBytes.Length, configBlock.Data.Length));
				AtgContainer metaContainer = (config as WendyRelayConfig).MetaContainer;
				this.WriteMetaDataToContainer(metaContainer);
				this._basicModel.WriteToContainer(config, configContainer, metaContainer);
				this._userDefinedNamesModel.WriteToContainer(config);
				// Runs after all metadata has been written into metaContainer.
				ProfileHelper.UpdateDataMetaData16KUid(metaContainer);
			}
		}

		/// <summary>
		/// Writes the two header values that ReadHeaderFromContainer requires.
		/// </summary>
		private void WriteHeaderToContainer(AtgContainer configContainer)
		{
			Header block = configContainer.GetBlock<Header>(this._ba_appDefinition);
			block.Selectedapplicationtype = 1;
			block.Outputvalidtime_Sec = 12;
		}

		private void WriteBasisMetaDataToContainer(AtgContainer configContainer)
		{
			BasisInfo block = configContainer.GetBlock<BasisInfo>(10, 1);
			block.SetValue("Profile.Name", base.ProfileName);
			block.SetValue("Profile.Version", base.ProfileVersion);
			MyAssemblyInfo myAssemblyInfo = new MyAssemblyInfo();
			// ConfigurationVersion comes from the assembly's informational version; reading checks
			// only the name and the version.
			block.SetValue("Profile.ConfigurationVersion", myAssemblyInfo.InformationalVersion);
		}

		/// <summary>
		/// Maps an input index to a pin name: the remainder mod 3 picks a, b or c, and the quotient
		/// gives a two-digit number. Below 60 the number is inputNo / 3 + 13, so 0 gives a13, 4
		/// gives b14 and 59 gives c32. From 60 it is (inputNo - 60) / 3 + 9, so 60 gives a09 and 65
		/// gives c10. "n.a." remains only for a negative remainder.
		/// </summary>
		private string GetPinName(int inputNo)
		{
			string result = "n.a.";
			if (inputNo < 60)
			{
				switch (inputNo % 3)
				{
					case 0:
						result = $"a{inputNo / 3 + 13:00}";
						break;
					case 1:
						result = $"b{inputNo / 3 + 13:00}";
						break;
					case 2:
						result = $"c{inputNo / 3 + 13:00}";
						break;
				}
			}
			else
			{
				switch (inputNo % 3)
				{
					case 0:
						result = $"a{(inputNo - 60) / 3 + 9:00}";
						break;
					case 1:
						result = $"b{(inputNo - 60) / 3 + 9:00}";
						break;
					case 2:
						result = $"c{(inputNo - 60) / 3 + 9:00}";
						break;
				}
			}
			return result;
		}

		/// <summary>
		/// Builds the status metadata document: the input and output flag widgets, identify
		/// command, LEDs, health, card info, configuration version and service data; at the end it
		/// stores the document in the metadata container.
		/// </summary>
		private void WriteMetaDataToContainer(AtgContainer metaContainer)
		{
			BsonDocument statusMetaData = ProfileHelper.GetStatusMetaData(metaContainer);

			CardInfoMetaData.WriteToContainer(statusMetaData);
			LogEvtHelperRc.AddRCApplicationIndependantLogEvents(statusMetaData);

			DixonRelayCardDevice velneriaRelayCardDevice = this.EditorDeviceContext as DixonRelayCardDevice;
			// slotInfo is null when the device is not in an AbstractBaseRack; then no pin counts
			// as used and no input groups are written.
			ISlotInfo slotInfo = (velneriaRelayCardDevice?.Parent as AbstractBaseRack)?.GetSlotInfo(velneriaRelayCardDevice.SlotNo);

			List<Tuple<string, int, BlockDataSource, string>> usedPins = new List<Tuple<string, int, BlockDataSource, string>>();

			for (int i = 0; i < 66; i++)
			{
				// The mask selects bit i % 8, so input 10 gets mask 1 << 2 = 4.
				BlockDataSource source = BlockDataSourceHelper.CreateBlockDataSource(this._ba_systemState, (BobRelayStatusData blk) => blk._di_state[i / 8], 1, (uint)(1 << (i % 8)));

				string pinName = this.GetPinName(i);
				IPinInfo pinInfo = slotInfo?.FirstOrDefault(x => x.Pin == pinName);
				// Only pins that the slot info marks as Used are shown, grouped later by their
				// GroupLabelId.
				if (pinInfo != null && pinInfo.PinState == PinStateEnum.Used)
				{
					usedPins.Add(Tuple.Create(pinInfo.GroupLabelId, i, source, pinName));
				}
			}

			statusMetaData.SetElement("GUI.Channels.1.Name.TT", "lblInputStates");

			// split in two halfes

			int groupIndex = 0;

			// Groups are sorted by label and split between channel 1 and channel 2. With an even
			// count the first half goes to channel 1; with an odd count channel 1 takes one more,
			// so of 5 groups, indices 0 to 2 go to channel 1 and 3 to 4 to channel 2.
			List<IGrouping<string, Tuple<string, int, BlockDataSource, string>>> pinGroups = usedPins.GroupBy(x => x.Item1).OrderBy(x => x.Key).ToList();

			foreach (IGrouping<string, Tuple<string, int, BlockDataSource, string>> pinGroup in pinGroups)
			{
				string uiWidgetPath = null;
				bool isEvenNumber = pinGroups.Count % 2 == 0;
				if (isEvenNumber)
				{
					if (groupIndex < pinGroups.Count / 2)
					{
						uiWidgetPath = "GUI.Channels.1.Widgets." + pinGroup.Key;
					}
					else
					{
						uiWidgetPath = "GUI.Channels.2.Widgets." + pinGroup.Key;
					}
				}
				else if (groupIndex <= pinGroups.Count / 2)
				{
					uiWidgetPath = "GUI.Channels.1.Widgets." + pinGroup.Key;
				}
				else
				{
					uiWidgetPath = "GUI.Channels.2.Widgets." + pinGroup.Key;
				}
				groupIndex += 1;

				UIMetaDataFlagsWidgetPaths.SetUiWidget(statusMetaData, uiWidgetPath, 1, GuiWidgetOrder.RELAY_INPUT_FLAGS, pinGroup.Key);
				foreach (var pin in pinGroup)
				{
					statusMetaData.SetElement(uiWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(pin.Item4) + ".TT", "lblDigitalInput_0");
					// TTP0 is the 1-based input index shown in the label.
					statusMetaData.SetElement(uiWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(pin.Item4) + ".TTP0", (pin.Item2 + 1).ToString());
					statusMetaData.SetElement(uiWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(pin.Item4) + ".C", "Blue");
					statusMetaData.SetElement(uiWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(pin.Item4) + ".C", "Gray");
					statusMetaData.SetElement(uiWidgetPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(pin.Item4) + ".DS", pin.Item3);
				}
			}

			// 2ter Teil der Eingänge, Software Eingänge

			BlockAddress swInputBlockAddress = new BlockAddress(0x43, 1, 0);
			// Software inputs 1 to 8 and 9 to 16 form two flag widgets in channel 2, each bit read
			// from the BusInput block at the address above.
			string swInputPathPrefix = "GUI.Channels.2.Widgets.SoftwareInputs1";
			UIMetaDataFlagsWidgetPaths.SetUiWidget(statusMetaData, swInputPathPrefix, 1, GuiWidgetOrder.RELAY_OUTPUT_FLAGS, "lblSoftwareInputStates");

			for (int iLoop = 0; iLoop < 8; iLoop++)
			{
				BlockDataSource swInputSource = BlockDataSourceHelper.CreateBlockDataSource(swInputBlockAddress, (BusInput blk) => blk._BusInput[iLoop / 8], 1, (uint)(1 << (iLoop % 8)));

				OutputEnum swInputEnum = (OutputEnum)iLoop;

				var path = string.Format(swInputPathPrefix, swInputEnum.ToString());
				string swInputName = "swin" + (iLoop + 1).ToString();
				statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(swInputName) + ".TT", string.Format("lblSoftwareInput_{0}", iLoop + 1));
				statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(swInputName) + ".TTP0", (iLoop + 1).ToString());
				statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(swInputName) + ".C", "Blue");
				statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(swInputName) + ".C", "Gray");
				statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(swInputName) + ".DS", swInputSource);
			}
			swInputPathPrefix = "GUI.Channels.2.Widgets.SoftwareInputs2";
			UIMetaDataFlagsWidgetPaths.SetUiWidget(statusMetaData, swInputPathPrefix, 1, GuiWidgetOrder.RELAY_OUTPUT_FLAGS, "lblSoftwareInputStates");

			for (int iLoop = 8; iLoop < 16; iLoop++)
			{
				BlockDataSource swInputSource = BlockDataSourceHelper.CreateBlockDataSource(swInputBlockAddress, (BusInput blk) => blk._BusInput[iLoop / 8], 1, (uint)(1 << (iLoop % 8)));

				OutputEnum swInputEnum = (OutputEnum)iLoop;

				var path = string.Format(swInputPathPrefix, swInputEnum.ToString());
				string swInputName = "swin" + (iLoop + 1).ToString();
				statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(swInputName) + ".TT", string.Format("lblSoftwareInput_{0}", iLoop + 1));
				statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_NAME(swInputName) + ".TTP0", (iLoop + 1).ToString());
				statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(swInputName) + ".C", "Blue");
				statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(swInputName) + ".C", "Gray");
				statusMetaData.SetElement(path + UIMetaDataFlagsWidgetPaths.FLAG_STATE(swInputName) + ".DS", swInputSource);
			}

			// Ausgangsseite, erster Teil der Ausgänge
			statusMetaData.SetElement("GUI.Channels.3.Name.TT", "lblOutputStates2");
			// Relay outputs 1 to 8 go to channel 3 and 9 to 16 to channel 4, each from bit i % 8
			// of _ro_state.
			string path2 = "GUI.Channels.3.Widgets.OutputFlags";
			UIMetaDataFlagsWidgetPaths.SetUiWidget(statusMetaData, path2, 1, GuiWidgetOrder.RELAY_OUTPUT_FLAGS, "lblOutputStates");
			ushort outputsPerChannel = 8;
			for (int i = 0; i < outputsPerChannel; i++)
			{
				BlockDataSource source = BlockDataSourceHelper.CreateBlockDataSource(this._ba_systemState, (BobRelayStatusData blk) => blk._ro_state[i / 8], 1, (uint)(1 << (i % 8)));

				OutputEnum key = (OutputEnum)i;
				path2 = string.Format(path2, key.ToString());
				string flagName = "out" + (i + 1).ToString();
				statusMetaData.SetElement(path2 + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagName) + ".TT", "lblRelaisOutput_0");
				statusMetaData.SetElement(path2 + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagName) + ".TTP0", (i + 1).ToString());
				statusMetaData.SetElement(path2 + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagName) + ".C", "Blue");
				statusMetaData.SetElement(path2 + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagName) + ".C", "Gray");
				statusMetaData.SetElement(path2 + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagName) + ".DS", source);
			}

			// Ausgangsseite, zweiter Teil der Ausgänge
			path2 = "GUI.Channels.4.Widgets.OutputFlags";
			UIMetaDataFlagsWidgetPaths.SetUiWidget(statusMetaData, path2, 1, GuiWidgetOrder.RELAY_OUTPUT_FLAGS, "lblOutputStates");
			outputsPerChannel = 8;
			ushort outputCount = 16;
			for (int i = outputsPerChannel; i < outputCount; i++)
			{
				BlockDataSource source = BlockDataSourceHelper.CreateBlockDataSource(this._ba_systemState, (BobRelayStatusData blk) => blk._ro_state[i / 8], 1, (uint)(1 << (i % 8)));

				OutputEnum key = (OutputEnum)i;
				path2 = string.Format(path2, key.ToString());
				string flagName = "out" + (i + 1).ToString();
				statusMetaData.SetElement(path2 + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagName) + ".TT", "lblRelaisOutput_0");
				statusMetaData.SetElement(path2 + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagName) + ".TTP0", (i + 1).ToString());
				statusMetaData.SetElement(path2 + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagName) + ".C", "Blue");
				statusMetaData.SetElement(path2 + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagName) + ".C", "Gray");
				statusMetaData.SetElement(path2 + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagName) + ".DS", source);
			}

			SwFunctionsDescriptions.AddIdentify(statusMetaData, "GUI.EnhancedCardCommmands");

			// Frontpanelkontrolle

			statusMetaData.SetElement("GUI.Leds.1.C", true);

			// LED 1 is always on; LED n mirrors output n - 1, using bit (n - 2) % 8, so LED 2
			// follows output 1 and LED 17 follows output 16.
			for (int n = 2; n <= 17; n++)
			{
				BlockDataSource source = BlockDataSourceHelper.CreateBlockDataSource(this._ba_systemState, (BobRelayStatusData blk) => blk._ro_state[(n - 2) / 8], 1, (uint)(1 << ((n - 2) % 8)));

				statusMetaData.SetElement($"GUI.Leds.{n}.DS", source);
			}

			// Health

			this.WriteCardHealthWidget(statusMetaData);

			// Informationskachel

			HardwareState.AddCardInfo(statusMetaData, "Data");
			HardwareState.AddHWStateFields(statusMetaData, "Data");

			// Configuration version fields
			this.WriteConfigurationVersion(statusMetaData);

			StatusHelper.WriteServiceData(statusMetaData, "GUI.Global.Service", 50);

			ProfileHelper.SetStatusMetaData16k(metaContainer, statusMetaData);
		}

		/// <summary>
		/// Adds a card health widget with one temperature flag that has three states: Danger from
		/// mask 4, Warning from mask 2 of _CardStatusFlags, and a third state that is always true
		/// and shown as Ok.
		/// </summary>
		protected void WriteCardHealthWidget(BsonDocument bson)
		{
			ushort warningBit = 2;
			ushort dangerBit = 4;

			BlockAddress blockAddress = new BlockAddress(4, 2, 0);

			BlockDataSource warning = BlockDataSourceHelper.CreateBlockDataSource(blockAddress, (BobRelayServiceData blk) => blk._CardStatusFlags, 2, (uint)warningBit);

			BlockDataSource error = BlockDataSourceHelper.CreateBlockDataSource(blockAddress, (BobRelayServiceData blk) => blk._CardStatusFlags, 2, (uint)dangerBit);

			string path = "GUI.Global.CardHealth";
			bson.SetElement(path + ".UIType.Name.C", "FlagsExt");
			bson.SetElement(path + ".UIType.Version.C", 1);
			bson.SetElement(path + ".UIPriority.C", 1);
			bson.SetElement(path + ".UIOrder.C", 10);
			bson.SetElement(path + ".Name.TT", "lblCardHealth");

			// Statusangabe "Temperatur"
			bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_NAME("1") + ".TT", "lblTemperature");
			bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 1) + ".DS", error);
			bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 1) + ".C", "Danger");
			bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 2) + ".DS", warning);
			bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 2) + ".C", "Warning");
			bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_DSRC("1", 3) + ".C", true);
			bson.SetElement(path + UIMetaDataFlagsExtWidgetPaths.FLAG_STATE_COLOR("1", 3) + ".C", "Ok");
		}

		/// <summary>
		/// Forwards HasChanges from the basic and names models, so the profile's derived flags are
		/// re-read.
		/// </summary>
		private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "HasChanges")
			{
				this.RaisePropertyChanged("HasChanges");
				this.RaisePropertyChanged(nameof(this.HasLogicRelevantChanges));
			}
		}

		/// <summary>
		/// Only stamps the basic model's LastChange with the current display date and time; the
		/// change flags are left as they are.
		/// </summary>
		public override void SetHasChanges()
		{
			this._basicModel.LastChange = DateAndTimeFormater.CurrentDisplayDateTime(DateTimeFormatEnum.DateAndTime);
		}
	}
}
