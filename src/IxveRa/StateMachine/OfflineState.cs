/*
 * On entry the device socket is dropped and the device is marked offline; a connection starts
 * version checking.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace IxveRa.StateMachine
{
    public class OfflineState : WendyComCardBaseState
    {
        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new CheckVersionState();
        }

        public override void EnterState()
        {
            Device.AtgSocket = null;
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Offline;
        }
    }
}
