/*
 * Holds the OPC UA service configuration for two LAN channels by handing the settings work to two
 * OPCServiceSettingsViewModel instances, one per LAN. The constructor builds both view models and
 * then gathers their config groups. ReadFromContainer checks the profile name and version stored
 * in the BSON and then lets each view model read the container. WriteToContainer writes that
 * metadata, lets both view models write, and then adds status widget and warning descriptions plus
 * the standard service header. HasChanges combines both view models' flags with an internal flag,
 * and any property change in a view model is re-raised as a HasChanges notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using SyvaTec.Services.OPCService.Profile.Groups;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DeviceUtilityConfigureModule.Helper;
using CommonUIInterface.Properties;
using GenericUIModule.WidgetDescription;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;

namespace SyvaTec.Services.OPCService.Profile
{
	/// <summary>
	/// Basic System Service Profile for OPC Service.
	/// </summary>
	public class OPCServiceProfile : AbstractConfigProfile
	{
		/// <summary>
		/// Profile version. Should be <see cref="ProfileVersion"/>.
		/// </summary>
		public const string PROFILE_VERSION_0_0 = "0.0";

		/// <summary>
		/// The metadata name
		/// </summary>
		public const string PROFILE_NAME = "TelterenOpcServiceProfile";

		/// <summary>
		/// Backing field for SelectedGroup, which is only set through its setter so that a change
		/// notification always follows.
		/// </summary>
		private ProfileConfigGroup _selectedGroup;
		/// <summary>
		/// Backing field for InnerChange: set by SetHasChanges and cleared at the end of
		/// ReadFromContainer.
		/// </summary>
		private bool _innerChange;

		private OPCServiceSettingsViewModel _opcUaSettingsViewModelLan1;
		private OPCServiceSettingsViewModel _opcUaSettingsViewModelLan2;

		/// <summary>
		/// Warning node name shared by OpcUaCPU2BsonPath and the warning text path built in
		/// WriteServiceInfos, so the two stay under the same node.
		/// </summary>
		private const string _opcUaCpu2State = "OpcUaCpu2State";
		/// <summary>
		/// The Tab Id of LAN 1 OPC configuration group
		/// </summary>
		public const string OpcUaLan1TabId = "OpcUaLan1";
		/// <summary>
		/// The Tab Id of LAN 2 OPC configuration group
		/// </summary>
		public const string OpcUaLan2TabId = "OpcUaLan2";

		/// <summary>
		/// Gets the BSON path where the CPU 2 state is saved.
		/// </summary>
		/// <value>The CPU 2 BSON path.</value>
		public static string OpcUaCPU2BsonPath => $"GUI.Notification.Warning.{_opcUaCpu2State}.State.1.State";

		/// <summary>
		/// Same layout as OpcUaCPU2BsonPath, but for the warning node named Lan2Disabled.
		/// </summary>
		public static string CPLan2DisabledBsonPath => "GUI.Notification.Warning.Lan2Disabled.State.1.State";

		/// <summary>
		/// Default constructor for the OPC profile.
		/// </summary>
		public OPCServiceProfile()
		{
			// Must run before CreateInitialConfigGroups, which reads the view model properties; in
			// the reverse order those properties would still be null.
			InitSubparts();
			CreateInitialConfigGroups();
		}

		#region AbstractConfigProfile implementation

		protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups()
		{
			List<ProfileConfigGroup> initialGroups = new List<ProfileConfigGroup>();
			// The LAN 1 groups come before the LAN 2 groups in the returned list.
			initialGroups.AddRange(OpcUaSettingsViewModelLan1.ConfigGroups);
			initialGroups.AddRange(OpcUaSettingsViewModelLan2.ConfigGroups);
			return initialGroups;
		}

		/// <inheritdoc />
		public override bool HasChanges => OpcUaSettingsViewModelLan1.HasChanges || OpcUaSettingsViewModelLan2.HasChanges || InnerChange;


		///<inheritdoc />
		public override ProfileConfigGroup SelectedGroup
		{
			get
			{
				return _selectedGroup;
			}
			set
			{
				_selectedGroup = value;
				RaisePropertyChanged(nameof(SelectedGroup));
			}
		}

		/// <summary>
		/// The new config carries only the service name; profile name and version are added later
		/// by WriteToContainer.
		/// </summary>
		public override IDeviceConfig CreateNewDefaultConfig()
		{
			return new AbstractServiceConfig("TelterenOPCService");
		}

		/// <summary>
		/// A missing key reads as "error", which matches neither the profile name nor "0.0", so
		/// configs without metadata also throw ProfileConstandException with the offending key.
		/// </summary>
		private void ReadMetaDataFromContainer(AbstractServiceConfig config)
		{
			if (config.ConfigBson.GetElementValueOrFallback("Info.Profile.Name", "error") != ProfileName)
			{
				throw new ProfileConstandException("Info.Profile.Name");
			}

			if (config.ConfigBson.GetElementValueOrFallback("Info.Profile.Version", "error") != ProfileVersion)
			{
				throw new ProfileConstandException("Info.Profile.Version");
			}
		}

		/// <inheritdoc />
		public override void ReadFromContainer(IDeviceConfig config)
		{
			// For any other config type the read is skipped, but InnerChange is still cleared
			// below.
			AbstractServiceConfig serviceConfig = config as AbstractServiceConfig;
			if (serviceConfig != null)
			{

				ReadMetaDataFromContainer(serviceConfig);

				OpcUaSettingsViewModelLan1.ReadFromContainer(serviceConfig.ConfigContainer);
				OpcUaSettingsViewModelLan2.ReadFromContainer(serviceConfig.ConfigContainer);
			}

			// After loading, HasChanges depends only on the view models; the InnerChange setter
			// also raises the HasChanges notification.
			InnerChange = false;
		}


		/// <summary>
		/// HasChanges is computed, so the setter raises HasChanges as well as InnerChange to let
		/// bindings refresh.
		/// </summary>
		private bool InnerChange
		{
			get { return _innerChange; }
			set
			{
				_innerChange = value;
				RaisePropertyChanged(nameof(InnerChange));
				RaisePropertyChanged(nameof(HasChanges));
			}
		}

		/// <inheritdoc />
		public override void SetHasChanges()
		{
			InnerChange = true;
		}

		/// <inheritdoc />
		public override void WriteToContainer(IDeviceConfig config)
		{
			AbstractServiceConfig serviceConfig = config as AbstractServiceConfig;

			if (serviceConfig == null)
			{
				return;
			}

			// Writes the same two keys that ReadMetaDataFromContainer and
			// OPCServiceProfileFactory.CreateFromConfig check, so a written config can be loaded
			// back.
			serviceConfig.ConfigBson.SetElement("Info.Profile.Name", ProfileName);
			serviceConfig.ConfigBson.SetElement("Info.Profile.Version", ProfileVersion);

			OpcUaSettingsViewModelLan1.WriteToContainer(serviceConfig.ConfigContainer);
			OpcUaSettingsViewModelLan2.WriteToContainer(serviceConfig.ConfigContainer);			

			WriteServiceInfos(serviceConfig.ConfigBson);
			// The last change date and author come from the passed config; the config version is
			// the assembly's informational version.
			ServiceMetadataHelper.WriteStandardServiceHeader(serviceConfig.ConfigBson, "lblOpcService", null, lastChange: config.LastChangeDate, lastChangeBy: config.LastChangeBy, configVersion: new MyAssemblyInfo().InformationalVersion);
		}

		/// <summary>
		/// For each LAN, sets the channel label and registers three data sources from that LAN's
		/// status block under the channel's OpcUASrv widget: the connection count and the two
		/// service flag bits. It then adds the CPU 2 warning with two data sources and its text
		/// label.
		/// </summary>
		private static void WriteServiceInfos(BsonDocument bson)
		{
			// LAN 1
			string path = "";

			// Supplies the Service_Active and Service_Connected flag values that the two link data
			// sources select from _Service_Flags.
			ServiceInfoConst opcUaServiceState = new ServiceInfoConst();

			bson.SetElement("UI.GUI.Channels.1.Name.TT", "lblLan1");
			path = "UI.GUI.Channels.1.Widgets.OpcUASrv";

			BlockDataSource ConnectionCountDS = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(RalveZo.TelterenComCardAddress.Lan1Status, s => s._OpcUAServiceInfo._ConnectionCount);
			// The 2 matches the byte width of the ushort field, as 4 does for the uint field and 1
			// for the byte field further down.
			BlockDataSource OpcUaNetworkLinkDS = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(RalveZo.TelterenComCardAddress.Lan1Status, s => s._OpcUAServiceInfo._Service_Flags, 2, opcUaServiceState.Service_Active);
			BlockDataSource OpcUaServerLinkDS = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(RalveZo.TelterenComCardAddress.Lan1Status, s => s._OpcUAServiceInfo._Service_Flags, 2, opcUaServiceState.Service_Connected);

			ServiceMetadataHelper.WriteServiceInfo(bson, path, "lblOPCUAService", GuiWidgetOrder.COMCARDPRO_LAN_1_OPC_UA, ConnectionCountDS, OpcUaNetworkLinkDS, OpcUaServerLinkDS);

			// LAN 2
			bson.SetElement("UI.GUI.Channels.2.Name.TT", "lblLan2");
			path = "UI.GUI.Channels.2.Widgets.OpcUASrv";

			// LAN 2 reuses the same variables and selectors and only swaps in the Lan2Status block
			// address.
			ConnectionCountDS = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(RalveZo.TelterenComCardAddress.Lan2Status, s => s._OpcUAServiceInfo._ConnectionCount);
			OpcUaNetworkLinkDS = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(RalveZo.TelterenComCardAddress.Lan2Status, s => s._OpcUAServiceInfo._Service_Flags, 2, opcUaServiceState.Service_Active);
			OpcUaServerLinkDS = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, ushort>(RalveZo.TelterenComCardAddress.Lan2Status, s => s._OpcUAServiceInfo._Service_Flags, 2, opcUaServiceState.Service_Connected);

			ServiceMetadataHelper.WriteServiceInfo(bson, path, "lblOPCUAService", GuiWidgetOrder.COMCARDPRO_LAN_2_OPC_UA, ConnectionCountDS, OpcUaNetworkLinkDS, OpcUaServerLinkDS);


			// Warning - CPU2
			ComCardProStatusConst comCardProStatus = new ComCardProStatusConst();

			// This warning source reads the DATA_DIODE_ACTIVE_SYSTEM flag from the LAN 1 status
			// block's _StatusFlags, even though the warning sits next to the LAN 2 settings.
			BlockDataSource cpuFlagDS = BlockDataSourceHelper.CreateBlockDataSource<ComCardProStatus, uint>(RalveZo.TelterenComCardAddress.Lan1Status, blk => blk._StatusFlags, 4, comCardProStatus.DATA_DIODE_ACTIVE_SYSTEM);

			// Second warning source: the _Enabled byte of the LAN 2 OPC UA network config block.
			BlockDataSource opcUaNetEnabledDS = BlockDataSourceHelper.CreateBlockDataSource<NetworkServiceCfg, byte>(
				RalveZo.TelterenComCardAddress.OpcUaNetworkConfigLan2, block => block._Enabled, 1, 1);

			bson.SetElement("UI." + OpcUaCPU2BsonPath + ".DS", cpuFlagDS);
			bson.SetElement("UI." + OpcUaCPU2BsonPath + ".DS2", opcUaNetEnabledDS);
			bson.SetElement("UI." + OpcUaCPU2BsonPath + ".LF", (byte)1);

			// The text label sits beside the warning's State subtree, under the same node name.
			bson.SetElement("UI." + $"GUI.Notification.Warning.{_opcUaCpu2State}.Text" + ".TT", "lblOpcUaCPU2State");
		}

		#endregion

		/// <summary>
		/// Each view model gets its label, tab id, and the network and security config block
		/// addresses for its LAN, plus a back-reference to this profile.
		/// </summary>
		private void InitSubparts()
		{
			_opcUaSettingsViewModelLan1 = new OPCServiceSettingsViewModel("lblLan1", OpcUaLan1TabId, RalveZo.TelterenComCardAddress.OpcUaNetworkConfigLan1, RalveZo.TelterenComCardAddress.OpcUaSecurityConfigLan1) { Profile = this };
			_opcUaSettingsViewModelLan2 = new OPCServiceSettingsViewModel("lblLan2", OpcUaLan2TabId, RalveZo.TelterenComCardAddress.OpcUaNetworkConfigLan2, RalveZo.TelterenComCardAddress.OpcUaSecurityConfigLan2) { Profile = this };

			// Any property change in either view model, not only HasChanges, is forwarded as a
			// HasChanges notification.
			_opcUaSettingsViewModelLan1.PropertyChanged += HasChanges_PropertyChanged;
			_opcUaSettingsViewModelLan2.PropertyChanged += HasChanges_PropertyChanged;
		}

		private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(nameof(HasChanges));
		}

		public OPCServiceSettingsViewModel OpcUaSettingsViewModelLan1 => _opcUaSettingsViewModelLan1;

		public OPCServiceSettingsViewModel OpcUaSettingsViewModelLan2 => _opcUaSettingsViewModelLan2;

		///<inheritdoc />
		public override string ProfileName => PROFILE_NAME;

		///<inheritdoc />
		public override string ProfileVersion => PROFILE_VERSION_0_0;
	}
}
