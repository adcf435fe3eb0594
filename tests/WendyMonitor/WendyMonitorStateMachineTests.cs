using System;
using System.Collections.Concurrent;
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
using DeviceStandIn;
using DeviceUtility.Tests.WendyProtocol;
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
using WendyMonitorModule;
using WendyProfileModule;
using WendyProtocolModule.EnhancedCommandExecutionProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;
using Serializer = ByteSerializer.ByteSerializer;

namespace DeviceUtility.Tests.WendyMonitor
{
    /// <summary>
    /// The monitor card's states (WendyMonitorModule) run by the device's own state machine (AtgCommonModule's factory,
    /// resolved from the App container as the device resolves it), on card 0-3 of the device
    /// stand-in through the program's Wendy protocols (068; the data exchange and the command
    /// execution left unconstructed, as their constructors hold WPF) on a link of its TCP layer
    /// (StandInSocket). WendyMonitorDevice cannot
    /// be created here: its constructor sets its device type, whose names come from the i18n
    /// manager, a contract with WPF ResourceDictionaries. So the test device runs the base
    /// constructor only (services, protocol interfaces, state machine, subscriptions), leaves out
    /// the service lookups that are WPF (as CommonTest's monitor-device mocks do) and keeps the running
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

        private IContainer _container;
        private RecordingStateMachineFactory _states;
        private AtgContainer _config;
        private Card _card;
        private StandInDevice _device;

        [TestInitialize]
        public void CreateCard()
        {
            var container = _container = AppContainer.Create();
            // No application runs here: GUI work is dropped, as UiTaskHandlerImpl does then.
            container.RegisterInstance<IUiTaskHandler>(new Mock<IUiTaskHandler>().Object);
            container.RegisterInstance<IRegionManager>(new RegionManager());
            container.RegisterInstance<IConfigProfileManager>(new Mock<IConfigProfileManager>().Object);
            _states = new RecordingStateMachineFactory(container.Resolve<IStateMachineFactory>());
            container.RegisterInstance<IStateMachineFactory>(_states);

            _config = CreateConfig(100);

            // The card: configuration in container 1, its info block (versions of the tree) in
            // container 2.
            _card = new Card(0, 3);
            _card.Containers[1] = AtgContainer.FromBytes(_config.GetBytes());
            _card.Containers[2] = new AtgContainer { Index = 2 };
            _card.Containers[2].SetBlock(new BlockAddress(BlockAddress.COMPONENT_INFO, 1), new Info());
            _device = new StandInDevice(TestPorts.FreePort(), new[] { _card });
            container.RegisterInstance<IEnhancedDataExechange>(StandInSocket.Protocol<EnhancedDataExechangeImpl>());
            container.RegisterInstance<IEnhancedCommandExecution>(StandInSocket.Protocol<CommandExecutionImpl>());

            // The i18n manager holds WPF ResourceDictionaries and cannot be created here, nor the
            // components database, which imports it; the configuration only keeps both, so they
            // stay null. Everything else comes from the App container.
            var appLocator = ServiceLocator.Current;
            var locator = new Mock<IServiceLocator>();
            locator.Setup(x => x.GetInstance<It.IsAnyType>()).Returns(new InvocationFunc(i => appLocator.GetInstance(i.Method.GetGenericArguments()[0])));
            locator.Setup(x => x.GetInstance<Ii18nManager>()).Returns((Ii18nManager)null);
            locator.Setup(x => x.GetInstance<IDatabase>()).Returns((IDatabase)null);
            ServiceLocator.SetLocatorProvider(() => locator.Object);
        }

        [TestCleanup]
        public void Cleanup()
        {
            _device.Dispose();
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

        /// <summary>
        /// As the system device does: a device with a key goes offline and clears its socket; the
        /// system then hands it the card's connection.
        /// </summary>
        private HeadlessMonitorDevice Connect()
        {
            _device.Start();
            _states.States.Clear();
            var device = (HeadlessMonitorDevice)RuntimeHelpers.GetUninitializedObject(typeof(HeadlessMonitorDevice));
            typeof(WendyBaseDevice<AbstractWendyConfig>).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, Type.EmptyTypes).Invoke(device, null);
            device.Key = new AtgDeviceKey(0x41, 0, "1234");
            WaitFor("OffineState");
            device.AtgSocket = new StandInSocket(_container, _device.Port, _card.Address);
            return device;
        }

        /// <summary>The data exchange requests with the command and the start of the payload given, sent on the link.</summary>
        private static int Requests(IAtgSocket link, ExchangeCmd cmd, params byte[] payload)
        {
            return ((StandInSocket)link).Exchanged.Count(x => x[0] == (byte)cmd && x.Skip(2).Take(payload.Length).SequenceEqual(payload));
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
            var device = Connect();
            try
            {
                WaitFor("NormalState");
                IAtgSocket link = device.AtgSocket;

                Assert.AreEqual(OnlineStateEnum.Online, device.OnlineState);
                Assert.AreEqual("Monitor 1", device.RunningConfig.ConfigContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1).GetValue<string>("Card.Name"));
                var root = (StatusNodeElement)device.StatusRoot;
                Assert.AreEqual(100.0, ((NumericStatusValueElement)root["Data.Speed"]).Value);
                Assert.IsTrue(((BoolStatusValueElement)root["GUI.Online"]).Value);
                Assert.AreEqual(ProfileHelper.GetStatusMetaData(_config).GetDocumentHash(), device.BsonRoot.GetDocumentHash());
                Assert.AreEqual(1, Requests(link, ExchangeCmd.Fi_RegisterNotification, 2, 0, 0, 0, BlockAddress.COMPONENT_METADATA, 2));
                Assert.AreEqual(0, Requests(link, ExchangeCmd.Fi_RegisterNotification, 2, 0, 0, 0, StatusBlock.Component, StatusBlock.Index));
                Assert.AreEqual(1, Requests(link, ExchangeCmd.Fi_GetBlock, StatusBlock.Component, StatusBlock.Index));
                Assert.AreEqual(1, Requests(link, ExchangeCmd.Fi_GetBlock, BlockAddress.COMPONENT_METADATA, 2));

                _device.Dispose();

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
        /// A status block the card does not hold (it answers invalid block) four times in a row is
        /// reported malformed and skipped; the read goes on with the next block and ends in Normal.
        /// </summary>
        [TestMethod]
        public void StatusRead_SkipsABlockThatFailsFourTimes_AndStillReachesNormal()
        {
            _card.Containers[1].DeleteBlock((short)((StatusBlock.Component << 8) | StatusBlock.Index));
            var device = Connect();
            try
            {
                WaitFor("NormalState");

                Assert.AreEqual(4, Requests(device.AtgSocket, ExchangeCmd.Fi_GetBlock, StatusBlock.Component, StatusBlock.Index));
                Assert.AreEqual(1, Requests(device.AtgSocket, ExchangeCmd.Fi_GetBlock, BlockAddress.COMPONENT_METADATA, 2));
                Assert.AreEqual(OnlineStateEnum.Online, device.OnlineState);
            }
            finally
            {
                Remove(device);
            }
        }

        /// <summary>
        /// A status metadata block with another document (the profile changed on the card),
        /// written by a second link, is notified to the link that registered it: the configuration
        /// is read again, and the tree follows the new one.
        /// </summary>
        [TestMethod]
        public void ChangedStatusMetaData_ReadsTheConfigurationAgain()
        {
            var device = Connect();
            try
            {
                WaitFor("NormalState");
                var other = new BsonDocument();
                other.SetElement("Data.Limit.C", 7.5f);
                _config.SetStatusMetaData(other);

                using (var writer = new StandInSocket(_container, _device.Port, _card.Address))
                {
                    StandInSocket.Protocol<EnhancedDataExechangeImpl>(writer).SetBlock(StatusMetaDataBlock());
                }

                Assert.IsTrue(SpinWait.SpinUntil(() => _states.States.Count(x => x == "NormalState") == 2, 5000));
                Assert.AreEqual(2, Requests(device.AtgSocket, ExchangeCmd.Fi_GetContainer, 1, 0));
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
