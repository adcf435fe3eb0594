/*
 * Creates TCP physical layers for a host name and tells whether a given layer came from TCP.
 */
namespace DravaRia.AtgCommunication
{
  public interface ITcpPhysicalLayerFactory
  {
    IPhysicalLayer Create(string hostname, int port = -1, bool ignoreCertificateErrors = false);
    bool IsTcpPhysicalLayerFactory(IPhysicalLayer physicalLayer);
  }
}
