/*
 * Holds the editable settings of a network service block (enabled flag, port, whitelist switch and
 * five whitelist addresses) and moves them between these properties and a container block.
 * ReadFromContainer fills the properties and then records them as the change baseline, so
 * HasChanges follows edits made after loading. WriteToContainer copies the properties back into
 * the block. Property attributes group and order the fields, and the lowercase serviceEnabled and
 * whiteListActive methods return the text that the Active attribute strings name. Two cross-check
 * methods validate the port and the addresses, and each returns null when it finds nothing to
 * report.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using DeviceUtilityConfigureModule.Helper;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using WendyBaseInterface.WendyProfile;
using MelbeNia.TcpPortHelper;
using WendyProfilModule.Groups;

namespace SeldaRen.Services.OPCService.Default.Profile.Groups
{
	[I18N("SeldaRen")]
	public class OPCServiceSettingsViewModel : BindableBase, IResetCustomSetting
	{
		/// <summary>
		/// Tracks the eight settings registered in InitChangeDetector and pushes its verdict into
		/// HasChanges through the SetHasChanges delegate.
		/// </summary>
		private ChangeDetector<OPCServiceSettingsViewModel> _changeDetector;
		private bool _hasChanges;

		private bool _serviceEnabled = true;

		private ushort _port = 4711;

		private bool _whiteListActive;

		private string _ip1 = "0.0.0.0";

		private string _ip2 = "0.0.0.0";

		private string _ip3 = "0.0.0.0";

		private string _ip4 = "0.0.0.0";

		private string _ip5 = "0.0.0.0";

		private IEnumerable<ProfileConfigGroup> _configGroups;

		private AbstractConfigProfile _profile;

		protected I18NResourceDictionary i18nString = new I18NResourceDictionary { ModuleId = "SharedDictionaries_Gobal" };

		public OPCServiceSettingsViewModel()
		{
			InitChangeDetector();
			Port = 4840;
		}

		private void InitChangeDetector()
		{
			_changeDetector = new ChangeDetector<OPCServiceSettingsViewModel>(this);
			_changeDetector.SetHasChanges = delegate(bool x)
			{
				HasChanges = x;
			};
			_changeDetector.Add(x => x.ServiceEnabled);
			_changeDetector.Add(x => x.Port);
			_changeDetector.Add(x => x.WhiteListActiv);
			_changeDetector.Add(x => x.IP1);
			_changeDetector.Add(x => x.IP2);
			_changeDetector.Add(x => x.IP3);
			_changeDetector.Add(x => x.IP4);
			_changeDetector.Add(x => x.IP5);
			// Snapshots the current values as the comparison baseline, and later edits are
			// compared against it.
			_changeDetector.SetOriginals();
		}

		public bool HasChanges
		{
			get
			{
				return _hasChanges;
			}
			private set
			{
				_hasChanges = value;
				RaisePropertyChanged("HasChanges");
			}
		}

		public void WriteToContainer(AtgContainer container)
		{
			// Fetches the same block that ReadFromContainer reads, addressed by the same two
			// arguments.
			NetworkServiceCfg nsc = container.GetBlock<NetworkServiceCfg>(11, 12);
			// Booleans are stored as bytes: 1 for true, 0 for false.
			nsc._Enabled = (byte)(ServiceEnabled ? 1 : 0);
			nsc._Port = Port;
			nsc._WhiteListActiv = (byte)(WhiteListActiv ? 1 : 0);
			// Each dotted address text is converted to a uint and stored in whitelist slots 0 to
			// 4, in IP1 to IP5 order.
			nsc.Whitelist[0] = DeviceUtilityConfigureModule.Helper.IPHelper.ParseIpToUint(IP1);
			nsc.Whitelist[1] = DeviceUtilityConfigureModule.Helper.IPHelper.ParseIpToUint(IP2);
			nsc.Whitelist[2] = DeviceUtilityConfigureModule.Helper.IPHelper.ParseIpToUint(IP3);
			nsc.Whitelist[3] = DeviceUtilityConfigureModule.Helper.IPHelper.ParseIpToUint(IP4);
			nsc.Whitelist[4] = DeviceUtilityConfigureModule.Helper.IPHelper.ParseIpToUint(IP5);
		}

		public void ReadFromContainer(AtgContainer container)
		{
			NetworkServiceCfg nsc = container.GetBlock<NetworkServiceCfg>(11, 12);
			// Only a stored byte of exactly 1 reads as true. 0 or any other value, such as 2,
			// reads as false.
			ServiceEnabled = nsc._Enabled == 1;
			Port = nsc._Port;
			WhiteListActiv = nsc._WhiteListActiv == 1;
			IP1 = DeviceUtilityConfigureModule.Helper.IPHelper.ParseIpToString(nsc._WhiteList[0]);
			IP2 = DeviceUtilityConfigureModule.Helper.IPHelper.ParseIpToString(nsc._WhiteList[1]);
			IP3 = DeviceUtilityConfigureModule.Helper.IPHelper.ParseIpToString(nsc._WhiteList[2]);
			IP4 = DeviceUtilityConfigureModule.Helper.IPHelper.ParseIpToString(nsc._WhiteList[3]);
			IP5 = DeviceUtilityConfigureModule.Helper.IPHelper.ParseIpToString(nsc._WhiteList[4]);
			// Recording the originals after all properties are set makes later edits compare
			// against the loaded values, not the earlier ones.
			_changeDetector.SetOriginals();
		}

		protected IEnumerable<ProfileConfigGroup> CreateConfigGroups()
		{
			// Builds a single config group over this view model with the ServiceSettings patterns,
			// the output overview column, no channel and an empty command list.
			return new List<ProfileConfigGroup> { new WendyDavConfigGroup(this, "^ServiceSettings$", "^ServiceSettings_O$", "SeldaRen", "lblOpcUaSetting", OverviewColumn.Output, ChannelEnum.NoChannel, GroupType.Undefined, Array.Empty<ICommand>()) };
		}

		public IEnumerable<ProfileConfigGroup> ConfigGroups
		{
			get
			{
				// Built lazily on first read and cached, so every later read returns the same
				// group list.
				if (_configGroups == null)
				{
					_configGroups = CreateConfigGroups();
				}
				return _configGroups;
			}
		}

		/// <summary>
		/// Part of IResetCustomSetting. This group keeps no custom settings, so reset and set do
		/// nothing and both queries answer false for any group name.
		/// </summary>
		public void ResetCustomSetting(string groupName)
		{
		}

		public bool HasCustomSettings(string groupName)
		{
			return false;
		}

		public bool GetCustomSettings(string groupName)
		{
			return false;
		}

		public void SetCustomSettings(string groupName, bool value)
		{
		}

		[Group("ServiceSettings")]
		[Order(10)]
		[DisplayName("lblConfigServiceEnabled")]
		[Description("ttConfigServiceEnabled")]
		public bool ServiceEnabled
		{
			get
			{
				return _serviceEnabled;
			}
			set
			{
				_serviceEnabled = value;
				RaisePropertyChanged("ServiceEnabled");
			}
		}

		/// <summary>
		/// Returns the flag as the text "true" or "false". The "!serviceEnabled" strings in the
		/// Active attributes on Port and WhiteListActiv name this method.
		/// </summary>
		public string serviceEnabled()
		{
			if (!ServiceEnabled)
			{
				return "false";
			}
			return "true";
		}

		[Group("ServiceSettings")]
		[Order(20)]
		[DisplayName("lblConfigPort")]
		[Description("ttConfigPort")]
		[RangeValidator(Min="1", Max="65535")]
		[Active("!serviceEnabled")]
		public ushort Port
		{
			get
			{
				return _port;
			}
			set
			{
				_port = value;
				RaisePropertyChanged("Port");
			}
		}

		[Group("ServiceSettings")]
		[Active("!serviceEnabled")]
		[Order(30)]
		[DisplayName("lblUseIpWhiteList")]
		[Description("ttUseIpWhiteList")]
		public bool WhiteListActiv
		{
			get
			{
				return _whiteListActive;
			}
			set
			{
				_whiteListActive = value;
				RaisePropertyChanged("WhiteListActiv");
			}
		}

		/// <summary>
		/// Reports "true" only when both the service and the whitelist are on. For example,
		/// ServiceEnabled false with WhiteListActiv true gives "false". The five address properties
		/// name this method in their Active attributes.
		/// </summary>
		public string whiteListActive()
		{
			if (!ServiceEnabled || !WhiteListActiv)
			{
				return "false";
			}
			return "true";
		}

		[Group("ServiceSettings")]
		[Active("!whiteListActive")]
		[Order(40)]
		[DisplayName("lblIpAddress1")]
		[Description("ttIpAddress1")]
		public string IP1
		{
			get
			{
				return _ip1;
			}
			set
			{
				_ip1 = value;
				RaisePropertyChanged("IP1");
			}
		}

		[Group("ServiceSettings")]
		[Active("!whiteListActive")]
		[Order(50)]
		[DisplayName("lblIpAddress2")]
		[Description("ttIpAddress2")]
		public string IP2
		{
			get
			{
				return _ip2;
			}
			set
			{
				_ip2 = value;
				RaisePropertyChanged("IP2");
			}
		}

		[Group("ServiceSettings")]
		[Active("!whiteListActive")]
		[Order(60)]
		[DisplayName("lblIpAddress3")]
		[Description("ttIpAddress3")]
		public string IP3
		{
			get
			{
				return _ip3;
			}
			set
			{
				_ip3 = value;
				RaisePropertyChanged("IP3");
			}
		}

		[Group("ServiceSettings")]
		[Active("!whiteListActive")]
		[Order(70)]
		[DisplayName("lblIpAddress4")]
		[Description("ttIpAddress4")]
		public string IP4
		{
			get
			{
				return _ip4;
			}
			set
			{
				_ip4 = value;
				RaisePropertyChanged("IP4");
			}
		}

		[Group("ServiceSettings")]
		[Active("!whiteListActive")]
		[Order(80)]
		[DisplayName("lblIpAddress5")]
		[Description("ttIpAddress5")]
		public string IP5
		{
			get
			{
				return _ip5;
			}
			set
			{
				_ip5 = value;
				RaisePropertyChanged("IP5");
			}
		}

		public AbstractConfigProfile Profile
		{
			get
			{
				return _profile;
			}
			set
			{
				// Unsubscribing from the previous profile stops its events reaching this instance
				// after it is replaced. Null is accepted on either side.
				if (_profile != null)
				{
					_profile.PropertyChanged -= Profile_PropertyChanged;
				}
				_profile = value;
				if (_profile != null)
				{
					_profile.PropertyChanged += Profile_PropertyChanged;
				}
			}
		}

		private void Profile_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a change of EditorDeviceContext is forwarded, as a Profile change notification.
			// CheckPorts reads that context through Profile.
			if (e.PropertyName == "EditorDeviceContext")
			{
				RaisePropertyChanged("Profile");
			}
		}

		[CrossCheckMethod]
		public CheckResult CheckPorts()
		{
			// There is no port check without an editor device context or while the service is off,
			// and null means nothing to report.
			if (Profile?.EditorDeviceContext != null && ServiceEnabled)
			{
				// Passes the device's EnhancedDataExechange, the Port property info, the current
				// port value and the resource dictionary to the shared helper, which produces the
				// result.
				return TcpPortServiceHelper.CheckPortUsageOfOtherServices(((Profile?.EditorDeviceContext as OPCServiceImpl).EnhancedDataExechange), PropertyHelper.GetProperty<ushort>(() => Port), Port, i18nString, new byte[] { 12 });
			}
			return null;
		}

		[CrossCheckMethod]
		public CheckResult CheckIpAddrs()
		{
			// Addresses are only validated while both the service and the whitelist are enabled.
			if (!ServiceEnabled || !WhiteListActiv)
			{
				return null;
			}
			CheckResult cr = new CheckResult();
			// One shared message covers every address, and each CheckPropIP call is handed the
			// same result to record into.
			cr.Message = (((ResourceDictionary)i18nString)["msgInvalidIPFormat"] as string);
			DeviceUtilityConfigureModule.Helper.IPHelper.CheckPropIP(this, () => IP1, cr);
			DeviceUtilityConfigureModule.Helper.IPHelper.CheckPropIP(this, () => IP2, cr);
			DeviceUtilityConfigureModule.Helper.IPHelper.CheckPropIP(this, () => IP3, cr);
			DeviceUtilityConfigureModule.Helper.IPHelper.CheckPropIP(this, () => IP4, cr);
			DeviceUtilityConfigureModule.Helper.IPHelper.CheckPropIP(this, () => IP5, cr);
			// With no flagged property the result is dropped, so the caller sees null, the same as
			// in the disabled case.
			if (cr.PropertyInfos.Count == 0)
			{
				cr = null;
			}
			return cr;
		}
	}
}
