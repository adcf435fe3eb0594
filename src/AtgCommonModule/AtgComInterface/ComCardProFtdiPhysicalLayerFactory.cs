/*
 * Behaves like the com card factory but is exported under the pro interface: it creates
 * FtdiPhysicalLayer instances by serial number and recognises them.
 */
using DravaRia.AtgCommunication;
using System.ComponentModel.Composition;

namespace AtgCommonModule.AtgComInterface
{
    [Export(typeof(IComCardProFtdiPhysicalLayerFactory))]
    public class ComCardProFtdiPhysicalLayerFactory : IComCardProFtdiPhysicalLayerFactory
    {
        public IPhysicalLayer Create(string serialNumber)
        {
            return new FtdiPhysicalLayer(serialNumber);
        }

        public bool IsFtdiPhysicalLayer(IPhysicalLayer physicalLayer)
        {
            return physicalLayer is FtdiPhysicalLayer;
        }
    }
}
