/*
 * Decides which FTDI device descriptions are supported and creates FTDI detectors.
 */
using FTD2XX_NET;

namespace CommonDeviceInterface.Device
{
    public interface IFTDIDetectorFactory
    {
        bool IsSupportedDeviceDescription(string description);

        IFTDIDetector CreateFTDIDetector();
    }
}
