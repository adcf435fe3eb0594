/*
 * Read failure that tells the receive loop through Disconnect, true by default, whether to drop
 * the connection.
 */
using System;

namespace SpeedyConverterModule
{
    public class ReadException : Exception
    {
        public ReadException(string exceptionMsg, bool disconnect = true):base(exceptionMsg)
        {
            Disconnect = disconnect;
        }
        public bool Disconnect { get; private set; }
    }
}
