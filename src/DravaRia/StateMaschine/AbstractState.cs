/*
 * Base for state-machine states that dispatch events to handler methods found by reflection. On
 * construction, every public method that returns AbstractState and takes one
 * IStateMachineEvent-derived parameter is bound to this instance and keyed by that parameter type.
 * OnStateMachineEvent looks up the event's runtime type and falls back to DefaultEvtHandler.
 * DelayEvt is a built-in handler that keeps re-posting a DelayEvent through Context until its time
 * has passed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace DravaRia.StateMaschine
{
    public abstract class AbstractState
    {
        public IStateMachine Context { get; set; }

        // Make sure that there is an event handler for this event
        abstract public AbstractState DefaultEvtHandler(IStateMachineEvent evt);
        // Call when entering a state
        abstract public void EnterState();

        /// <summary>
        /// Keys are exact parameter types. DefaultEvtHandler also matches the scan and is stored
        /// under the interface type, which no event's runtime type can equal.
        /// </summary>
        private readonly Dictionary<System.Type, System.Delegate> handlerDictionary = new Dictionary<System.Type, Delegate>();

        protected AbstractState()
        {
            InitStateMachineEventHandler();
        }

        private void InitStateMachineEventHandler()
        {
            foreach (var method in this.GetType().GetMethods())
            {
                if (method.ReturnType == typeof(AbstractState))
                {
                    var parameters = method.GetParameters();
                    if (parameters.Length == 1 && typeof(IStateMachineEvent).IsAssignableFrom(parameters[0].ParameterType))
                    {
                        // The delegate is bound to this instance, so each state object carries its
                        // own dispatch table.
                        handlerDictionary[parameters[0].ParameterType] = method.CreateDelegate(typeof(Func<,>).MakeGenericType(parameters[0].ParameterType, typeof(AbstractState)), this);
                    }
                }
            }
        }

        public AbstractState OnStateMachineEvent(IStateMachineEvent evt)
        {
            if (evt == null)
            {
                return this.DefaultEvtHandler(evt);
            }

            // Lookup uses the exact runtime type, so a subclass of a handled event type is not
            // matched and goes to DefaultEvtHandler.
            var methodname = evt.GetType();
            if (this.handlerDictionary.ContainsKey(methodname))
            {
                // DynamicInvoke wraps any exception thrown by a handler in a
                // TargetInvocationException.
                return (AbstractState)(this.handlerDictionary[methodname].DynamicInvoke(new object[] { evt }));
            }
            else
            {
                return this.DefaultEvtHandler(evt);
            }
        }

        public virtual AbstractState DelayEvt(DelayEvent evt)
        {
            // If the execution time has passed, only the inner event is dispatched. Otherwise the
            // thread sleeps 10 ms and posts the same delay event again, so the wait advances in
            // roughly 10 ms steps. With a null Context, either event is dropped.
            if (DateTime.Now > evt.ExecutionTime)
            {
                Context?.OnStateMachineEvent(evt.InnerEvent);
            }
            else
            {
                Thread.Sleep(10);
                Context?.OnStateMachineEvent(evt);
            }
            // Returns this, so a delay never changes the current state by itself.
            return this;
        }
    }
}
