// Stand-in for FTD2XX_NET (FTDI's USB driver wrapper, not served here): the members the program's FTDI
// detector and USB link call. There is no USB device here: the list is empty and no device opens,
// unless a stand-in device is attached (FTDI.Attach, by a test), or the environment variable
// FTD2XX_STANDIN_CONVERTER names the serial number of a stand-in Speedy converter
// (SpeedyConverterStandIn) for a run of the program. As with the driver, a device that one FTDI
// object holds open does not open for another.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS
        {
            FT_OK,
            FT_DEVICE_NOT_FOUND,
            FT_DEVICE_NOT_OPENED,
            FT_IO_ERROR
        }

        /// <summary>One device the driver lists.</summary>
        public class FT_DEVICE_INFO_NODE
        {
            public string SerialNumber;
            public string Description;
        }

        /// <summary>
        /// A device behind an attached stand-in adapter: it takes the bytes written to it and
        /// delivers the bytes it answers.
        /// </summary>
        public interface IStandInDevice
        {
            string SerialNumber { get; }

            string Description { get; }

            void Receive(byte[] data);

            int BytesAvailable { get; }

            /// <summary>Waits up to timeout ms until count bytes are there; then takes at most count.</summary>
            byte[] Take(int count, int timeout);
        }

        public const string STANDIN_CONVERTER_VARIABLE = "FTD2XX_STANDIN_CONVERTER";

        private static readonly List<IStandInDevice> attached = new List<IStandInDevice>();
        private static readonly HashSet<IStandInDevice> opened = new HashSet<IStandInDevice>();

        static FTDI()
        {
            string serial = Environment.GetEnvironmentVariable(STANDIN_CONVERTER_VARIABLE);
            if (!string.IsNullOrEmpty(serial))
            {
                Attach(new SpeedyConverterStandIn(serial));
            }
        }

        /// <summary>Plugs a stand-in device in; the next device list names it.</summary>
        public static void Attach(IStandInDevice device)
        {
            lock (attached)
            {
                attached.Add(device);
            }
        }

        public static void Detach(IStandInDevice device)
        {
            lock (attached)
            {
                attached.Remove(device);
            }
        }

        private IStandInDevice device;
        private uint readTimeout;

        public bool IsOpen => device != null;

        public FT_STATUS GetNumberOfDevices(ref uint devcount)
        {
            lock (attached)
            {
                devcount = (uint)attached.Count;
            }
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            lock (attached)
            {
                for (int i = 0; i < devicelist.Length && i < attached.Count; i++)
                {
                    devicelist[i] = new FT_DEVICE_INFO_NODE()
                    {
                        SerialNumber = attached[i].SerialNumber,
                        Description = attached[i].Description
                    };
                }
            }
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenBySerialNumber(string serialnumber)
        {
            lock (attached)
            {
                IStandInDevice found = attached.FirstOrDefault(d => d.SerialNumber == serialnumber);
                if (found == null)
                {
                    return FT_STATUS.FT_DEVICE_NOT_FOUND;
                }
                if (found != device && !opened.Add(found))
                {
                    return FT_STATUS.FT_DEVICE_NOT_OPENED;
                }
                device = found;
            }
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS SetBaudRate(uint baudRate)
        {
            return OpenStatus;
        }

        public FT_STATUS SetDataCharacteristics(byte dataBits, byte stopBits, byte parity)
        {
            return OpenStatus;
        }

        public FT_STATUS SetFlowControl(ushort flowControl, byte xon, byte xoff)
        {
            return OpenStatus;
        }

        public FT_STATUS SetTimeouts(uint readTimeout, uint writeTimeout)
        {
            this.readTimeout = readTimeout;
            return OpenStatus;
        }

        public FT_STATUS Write(byte[] dataBuffer, int numBytesToWrite, ref uint numBytesWritten)
        {
            return Write(dataBuffer, (uint)numBytesToWrite, ref numBytesWritten);
        }

        public FT_STATUS Write(byte[] dataBuffer, uint numBytesToWrite, ref uint numBytesWritten)
        {
            numBytesWritten = 0;
            if (device == null)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            device.Receive(dataBuffer.Take((int)numBytesToWrite).ToArray());
            numBytesWritten = numBytesToWrite;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS GetRxBytesAvailable(ref uint numBytesAvailable)
        {
            numBytesAvailable = device == null ? 0 : (uint)device.BytesAvailable;
            return OpenStatus;
        }

        /// <summary>Returns when numBytesToRead bytes came or the read timeout passed.</summary>
        public FT_STATUS Read(byte[] dataBuffer, uint numBytesToRead, ref uint numBytesRead)
        {
            numBytesRead = 0;
            if (device == null)
            {
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            }
            byte[] data = device.Take((int)numBytesToRead, (int)readTimeout);
            Array.Copy(data, dataBuffer, data.Length);
            numBytesRead = (uint)data.Length;
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS Close()
        {
            FT_STATUS status = OpenStatus;
            lock (attached)
            {
                if (device != null)
                {
                    opened.Remove(device);
                }
                device = null;
            }
            return status;
        }

        private FT_STATUS OpenStatus => device != null ? FT_STATUS.FT_OK : FT_STATUS.FT_DEVICE_NOT_OPENED;
    }
}
