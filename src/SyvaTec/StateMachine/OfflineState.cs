/*
 * Marks the device offline on entry and, on a connection event, starts over with
 * CheckVersionState.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.StateMachine
{
    public class OfflineState : TelterenSystemBaseState
    {
        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new CheckVersionState();
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.Offline;
        }
    }
}
