using CommonDeviceInterface.DeviceFunctions;
using System;

namespace DravaRia.ZallenixCommunication
{
  public interface IZallenixComInterfaceFactory
  {
    /// <summary>
    /// The verifier is optional; null leaves the partner unchecked.
    /// </summary>
    IZallenixComInterface Create(IPhysicalLayer physicalLayer, Func<IZallenixComInterface, bool> verifyCommunicationPartner = null);
    void ConnectDevice(IPhysicalLayer physicalLayer, ICredentials credentials = null);
  }
}
