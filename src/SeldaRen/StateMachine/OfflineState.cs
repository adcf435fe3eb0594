/*
 * Entering this state marks the device offline, and a new connection starts the sequence again at
 * the version check.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using SeldaRen.View;

namespace SeldaRen.StateMachine
{
    public class OfflineState : WendySystemBaseState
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
