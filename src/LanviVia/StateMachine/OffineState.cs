using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace LanviVia.StateMachine
{
    /// <summary>
    /// Clears the socket on entry so no later state uses a connection that is gone; a new
    /// connection starts at CheckVersionState.
    /// </summary>
    public class OffineState : WendyTempProcBaseState
    {
        public OffineState()
        { }

        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            // Set before the transition so the display leaves Offline as soon as the connection is
            // seen.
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
