/*
 * Connects a given com interface, optionally with credentials, and returns the outcome.
 */
using CommonDeviceInterface.DeviceFunctions;

namespace DravaRia.AtgCommunication
{
  public interface IAtgConnector
  {
    IAtgConnectionResult Connect(IAtgComInterface comInterface, ICredentials credentials = null);
  }
}
