using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using DravaRia;
using DravaRia.AtgCommunication;
using DeviceUtilityConfigureModule.Helper;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.MainViewLayout;
using GenericUIModule.Views;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendySystem;
using IxveRa.StateMachine;
using IxveRa.Views;

namespace IxveRa
{
    /// <summary>
    /// Device of the Wendy com card, base of the Zalmevan and Dixon com cards. Its configuration is
    /// a service config in container 1; its state machine checks the interface version, registers
    /// for block events, reads that config with the status tree and keeps them current.
    /// </summary>
    public class WendyComCardDevice : WendyBaseDevice<AbstractServiceConfig>, ITabView, IIpConnectable, ILicenseApplicableDevice
    {
        /// <summary>
        /// Name under which the com card's configuration is kept in the service data of container 1.
        /// </summary>
        public const string ServiceName = "ComCardService";

        /// <summary>
        /// The card family's part of a licence key's checksum (the systems' licence dialog); the
        /// card itself checks the licence.
        /// </summary>
        public virtual string LicensePrefix => "CC";

        protected TabViewModel _tabs;

        public WendyComCardDevice()
        {
            DeviceType = new WendyComCardDeviceType();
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
            return new WendyComCardView { DataContext = this };
        }

        protected override object CreatePreView()
        {
            return new FrontView { DataContext = this };
        }

        protected override int RackWidth()
        {
            // The com card slots of the system rack are 4 wide.
            return 4;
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
        /// Tabs are view-only and are kept out of the XML project file.
        /// </summary>
        [XmlIgnore]
        public virtual TabViewModel Tabs
        {
            get
            {
                if (_tabs == null)
                {
                    _tabs = new TabViewModel
                    {
                        new LazyTabItem<GenericStatusView>(this, "lblOverview"),
                        new LazyTabItem<GenericDetailsView>(this, "lblDetails"),
                        new LazyTabItem<DeveloperCfgView>(this, "lblDeveloperCfgView") { DeveloperModeRequired = true },
                        new LazyTabItem<GenericDeveloperStatusView>(this, "lblDeveloperStatusView") { DeveloperModeRequired = true },
                        new LazyTabItem<GenericBsonView>(this, "lblDeveloperBsonView") { DeveloperModeRequired = true }
                    };
                }
                return _tabs;
            }
        }

        /// <summary>
        /// Checks the interface version read from the card's info block. The system accepts the
        /// interfaces 1.0 to 1.5 (the Zalmevan card 1.1 and 1.2, the Dixon card 1.3 to 1.5); the
        /// plain Wendy com card is the remaining 1.0.
        /// </summary>
        public virtual bool CheckInterfaceVersion(short major, ushort minor, ushort build, ushort revision)
        {
            return major == 1 && minor == 0 && build == 0 && revision == 0;
        }

        #region IIpConnectable
        /// <summary>
        /// The primary and secondary IP address of the running configuration (block 11.4), each with
        /// the port of the configuration service (block 11.10); none without a configuration.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<Uri> Addresses
        {
            get
            {
                var container = RunningConfig?.ConfigContainer;
                var ipConfig = container?.AllBlocks.Select(x => x.Item2).OfType<IPConfig>().FirstOrDefault(x => x.ComponentAddr == 11 && x.Index == 4);
                var service = container?.AllBlocks.Select(x => x.Item2).OfType<NetworkServiceCfg>().FirstOrDefault(x => x.ComponentAddr == 11 && x.Index == 10);
                if (ipConfig == null || service == null)
                {
                    return Enumerable.Empty<Uri>();
                }
                return new[] { ipConfig._ipAddrPrimaryMaster, ipConfig._ipAddrSecondaryMaster }
                    .Where(ip => ip != 0)
                    .Select(ip => new Uri(string.Format("atg://{0}:{1}", IPHelper.ParseIpToString(ip), service._Port)))
                    .ToList();
            }
        }

        /// <summary>
        /// The link belongs to the system above the rack of this card.
        /// </summary>
        public bool IsConnectedViaFtdi()
        {
            IDeviceContainer parent = Parent;
            while (parent is IDevice device && !(parent is IWendySystem))
            {
                parent = ProjectMgr.CurrentProject.GetParent(device);
            }
            return (parent as IWendySystem)?.IsConnectedViaFtdi() ?? false;
        }
        #endregion

        /// <summary>
        /// The configuration is revised against the card's current container 1 and sent as a
        /// whole; the state machine then reads it back.
        /// </summary>
        public override void SendConfig(IDeviceConfig config)
        {
            var serviceConfig = config as AbstractServiceConfig;
            if (serviceConfig != null)
            {
                var current = EnhancedDataExechange.GetContainer(ComCardContainerIDs.ConfigContainer);
                EnhancedDataExechange.SetContainer(serviceConfig.CreateRevisedContainer(current));
                OnStateMachineEvent(new OnConfigSendEvent());
            }
        }

        public override IDeviceConfig RecvConfig()
        {
            // Returns null when the card is not online.
            if (OnlineState == OnlineStateEnum.Online)
            {
                return AbstractServiceConfig.CreateServiceConfig(EnhancedDataExechange.GetContainer(ComCardContainerIDs.ConfigContainer), ServiceName);
            }
            return null;
        }

        /// <summary>
        /// Deleting sends an empty service configuration, then blocks the calling thread for 1 s.
        /// </summary>
        public override void DeleteConfiguration()
        {
            SendConfig(new AbstractServiceConfig(ServiceName));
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
            var clone = new WendyComCardDevice { Key = new AtgDeviceKey(XmlKey.Modultype, XmlKey.Subtype) };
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
