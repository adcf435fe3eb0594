/*
 * Device model for this card type, built on WendyBaseDevice. It supplies the state machine's
 * initial and error states, the card, preview and front views, the tab set and configuration
 * transfer over EnhancedDataExechange. A UiStateAggregator parses each new status tree, and its
 * State value is copied into InnerState through a PropertyChanged subscription. Configuration is
 * written as a container and read back from container 1, the read only while online. Delete and
 * reset send their request and then block the calling thread for a fixed pause. Configure, delete
 * and reset all require the WriteCards_KeySwitch right.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;
using DravaRia;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.MainViewLayout;
using GenericUIModule;
using GenericUIModule.Views;
using log4net;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyProfileModule;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using LanviVia.StateMachine;

namespace LanviVia
{
    public class WendyTempProcDevice : WendyBaseDevice<AbstractWendyConfig>, ITabView
    {
        protected TabViewModel _tabs;
        private readonly UiStateAggregator _stateAggregator = new UiStateAggregator();

        public WendyTempProcDevice() {
            // Subscribes only to changes of State, through WPF's weak event manager, so no strong
            // reference is held on this device.
            PropertyChangedEventManager.AddHandler(_stateAggregator, StateAggregator_PropertyChanged, "State");
            DeviceType = new WendyTempProcDeviceType();
        }

        

        protected override void OnStatusRootChanged() {
            // The base call runs first. Then the aggregator parses the new tree, which can change
            // State and so InnerState.
            base.OnStatusRootChanged();
            _stateAggregator.Parse(StatusRoot);
        }

        private void StateAggregator_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            InnerState = _stateAggregator.State;
        }

        #region implementation for base device
        protected override AbstractState CreateInitialState()
        {
            return new InitialState();
        }

        /// <summary>
        /// Every exception leads to MaintenanceState; the exception itself is not used.
        /// </summary>
        protected override AbstractState CreateErrorState(Exception ex)
        {
            return new MaintenanceState();
        }

        protected override object CreateView() {
            return new View.WendyTempProcCardView { DataContext = this };
        }

        protected override object CreatePreView() {
            return new GenericPreView { DataContext = this };
        }

        protected override int RackWidth() {
            return 6;
        }

        /// <summary>
        /// The preview image and the front panel use the same FrontView type, and each call creates
        /// a new instance bound to this device.
        /// </summary>
        protected override FrameworkElement CreatePreviewImage()
        {
            return new View.FrontView {DataContext = this};
        }

        protected override FrameworkElement CreateFrontPanelView()
        {
            return new View.FrontView {DataContext = this};
        }
        #endregion

        /// <summary>
        /// Marked XmlIgnore, so XML serialization leaves the tabs out.
        /// </summary>
        [XmlIgnore]
        public TabViewModel Tabs {
            get {
                // The tabs are built on first access, and later calls return the same
                // TabViewModel. The last three tabs set DeveloperModeRequired.
                if (_tabs == null) {
                    _tabs = new TabViewModel {
                        new LazyTabItem<GenericStatusView>(this, "lblOverview"),
                        new LazyTabItem<GenericDetailsView>(this, "lblDetails"),
                        new LazyTabItem<GenericTimeDataView>(this, "lblTimeData"),
                        new LazyTabItem<View.DeveloperCfgView>(this, "lblDeveloperCfgView") { DeveloperModeRequired = true },
                        new LazyTabItem<GenericDeveloperStatusView>(this, "lblDeveloperStatusView") { DeveloperModeRequired = true },
                        new LazyTabItem<GenericBsonView>(this, "lblDeveloperBsonView") { DeveloperModeRequired = true }
                        };
                }
                return _tabs;
            }
        }
        
        public override void SendConfig(IDeviceConfig config) {
            // A config that is not an AbstractWendyConfig is ignored without error.
            var ag = config as AbstractWendyConfig;
            if (ag != null) {
                EnhancedDataExechange.SetContainer(ag.ConfigContainer);
            }
        }

        public override IDeviceConfig RecvConfig() {
            // Returns null unless the device is Online, so callers must handle a missing config.
            // It reads container index 1, the index that DeleteConfiguration overwrites.
            if (OnlineState == OnlineStateEnum.Online) {
                var container = EnhancedDataExechange.GetContainer(1);
                return new WendyConfig {ConfigContainer = container};
            }
            return null;
        }

        public override void DeleteConfiguration()
        {
            // Deleting writes a new AtgContainer with only Index 1 set over the stored
            // configuration. The calling thread then sleeps for one second.
            EnhancedDataExechange.SetContainer(new AtgContainer {Index = 1});
            System.Threading.Thread.Sleep(1000);
        }

        public override void ResetDeviceToFactoryDefault()
        {
            // After issuing the command, the calling thread sleeps for three seconds before
            // returning.
            this.CommandExecution.ExcuteCmd(new ResetToFactoryDefaultCommand(), null);
            System.Threading.Thread.Sleep(3000);
        }

        public override bool CanCreateVirtualClone() {
            return true;
        }

        public override IDevice CreateVirtualClone() {
            // The clone builds its key from XmlKey's module type and subtype, and copies
            // RunningConfigGen through Clone when one is present. Rack, slot and socket are not
            // carried over.
            var clone = new WendyTempProcDevice() {Key = new AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype)};
            if (RunningConfigGen != null) {
                clone.RunningConfigGen = RunningConfigGen.Clone();
            }
            return clone;
        }

        public override bool IsUserAllowedToConfigure()
        {
            // Configure, delete and reset all need the same WriteCards_KeySwitch right.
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
