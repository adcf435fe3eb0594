/*
 * Marks the device as waiting for disconnection. From here, a disconnection leads to OffineState
 * and a new connection leads to CheckVersionState, so a reconnect starts again with the version
 * check.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
namespace LanviVia.StateMachine
{
    public class WaitDisconnectState : WendyTempProcBaseState
    {
        public WaitDisconnectState()
        {

        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new CheckVersionState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.WaitDisconnect;
        }
    }
}
