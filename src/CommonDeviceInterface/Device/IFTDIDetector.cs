/*
 * Connects a device given as an FTDI device info node from the FTD2XX library.
 */
using FTD2XX_NET;

namespace CommonDeviceInterface.Device
{
    public interface IFTDIDetector
    {
        void ConnectDevice(FTDI.FT_DEVICE_INFO_NODE ftdiDevice);
    }
}
