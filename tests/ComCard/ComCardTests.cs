using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using AtgCommonModule.AtgComInterface;
using BobComCardModule;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.Navigation;
using CommonUIInterfaces.I18n;
using DeviceStandIn;
using DravaRia;
using DravaRia.AtgCommunication;
using DryIoc;
using IxveRa;
using IxveRa.Commands;
using IxveRa.Profile;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.GeneratedCode;
using Prism.Regions;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyRack;
using WendyProtocolModule.EnhancedDataExechangeProtocol;
using WendyRackModule.Racks.SystemRack;
using Serializer = ByteSerializer.ByteSerializer;

namespace DeviceUtility.Tests.ComCard
{
    /// <summary>
    /// The com cards (IxveRa, ZalmevanComCardModule, ValdeVia, BobComCardModule) and racks (WendyRackModule) against the device stand-in. The com-card
    /// profile and most of its view models, the com-card devices and the protocol implementations
    /// (WendyProtocolModule) hold WPF resource dictionaries and cannot be created here; the jobs run below them: the
    /// auto-discovery part of a configuration, the command bytes, the data exchange commands of 068
    /// on a card link of AtgCommonModule's framing, BobComCardModule's connector and WendyRackModule's racks with the program's factories.
    /// </summary>
    [TestClass]
    public class ComCardTests
    {
        private IContainer _container;

        [TestInitialize]
        public void Init()
        {
            _container = AppContainer.Create();
            _container.RegisterInstance<IRegionManager>(new RegionManager());

            // The i18n manager (which the link's exceptions take), the project and the navigation
            // manager (which a rack takes) hold WPF types and cannot be created here; they stay
            // null. Everything else comes from the App container.
            var appLocator = ServiceLocator.Current;
            var locator = new Mock<IServiceLocator>();
            locator.Setup(x => x.GetInstance<It.IsAnyType>()).Returns(new InvocationFunc(i => appLocator.GetInstance(i.Method.GetGenericArguments()[0])));
            locator.Setup(x => x.GetInstance<Ii18nManager>()).Returns((Ii18nManager)null);
            locator.Setup(x => x.GetInstance<IProjectManager>()).Returns((IProjectManager)null);
            locator.Setup(x => x.GetInstance<INavigationManager>()).Returns((INavigationManager)null);
            ServiceLocator.SetLocatorProvider(() => locator.Object);
        }

        /// <summary>
        /// The connection to one card of the stand-in as the program's socket hands it on: packets of
        /// AtgCommonModule's framing over its TCP layer, received ones to the handlers of their protocol id.
        /// </summary>
        private class CardLink : IAtgSocket, IDisposable
        {
            private readonly IPhysicalLayer _layer;
            private readonly List<Tuple<ushort, Action<byte[]>>> _handlers = new List<Tuple<ushort, Action<byte[]>>>();

            public CardLink(IPhysicalLayer layer, ushort address)
            {
                _layer = layer;
                ConnectedAddr = address;
                Assert.IsTrue(_layer.Connect());
                new Thread(Receive) { IsBackground = true }.Start();
            }

            private void Receive()
            {
                try
                {
                    while (true)
                    {
                        TransportLayerPackage package = TransportLayerPackage.Recv(_layer);
                        List<Action<byte[]>> targets;
                        lock (_handlers) targets = _handlers.Where(x => x.Item1 == package.ProtocolId).Select(x => x.Item2).ToList();
                        targets.ForEach(h => h(package.Payload));
                    }
                }
                catch (Exception)
                {
                    // link closed
                }
            }

            public ushort ConnectedAddr { get; }

            public ConnectionQualityEnum ConnectionQuality => ConnectionQualityEnum.FullConnectivity;

            public IUserInfo CurrentUser => null;

            public event EventHandler<Exception> ConnectionLost { add { } remove { } }

            public event EventHandler WaitDisconnect { add { } remove { } }

            public event EventHandler PingResponse { add { } remove { } }

            public event EventHandler CurrentUserChanged { add { } remove { } }

            public void AddPacketHandler(ushort protocolId, Action<byte[]> packetHandler)
            {
                lock (_handlers) _handlers.Add(Tuple.Create(protocolId, packetHandler));
            }

            public void RemovePacketHandler(Action<byte[]> packetHandler)
            {
                lock (_handlers) _handlers.RemoveAll(x => x.Item2 == packetHandler);
            }

            public void SendPacket(ushort protocolId, byte[] packet)
            {
                new TransportLayerPackage { SourceAddress = 0, DestinationAddress = ConnectedAddr, ProtocolId = protocolId, Payload = packet }.Send(_layer);
            }

            public void Ping()
            {
            }

            public AuthenticationAttemptResult ForceAuthentication(CommonDeviceInterface.DeviceFunctions.ICredentials credentials = null) => AuthenticationAttemptResult.Failed;

            public T GetSharedData<T>() where T : class, new() => throw new NotSupportedException();

            public void Dispose()
            {
                _layer.Disconnect();
            }

            /// <summary>
            /// One data exchange command of WendyProtocolModule as its EnhancedDataExechangeImpl sends it: command
            /// id, sequence number and payload; the answer with its error code goes to the command.
            /// </summary>
            public void Exchange(AbstractDataExchangeCmd cmd)
            {
                var answered = new ManualResetEventSlim();
                Action<byte[]> handler = packet =>
                {
                    cmd.HandleResponse(BitConverter.ToUInt32(packet, 4), packet.Skip(8).ToArray());
                    answered.Set();
                };
                AddPacketHandler((ushort)DataType.EnhancedDataExechange, handler);
                SendPacket((ushort)DataType.EnhancedDataExechange, cmd.GetCmdHeader().Concat(cmd.GetCommandPayload()).ToArray());
                Assert.IsTrue(answered.Wait(5000));
                RemovePacketHandler(handler);
            }
        }

        private CardLink Link(int port, ushort address)
        {
            return new CardLink(_container.Resolve<ITcpPhysicalLayerFactory>().Create("127.0.0.1", port), address);
        }

        private static Info InfoBlock(short major, ushort minor)
        {
            var info = new Info { ComponentAddr = BlockAddress.COMPONENT_INFO, Index = 1 };
            info.Interfaceversion.Major = major;
            info.Interfaceversion.Minor = minor;
            return info;
        }

        private static AtgContainer InfoContainer(Info info)
        {
            var container = new AtgContainer { Index = ComCardContainerIDs.InfoContainer };
            container.SetBlock(info.Address, info);
            return container;
        }

        /// <summary>
        /// The auto-discovery settings of a com-card configuration: written into the configuration,
        /// sent to the card in its container 1 as the device sends it (revised against the card's
        /// container) and read back as the state machine reads it (the service config of that
        /// container).
        /// </summary>
        [TestMethod]
        public void ComCardConfiguration_SentAndReadBack_KeepsItsAutoDiscoverySettings()
        {
            var settings = new AutoDiscoveryViewModel(true) { Enabled = false, DiscoverTime = 42 };
            var config = new AbstractServiceConfig(WendyComCardDevice.ServiceName);
            config.ConfigBson.SetElement("Profile.Name", WendyComCardProfile.PROFILE_NAME);
            settings.WriteToContainer(config.ConfigContainer);

            AtgContainer sent = config.CreateRevisedContainer(new AtgContainer { Index = ComCardContainerIDs.ConfigContainer });
            AbstractServiceConfig read = AbstractServiceConfig.CreateServiceConfig(AtgContainer.FromBytes(sent.GetBytes()), WendyComCardDevice.ServiceName);

            var readSettings = new AutoDiscoveryViewModel(true);
            readSettings.ReadFromContainer(read.ConfigContainer);
            Assert.IsFalse(readSettings.Enabled);
            Assert.AreEqual((ushort)42, readSettings.DiscoverTime);
            Assert.AreEqual("WendyComCardProfile", read.ConfigBson.GetElementValue<string>("Profile.Name"));
        }

        /// <summary>
        /// SetPassword's 52 bytes, as the command execution serialises it: the new password in 32
        /// zero-terminated bytes and SHA1 of new and old password; passwords longer than 31 bytes are
        /// cut, and the hash is taken of what is sent.
        /// </summary>
        [TestMethod]
        public void SetPassword_Bytes_HoldTheNewPasswordAndTheHashOfNewAndOld()
        {
            byte[] bytes = Serializer.ToByte(new SetPassword("old", "secret"));

            Assert.AreEqual(52, bytes.Length);
            CollectionAssert.AreEqual(Encoding.UTF8.GetBytes("secret").Concat(new byte[26]).ToArray(), bytes.Take(32).ToArray());
            CollectionAssert.AreEqual(SHA1.HashData(Encoding.UTF8.GetBytes("secretold")), bytes.Skip(32).ToArray());

            string longPassword = new string('p', 40);
            bytes = Serializer.ToByte(new SetPassword(longPassword, longPassword));
            string sent = new string('p', 31);
            CollectionAssert.AreEqual(Encoding.UTF8.GetBytes(sent).Concat(new byte[1]).ToArray(), bytes.Take(32).ToArray());
            CollectionAssert.AreEqual(SHA1.HashData(Encoding.UTF8.GetBytes(sent + sent)), bytes.Skip(32).ToArray());
        }

        /// <summary>
        /// The rack container (2) of the com card read from the stand-in with WendyProtocolModule's command: the rack
        /// made by the rack manager for the type its status reports, with that type's slots (a card
        /// device, which shows a WPF brush, cannot be placed in them here).
        /// </summary>
        [TestMethod]
        public void Rack_ReadFromTheStandIn_IsMadeForItsTypeWithItsSlots()
        {
            var rackContainer = new AtgContainer { Index = ComCardContainerIDs.RackStatusContainer };
            var rackStatus = new RackStatus { ComponentAddr = 0x0d, Index = 1, Rackno = 1, Racktype = RackTypeEnum.A6500SR };
            rackContainer.SetBlock(rackStatus.Address, rackStatus);
            var comCard = new Card(0, 1);
            comCard.Containers[rackContainer.Index] = rackContainer;

            int port = TestPorts.FreePort();
            AtgContainer received;
            using (var device = new StandInDevice(port, new[] { comCard }))
            {
                device.Start();
                using (CardLink link = Link(port, 0x0001))
                {
                    var cmd = new GetContainerCmd(ComCardContainerIDs.RackStatusContainer, 1);
                    link.Exchange(cmd);
                    Assert.AreEqual(0u, cmd.ErrorCode);
                    received = cmd.Result;
                }
            }

            RackStatus rs = received.AllBlocks.Select(x => x.Item2).OfType<RackStatus>().Single();
            IWendyRack rack = _container.Resolve<IWendyRackManager>().CreateRack((int)rs.Racktype, false);

            Assert.IsInstanceOfType(rack, typeof(SystemRack));
            Assert.AreEqual(1, _container.Resolve<IWendyRackManager>().GetRackType(rack));
            var slots = ((SystemRack)rack).SlotList.ToDictionary(x => x.SlotId);
            Assert.AreEqual((byte?)13, rack.GetPrimaryComCardSlot());
            Assert.AreEqual(4, slots[13].Width);
            Assert.AreEqual(6, slots[3].Width);
        }

        /// <summary>
        /// BobComCardModule's connector on a legacy com card (interface 0.0, its own data exchange) refuses it as
        /// deprecated; a card of another interface is left to the other connectors.
        /// </summary>
        [TestMethod]
        public void LegacyCard_OnTheStandIn_IsRefusedAsDeprecated()
        {
            var comCard = new Card(0, 1);
            comCard.Containers[ComCardContainerIDs.InfoContainer] = InfoContainer(InfoBlock(0, 0));
            int port = TestPorts.FreePort();
            using (var device = new StandInDevice(port, new[] { comCard }) { Legacy = true })
            {
                device.Start();
                using (CardLink link = Link(port, 0x0001))
                {
                    var comInterface = new Mock<IAtgComInterface>();
                    comInterface.Setup(x => x.GetCardConnection(0, 1)).Returns(link);
                    var connector = new BobComCardConnector();

                    Assert.ThrowsException<AtgDeviceisDeprecatedException>(() => connector.Connect(comInterface.Object));

                    comCard.Containers[ComCardContainerIDs.InfoContainer] = InfoContainer(InfoBlock(1, 3));
                    Assert.AreEqual(ConnectionResults.NOT_CONNECTED, connector.Connect(comInterface.Object).ConnectionResult);
                }
            }
        }
    }
}
