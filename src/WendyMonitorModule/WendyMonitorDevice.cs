using System;
using System.Windows;
using DravaRia;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using BsonParser;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyMonitorModule.StateMachine;
using WendyMonitorModule.View;

namespace WendyMonitorModule
{
    /// <summary>
    /// Device of the Wendy monitor card, base of the Zalmevan and Dixon monitor cards. Its state
    /// machine reads the configuration container and the status tree and keeps them current.
    /// </summary>
    public class WendyMonitorDevice : WendyBaseDevice<AbstractWendyConfig>, IDebugStatusSource
    {
        public WendyMonitorDevice()
        {
            DeviceType = new WendyMonitorDeviceType();
        }

        #region implementation for base device
        protected override AbstractState CreateInitialState()
        {
            return new InitialState();
        }

        /// <summary>
        /// Any exception drops the state machine into maintenance.
        /// </summary>
        protected override AbstractState CreateErrorState(Exception ex)
        {
            return new MaintenanceState();
        }

        protected override object CreateView()
        {
            return new WendyMonitorCardView { DataContext = this };
        }

        protected override object CreatePreView()
        {
            return new FrontView { DataContext = this };
        }

        protected override int RackWidth()
        {
            // Width the card takes in the rack view.
            return 6;
        }

        protected override FrameworkElement CreatePreviewImage()
        {
            return new FrontView { DataContext = this };
        }

        protected override FrameworkElement CreateFrontPanelView()
        {
            return new FrontView { DataContext = this };
        }
        #endregion

        /// <summary>
        /// Checks the interface version of a card found in a slot; each card family accepts its
        /// own versions, the plain monitor device none.
        /// </summary>
        public virtual bool CheckInterfaceVersion(short major, ushort minor, ushort build, ushort revision)
        {
            return false;
        }

        /// <summary>
        /// Adds the card family's debug status flags to the status metadata; the plain monitor card
        /// has none.
        /// </summary>
        public virtual void AddDebugStatusFlags(BsonDocument StatusMetaData)
        {
        }

        public override void SendConfig(IDeviceConfig config)
        {
            var wendyConfig = config as AbstractWendyConfig;
            if (wendyConfig != null)
            {
                EnhancedDataExechange.SetContainer(wendyConfig.ConfigContainer);
            }
        }

        public override IDeviceConfig RecvConfig()
        {
            // The configuration lives in container 1, the one GetConfigState reads.
            if (OnlineState == OnlineStateEnum.Online)
            {
                return new WendyConfig { ConfigContainer = EnhancedDataExechange.GetContainer(1) };
            }
            return null;
        }

        public override void DeleteConfiguration()
        {
            // Deleting writes an empty container 1.
            EnhancedDataExechange.SetContainer(new AtgContainer { Index = 1 });
            System.Threading.Thread.Sleep(1000);
        }

        public override void ResetDeviceToFactoryDefault()
        {
            CommandExecution.ExcuteCmd(new ResetToFactoryDefaultCommand(), null);
            System.Threading.Thread.Sleep(3000);
        }

        public override bool CanCreateVirtualClone()
        {
            return true;
        }

        public override IDevice CreateVirtualClone()
        {
            // The clone keeps module type and subtype only, so it stays offline.
            var clone = new WendyMonitorDevice { Key = new AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype) };
            if (RunningConfigGen != null)
            {
                clone.RunningConfigGen = RunningConfigGen.Clone();
            }
            return clone;
        }

        public override bool IsUserAllowedToConfigure()
        {
            return SystemUserHasRight(UserRights.WriteCards_KeySwitch);
        }

        public override bool IsUserAllowedToDeleteConfiguration()
        {
            return SystemUserHasRight(UserRights.WriteCards_KeySwitch);
        }

        public override bool IsUserAllowedToReset()
        {
            return SystemUserHasRight(UserRights.ResetToFactoryDefaultCP_KeySwitch);
        }
    }
}
