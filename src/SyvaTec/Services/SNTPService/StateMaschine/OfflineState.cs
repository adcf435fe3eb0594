using DravaRia.StateMaschine;
using CommonUIInterface.UiTaskHandler;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.Services.SNTPService.StateMaschine
{
    public class OfflineState : AbstractSNTPBaseState
    {
        /// <summary>
        /// Every connection starts with a fresh configuration fetch.
        /// </summary>
        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new GetConfigState();
        }

        public override void EnterState()
        {
            // explicit set to null - the close operation has sometimes no effect and the buffer has to be reset manually.
            Service.AtgSocket = null;
            Service.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Offline;
        }
    }
}
