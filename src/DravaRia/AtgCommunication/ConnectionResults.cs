/*
 * Outcome of a connection attempt, reported through IAtgConnectionResult together with any
 * exception.
 */
using CommonDeviceInterface.DeviceFunctions;

namespace DravaRia.AtgCommunication
{
  public enum ConnectionResults
  {
    UNKNOWN,
    CONNECTED,
    NOT_CONNECTED,
    ERROR
  }
}
