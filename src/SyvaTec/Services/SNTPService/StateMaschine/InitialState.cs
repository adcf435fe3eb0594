/*
 * First state of the SNTP service: on key assignment it builds the status tree from a UI node in
 * RunningConfig if one is already there. It then moves to VirtualState for a virtual key and to
 * OfflineState otherwise.
 */
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SyvaTec.Services.SNTPService.StateMaschine
{
    public class InitialState : AbstractSNTPBaseState
    {
        public AbstractState OnKeyAssign(OnKeyAssignEvent evt)
        {
            var parser = new WendyStatusParser();
            // parse & extract elements from the optional BsonNode configuration,
            // if available parse the config 
            if (Service.RunningConfig?.ConfigBson.GetElement("UI") is BsonParser.BsonNode ui)
            {
                Service.StatusRoot = parser.GetStatusTree("root", ui.Elements);
            }

            if (evt.Key.IsVirtual)
            {
                return new VirtualState();
            }
            else
            {
                return new OfflineState();
            }
        }

        /// <summary>
        /// Entry does nothing; all work waits for OnKeyAssign.
        /// </summary>
        public override void EnterState()
        {
        }
    }
}
