/*
 * Connects to a device from an atg URI: the URI's host and port build a TCP physical layer, and
 * the imported com interface factory then connects through it with any given credentials.
 * CanConnect is a quick test on the URI text, and ConnectTo does the work.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.DeviceFunctions;
using CommonDeviceInterface.IPConnect;
using System;
using System.ComponentModel.Composition;

namespace AtgCommonModule.AtgComCardConnector
{
    [Export(typeof (IPDeviceConnector))]
    public class AtgIPDeviceConnector : IPDeviceConnector
    {
        [Import] private ITcpPhysicalLayerFactory _tcpPhysicalLayerFactory;

        [Import] private IAtgComInterfaceFactory _atgComInterfaceFactory;
    
        public bool CanConnect(Uri url)
        {
            if (url == null)
                return false;
            return url.ToString().StartsWith("atg");
        }

        public void ConnectTo(Uri url, ICredentials credentials = null, bool ignoreCertificateErrors = false)
        {
            // A null URI or any other scheme makes the call return without connecting and without
            // reporting anything.
            if (url == null || url.Scheme != "atg")
            {
                return;
            }

            var tcpPhysicalLayer = _tcpPhysicalLayerFactory.Create(url.Host, url.Port, ignoreCertificateErrors);
            _atgComInterfaceFactory.ConnectDevice(tcpPhysicalLayer, credentials);
        }
    }
}
