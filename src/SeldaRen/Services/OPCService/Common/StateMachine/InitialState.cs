/*
 * Starting state of the OPC service machine: on key assignment it rebuilds the status tree from
 * any running config's UI element, then moves to VirtualState for a virtual key and to
 * OfflineState otherwise. Entering it does nothing.
 */
using DravaRia.StateMaschine;
using GenericUIModule.ViewModels;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SeldaRen.Services.OPCService.Common.StateMachine
{
    public class InitialState : AbstractOPCBaseState
    {
        public AbstractState OnKeyAssign(OnKeyAssignEvent evt)
        {
            var statParser = new WendyStatusParser();
            // Without a running config or a UI element, the existing StatusRoot is kept.
            BsonParser.BsonNode statusElement = Service.RunningConfig?.ConfigBson.GetElement("UI") as BsonParser.BsonNode;
            if (statusElement != null)
            {
                Service.StatusRoot = statParser.GetStatusTree("root", statusElement.Elements);
            }

            if (evt.Key.IsVirtual)
                return new VirtualState();
            return new OfflineState();
        }

        public override void EnterState()
        {
        }
    }
}
