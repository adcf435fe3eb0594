using CommonDeviceInterface.DeviceFunctions;

namespace DravaRia.ZallenixCommunication
{
  public interface IZallenixConnector
  {
    /// <summary>
    /// Connects and signs in, reporting failure through the result instead of throwing.
    /// </summary>
    IZallenixConnectionResult Connect(IZallenixComInterface comInterface, ICredentials credentials = null);
  }
}
