/*
 * Marks the device as waiting for a disconnect and then waits: a disconnection leads to
 * OfflineState, and a new connection goes to CheckVersionState.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace GalveTo.StateMachine
{
    public class WaitDisconnectState : DixonTempProcBaseState
    {
        public WaitDisconnectState()
        {
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new CheckVersionState();
        }

        public override void EnterState()
        {
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.WaitDisconnect;
        }
    }
}
