/*
 * Disposable state machine driven by events; it reports state changes as strings and carries a
 * caller-supplied context.
 */
using System;

namespace DravaRia.StateMaschine
{
  public interface IStateMachine : IDisposable
  {
    void OnStateMachineEvent(IStateMachineEvent evt);
    object AdditionalContext { get; }
    event EventHandler<string> StateChanged;
  }
}
