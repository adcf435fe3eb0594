/*
 * Exception type for an invalid system program state, with or without a message.
 */
using System;

namespace DravaRia.AtgCommunication
{
  public class InvalidSysProgStateException : Exception
  {
    public InvalidSysProgStateException() { }
    public InvalidSysProgStateException(string message) : base(message) { }
  }
}
