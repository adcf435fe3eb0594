/*
 * Creates FtdiPhysicalLayer instances from a USB adapter serial number and tells whether a given
 * physical layer is one of them.
 */
using DravaRia.AtgCommunication;
using System.ComponentModel.Composition;

namespace AtgCommonModule.AtgComInterface
{
    [Export(typeof(IComCardFtdiPhysicalLayerFactory))]
    public class ComCardFtdiPhysicalLayerFactory : IComCardFtdiPhysicalLayerFactory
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
