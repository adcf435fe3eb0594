/*
 * Starting state: when a key is assigned, it builds the status tree from the running config's "UI"
 * node if there is one, then moves to VirtualState for a virtual key and to OfflineState
 * otherwise. Entering it does nothing.
 */
using SyvaTec.Services.WebServerService;
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.Services.WebServerService.StateMachine
{
    /// <summary>
    /// State to call when system has been constructed
    /// </summary>
    public class InitialState : AbstractWebServerBaseState
    {
        public AbstractState OnKeyAssign(OnKeyAssignEvent evt)
        {
            if (Service?.RunningConfig?.ConfigBson.GetElement("UI") is BsonParser.BsonNode node)
            {
                var parser = new WendyBaseInterface.StatusParser.WendyStatusParser();
                Service.StatusRoot = parser.GetStatusTree("root", node.Elements);
            }
            if (evt.Key.IsVirtual)
            {
                return new VirtualState();
            }
            return new OfflineState();
        }

        public override void EnterState()
        {
        }
    }
}
