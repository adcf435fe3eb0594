using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace JalbeVex.RelayStateMachine
{
    /// <summary>
    /// Waits for the link to finish dropping: a disconnection goes offline, and a new connection
    /// starts again at the bootloader check.
    /// </summary>
    public class WaitDisconnectState : WendyRelayCardBaseState
    {
        public WaitDisconnectState()
        { }

        [HandleEvent]
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        [HandleEvent]
        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new CheckBootloaderState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.WaitDisconnect;
        }
    }
}
