/*
 * State without a connection: entering sets the service's AtgSocket to null and clears FileNodes
 * on the GUI thread. A connection event starts the card status query in GetSdCardState.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using CommonUIInterface.UiTaskHandler;

namespace SeldaRen.Services.SDCardService.StateMaschine
{
    class OfflineState:AbstractSDCardBaseState
    {
        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new GetSdCardState();
        }

        public override void EnterState()
        {
            this.Service.AtgSocket = null;

            UiTaskHandler.DoInGUISync(()=> {
                Service.FileNodes.Clear();
            });
        }
    }
}
