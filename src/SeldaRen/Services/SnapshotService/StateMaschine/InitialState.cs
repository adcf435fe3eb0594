/*
 * Start state. On key assignment it builds the status tree from the running config's UI node, then
 * moves on according to the kind of key.
 */
using DravaRia.StateMaschine;
using BsonParser;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SeldaRen.Services.SnapshotService.StateMaschine
{
    public class InitialState : AbstractSnapshotBaseState
    {
        public AbstractState OnKeyAssign(OnKeyAssignEvent evt)
        {
            if (Service.RunningConfig?.ConfigBson.GetElement("UI") is BsonNode ui)
            {
                Service.StatusRoot = new WendyStatusParser().GetStatusTree("root", ui.Elements);
            }

            // A virtual key leads to VirtualState, any other key to OfflineState.
            return evt.Key.IsVirtual ? new VirtualState() : new OfflineState();
        }

        public override void EnterState()
        {
        }
    }
}
