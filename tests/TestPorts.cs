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
        private static int _nextHigh = 40000 + Environment.ProcessId % 10000;

        /// <summary>
        /// A free TCP port of 127.0.0.1.
        /// </summary>
        public static int FreePort()
        {
            return FreePort(ref _next);
        }

        /// <summary>
        /// A free TCP port of 127.0.0.1 above 32767, whose 16 bits read as signed are negative.
        /// </summary>
        public static int FreeHighPort()
        {
            return FreePort(ref _nextHigh);
        }

        private static int FreePort(ref int next)
        {
            for (; ; )
            {
                int port = System.Threading.Interlocked.Increment(ref next);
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
