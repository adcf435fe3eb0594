using System;
using CommonDeviceInterface.Device;
using System.ComponentModel.Composition;
namespace SpeedyConverterModule
{
    /// <summary>
    /// Is needed when we are going to create a detector 
    /// for every uniqe device that we are going to look for. 
    /// </summary>
    [Export(typeof(IFTDIDetectorFactory))]
    public class SpeedyFTDIDetector_Factory : IFTDIDetectorFactory
    {
        public bool IsSupportedDeviceDescription(String description)
        {
            // Must accept the same descriptions as SpeedyFTDIDetector.ConnectDevice, otherwise
            // detectors are created for devices they then ignore.
            return (SpeedyFTDIDetector.FTDI_DEVICE_DESCRIPTION.Equals(description) ||
                "Speedy".Equals(description));
        }

        public IFTDIDetector CreateFTDIDetector()
        {
            return new SpeedyFTDIDetector();
        }
    }


}
