using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using BsonParser;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.I18n;
using DravaRia;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using DryIoc;
using GenericUIModule.ViewModels;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using Prism.Events;
using Prism.Regions;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;
using WendyMonitorModule;
using WendyProfileModule;
using Serializer = ByteSerializer.ByteSerializer;

namespace DeviceUtility.Tests.WendyMonitor
{
    /// <summary>
    /// The monitor card's states (066) run by the device's own state machine (003's factory,
    /// resolved from the App container as the device resolves it), with the Wendy protocol
    /// interfaces mocked in the container and answering as a card does. WendyMonitorDevice cannot
    /// be created here: its constructor sets its device type, whose names come from the i18n
    /// manager, a contract with WPF ResourceDictionaries. So the test device runs the base
    /// constructor only (services, protocol interfaces, state machine, subscriptions), leaves out
    /// the service lookups that are WPF (as 021's monitor-device mocks do) and keeps the running
    /// configuration itself instead of in a project.
    /// </summary>
    [TestClass]
    public class WendyMonitorStateMachineTests
    {
        private static readonly BlockAddress StatusBlock = new BlockAddress(3, 1);

        private class HeadlessMonitorDevice : WendyMonitorDevice
        {
            public override void InitUsefullServices()
            {
            }

            public override IEventAggregator EventAggregator => ServiceLocator.Current.GetInstance<IEventAggregator>();

            public override AbstractWendyConfig RunningConfig { get; set; }

            /// <summary>
            /// As the config editor finds it: the project holds the card's configuration.
            /// </summary>
            public override void CheckConfigState()
            {
                ConfigState = ConfigStateEnum.Configured;
            }
        }

        /// <summary>
        /// The program's state machine factory, with the names of the states it enters recorded
        /// (the device shows them only through the GUI).
        /// </summary>
        private class RecordingStateMachineFactory : IStateMachineFactory
        {
            private readonly IStateMachineFactory _factory;

            public RecordingStateMachineFactory(IStateMachineFactory factory)
            {
                _factory = factory;
            }

            public ConcurrentQueue<string> States { get; } = new ConcurrentQueue<string>();

            public ConcurrentQueue<Exception> Errors { get; } = new ConcurrentQueue<Exception>();

            public IStateMachine CreateStateMaschine(AbstractState initialState, object additionalContext, Func<Exception, AbstractState> errorStateCallback, Func<string> nameCallBack = null)
            {
                var machine = _factory.CreateStateMaschine(initialState, additionalContext, ex => { Errors.Enqueue(ex); return errorStateCallback(ex); }, nameCallBack);
                machine.StateChanged += (s, name) => States.Enqueue(name);
                return machine;
            }
        }

        private Mock<IEnhancedDataExechange> _data;
        private Mock<IEnhancedNotification> _notification;
        private Mock<IAtgSocket> _socket;
        private RecordingStateMachineFactory _states;
        private AtgContainer _config;

        [TestInitialize]
        public void CreateCard()
        {
            var container = AppContainer.Create();
            // No application runs here: GUI work is dropped, as UiTaskHandlerImpl does then.
            container.RegisterInstance<IUiTaskHandler>(new Mock<IUiTaskHandler>().Object);
            container.RegisterInstance<IRegionManager>(new RegionManager());
            container.RegisterInstance<IConfigProfileManager>(new Mock<IConfigProfileManager>().Object);
            _states = new RecordingStateMachineFactory(container.Resolve<IStateMachineFactory>());
            container.RegisterInstance<IStateMachineFactory>(_states);

            _config = CreateConfig(100);

            // The card: in its application, configuration in container 1, its info block (card
            // info and versions of the tree), the status block and the status metadata block
            // readable, every registration accepted.
            _data = new Mock<IEnhancedDataExechange>();
            _data.Setup(x => x.GetCardInfoAsync(It.IsAny<Action<Exception, CardBaseInfo>>()))
                .Callback<Action<Exception, CardBaseInfo>>(cb => cb(null, CardInfo(CardBaseInfo.FLAG_CARD_IN_APPLICATION)));
            _data.Setup(x => x.GetContainerAsync(1, It.IsAny<Action<Exception, AtgContainer>>()))
                .Callback<ushort, Action<Exception, AtgContainer>>((id, cb) => cb(null, AtgContainer.FromBytes(_config.GetBytes())));
            _data.Setup(x => x.GetBlockAsync(StatusBlock.Component, StatusBlock.Index, It.IsAny<Action<Exception, AbstractBlock>>()))
                .Callback<byte, byte, Action<Exception, AbstractBlock>>((c, i, cb) => cb(null, Status(120)));
            _data.Setup(x => x.GetBlockAsync(20, 1, It.IsAny<Action<Exception, AbstractBlock>>()))
                .Callback<byte, byte, Action<Exception, AbstractBlock>>((c, i, cb) => cb(null, new Info { ComponentAddr = c, Index = i }));
            _data.Setup(x => x.GetBlockAsync(BlockAddress.COMPONENT_METADATA, 2, It.IsAny<Action<Exception, AbstractBlock>>()))
                .Callback<byte, byte, Action<Exception, AbstractBlock>>((c, i, cb) => cb(null, StatusMetaDataBlock()));
            _data.Setup(x => x.RegisterBlockUpdateAsync(It.IsAny<byte>(), It.IsAny<byte>(), It.IsAny<Action<Exception>>()))
                .Callback<byte, byte, Action<Exception>>((c, i, cb) => cb(null));
            container.RegisterInstance<IEnhancedDataExechange>(_data.Object);
            _notification = new Mock<IEnhancedNotification>();
            container.RegisterInstance<IEnhancedNotification>(_notification.Object);
            container.RegisterInstance<IEnhancedCommandExecution>(new Mock<IEnhancedCommandExecution>().Object);

            // The i18n manager holds WPF ResourceDictionaries and cannot be created here, nor the
            // components database, which imports it; the configuration only keeps both, so they
            // stay null. Everything else comes from the App container.
            var appLocator = ServiceLocator.Current;
            var locator = new Mock<IServiceLocator>();
            locator.Setup(x => x.GetInstance<It.IsAnyType>()).Returns(new InvocationFunc(i => appLocator.GetInstance(i.Method.GetGenericArguments()[0])));
            locator.Setup(x => x.GetInstance<Ii18nManager>()).Returns((Ii18nManager)null);
            locator.Setup(x => x.GetInstance<IDatabase>()).Returns((IDatabase)null);
            ServiceLocator.SetLocatorProvider(() => locator.Object);

            _socket = new Mock<IAtgSocket>();
            _socket.SetupGet(x => x.ConnectionQuality).Returns(ConnectionQualityEnum.OK);
        }

        /// <summary>
        /// A configured card whose status metadata shows Speed from word 2 of the status block;
        /// the configuration also holds that block, so the tree starts with its value.
        /// </summary>
        private static AtgContainer CreateConfig(ushort speed)
        {
            var config = new AtgContainer { Index = 1 };
            var info = new BasisInfo();
            info.SetValue("Card.Name", "Monitor 1");
            config.SetBlock(new BlockAddress(BlockAddress.COMPONENT_METADATA, 1), info);
            var statusMetaData = new BsonDocument();
            statusMetaData.SetElement("Data.Speed.DS", BlockDataSourceHelper.CreateBlockDataSource<FunctionStatus, ushort>(StatusBlock, x => x._Status[2]));
            config.SetStatusMetaData(statusMetaData);
            config.SetBlock(StatusBlock, Status(speed));
            return config;
        }

        private AbstractBlock StatusMetaDataBlock()
        {
            var address = ProfileHelper.StatusMetaDataBlockAddress;
            return _config.AllBlocks.Select(x => x.Item2).Single(x => x.ComponentAddr == address.Component && x.Index == address.Index);
        }

        private static FunctionStatus Status(ushort speed)
        {
            var words = new byte[64];
            BitConverter.GetBytes(speed).CopyTo(words, 4);
            var block = Serializer.CreateAndFill<FunctionStatus>(words);
            block.ComponentAddr = StatusBlock.Component;
            block.Index = StatusBlock.Index;
            return block;
        }

        private static CardBaseInfo CardInfo(uint flags)
        {
            var bytes = new byte[12];
            BitConverter.GetBytes(flags).CopyTo(bytes, 4);
            return Serializer.CreateAndFill<CardBaseInfo>(bytes);
        }

        /// <summary>
        /// As the system device does: a device with a key goes offline and clears its socket; the
        /// system then hands it the card's connection.
        /// </summary>
        private HeadlessMonitorDevice Connect(IAtgSocket socket)
        {
            _states.States.Clear();
            var device = (HeadlessMonitorDevice)RuntimeHelpers.GetUninitializedObject(typeof(HeadlessMonitorDevice));
            typeof(WendyBaseDevice<AbstractWendyConfig>).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, Type.EmptyTypes).Invoke(device, null);
            device.Key = new AtgDeviceKey(0x41, 0, "1234");
            WaitFor("OffineState");
            device.AtgSocket = socket;
            return device;
        }

        private void WaitFor(string state)
        {
            Assert.IsTrue(SpinWait.SpinUntil(() => _states.States.Contains(state), 5000),
                "not reached: " + state + "; states: " + string.Join(", ", _states.States) + "; errors: " + string.Join(" | ", _states.Errors));
        }

        /// <summary>
        /// The finalizer runs CleanUp, which resolves the navigation manager, whose mouse event is
        /// WPF: it must not run here. The state machine's thread ends by itself when idle.
        /// </summary>
        private static void Remove(WendyMonitorDevice device)
        {
            GC.SuppressFinalize(device);
        }

        /// <summary>
        /// Connect: the card info shows the application, the configuration is read and becomes
        /// the running configuration and the status tree, the status metadata block is
        /// registered, the status blocks are read once, and the card is Normal and online. When
        /// the link drops it goes Offline.
        /// </summary>
        [TestMethod]
        public void Connect_ReadsConfigurationAndStatus_ReachesNormal_AndGoesOfflineWhenTheLinkDrops()
        {
            var device = Connect(_socket.Object);
            try
            {
                WaitFor("NormalState");

                Assert.AreEqual(OnlineStateEnum.Online, device.OnlineState);
                Assert.AreEqual("Monitor 1", device.RunningConfig.ConfigContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1).GetValue<string>("Card.Name"));
                var root = (StatusNodeElement)device.StatusRoot;
                Assert.AreEqual(100.0, ((NumericStatusValueElement)root["Data.Speed"]).Value);
                Assert.IsTrue(((BoolStatusValueElement)root["GUI.Online"]).Value);
                Assert.AreEqual(ProfileHelper.GetStatusMetaData(_config).GetDocumentHash(), device.BsonRoot.GetDocumentHash());
                _data.Verify(x => x.RegisterBlockUpdateAsync(BlockAddress.COMPONENT_METADATA, 2, It.IsAny<Action<Exception>>()), Times.Once);
                _data.Verify(x => x.RegisterBlockUpdateAsync(StatusBlock.Component, StatusBlock.Index, It.IsAny<Action<Exception>>()), Times.Never);
                _data.Verify(x => x.GetBlockAsync(StatusBlock.Component, StatusBlock.Index, It.IsAny<Action<Exception, AbstractBlock>>()), Times.Once);
                _data.Verify(x => x.GetBlockAsync(BlockAddress.COMPONENT_METADATA, 2, It.IsAny<Action<Exception, AbstractBlock>>()), Times.Once);

                _socket.Raise(x => x.ConnectionLost += null, _socket.Object, new IOException("link down"));

                Assert.IsTrue(SpinWait.SpinUntil(() => _states.States.Count(x => x == "OffineState") == 2, 5000));
                // The status metadata block read with the status is the one of the configuration,
                // so nothing was read again before the link dropped.
                CollectionAssert.AreEqual(new[] { "OffineState", "CheckBootloaderState", "GetConfigState", "RegisterForBlockChangesState", "GetStatusState", "NormalState", "OffineState" }, _states.States.ToArray());
                Assert.AreEqual(OnlineStateEnum.Offline, device.OnlineState);
                Assert.IsNull(device.AtgSocket);
            }
            finally
            {
                Remove(device);
            }
        }

        /// <summary>
        /// A status block the card fails to give four times in a row is reported malformed and
        /// skipped; the read goes on with the next block and ends in Normal.
        /// </summary>
        [TestMethod]
        public void StatusRead_SkipsABlockThatFailsFourTimes_AndStillReachesNormal()
        {
            _data.Setup(x => x.GetBlockAsync(StatusBlock.Component, StatusBlock.Index, It.IsAny<Action<Exception, AbstractBlock>>()))
                .Callback<byte, byte, Action<Exception, AbstractBlock>>((c, i, cb) => cb(new TimeoutException(), null));
            var device = Connect(_socket.Object);
            try
            {
                WaitFor("NormalState");

                _data.Verify(x => x.GetBlockAsync(StatusBlock.Component, StatusBlock.Index, It.IsAny<Action<Exception, AbstractBlock>>()), Times.Exactly(4));
                _data.Verify(x => x.GetBlockAsync(BlockAddress.COMPONENT_METADATA, 2, It.IsAny<Action<Exception, AbstractBlock>>()), Times.Once);
                Assert.AreEqual(OnlineStateEnum.Online, device.OnlineState);
            }
            finally
            {
                Remove(device);
            }
        }

        /// <summary>
        /// A status metadata block with another document (the profile changed on the card) that
        /// the card notifies reads the configuration again, and the tree follows the new one.
        /// </summary>
        [TestMethod]
        public void ChangedStatusMetaData_ReadsTheConfigurationAgain()
        {
            var device = Connect(_socket.Object);
            try
            {
                WaitFor("NormalState");
                var other = new BsonDocument();
                other.SetElement("Data.Limit.C", 7.5f);
                _config.SetStatusMetaData(other);

                _notification.Raise(x => x.BlockChanged += null, _notification.Object, StatusMetaDataBlock());

                Assert.IsTrue(SpinWait.SpinUntil(() => _states.States.Count(x => x == "NormalState") == 2, 5000));
                _data.Verify(x => x.GetContainerAsync(1, It.IsAny<Action<Exception, AtgContainer>>()), Times.Exactly(2));
                var root = (StatusNodeElement)device.StatusRoot;
                Assert.AreEqual(7.5, ((NumericStatusValueElement)root["Data.Limit"]).Value);
                Assert.IsNull(root["Data.Speed"]);
            }
            finally
            {
                Remove(device);
            }
        }
    }
}
