/*
 * First state of the OPC service state machine; it does nothing on entry.
 */
using DravaRia.StateMaschine;
using CommonServiceLocator;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using BsonParser;
using GenericUIModule.ViewModels;

namespace SyvaTec.Services.OPCService.StateMaschine
{
    public class InitialState : AbstractOPCBaseState
    {
        /// <summary>
        /// Builds the status tree from the running config's "UI" element when that element is a
        /// node. It then moves to VirtualState for a virtual key and to OfflineState otherwise.
        /// </summary>
        public AbstractState OnKeyAssign(OnKeyAssignEvent evt)
        {
            var parser = new WendyStatusParser();

            if (Service.RunningConfig?.ConfigBson.GetElement("UI") is BsonParser.BsonNode st)
            {
                this.Service.StatusRoot = parser.GetStatusTree("root", st.Elements);
            }

            return evt.Key.IsVirtual ? (AbstractState)new VirtualState() : new OfflineState();
        }

        public override void EnterState()
        {

        }
    }
}
