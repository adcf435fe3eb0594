/*
 * Resting state of a disconnected card. Entering it drops the socket and shows Offline, and only a
 * connection event leads on, to CheckVersionState.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace TalraRa.StateMachine
{
    public class OffineState : DixonRelayCardBaseState
    {
        public OffineState()
        { }

        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            Device.OnlineState = OnlineStateEnum.Initializing;
            return new CheckVersionState();
        }

        public override void EnterState()
        {
            Device.AtgSocket = null;
            Device.OnlineState = OnlineStateEnum.Offline;
        }
    }
}
