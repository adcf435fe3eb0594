/*
 * Builds an IAtgComInterface over a physical layer, with an optional callback that verifies the
 * partner. It also connects a device with optional credentials.
 */
using CommonDeviceInterface.DeviceFunctions;
using System;

namespace DravaRia.AtgCommunication
{
  public interface IAtgComInterfaceFactory
  {
    IAtgComInterface Create(IPhysicalLayer physicalLayer, Func<IAtgComInterface, bool> verifyCommunicationPartner = null);
    void ConnectDevice(IPhysicalLayer physicalLayer, ICredentials credentials = null);
  }
}
