/*
 * Event raised when authentication is aborted, with an optional connection type and a flag for a
 * user abort.
 */
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;

namespace SyvaTec.StateMachine.Events
{
    public class AuthenticationAbortedEvent : IStateMachineEvent
    {
        /// <summary>
        /// Null when the raiser did not name a connection type.
        /// </summary>
        public readonly ConnectionType? connectionType;
        public readonly bool abortedByUser;

        public AuthenticationAbortedEvent(ConnectionType? connectionType = null, bool abortedByUser = false)
        {
            this.connectionType = connectionType;
            this.abortedByUser = abortedByUser;
        }
    }
}
