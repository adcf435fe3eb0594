/*
 * Carries raw bytes to and from one Speedy over an FTDI USB link, found by the serial number taken
 * from the device key at construction. Connect opens the device and applies the line settings and
 * timeouts, and Read and Write do nothing while it is closed. Write and Read both loop over
 * fixed-size chunks and give up after 30 consecutive attempts that move too little data. The
 * device timeouts therefore bound how long a silent peer can stall them. Read and write traffic
 * can also be dumped as hex to a separate logger.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using System.Threading;
using FTD2XX_NET;

namespace SpeedyConverterModule
{

    /// <summary>
    /// One socket per SpeedyDevice; the serial is copied once, so later key changes do not reach
    /// this socket.
    /// </summary>
    public class SpeedyFTDISocket
    {

        /// <summary>
        /// Also the lock object that keeps Connect and Disconnect from interleaving.
        /// </summary>
        private readonly FTDI ftdiDevice;

        private readonly SpeedyDevice parentSpeedyDevice;

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// A separate logger, so the hex dumps of every transfer can be switched on apart from the
        /// call trace.
        /// </summary>
        private static readonly ILog LogReadWrite = LogManager.GetLogger("LogReadWrite");

        /// <summary>
        /// Fixed at construction; the private setter is the only other way to change it.
        /// </summary>
        private string _serialNumber;
        private FTDIConnectionSettings _connectionSettings;

        public SpeedyFTDISocket(SpeedyDevice speedyDevice)
        {
            parentSpeedyDevice = speedyDevice;
            _serialNumber = ((SpeedyDeviceKey)parentSpeedyDevice.Key).SerialNumber;

            ftdiDevice = new FTDI();
        }

        /// <summary>
        /// Writes go out in chunks of at most 3000 bytes by default; reads ask for at most 256
        /// bytes per call.
        /// </summary>
        const uint MAX_WRITE_SIZE = 3000;
        const uint READ_BUFFER_SIZE = 256;
        /// <summary>
        /// Sends the buffer in chunks of at most MaxWriteSize bytes and loops until every byte is
        /// accepted or 30 writes in a row accept nothing; on a closed device it silently sends
        /// nothing.
        /// </summary>
        public void Write(byte[] buffer, uint MaxWriteSize = MAX_WRITE_SIZE)
        {

            if ( Log.IsDebugEnabled )
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            if ( LogReadWrite.IsDebugEnabled )
            {
                // Each byte becomes two hex digits, with a line break before bytes 0, 16, 32 and
                // so on, giving 16 bytes per line.
                LogReadWrite.Debug("> FTDI Write: " + String.Join(" ", buffer.Select((x, i) => (i % 16 == 0 ? "\n" : "") + String.Format("{0:X2}", x))));
            }

            if ( ftdiDevice.IsOpen )
            {
                #region Send Message
                // numBytesWritten holds the last call's count, numBytesWrittenTotal the running
                // sum, and errCounter the empty writes in a row.
                uint numBytesWritten = 0;
                uint numBytesWrittenTotal = 0;
                int errCounter = 0;
                do
                {
                    if ( Log.IsDebugEnabled )
                    {
                        Log.DebugFormat("start writing: numBytesWritten: {0}, numBytesWrittenTotal: {1}, buffer.Length: {2}",
                            numBytesWritten, numBytesWrittenTotal, buffer.Length);
                    }

                    // Each round resends the unwritten tail, capped at MaxWriteSize; a 7000-byte
                    // buffer fully accepted each time goes out as 3000, 3000 and 1000. An empty
                    // buffer still makes one write call with a count of zero.
                    FTDI.FT_STATUS ftStatus = ftdiDevice.Write(buffer.Skip((int)numBytesWrittenTotal).ToArray(),
                        (uint)Math.Min(buffer.Length - numBytesWrittenTotal, MaxWriteSize), ref numBytesWritten);
                    numBytesWrittenTotal += numBytesWritten;

                    if ( Log.IsDebugEnabled )
                    {
                        Log.DebugFormat("numBytesWritten: {0}, numBytesWrittenTotal: {1}, buffer.length: {2}, ftStatus: {3}",
                            numBytesWritten, numBytesWrittenTotal, buffer.Length, ftStatus);
                    }

                    // A bad status from the driver throws at once, with no retry.
                    if ( ftStatus != FTDI.FT_STATUS.FT_OK )
                    {
                        throw new Exception("Failed to write to device (error " + ftStatus.ToString() + ")");
                    }

                    // A write that accepts nothing before the write timeout counts as one failed
                    // attempt; a write that accepts bytes resets the counter, so only 30
                    // consecutive empty writes end the send.
                    errCounter = numBytesWritten == 0 ? errCounter + 1 : 0;
                    if ( errCounter >= 30 && numBytesWrittenTotal < buffer.Length )
                    {
                        throw new Exception(string.Format("Failed to write to device, only {0} of {1} bytes written", numBytesWrittenTotal, buffer.Length));
                    }

                } while ( numBytesWrittenTotal < buffer.Length ); // Do it until we have written the complete package
                #endregion
            }

            if ( Log.IsDebugEnabled )
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }
        }



        /// <summary>
        /// Reads up to len bytes. It returns fewer if the device falls silent and returns an empty
        /// array when the device is closed.
        /// </summary>
        public Byte[] Read(int len)
        {
            if ( Log.IsDebugEnabled )
            {
                Log.DebugFormat(">{0}(len: {1})", MethodBase.GetCurrentMethod().Name, len);
            }

            List<Byte> res = new List<byte>();
            // Everything read collects here, so a silent timeout can still return partial data.
            if ( ftdiDevice.IsOpen )
            {

                uint numBytesAvailable = 0;
                FTDI.FT_STATUS ftStatus;

                byte[] rxBuffer = new byte[READ_BUFFER_SIZE];
                uint numBytesRead = 0;
                uint numBytesReadTotal = 0;
                int errCounter = 0;

                do
                {
                    // Check, if there are bytes available and read them
                    #region Read Response
                    ftStatus = ftdiDevice.GetRxBytesAvailable(ref numBytesAvailable);
                    // An I/O error is reported as a ReadException with its flag set; any other
                    // failure of the status query is a plain Exception.
                    if ( ftStatus != FTDI.FT_STATUS.FT_OK )
                    {
                        if ( ftStatus == FTDI.FT_STATUS.FT_IO_ERROR )
                        {
                            throw new ReadException("Failed to read from device (IO error " + ftStatus.ToString() + ")", true);
                        }
                        else
                        {
                            throw new Exception("Failed to read status from device (error " + ftStatus.ToString() + ")");
                        }
                    }

                    // The available-byte count is only logged; each request is the smaller of 256
                    // and the bytes still missing, e.g. len 600 asks for 256, 256, then 88.
                    uint numBytesToRead = Math.Min((uint)rxBuffer.Length, (uint)(len - numBytesReadTotal));
                    if ( Log.IsDebugEnabled )
                    {
                        Log.DebugFormat("start reading: numBytesToRead: {0}, numBytesReadTotal: {1}, numBytesAvailable: {2}",
                            numBytesToRead, numBytesReadTotal, numBytesAvailable);
                    }

                    ftStatus = ftdiDevice.Read(rxBuffer, numBytesToRead, ref numBytesRead);

                    if ( Log.IsDebugEnabled )
                    {
                        Log.DebugFormat("end reading: numBytesRead: {0}", numBytesRead);
                    }

                    // A read that returns less than it asked for, as when the driver's read
                    // timeout ends it, counts as a failed attempt; a full read resets the count.
                    if ( ftStatus == FTDI.FT_STATUS.FT_OK )
                    {
                        if ( numBytesRead < numBytesToRead )
                        {
                            ++errCounter;
                        }
                        else
                        {
                            errCounter = 0;
                        }
                    }

                    // The count is added before the status check, but a failed read throws anyway,
                    // so that data is not returned.
                    numBytesReadTotal += numBytesRead;
                    if ( ftStatus != FTDI.FT_STATUS.FT_OK )
                    {
                        throw new Exception("Failed to read from device (error " + ftStatus.ToString() + ")");
                    }

                    // Add elements to answer
                    res.AddRange(rxBuffer.Take((int)numBytesRead));

                    #endregion
                } while ( numBytesReadTotal < len && errCounter < 30 );

                // After 30 short reads in a row, a last read that got bytes throws. A last read
                // that got nothing is taken as a timeout and returns what arrived; len 10 with 4
                // bytes then silence yields those 4 bytes.
                if ( errCounter >= 30 && numBytesReadTotal < len )
                {
                    if ( numBytesRead > 0 )
                    {
                        throw new Exception(string.Format("Failed to read enough bytes from socket, awaited {0} bytes, but only got {1} bytes after {2} attempts!", len, numBytesReadTotal, errCounter));
                    }
                    else
                    {
                        if ( Log.IsDebugEnabled )
                        {
                            Log.Debug("Read timeout...");
                        }
                    }
                }

            }

            if ( LogReadWrite.IsDebugEnabled )
            {
                LogReadWrite.Debug("< FTDI Read: " + String.Join(" ", res.Select((x, i) => (i % 16 == 0 ? "\n" : "") + String.Format("{0:X2}", x))));
            }

            if ( Log.IsDebugEnabled )
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }

            // The result can be shorter than len, so callers must check its length.
            return res.ToArray();
        }

        public bool Connected
        {
            get
            {
                return ftdiDevice.IsOpen;
            }
        }

        /// <summary>
        /// Opens the device by serial and applies the baud rate, data characteristics, flow control
        /// and timeouts in that order, returning false at the first step the driver rejects.
        /// </summary>
        public bool Connect(FTDIConnectionSettings conSettings)
        {
            if ( Log.IsDebugEnabled )
            {
                Log.DebugFormat(">{0}(baudRate: {1}, serialNumber: {2})",
                    MethodBase.GetCurrentMethod().Name, conSettings.BaudRate, SerialNumber);
            }

            // Settings are stored before the open, so they are kept even when connecting fails.
            ConnectionSettings = conSettings;

            lock ( ftdiDevice )
            {

                if ( Log.IsDebugEnabled )
                {
                    Log.DebugFormat("ftdiDevice is open (1): {0}", ftdiDevice.IsOpen);
                }
                // Uses the serial captured in the constructor, not the device key's current value.
                if ( ftdiDevice.OpenBySerialNumber(this.SerialNumber) != FTDI.FT_STATUS.FT_OK )
                {
                    return false;
                }

                if ( ftdiDevice.SetBaudRate(ConnectionSettings.BaudRate) != FTDI.FT_STATUS.FT_OK )
                {
                    return false;
                }

                if ( ftdiDevice.SetDataCharacteristics(ConnectionSettings.DataBits, ConnectionSettings.StopBits, ConnectionSettings.Parity) != FTDI.FT_STATUS.FT_OK )
                {
                    return false;
                }

                if ( ftdiDevice.SetFlowControl(ConnectionSettings.FlowControl, ConnectionSettings.XOn, ConnectionSettings.XOff) != FTDI.FT_STATUS.FT_OK )
                {
                    return false;
                }

                // These timeouts set how long each empty Write or Read attempt waits, so 30 of
                // them bound the total stall; a 100 ms read timeout gives roughly 3 seconds.
                if ( ftdiDevice.SetTimeouts(ConnectionSettings.ReadTimeout, ConnectionSettings.WriteTimeout) != FTDI.FT_STATUS.FT_OK )
                {
                    return false;
                }

                if ( Log.IsDebugEnabled )
                {
                    Log.DebugFormat("ftdiDevice is open (2): {0}", ftdiDevice.IsOpen);
                }

                //Some devices need this
                Thread.Sleep(500);

            }
            if ( Log.IsDebugEnabled )
            {
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            }

            return true;

        }

        /// <summary>
        /// Returns true only when Close reports OK; any exception while closing also yields false.
        /// </summary>
        public bool Disconnect()
        {

            if ( Log.IsDebugEnabled )
            {
                Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            }

            try
            {
                lock ( ftdiDevice )
                {
                    if ( Log.IsDebugEnabled )
                    {
                        Log.DebugFormat("ftdiDevice is open (1): {0}", ftdiDevice.IsOpen);

                    }
                    // Called whether or not the device is open; the resulting status decides the
                    // return value.
                    FTDI.FT_STATUS ret = ftdiDevice.Close();
                    if ( Log.IsDebugEnabled )
                    {
                        Log.DebugFormat("ftdiDevice is open (2): {0}", ftdiDevice.IsOpen);
                    }

                    if ( Log.IsDebugEnabled )
                    {
                        Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
                    }

                    return ret == FTDI.FT_STATUS.FT_OK;
                }
            }
            catch
            {
                if ( Log.IsDebugEnabled )
                {
                    Log.Debug("<" + MethodBase.GetCurrentMethod().Name + ": false!");
                }

                return false;
            }

        }
        /// <summary>
        /// A fixed label, the same for every socket.
        /// </summary>
        public string ConnectionName
        {
            get { return "USB Speedy"; }
        }

        public string SerialNumber
        {
            get => _serialNumber;
            private set => _serialNumber = value;
        }

        /// <summary>
        /// Written only by Connect and read while applying the settings.
        /// </summary>
        FTDIConnectionSettings ConnectionSettings
        {
            get
            {
                return _connectionSettings;
            }
            set
            {
                _connectionSettings = value;
            }
        }
    }
}
