/*
 * Creates FTDI physical layers from a device serial number and tells whether a given layer is an
 * FTDI layer.
 */
namespace DravaRia.AtgCommunication
{
  public interface IFtdiPhysicalLayerFactory
  {
    IPhysicalLayer Create(string serialNumber);
    bool IsFtdiPhysicalLayer(IPhysicalLayer physicalLayer);
  }
}
