/*
 * Exception type for an invalid data diode state, with or without a message.
 */
using System;

namespace DravaRia.AtgCommunication
{
  public class InvalidDataDiodeStateException : Exception
  {
    public InvalidDataDiodeStateException() { }
    public InvalidDataDiodeStateException(string message) : base(message) { }
  }
}
