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
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;

namespace DeviceUtility.Tests.ComCard
{
    /// <summary>
    /// The com card's states (064) run by the device's own state machine (003's factory from the
    /// App container), with the Wendy protocol interfaces mocked in the container: on connection
    /// the card's interface version is read and the card registered for its block events.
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

            // The card: interface 1.0 in its info block, every registration accepted.
            var data = new Mock<IEnhancedDataExechange>();
            var info = new Info();
            info.Interfaceversion.Major = 1;
            data.Setup(x => x.GetBlockAsync(20, 1, It.IsAny<Action<Exception, AbstractBlock>>()))
                .Callback<byte, byte, Action<Exception, AbstractBlock>>((c, i, cb) => cb(null, info));
            data.Setup(x => x.RegisterEventsAsync(It.IsAny<EventTypes>(), It.IsAny<Action<EventTypes, Exception>>()))
                .Callback<EventTypes, Action<EventTypes, Exception>>((type, cb) => cb(type, null));
            container.RegisterInstance<IEnhancedDataExechange>(data.Object);
            container.RegisterInstance<IEnhancedNotification>(new Mock<IEnhancedNotification>().Object);
            container.RegisterInstance<IEnhancedCommandExecution>(new Mock<IEnhancedCommandExecution>().Object);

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
            device.AtgSocket = new Mock<IAtgSocket>().Object;

            Assert.IsTrue(SpinWait.SpinUntil(() => states.Contains("GetConfigState"), 5000), string.Join(", ", states));
            data.Verify(x => x.RegisterEventsAsync(EventTypes.BlockChange, It.IsAny<Action<EventTypes, Exception>>()), Times.Once);
            data.Verify(x => x.RegisterEventsAsync(EventTypes.BlockRemove, It.IsAny<Action<EventTypes, Exception>>()), Times.Once);
        }
    }
}
