using System;
using System.Net;
using System.Net.Sockets;

namespace DeviceUtility.Tests
{
    /// <summary>
    /// Ports for the stand-ins that the tests start on 127.0.0.1.
    /// </summary>
    public static class TestPorts
    {
        private static int _next = 20000 + Environment.ProcessId % 10000;

        /// <summary>
        /// A free TCP port of 127.0.0.1 below 32768: the discovery packet carries the port as a
        /// signed 16-bit value, as AtgIpAutoDiscoverService reads it.
        /// </summary>
        public static int FreePort()
        {
            for (; ; )
            {
                int port = System.Threading.Interlocked.Increment(ref _next);
                var listener = new TcpListener(IPAddress.Loopback, port);
                try
                {
                    listener.Start();
                    return port;
                }
                catch (SocketException)
                {
                }
                finally
                {
                    listener.Stop();
                }
            }
        }
    }
}
