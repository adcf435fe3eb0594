/*
 * Builds a state machine from an initial state and a context, with a callback that maps exceptions
 * to an error state.
 */
using System;

namespace DravaRia.StateMaschine
{
  public interface IStateMachineFactory
  {
    IStateMachine CreateStateMaschine(AbstractState initialState, object additionalContext, Func<Exception, AbstractState> errorStateCallback, Func<string> nameCallBack = null);
  }

}
