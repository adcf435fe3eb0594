/*
 * Clears the socket and marks the device offline. A connection event sets the device to
 * initializing and moves on to CheckBootloaderState.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace WendyMonitorModule.StateMachine
{
    public class OffineState : WendyMonitorBaseState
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
            // With the socket set to null, the null-conditional ConnectionQuality comparisons in
            // the other states compare false until a new socket is assigned.
            Device.AtgSocket = null;
            Device.OnlineState = OnlineStateEnum.Offline;
        }
    }
}
