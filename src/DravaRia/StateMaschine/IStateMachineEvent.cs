namespace DravaRia.StateMaschine
{
  /// <summary>
  /// Marker of every state-machine event; AbstractState dispatches an event to the handler declared
  /// for its runtime type.
  /// </summary>
  public interface IStateMachineEvent
  {
  }
}
