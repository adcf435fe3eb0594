using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using AtgCommonModule.AtgComInterface;
using CommonDeviceInterface.DeviceFunctions;
using DeviceStandIn;
using DravaRia.AtgCommunication;
using DryIoc;
using IxveRa;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PelraVia.GeneratedCode;
using RalveZo;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyProtocolModule.EnhancedCommandExecutionProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;
using ZalneTia.BootLoaderCommands;

namespace DeviceUtility.Tests.WendyProtocol
{
    /// <summary>
    /// A card's connection as AtgCommonModule's AtgSocket gives it, over a link of the program's TCP layer to the
    /// device stand-in (AtgComInterface, which shares the link among the cards in the program, holds
    /// a WPF dictionary and cannot be created here): it pings the com card as the com interface does,
    /// hands the packets of its card to the handlers of their protocol id, keeps what it sent and
    /// reports the end of the link.
    /// </summary>
    internal sealed class StandInSocket : IAtgSocket, IDisposable
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        private readonly IPhysicalLayer _layer;
        private readonly List<Tuple<ushort, Action<byte[]>>> _handlers = new List<Tuple<ushort, Action<byte[]>>>();
        private readonly Dictionary<Type, object> _shared = new Dictionary<Type, object>();
        private readonly Timer _ping;
        private volatile bool _closed;

        public StandInSocket(IContainer container, int port, ushort card)
        {
            ConnectedAddr = card;
            _layer = container.Resolve<ITcpPhysicalLayerFactory>().Create("127.0.0.1", port);
            Assert.IsTrue(_layer.Connect());
            new Thread(Receive) { IsBackground = true }.Start();
            _ping = new Timer(_ => Ping(), null, 1000, 1000);
        }

        public ushort ConnectedAddr { get; }

        public ConnectionQualityEnum ConnectionQuality => _layer.ConnectionQuality;

        public IUserInfo CurrentUser => null;

        /// <summary>Data exchange commands sent: command id, then its payload.</summary>
        public ConcurrentQueue<byte[]> Exchanged { get; } = new ConcurrentQueue<byte[]>();

        public event EventHandler<Exception> ConnectionLost;

        public event EventHandler WaitDisconnect { add { } remove { } }

        public event EventHandler PingResponse { add { } remove { } }

        public event EventHandler CurrentUserChanged { add { } remove { } }

        /// <summary>A protocol of WendyProtocolModule on a socket: its constructor holds WPF, so its fields are set here.</summary>
        public static T Protocol<T>(IAtgSocket socket = null) where T : class
        {
            var protocol = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            GC.SuppressFinalize(protocol);
            foreach (string field in new[] { "pendingCmd", "socketMutex" })
            {
                FieldInfo info = typeof(T).GetField(field, Private);
                info.SetValue(protocol, Activator.CreateInstance(info.FieldType));
            }
            typeof(T).GetProperty("Socket").SetValue(protocol, socket);
            return protocol;
        }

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
            if (protocolId == 18)
            {
                Exchanged.Enqueue(packet.Take(2).Concat(packet.Skip(4)).ToArray());
            }
            Send(ConnectedAddr, protocolId, packet);
        }

        public void Ping() => Send(1, (ushort)ProtocolIds.CmdProtocolPing, new byte[2]);

        public AuthenticationAttemptResult ForceAuthentication(ICredentials credentials = null) => AuthenticationAttemptResult.Failed;

        public T GetSharedData<T>() where T : class, new()
        {
            lock (_shared)
            {
                if (!_shared.TryGetValue(typeof(T), out object data))
                {
                    _shared[typeof(T)] = data = new T();
                }
                return (T)data;
            }
        }

        public void Dispose()
        {
            _closed = true;
            _ping.Dispose();
            _layer.Disconnect();
        }

        private void Send(ushort card, ushort protocolId, byte[] packet)
        {
            lock (_layer)
            {
                new TransportLayerPackage { SourceAddress = 0, DestinationAddress = card, ProtocolId = protocolId, Payload = packet }.Send(_layer);
            }
        }

        private void Receive()
        {
            try
            {
                while (true)
                {
                    TransportLayerPackage package = TransportLayerPackage.Recv(_layer);
                    List<Action<byte[]>> handlers;
                    lock (_handlers) handlers = _handlers.Where(x => x.Item1 == package.ProtocolId && package.SourceAddress == ConnectedAddr).Select(x => x.Item2).ToList();
                    handlers.ForEach(h => h(package.Payload));
                }
            }
            catch (Exception ex)
            {
                _ping.Dispose();
                if (!_closed)
                {
                    ConnectionLost?.Invoke(this, ex);
                }
            }
        }
    }

    /// <summary>
    /// Jobs of the ComCard Pro's system card and the com cards on the device stand-in, through the
    /// program's protocols on a link of its TCP layer: the devices that run them hold WPF and are
    /// left unconstructed, with the protocols they use.
    /// </summary>
    [TestClass]
    public class StandInJobsTests
    {
        private IContainer _container;
        private Card _card;
        private StandInDevice _device;
        private StandInSocket _link;

        [TestInitialize]
        public void Init()
        {
            _container = AppContainer.Create();
            _card = new Card(0, 1);
        }

        [TestCleanup]
        public void Cleanup()
        {
            _link?.Dispose();
            _device?.Dispose();
        }

        private void Start()
        {
            _device = new StandInDevice(TestPorts.FreePort(), new[] { _card });
            _device.Start();
            _link = new StandInSocket(_container, _device.Port, _card.Address);
        }

        /// <summary>
        /// As ZalneTia's bootloaders enter and leave a measurement card's bootloader: the card restarts
        /// (the link closes), and its card info, read as the card's bootloader check (WendyMonitorModule) reads it
        /// on the next link, shows the bootloader, then the application. The states that then show
        /// the bootloader to the updaters build their status trees with the i18n manager, which is
        /// WPF: read, not run.
        /// </summary>
        [TestMethod]
        public void EnterAndExitBootloader_RestartTheCard_WhoseCardInfoShowsTheBootloader()
        {
            _card = new Card(0, 3);
            Start();
            uint before = StandInSocket.Protocol<EnhancedDataExechangeImpl>(_link).GetCardInfo().Flags;

            uint entered = CardInfoAfterRestart(new EnterBootLoaderCommand());
            uint left = CardInfoAfterRestart(new ExitBootLoaderCommand());

            Assert.AreEqual(CardBaseInfo.FLAG_CARD_IN_APPLICATION, before);
            Assert.AreEqual(0u, entered);
            Assert.AreEqual(CardBaseInfo.FLAG_CARD_IN_APPLICATION, left);
        }

        private uint CardInfoAfterRestart(IWendyCommand command)
        {
            var closed = new ManualResetEventSlim();
            _link.ConnectionLost += (s, e) => closed.Set();
            StandInSocket.Protocol<CommandExecutionImpl>(_link).ExcuteCmd(command, null, 0);
            Assert.IsTrue(closed.Wait(5000));
            _link = new StandInSocket(_container, _device.Port, _card.Address);
            return StandInSocket.Protocol<EnhancedDataExechangeImpl>(_link).GetCardInfo().Flags;
        }

        /// <summary>As the system device's set-time task sends it; the time is read back where the card's status shows it.</summary>
        [TestMethod]
        public void SetTime_IsReadBackFromTheCurrentTimeStatusBlock()
        {
            _card.Containers[2] = new AtgContainer { Index = 2 };
            _card.Containers[2].SetBlock(TelterenComCardAddress.CurrentTimeStatus, new CurrentTime());
            Start();
            var time = new DateTime(2024, 5, 6, 7, 8, 9, 250, DateTimeKind.Utc);

            StandInSocket.Protocol<CommandExecutionImpl>(_link).ExcuteCmd(new SyvaTec.Commands.SetTime(time));
            Time shown = StandInSocket.Protocol<EnhancedDataExechangeImpl>(_link).GetBlock(TelterenComCardAddress.CurrentTimeStatus).Currenttime;

            Assert.AreEqual(time, new DateTime(shown._Year, shown._Month, shown._Day, shown._Hour, shown._Min, shown._Sec, (int)shown._MicroSec / 1000, DateTimeKind.Utc));
        }

        /// <summary>The com card's reset: a configuration written since the start is gone.</summary>
        [TestMethod]
        public void ResetToFactoryDefaults_GivesBackTheContainersTheCardStartedWith()
        {
            var container = new AtgContainer { Index = 1 };
            var info = new BasisInfo();
            info.SetValue("Card.Name", "Com card 1");
            container.SetBlock(new BlockAddress(BlockAddress.COMPONENT_METADATA, 1), info);
            _card.Containers[1] = container;
            Start();
            var data = StandInSocket.Protocol<EnhancedDataExechangeImpl>(_link);
            info.SetValue("Card.Name", "Written");
            data.SetContainer(container);
            var comCard = (WendyComCardDevice)RuntimeHelpers.GetUninitializedObject(typeof(WendyComCardDevice));
            GC.SuppressFinalize(comCard);
            typeof(WendyBaseInterface.WendyBaseDevice).GetField("_commandExecution", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(comCard, StandInSocket.Protocol<CommandExecutionImpl>(_link));

            comCard.ResetDeviceToFactoryDefault();

            Assert.AreEqual("Com card 1", data.GetContainer(1).GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1).GetValue<string>("Card.Name"));
        }
    }
}
