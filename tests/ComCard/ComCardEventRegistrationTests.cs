using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using CommonDeviceInterface.Device;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using CommonUIInterface.UiTaskHandler;
using DeviceStandIn;
using DeviceUtility.Tests.WendyProtocol;
using DravaRia;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using DryIoc;
using IxveRa;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.GeneratedCode;
using Prism.Events;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyProtocolModule.EnhancedCommandExecutionProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;

namespace DeviceUtility.Tests.ComCard
{
    /// <summary>
    /// The com card's states (IxveRa) run by the device's own state machine (AtgCommonModule's factory from the
    /// App container), on com card 0-1 of the device stand-in through the program's Wendy
    /// protocols (068; the data exchange and the command execution left unconstructed, as their
    /// constructors hold WPF) on a link of its TCP layer (StandInSocket): on connection the card's
    /// interface version is read and the card registered for its block events.
    /// WendyComCardDevice sets a device type whose names are WPF resources, so the test device
    /// runs the base constructor only and leaves out the service lookups that are WPF.
    /// </summary>
    [TestClass]
    public class ComCardEventRegistrationTests
    {
        private class HeadlessComCardDevice : WendyComCardDevice
        {
            public override void InitUsefullServices()
            {
            }

            public override IEventAggregator EventAggregator => ServiceLocator.Current.GetInstance<IEventAggregator>();

            /// <summary>
            /// The project, which keeps the running configuration and which the config editor
            /// compares the card with, is WPF: the device keeps it itself.
            /// </summary>
            public override AbstractServiceConfig RunningConfig { get; set; }

            public override void CheckConfigState()
            {
            }
        }

        /// <summary>
        /// Block changes and block removals are registered for the whole card, each answered, the
        /// configuration is read on the same link; a block that a second link writes comes to the
        /// com card's link as the block-changed event. The status tree built next takes the i18n
        /// manager's WPF dictionaries: it is not built here.
        /// </summary>
        [TestMethod]
        public void Connect_RegistersBlockChangesAndBlockRemovals_ThenReadsTheConfiguration()
        {
            var container = AppContainer.Create();
            container.RegisterInstance<IUiTaskHandler>(new Mock<IUiTaskHandler>().Object);
            var states = new ConcurrentQueue<string>();
            var factory = container.Resolve<IStateMachineFactory>();
            var recording = new Mock<IStateMachineFactory>();
            recording.Setup(x => x.CreateStateMaschine(It.IsAny<AbstractState>(), It.IsAny<object>(), It.IsAny<Func<Exception, AbstractState>>(), It.IsAny<Func<string>>()))
                .Returns(new InvocationFunc(i =>
                {
                    var onError = (Func<Exception, AbstractState>)i.Arguments[2];
                    var machine = factory.CreateStateMaschine((AbstractState)i.Arguments[0], i.Arguments[1], ex => { states.Enqueue(ex.ToString()); return onError(ex); }, (Func<string>)i.Arguments[3]);
                    machine.StateChanged += (s, name) => states.Enqueue(name);
                    return machine;
                }));
            container.RegisterInstance<IStateMachineFactory>(recording.Object);

            // The com card: interface 1.0 in its info block, its configuration in container 1.
            var card = new Card(0, 1);
            var info = new Info { ComponentAddr = BlockAddress.COMPONENT_INFO, Index = 1 };
            info.Interfaceversion.Major = 1;
            card.Containers[1] = new AtgContainer { Index = 1 };
            AbstractServiceConfig.EmbedServiceConfig(card.Containers[1], new AbstractServiceConfig(WendyComCardDevice.ServiceName) { LastChangeBy = "jebert" });
            card.Containers[2] = new AtgContainer { Index = 2 };
            card.Containers[2].SetBlock(info.Address, info);
            using var stand = new StandInDevice(TestPorts.FreePort(), new[] { card });
            stand.Start();
            container.RegisterInstance<IEnhancedDataExechange>(StandInSocket.Protocol<EnhancedDataExechangeImpl>());
            container.RegisterInstance<IEnhancedCommandExecution>(StandInSocket.Protocol<CommandExecutionImpl>());

            // The project manager holds WPF types; the version check only keeps it.
            var appLocator = ServiceLocator.Current;
            var locator = new Mock<IServiceLocator>();
            locator.Setup(x => x.GetInstance<It.IsAnyType>()).Returns(new InvocationFunc(i => appLocator.GetInstance(i.Method.GetGenericArguments()[0])));
            locator.Setup(x => x.GetInstance<IProjectManager>()).Returns((IProjectManager)null);
            ServiceLocator.SetLocatorProvider(() => locator.Object);

            var device = (HeadlessComCardDevice)RuntimeHelpers.GetUninitializedObject(typeof(HeadlessComCardDevice));
            typeof(WendyBaseDevice<AbstractServiceConfig>).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, Type.EmptyTypes).Invoke(device, null);
            // The finalizer's clean-up is WPF; the state machine's thread ends by itself when idle.
            GC.SuppressFinalize(device);
            device.Key = new AtgDeviceKey(0x41, 0, "1234");
            Assert.IsTrue(SpinWait.SpinUntil(() => states.Contains("OfflineState"), 5000), string.Join(", ", states));
            var link = new StandInSocket(container, stand.Port, card.Address);
            device.AtgSocket = link;
            var changed = new ConcurrentQueue<AbstractBlock>();
            device.Notification.BlockChanged += (s, b) => changed.Enqueue(b);

            Assert.IsTrue(SpinWait.SpinUntil(() => device.RunningConfig?.LastChangeBy == "jebert", 5000), string.Join(", ", states));
            using (var writer = new StandInSocket(container, stand.Port, card.Address))
            {
                StandInSocket.Protocol<EnhancedDataExechangeImpl>(writer).SetBlock(info);
            }

            Assert.IsTrue(SpinWait.SpinUntil(() => changed.Any(b => b is Info), 5000));
            CollectionAssert.AreEqual(new[] { "OfflineState", "CheckVersionState", "RegisterEventsState", "GetConfigState" }, states.Take(4).ToArray());
            Assert.AreSame(link, device.AtgSocket);
            link.Dispose();
        }
    }
}
