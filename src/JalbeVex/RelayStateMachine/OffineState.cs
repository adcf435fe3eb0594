/*
 * Offline state: entering it drops the socket and marks the device offline, and the next
 * connection marks it initializing and starts again at the bootloader check.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace JalbeVex.RelayStateMachine
{
    public class OffineState : WendyRelayCardBaseState
    {
        public OffineState()
        { }

        [HandleEvent]
        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            Device.OnlineState = OnlineStateEnum.Initializing;
            return new CheckBootloaderState();
        }

        public override void EnterState()
        {
            Device.AtgSocket = null;
            Device.OnlineState = OnlineStateEnum.Offline;
        }
    }
}
