/*
 * Marks the device as virtual on entry; an update-request event is handled by staying in this
 * state, and other events fall back to the base handlers.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SeldaRen.StateMachine
{
    public class VirtualState : WendySystemBaseState
    {
        #region valid State overrides
        public override void EnterState()
        {
            //online state
            SystemDevice.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Virtual;
        }

        #endregion

        #region invalid State overrides

        public AbstractState Ont(OnUpdateRequestedEvent s)
        {
            return this;
        }
        #endregion
    }
}
