/*
 * Tells whether a URL is connectable, and connects to it, optionally with credentials and ignoring
 * certificate errors.
 */
using System;

using CommonDeviceInterface.DeviceFunctions;

namespace CommonDeviceInterface.IPConnect
{
    public interface IPDeviceConnector
    {
        bool CanConnect(Uri url);
        void ConnectTo(Uri url, ICredentials credentials = null, bool ignoreCertificateErrors = false);
    }
}
