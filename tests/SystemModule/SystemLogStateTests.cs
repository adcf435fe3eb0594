using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using CommonDeviceInterface.Device;
using DeviceStandIn;
using DeviceUtility.Tests.WendyProtocol;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SeldaRen.Services.SystemLog.SystemLogExtension;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedNotificationProtocol;
using WendyProtocolModule.EnhancedCommandExecutionProtocol;
using WendyProtocolModule.EnhancedDataExechangeProtocol;

namespace DeviceUtility.Tests.SystemModule
{
    /// <summary>
    /// The state that the system's log extension (SeldaRen SystemLogExtensionImpl) reports, from its
    /// own states run by the program's state machine factory (App container), on the system card of
    /// the device stand-in through the program's Wendy protocols (the data exchange and the command
    /// execution left unconstructed, as their constructors hold WPF) on a link of its TCP layer
    /// (StandInSocket). The extension's constructor names it through the i18n manager, which is
    /// WPF: the test runs the rest of it, its communication services and its state machine.
    /// </summary>
    [TestClass]
    public class SystemLogStateTests
    {
        [UnsafeAccessor(UnsafeAccessorKind.Field, Name = "_state")]
        private static extern ref StateEnum State(SystemLogExtensionImpl extension);

        [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "InitCommunicationServices")]
        private static extern void InitCommunicationServices(SystemLogExtensionImpl extension);

        [UnsafeAccessor(UnsafeAccessorKind.Method, Name = "InitStateMaschine")]
        private static extern void InitStateMaschine(SystemLogExtensionImpl extension);

        /// <summary>
        /// The program's state machine factory, with the names of the states it enters recorded.
        /// </summary>
        private class RecordingStateMachineFactory : IStateMachineFactory
        {
            private readonly IStateMachineFactory _factory;

            public RecordingStateMachineFactory(IStateMachineFactory factory)
            {
                _factory = factory;
            }

            public ConcurrentQueue<string> States { get; } = new ConcurrentQueue<string>();

            public IStateMachine CreateStateMaschine(AbstractState initialState, object additionalContext, Func<Exception, AbstractState> errorStateCallback, Func<string> nameCallBack = null)
            {
                var machine = _factory.CreateStateMaschine(initialState, additionalContext, errorStateCallback, nameCallBack);
                machine.StateChanged += (s, name) => States.Enqueue(name);
                return machine;
            }
        }

        /// <summary>
        /// An error sends the extension to maintenance; once the card is connected again and the
        /// log registered, it reports the state it had before the error.
        /// </summary>
        [TestMethod]
        public void AfterAnError_ReconnectedAndRegistered_NoLongerReportsMaintenance()
        {
            var container = AppContainer.Create();
            var states = new RecordingStateMachineFactory(container.Resolve<IStateMachineFactory>());
            container.RegisterInstance<IStateMachineFactory>(states);
            var card = new Card(0, 1) { Containers = { [1] = new AtgContainer { Index = 1 } } };
            using var stand = new StandInDevice(TestPorts.FreePort(), new[] { card });
            stand.Start();
            container.RegisterInstance<IEnhancedDataExechange>(StandInSocket.Protocol<EnhancedDataExechangeImpl>());
            container.RegisterInstance<IEnhancedCommandExecution>(StandInSocket.Protocol<CommandExecutionImpl>());

            var extension = (SystemLogExtensionImpl)RuntimeHelpers.GetUninitializedObject(typeof(SystemLogExtensionImpl));
            State(extension) = StateEnum.NA;
            InitCommunicationServices(extension);
            InitStateMaschine(extension);

            using (var link = new StandInSocket(container, stand.Port, card.Address))
            {
                extension.AtgSocket = link;
                Assert.IsTrue(SpinWait.SpinUntil(() => states.States.Contains("NormalState"), 5000), string.Join(", ", states.States));
                Assert.AreEqual(StateEnum.NA, extension.State);

                // A log event that the message tables cannot read (it has no text) fails in the
                // state's handler.
                extension.OnStateMachineEvent(new OnLogEventEvent(new WendyLogEvent { LogLevel = 1 }));
                Assert.IsTrue(SpinWait.SpinUntil(() => extension.State == StateEnum.OnlineNeedsMaintenance, 5000), string.Join(", ", states.States));
                // The offline state clears the socket when it is entered: the next link comes
                // after that, as a reconnection does.
                extension.AtgSocket = null;
                Assert.IsTrue(SpinWait.SpinUntil(() => states.States.Contains("OfflineState"), 5000), string.Join(", ", states.States));
            }

            using (var link = new StandInSocket(container, stand.Port, card.Address))
            {
                extension.AtgSocket = link;
                Assert.IsTrue(SpinWait.SpinUntil(() => states.States.Count(x => x == "NormalState") == 2, 5000), string.Join(", ", states.States));
                Assert.AreEqual(StateEnum.NA, extension.State);
                extension.AtgSocket = null;
            }
        }
    }
}
