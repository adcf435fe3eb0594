/*
 * Physical layer over an FTDI USB-serial device, opened by serial number with a fixed baud rate
 * and fixed read/write timeouts. Connect and Disconnect are serialised by a lock and are
 * idempotent, and Reconnect chains the two. Write and Read loop until the whole buffer has been
 * moved. Any failed transfer closes the device and throws IOException, so Connected turns false
 * once the link is lost.
 */
using DravaRia.AtgCommunication;
using FTD2XX_NET;
using log4net;
using System;
using System.IO;
using System.Reflection;

namespace AtgCommonModule.AtgComInterface
{
    // USB link to a com card through its FTDI USB-serial adapter, found by the adapter's serial number.
    public class FtdiPhysicalLayer : IPhysicalLayer
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private const uint BAUD_RATE = 3000000;
        private const uint TIMEOUT_MS = 500;

        private readonly FTDI _ftdi = new FTDI();
        private readonly string _serialNumber;
        private readonly object _connectionMutex = new object();

        public FtdiPhysicalLayer(string serialNumber)
        {
            _serialNumber = serialNumber;
        }

        public bool Connect()
        {
            lock (_connectionMutex)
            {
                // An already open device counts as success, so repeated Connect calls never reopen
                // it.
                if (_ftdi.IsOpen)
                    return true;
                if (_ftdi.OpenBySerialNumber(_serialNumber) != FTDI.FT_STATUS.FT_OK)
                {
                    Log.WarnFormat("Failed to open USB device {0}", _serialNumber);
                    return false;
                }
                if (_ftdi.SetBaudRate(BAUD_RATE) != FTDI.FT_STATUS.FT_OK ||
                    _ftdi.SetTimeouts(TIMEOUT_MS, TIMEOUT_MS) != FTDI.FT_STATUS.FT_OK)
                {
                    Log.WarnFormat("Failed to set up USB device {0}", _serialNumber);
                    // Closes the half-configured device so that a later Connect starts again from
                    // OpenBySerialNumber.
                    _ftdi.Close();
                    return false;
                }
                return true;
            }
        }

        public bool Disconnect()
        {
            lock (_connectionMutex)
            {
                // Returns true when nothing was open; otherwise it returns the result of closing.
                return !_ftdi.IsOpen || _ftdi.Close() == FTDI.FT_STATUS.FT_OK;
            }
        }

        public bool Reconnect()
        {
            try
            {
                // Connect runs only when Disconnect succeeded, and an exception from either call
                // is turned into false.
                return Disconnect() && Connect();
            }
            catch
            {
                return false;
            }
        }

        public void Write(byte[] buffer)
        {
            uint written = 0;
            uint writtenTotal = 0;
            while (writtenTotal < buffer.Length)
            {
                // Each pass copies the still unsent tail. For example, 10 bytes with 6 already
                // written leave a 4-byte rest for the next call.
                byte[] rest = new byte[buffer.Length - writtenTotal];
                Array.Copy(buffer, writtenTotal, rest, 0, rest.Length);
                if (_ftdi.Write(rest, rest.Length, ref written) != FTDI.FT_STATUS.FT_OK)
                {
                    // Closing the device before throwing makes Connected report the loss to anyone
                    // who polls it.
                    Disconnect();
                    throw new IOException("Failed to write to USB device " + _serialNumber);
                }
                writtenTotal += written;
            }
        }

        // Blocks until len bytes came in; a closed device ends the read with an IOException.
        public byte[] Read(int len)
        {
            var res = new byte[len];
            var chunk = new byte[len];
            uint readTotal = 0;
            while (readTotal < len)
            {
                uint read = 0;
                // IsOpen is checked on every pass, not only at the start, so a Disconnect from
                // another thread between chunks stops the loop.
                if (!_ftdi.IsOpen || _ftdi.Read(chunk, (uint)(len - readTotal), ref read) != FTDI.FT_STATUS.FT_OK)
                {
                    Disconnect();
                    throw new IOException("Failed to read from USB device " + _serialNumber);
                }
                // A pass may deliver fewer bytes than asked, and they are appended at readTotal.
                // For example, len 8 can arrive as 5 bytes and then 3.
                Array.Copy(chunk, 0, res, readTotal, read);
                readTotal += read;
            }
            return res;
        }

        public bool Connected
        {
            get
            {
                lock (_connectionMutex)
                {
                    return _ftdi.IsOpen;
                }
            }
        }

        public string ConnectionName
        {
            get { return "USB " + _serialNumber; }
        }

        public ConnectionQualityEnum ConnectionQuality
        {
            get { return ConnectionQualityEnum.LimitedConnectivity; }
        }
    }
}
