/*
 * Represents a relay card device on top of the generic Wendy base device. It supplies the card's
 * state machine states, views and rack width, moves its configuration and metadata containers to
 * and from the card, and maps user rights. Configuration goes out through SendConfig: for each
 * container it reads the copy held by the card, merges block revisions, increments the outgoing
 * revisions and writes the container back, then raises a config-sent state machine event. Status
 * comes in through OnStatusRootChanged, is parsed by a UiStateAggregator, and the aggregator's
 * State change is copied into InnerState. Views bind to the lazily built tab set and to the logic
 * status JSON string.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Xml.Serialization;

using log4net;
using CommonAdministrativeInterface.Reporting;
using CommonDeviceInterface.DeviceFunctions;

using WendyBaseInterface;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using JalbeVex;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;

using DravaRia;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using DravaRia.TunableParameters;

using PelraVia.GeneratedCode;

using CommonUIInterface.MainViewLayout;
using System.Windows;

using GenericUIModule.Views;
using JalbeVex.View;
using GenericUIModule;

namespace TalraRa
{
	public class DixonRelayCardDevice : WendyBaseDevice<AbstractWendyConfig>, ITunableComCardParameter, ITabView, CommonDeviceInterface.Device.IOnlineViewableDevice
	{
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Cache for the Tabs getter, which fills it on the first read.
		/// </summary>
		protected TabViewModel _tabs;

		public DixonRelayCardDevice()
		{
			// Subscribes through the weak PropertyChangedEventManager, so the aggregator does not
			// keep this device alive. Field initializers run before the constructor body, so
			// _stateAggregator is already created here.
			PropertyChangedEventManager.AddHandler(_stateAggregator, StateAggregator_PropertyChanged, "State");
			this.DeviceType = new DixonBaseInterface.DixonRelayCardDeviceType();
		}

		#region Overrides of WendyBaseDevice<object>

		protected override AbstractState CreateInitialState()
		{
			return new StateMachine.InitialState();
		}

		/// <summary>
		/// Every exception leads to the maintenance state; ex is not inspected.
		/// </summary>
		protected override AbstractState CreateErrorState(Exception ex)
		{
			return new StateMachine.MaintenanceState();
		}

		protected override object CreateView()
		{
			return new RelayCardView() { DataContext = this };
		}

		protected override object CreatePreView()
		{
			return new GenericPreView { DataContext = this };
		}

		protected override int RackWidth()
		{
			return 10;
		}

		protected override System.Windows.FrameworkElement CreatePreviewImage()
		{
			return new FrontView() { DataContext = this };
		}

		protected override System.Windows.FrameworkElement CreateFrontPanelView()
		{
			return new FrontView() { DataContext = this };
		}

		/// <summary>
		/// Configs that are not a WendyRelayConfig are ignored without an error or an event. Both
		/// containers go through the same read, merge, increment and write sequence, configuration
		/// first and metadata second.
		/// </summary>
		public override void SendConfig(CommonDeviceInterfaces.Device.IDeviceConfig config)
		{

			WendyRelayConfig cfg = config as WendyRelayConfig;
			if (cfg != null)
			{
				if (log.IsDebugEnabled)
				{
					log.DebugFormat("Send Config to RC: Get current ConfigContainer ({0}) from RC", ConfigBsonHelper.ConfigContainerIndex);
				}
				// The copy currently on the card is read so that MergeBlockRevision can combine
				// its block revisions with the outgoing container before those revisions are
				// incremented.
				AtgContainer relayConfigContainer = this.EnhancedDataExechange.GetContainer(ConfigBsonHelper.ConfigContainerIndex);

				if (log.IsDebugEnabled)
				{
					log.DebugFormat("Send Config to RC: Merging ConfigContainer ({0})", ConfigBsonHelper.ConfigContainerIndex);
				}
				relayConfigContainer.MergeBlockRevision(cfg.ConfigContainer);

				if (log.IsDebugEnabled)
				{
					log.DebugFormat("Send Config to RC: Increment Block Revision in ConfigContainer ({0})", ConfigBsonHelper.ConfigContainerIndex);
				}
				cfg.ConfigContainer.IncrementAllBlockRevision();

				if (log.IsDebugEnabled)
				{
					log.DebugFormat("Send Config to RC: Set ConfigContainer ({0})", ConfigBsonHelper.ConfigContainerIndex);
				}

				// The fixed pauses (1 s, 1 s, 1 s and then 2 s) block the calling thread for at
				// least 5 seconds per call, plus the time of the four container exchanges.
				System.Threading.Thread.Sleep(1000);
				this.EnhancedDataExechange.SetContainer(cfg.ConfigContainer);

				if (log.IsDebugEnabled)
				{
					log.DebugFormat("Send Config to RC: Get current MetaContainer ({0}) from RC", ConfigBsonHelper.MetadataContainerIndex);
				}
				System.Threading.Thread.Sleep(1000);
				AtgContainer relayMetaContainer = this.EnhancedDataExechange.GetContainer(ConfigBsonHelper.MetadataContainerIndex);

				if (log.IsDebugEnabled)
				{
					log.DebugFormat("Send Config to RC: Merging MetaContainer ({0})", ConfigBsonHelper.MetadataContainerIndex);
				}
				relayMetaContainer.MergeBlockRevision(cfg.MetaContainer);

				if (log.IsDebugEnabled)
				{
					log.DebugFormat("Send Config to RC: Increment Block Revision in MetaContainer ({0})", ConfigBsonHelper.MetadataContainerIndex);
				}
				cfg.MetaContainer.IncrementAllBlockRevision();

				if (log.IsDebugEnabled)
				{
					log.DebugFormat("Send Config to RC: Set MetaContainer ({0})", ConfigBsonHelper.MetadataContainerIndex);
				}
				System.Threading.Thread.Sleep(1000);
				this.EnhancedDataExechange.SetContainer(cfg.MetaContainer);
				Thread.Sleep(2000);
				// Raised only after both containers are written, so the state machine reacts to a
				// completed transfer.
				this.OnStateMachineEvent(new OnConfigSendEvent());
			}
		}

		/// <summary>
		/// Returns null unless the device is Online, so callers must handle a null config.
		/// </summary>
		public override CommonDeviceInterfaces.Device.IDeviceConfig RecvConfig()
		{
			if (this.OnlineState == CommonDeviceInterface.Device.OnlineStateEnum.Online)
			{
				return new WendyRelayConfig()
				{
					ConfigContainer = this.EnhancedDataExechange.GetContainer(ConfigBsonHelper.ConfigContainerIndex),
					MetaContainer = this.EnhancedDataExechange.GetContainer(ConfigBsonHelper.MetadataContainerIndex)
				};
			}

			return null;
		}

		/// <summary>
		/// Writes an empty BSON document to block (10, 1, 0). After a 500 ms pause it sends a fresh
		/// metadata container whose only block is a new MetaDataZip16k at (10, 2, 0).
		/// </summary>
		public override void DeleteConfiguration()
		{
			{
				BasisInfo basisInfo = new BasisInfo()
				{
					bsonDoc = new BsonParser.BsonDocument(),
					Address = new BlockAddress(10, 1, 0)
				};
				this.EnhancedDataExechange.SetBlock(basisInfo);
			}

			{
				System.Threading.Thread.Sleep(500);

				AtgContainer metaContainer = new AtgContainer
				{
					Index = ConfigBsonHelper.MetadataContainerIndex
				};

				metaContainer.SetBlock(new BlockAddress(10, 2, 0), new MetaDataZip16k());
				this.EnhancedDataExechange.SetContainer(metaContainer);
			}
		}

		/// <summary>
		/// After the reset command, raises the same config-sent event that SendConfig uses, so the
		/// state machine takes the same path as after a configuration upload.
		/// </summary>
		public override void ResetDeviceToFactoryDefault()
		{
			this.CommandExecution.ExcuteCmd(new ResetToFactoryDefaultCommand());

			this.OnStateMachineEvent(new OnConfigSendEvent());
		}

		/// <summary>
		/// The base handling runs first, then the new status tree is parsed. Any resulting State
		/// change reaches InnerState through StateAggregator_PropertyChanged.
		/// </summary>
		protected override void OnStatusRootChanged()
		{
			base.OnStatusRootChanged();
			_stateAggregator.Parse(this.StatusRoot);
		}

		private void StateAggregator_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			InnerState = _stateAggregator.State;
		}

		public override bool CanCreateVirtualClone()
		{
			return true;
		}
		
		/// <summary>
		/// The clone gets a new key built from this device's XmlKey module type and subtype, and a
		/// copy of RunningConfigGen when one exists. No other settings, such as rack, slot or
		/// socket, are set on it here.
		/// </summary>
		public override CommonDeviceInterfaces.Device.IDevice CreateVirtualClone()
		{
			DixonRelayCardDevice clone = new DixonRelayCardDevice();
			clone.Key = new AtgDeviceKey(this.XmlKey.Modultype, this.XmlKey.Subtype);
			if (this.RunningConfigGen != null)
			{
				clone.RunningConfigGen = this.RunningConfigGen.Clone();
			}

			return clone;
		}
		#endregion
		

		public override bool IsSupportedReportType<T>()
		{
			// IsAssignableFrom is true when T is one of the two report source types or a base type
			// or interface of either. For example, T = object returns true.
			return typeof(T).IsAssignableFrom(typeof(ConfigReportRelaySource)) || typeof(T).IsAssignableFrom(typeof(StatusReportSource));
		}


		#region ITunableDevice Members

		/// <summary>
		/// There is no tunable config in the relay card.
		/// </summary>
		public TunableCheckResult CheckTunableChanges(CommonDeviceInterfaces.Device.IDeviceConfig config)
		{
			// Returns Equal for every config, including null, so no tuning difference is ever
			// reported.
			return TunableCheckResult.Equal;
		}

		public void SendTuningConfig(CommonDeviceInterfaces.Device.IDeviceConfig config, bool rebootAfterSending)
		{
			// Tuning uses the full SendConfig, with its merge sequence and its delays.
			this.SendConfig(config);
		}
		#endregion
		#region Implementation of ITunableComCardParameter

		public string ActiveComCardName
           {
               get { return this.DisplayName; }
           }
		#endregion

		#region Implementation of IRequiresSpecificComCard

		public bool IsComCardCompatibleToDevice()
		{
			// Checks the compatibility of the other com cards in the same system with the shared
			// helper.
			return DixonBaseInterface.DixonCompabilityHelper.IsEveryComCardInCorrespondingSystemCompatible(this);
		}

		#endregion

		#region User rights
		/// <summary>
		/// Configuring and deleting need the same WriteCards_KeySwitch right, while reset is
		/// refused for every user.
		/// </summary>
		public override bool IsUserAllowedToConfigure()
		{
			return this.SystemUserHasRight(CommonDeviceInterface.Device.UserRights.WriteCards_KeySwitch);
		}

		public override bool IsUserAllowedToReset()
		{
			return false;
		}

		public override bool IsUserAllowedToDeleteConfiguration()
		{
			return this.SystemUserHasRight(CommonDeviceInterface.Device.UserRights.WriteCards_KeySwitch);
		}
		#endregion



		#region Tabs

        [XmlIgnore]
		public TabViewModel Tabs
		{
			get
			{
				// Built once and then reused. The last three tabs are shown only when developer
				// mode is on, because they set DeveloperModeRequired.
				if (_tabs == null)
				{
					_tabs = new TabViewModel {
                        new LazyTabItem<GenericStatusView>(this, "lblOverview"),
                        new LazyTabItem<GenericDetailsView>(this, "lblDetails"),
                        new LazyTabItem<DeveloperCfgView>(this, "lblDeveloperCfgView")
                        { 
                            DeveloperModeRequired = true 
                        },
                        new LazyTabItem<GenericDeveloperStatusView>(this, "lblDeveloperStatusView")
                        { 
                            DeveloperModeRequired = true
                        },
                        new LazyTabItem<GenericBsonView>(this, "lblDeveloperBsonView")
                        { 
                            DeveloperModeRequired = true
                        }
                    };
				}
				return _tabs;
			}
		}
		#endregion
		
		public event EventHandler ConfigurationChanged;
		
		public void RaiseConfigurationChanged()
		{
            // Does nothing when there are no subscribers.
            if (ConfigurationChanged != null)
                ConfigurationChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Created by a field initializer so that the constructor can subscribe to it.
		/// </summary>
		private readonly UiStateAggregator _stateAggregator = new UiStateAggregator();
		private string _latestLogicStatusJson;

		public string LatestLogicStatusJson
		{
			get
			{
				return this._latestLogicStatusJson;
			}
			set
			{
				this._latestLogicStatusJson = value;
				this.RaisePropertyChanged("LatestLogicStatusJson");
			}
		}


		public void UpdateLatestLogicStatusJson(BobRelayStatusData logicStatusBlock)
		{
			// The helper returns null for a null block, so the property becomes null and a change
			// notification is still raised.
			LatestLogicStatusJson = RelayCardDeviceStatusBlockHelper.GetLogicStatusJson(logicStatusBlock);
		}
	}
}
