using System;

namespace DravaRia.StateMaschine
{
  /// <summary>
  /// Marks an event handler of a state; AbstractState finds handlers by their signature, so the
  /// mark only documents the method.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method)]
  public class HandleEventAttribute : Attribute
  {
  }
}
