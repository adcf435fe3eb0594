/*
 * Creates TCP physical layers for the connectors and lets callers tell those layers apart from
 * other physical layer types.
 */
using DravaRia.AtgCommunication;
using System.ComponentModel.Composition;

namespace AtgCommonModule.AtgComInterface
{
    [Export(typeof(ITcpPhysicalLayerFactory))]
    public class TcpPhysicalLayerFactory : ITcpPhysicalLayerFactory
    {
        public IPhysicalLayer Create(string hostname, int port = -1, bool ignoreCertificateErrors = false)
        {
            // A port of -1 makes TcpPhysicalLayer use its default port, and the flag turns off
            // server certificate checks for TLS.
            return new TcpPhysicalLayer(hostname, port)
            {
                IgnoreServerCertificate = ignoreCertificateErrors
            };
        }

        public bool IsTcpPhysicalLayerFactory(IPhysicalLayer physicalLayer)
        {
            return physicalLayer is TcpPhysicalLayer;
        }
    }
}
