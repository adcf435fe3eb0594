/*
 * Sets the service's WrongSdCardType flag on entry and stays until a disconnection moves it to
 * OfflineState.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SeldaRen.Services.SDCardService.StateMaschine
{
    class WrongSdCardTypeState : AbstractSDCardBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public override void EnterState()
        {
           this.Service.WrongSdCardType = true;
        }
    }
}
