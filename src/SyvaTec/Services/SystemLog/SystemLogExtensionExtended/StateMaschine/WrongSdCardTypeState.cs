/*
 * On entry it sets the system-log service to Warning and sets WrongSdCardType; a disconnect moves
 * it to OfflineState.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using SeldaRen.Services.SystemLog.SystemLogExtensionExtended.StateMaschine;

namespace SyvaTec.Services.SystemLog.SystemLogExtensionExtended.StateMaschine
{
    internal class WrongSdCardTypeState : AbstractSystemLogBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }
        
        public override void EnterState()
        {
            Service.State = CommonDeviceInterface.Device.StateEnum.Warning;
            Service.WrongSdCardType = true;
        }
    }
}
