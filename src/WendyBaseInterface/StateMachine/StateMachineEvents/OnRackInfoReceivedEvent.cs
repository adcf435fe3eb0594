using System.Collections.Generic;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    /// <summary>
    /// Unlike most events here, the payload is filled after construction through a public setter.
    /// </summary>
    public class OnRackInfoReceivedEvent : IStateMachineEvent
    {
        /// <summary>
        /// Constructor of event for StateMachine.
        /// Fires if the rack info has been received successfully.
        /// </summary>
        public OnRackInfoReceivedEvent()
        {

        }

        /// <summary>
        /// Starts as an empty list rather than null, so handlers can enumerate it without a null
        /// check.
        /// </summary>
        public List<AbstractBlock> RackInfo { get; set; } = new List<AbstractBlock>();
    }
}
