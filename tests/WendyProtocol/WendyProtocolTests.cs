using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CommonDeviceInterface.DeviceFunctions;
using CommonUIInterface.UiTaskHandler;
using DravaRia.AtgCommunication;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;

namespace DeviceUtility.Tests.WendyProtocol
{
    /// <summary>
    /// The Wendy card protocol of WendyProtocolModule. The data exchange and the command execution (WendyProtocolModule, CydaNo) hold a
    /// WPF ResourceDictionary field and cannot be created here, so the data exchange is tested on its
    /// commands, the bytes that go to the card and come back; the notifications run as the program
    /// joins them, over a socket that the test feeds with the packets a card sends.
    /// </summary>
    [TestClass]
    public class WendyProtocolTests
    {
        /// <summary>
        /// The socket to one card: a fed packet reaches the handlers of its protocol id on another
        /// thread, as the program's socket hands on what it receives.
        /// </summary>
        private class CardSocket : IAtgSocket
        {
            private readonly List<Tuple<ushort, Action<byte[]>>> _handlers = new List<Tuple<ushort, Action<byte[]>>>();

            public ushort ConnectedAddr => 0x0103;

            public ConnectionQualityEnum ConnectionQuality => default(ConnectionQualityEnum);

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

            public void Feed(ushort protocolId, byte[] packet)
            {
                List<Action<byte[]>> targets;
                lock (_handlers) targets = _handlers.Where(x => x.Item1 == protocolId).Select(x => x.Item2).ToList();
                Task.Run(() => targets.ForEach(h => h(packet)));
            }

            /// <summary>Packets sent to the card.</summary>
            public BlockingCollection<byte[]> Sent { get; } = new BlockingCollection<byte[]>();

            public void SendPacket(ushort protocolId, byte[] packet) => Sent.Add(packet);

            public void Ping()
            {
            }

            public AuthenticationAttemptResult ForceAuthentication(ICredentials credentials = null) => AuthenticationAttemptResult.Failed;

            public T GetSharedData<T>() where T : class, new() => throw new NotSupportedException();
        }

        private static BasisInfo Info(string name)
        {
            var info = new BasisInfo { ComponentAddr = BlockAddress.COMPONENT_METADATA, Index = 1, Revision = 4 };
            info.SetValue("Card.Name", name);
            return info;
        }

        [TestMethod]
        public void ContainerCommands_WriteAndReadBack_AndACardsRefusalGivesTheProgramsError()
        {
            AppContainer.Create();
            var written = new AtgContainer { Index = 1 };
            written.SetBlock(new BlockAddress(BlockAddress.COMPONENT_METADATA, 1), Info("Pump 1"));

            // Set container (4): header with cmd id and sequence number, then the container.
            var set = new SetContainerCmd(written, 5);
            var request = set.GetCmdHeader().Concat(set.GetCommandPayload()).ToArray();
            CollectionAssert.AreEqual(new byte[] { 4, 0, 5, 0 }, request.Take(4).ToArray());
            var stored = request.Skip(4).ToArray();
            set.HandleResponse(0, new byte[0]);
            Assert.IsTrue(set.Done);
            Assert.IsNull(set.ErrorException);

            // Get container (3) of index 1; the card answers what it was given.
            var get = new GetContainerCmd(1, 6);
            AtgContainer reported = null;
            get.Callback = (ex, c) => reported = c;
            CollectionAssert.AreEqual(new byte[] { 3, 0, 6, 0, 1, 0, 0, 0 }, get.GetCmdHeader().Concat(get.GetCommandPayload()).ToArray());
            get.HandleResponse(0, stored);
            Assert.AreSame(get.Result, reported);
            CollectionAssert.AreEqual(written.GetBytes(), get.Result.GetBytes());
            Assert.AreEqual("Pump 1", get.Result.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1).GetValue<string>("Card.Name"));

            // The card refuses container 9 with 2 (invalid container).
            var refused = new GetContainerCmd(9, 7);
            Exception error = null;
            refused.Callback = (ex, c) => error = ex;
            refused.HandleResponse(2, new byte[0]);
            Assert.IsTrue(refused.Done);
            Assert.AreEqual(2u, refused.ErrorCode);
            Assert.AreEqual(9, ((EnhancedInvalidContainerException)refused.ErrorException).ContainerId);
            Assert.IsInstanceOfType<EnhancedInvalidContainerException>(error);
            Assert.IsNull(refused.Result);
        }

        [TestMethod]
        public void RegisteredBlockChange_ArrivesAsEvent_AndNotificationsCarryTheirFields()
        {
            var notification = AppContainer.Create().Resolve<IEnhancedNotification>();
            var card = new CardSocket();
            notification.Socket = card;
            var changed = new BlockingCollection<AbstractBlock>();
            var ipChanges = new BlockingCollection<ChangeIpEvent>();
            var logs = new BlockingCollection<WendyLogEvent>();
            notification.BlockChanged += (s, b) => changed.Add(b);
            notification.OnChangeIpEvent += (s, e) => ipChanges.Add(e);
            notification.OnLogEvent += (s, e) => logs.Add(e);

            // Register (9) the event type BlockChange (2) for block 10.1; the card then sends type 2
            // with the block.
            var register = new RegisterBlockUpdateCmd(BlockAddress.COMPONENT_METADATA, 1, 8);
            CollectionAssert.AreEqual(new byte[] { 9, 0, 8, 0, 2, 0, 0, 0, 10, 1, 0, 0 }, register.GetCmdHeader().Concat(register.GetCommandPayload()).ToArray());
            card.Feed(19, BitConverter.GetBytes(2u).Concat(Info("Pump 2").GetBlockBytes()).ToArray());
            Assert.IsTrue(changed.TryTake(out var block, 5000));
            Assert.AreEqual("Pump 2", ((BasisInfo)block).GetValue<string>("Card.Name"));
            Assert.AreEqual((ushort)4, block.Revision);

            // Change of IP (9): address, the program's port (4838), the machine studio port.
            card.Feed(19, BitConverter.GetBytes(9u).Concat(BitConverter.GetBytes(0x0100007Fu))
                .Concat(BitConverter.GetBytes((ushort)4838)).Concat(BitConverter.GetBytes((ushort)4840)).ToArray());
            Assert.IsTrue(ipChanges.TryTake(out var ip, 5000));
            Assert.AreEqual(0x0100007Fu, ip.Ip);
            Assert.AreEqual((ushort)4838, ip.AtgViewPort);
            Assert.AreEqual((ushort)4840, ip.MachineStudioPort);

            // Event log (1): microseconds, second, minute, hour, day, month, -, year, access level, text.
            var log = BitConverter.GetBytes(500000u).Concat(new byte[] { 5, 4, 3, 2, 1, 0 }).Concat(BitConverter.GetBytes((ushort)2024))
                .Concat(BitConverter.GetBytes(3u)).Concat(Encoding.ASCII.GetBytes("Relay 1 on")).ToArray();
            card.Feed(19, BitConverter.GetBytes(1u).Concat(log).ToArray());
            Assert.IsTrue(logs.TryTake(out var entry, 5000));
            Assert.AreEqual((byte)3, entry.AccessLevel);
            Assert.AreEqual((byte)0, entry.LogLevel);
            Assert.AreEqual(new DateTime(2024, 1, 2, 3, 4, 5, 500, DateTimeKind.Utc), entry.Time);
            Assert.AreEqual("Relay 1 on", entry.Msg);
        }

        /// <summary>
        /// The card refuses a block (validation failed, 23) while the GUI thread sends on the same
        /// exchange: the refusal's message runs on the GUI thread after that send, which goes through.
        /// </summary>
        [TestMethod]
        public void BlockValidationFailure_WhileTheGuiSends_ShowsItsMessageAfterTheGuisSend()
        {
            var container = AppContainer.Create();
            var card = new CardSocket();
            var exchange = StandInSocket.Protocol<EnhancedDataExechangeImpl>(card);
            var guiSent = new BlockingCollection<bool>();
            var gui = new Mock<IUiTaskHandler>();
            gui.Setup(x => x.DoInGUISync(It.IsAny<Action>(), It.IsAny<bool>(), It.IsAny<TimeSpan?>()))
                .Callback(() => guiSent.Add(Task.Run(() => exchange.SetBlockAsync(Info("Pump 4"), ex => { })).Wait(2000)));
            container.RegisterInstance(gui.Object);

            Exception refusal = null;
            exchange.SetBlockAsync(Info("Pump 3"), ex => refusal = ex);
            byte[] request = card.Sent.Take();
            card.Feed((ushort)DataType.EnhancedDataExechange, request.Take(4).Concat(BitConverter.GetBytes(23u)).ToArray());

            Assert.IsTrue(guiSent.TryTake(out bool sent, 10000));
            Assert.IsTrue(sent);
            Assert.IsInstanceOfType<BlockValidationFailedException>(refusal);
        }
    }
}
