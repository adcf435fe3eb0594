/*
 * Event signalling that a block-change registration failed, optionally carrying the exception; the
 * optional parameter defaults to null, so Exception may be null.
 */
using DravaRia.StateMaschine;
using log4net;
using System;

namespace WendyBaseInterface.StateMachine.StateMachineEvents
{
    public class OnBlockChangedRegisteredFailedEvent : IStateMachineEvent
    {
        private Exception exception;

        public OnBlockChangedRegisteredFailedEvent(Exception e = null)
        {
            exception = e;
        }

        public Exception Exception { get { return exception; } }
    }
}
