/*
 * Wraps one temperature-processing card as a device: it builds the card's views and tabs, moves
 * configuration containers to and from the card through EnhancedDataExechange, and answers tuning,
 * compatibility and user-right questions. Status flows in through StatusRoot. Each new status tree
 * is parsed by a UiStateAggregator, and its State change is copied into InnerState. A state
 * machine starts in InitialState and goes to MaintenanceState on any error. Tuning calls pass the
 * device's data exchange and configs to ConfigUpdateHelper, which checks changes against
 * DixonTempProcWhiteList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.MainViewLayout;
using CommonUIInterfaces.I18n;
using Prism.Ioc;
using Prism.Modularity;
using GalveTo.View;
using System.Windows;
using GenericUIModule;
using GenericUIModule.ViewModels;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using PelraVia.GeneratedCode;
using GenericUIModule.Views;
using WendyBaseInterface.Config;
using WendyBaseInterface;
using GalveTo.StateMachine;
using WendyProfileModule;
using System.ComponentModel;
using DravaRia.TunableParameters;
using FenbeRio.ConfigDifference;
using System.Xml.Serialization;
using GalveTo.ConfigDifference;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using DixonBaseInterface;
using CommonUIInterface.Navigation;
using CommonDeviceInterface.Device;
using DixonBaseInterface.DixonProtocol.EnhancedDataExechangeProtocol;

namespace GalveTo
{
    public class DixonTempProcDevice : WendyBaseDevice<WendyBaseInterface.Config.AbstractWendyConfig>, ITunableParamatersDevice,
        IRequiresSpecificComCard, ITabView
    {
        /// <summary>
        /// Backing field for Tabs; it stays null until Tabs is first read.
        /// </summary>
        protected TabViewModel _tabs;


        public DixonTempProcDevice()
        {
            // The aggregator is created before the handler is attached.
            // PropertyChangedEventManager holds the listener weakly, so the aggregator's event
            // does not keep the device alive. Only changes to the aggregator's State property
            // reach StateAggregator_PropertyChanged.
            _stateAggregator = new UiStateAggregator();
            PropertyChangedEventManager.AddHandler(_stateAggregator, StateAggregator_PropertyChanged, nameof(UiStateAggregator.State));

            DeviceType = new DixonBaseInterface.DixonTempProcCardDeviceType();
        }

        protected UiStateAggregator _stateAggregator;

        protected override void OnStatusRootChanged()
        {
            base.OnStatusRootChanged();

            // Every new status tree is parsed again, which is how InnerState follows the card's
            // status.
            _stateAggregator.Parse(StatusRoot);
        }

        protected void StateAggregator_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Copies the aggregated state into InnerState each time the aggregator reports a new
            // State.
            InnerState = _stateAggregator.State;
        }

        protected override DravaRia.StateMaschine.AbstractState CreateInitialState()
        {
            return new global::GalveTo.StateMachine.InitialState();
        }
        /// <summary>
        /// The exception is not inspected, so any error leads to MaintenanceState.
        /// </summary>
        protected override DravaRia.StateMaschine.AbstractState CreateErrorState(Exception ex)
        {
            return new global::GalveTo.StateMachine.MaintenanceState();
        }

        protected override object CreateView()
        {
            return new global::GalveTo.View.DixonTempProcCardView() { DataContext = this };
        }

        protected override object CreatePreView()
        {
            return new GenericPreView() { DataContext = this };
        }

        protected override int RackWidth()
        {
            return 6;
        }

        protected override FrameworkElement CreatePreviewImage()
        {
            return new global::GalveTo.View.FrontView() { DataContext = this };
        }

        protected override FrameworkElement CreateFrontPanelView()
        {
            return new global::GalveTo.View.FrontView() { DataContext = this };
        }

        public override void SendConfig(IDeviceConfig config)
        {
            // Configs that are not AbstractWendyConfig are ignored without error.
            if (config is WendyBaseInterface.Config.AbstractWendyConfig wendyConfig)
            {
                EnhancedDataExechange.SetContainer(wendyConfig.ConfigContainer);
            }
        }

        public override IDeviceConfig RecvConfig()
        {
            // In any other online state this returns null instead of a config.
            if (OnlineState == OnlineStateEnum.Online)
            {
                // Reads container index 1, the same index that DeleteConfiguration overwrites.
                var container = EnhancedDataExechange.GetContainer(1);
                return new WendyBaseInterface.Config.WendyConfig() { ConfigContainer = container };
            }
            return null;
        }

        public override void DeleteConfiguration()
        {
            // Writes a new container that has only Index = 1 set in place of the stored
            // configuration. It then blocks the calling thread for 3 seconds before returning.
            EnhancedDataExechange.SetContainer(new DravaRia.AtgCommunication.AtgContainer() { Index = 1 });
            System.Threading.Thread.Sleep(3000);
        }

        public override void ResetDeviceToFactoryDefault()
        {
            // Sends the factory-default reset command and then, like DeleteConfiguration, blocks
            // the calling thread for 3 seconds.
            CommandExecution.ExcuteCmd(new WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol.ResetToFactoryDefaultCommand(), null, 0);
            System.Threading.Thread.Sleep(3000);
        }

        public override bool CanCreateVirtualClone()
        {
            return true;
        }

        public override IDevice CreateVirtualClone()
        {
            // The clone is a new device keyed from XmlKey's module type and subtype. Only the key
            // and RunningConfigGen are set here, so rack, slot and socket are not carried over.
            var clone = new DixonTempProcDevice()
            {
                Key = new DravaRia.AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype),
            };
            // RunningConfigGen.Clone() is called only when a generator is present; otherwise the
            // clone keeps its own initial value.
            if (RunningConfigGen != null)
            {
                clone.RunningConfigGen = this.RunningConfigGen.Clone();
            }
            return clone;
        }
        public virtual bool CheckVersion(short major, ushort minor, ushort build, ushort revision)
        {
            return (major == 1) && (minor == 3) && (build == 0) && (revision == 0);
        }
        /// <summary>
        /// Kept out of XML serialization. The tab set is built on the first read and then reused.
        /// </summary>
        [XmlIgnore]
        public TabViewModel Tabs
        {
            get
            {
                if (_tabs == null)
                {
                    // The last three tabs set DeveloperModeRequired.
                    _tabs = new TabViewModel()
                    {
                        new LazyTabItem<GenericStatusView>(this, "lblOverview"),
                        new LazyTabItem<GenericDetailsView>(this, "lblDetails"),
                        new LazyTabItem<GenericTimeDataView>(this, "lblTimeData"),
                        new LazyTabItem<global::GalveTo.View.DeveloperCfgView>(this, "lblDeveloperCfgView") { DeveloperModeRequired = true},
                        new LazyTabItem<GenericDeveloperStatusView>(this, "lblDeveloperStatusView"){ DeveloperModeRequired = true },
                        new LazyTabItem<GenericBsonView>(this, "lblDeveloperBsonView"){ DeveloperModeRequired = true },
                    };
                }
                return _tabs;
            }
        }


        protected override void InitDataExechange()
        {
            // Resolves the data exchange from the service locator as IDixonDataExechange, the type
            // that SendTuningConfigBlocks casts it back to.
            EnhancedDataExechange = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDixonDataExechange>();

        }


        public void SendTuningConfigBlocks(IEnumerable<DravaRia.AtgCommunication.AbstractBlock> tunableBlocksToSend)
        {
            // If EnhancedDataExechange is not an IDixonDataExechange, the helper receives null.
            ConfigUpdateHelper.SendTuningConfigBlocks(this.EnhancedDataExechange as DixonBaseInterface.DixonProtocol.EnhancedDataExechangeProtocol.IDixonDataExechange, tunableBlocksToSend);
        }

        public Tuple<TunableCheckResult, IEnumerable<Tuple<short, DravaRia.AtgCommunication.AbstractBlock>>> CheckTunableChanges(IDeviceConfig currentConfig, IDeviceConfig newConfig)
        {
            // Both configs must be WendyConfig; otherwise the result is NonTunableChanges with
            // a null block list.
            if (currentConfig is WendyConfig currentWendyConfig && newConfig is WendyConfig newWendyConfig)
            {
                var currentBlocks = currentWendyConfig.ConfigContainer;
                var newBlocks = newWendyConfig.ConfigContainer;
                // Compares the two containers against the card's whitelist. The helper returns
                // both the check result and the affected blocks.
                return ConfigUpdateHelper.CheckTunableChanges(currentBlocks, newBlocks, DixonTempProcWhiteList.WhiteList);
            }
            return Tuple.Create(TunableCheckResult.NonTunableChanges, (IEnumerable<Tuple<short, DravaRia.AtgCommunication.AbstractBlock>>)null);
        }


        public void CopyBlockRevisions(IDeviceConfig currentConfig, IDeviceConfig newConfig)
        {
            // Copying and incrementing block revisions are both left to ConfigUpdateHelper.
            ConfigUpdateHelper.CopyBlockRevisions(currentConfig, newConfig);
        }

        public void IncrementBlockRevisions(IDeviceConfig config, IEnumerable<Tuple<short, DravaRia.AtgCommunication.AbstractBlock>> blocksToIncrement)
        {
            ConfigUpdateHelper.IncrementBlockRevisions(config, blocksToIncrement);
        }

        public bool IsComCardCompatibleToDevice()
        {
            // Leaves the check to DixonCompabilityHelper and passes this device.
            return DixonCompabilityHelper.IsEveryComCardInCorrespondingSystemCompatible(this);
        }

        public override bool IsUserAllowedToConfigure()
        {
            // Configure, delete and reset all require the same WriteCards_KeySwitch right.
            return SystemUserHasRight(UserRights.WriteCards_KeySwitch);

        }

        public override bool IsUserAllowedToDeleteConfiguration()
        {
            return SystemUserHasRight(UserRights.WriteCards_KeySwitch);
        }

        public override bool IsUserAllowedToReset()
        {
            return SystemUserHasRight(UserRights.WriteCards_KeySwitch);
        }
    }
}
